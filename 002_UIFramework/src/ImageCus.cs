/*
 * Image subclass with no added members, tagged ReplaceComponent with Image's type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
	[ReplaceComponent(typeof(Image))]
	public class ImageCus : Image
	{
	}
}
