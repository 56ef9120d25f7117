/*
 * Text subclass tagged with ReplaceComponent, naming Text as the type it replaces.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
	[ReplaceComponent(typeof(Text))]
	public class TextCus : Text
	{
	}
}
