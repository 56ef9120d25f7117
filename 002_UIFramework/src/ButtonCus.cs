/*
 * Button subclass with no added members, tagged ReplaceComponent with Button's type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
	[ReplaceComponent(typeof(Button))]
	public class ButtonCus : Button
	{
	}
}
