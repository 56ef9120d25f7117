/*
 * Loop scroll view that hides the template item, then hands it, the scroll rect and both callbacks
 * to BaseScrollLoop.Init.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UIFramework
{
	public class ScrollViewLoop : BaseScrollLoop
	{
		public ScrollViewLoop(ScrollRectCus scrollRect, GameObject item, UnityAction<int, GameObject> createHandler, UnityAction<int, GameObject> dataHandler)
		{
			item.SetActive(false);
			Init(scrollRect, item, createHandler, dataHandler);
		}
	}
}
