/*
 * ScrollRect subclass tagged with ReplaceComponent, naming ScrollRect as the type it replaces.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
	[ReplaceComponent(typeof(ScrollRect))]
	public class ScrollRectCus:ScrollRect
	{
	}
}
