/*
 * RawImage subclass tagged with ReplaceComponent, naming RawImage as the type it replaces.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
	[ReplaceComponent(typeof(RawImage))]
	public class RawImageCus : RawImage
	{
	}
}
