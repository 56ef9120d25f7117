/*
 * TextMeshProUGUI subclass tagged with ReplaceComponent, naming TextMeshProUGUI as the type it
 * replaces.
 */
using UnityEngine;
using TMPro;
namespace UIFramework
{
	[ReplaceComponent(typeof(TextMeshProUGUI))]
	public class UITextMeshProCus : TextMeshProUGUI
	{

	}
}
