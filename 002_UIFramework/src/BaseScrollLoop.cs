/*
 * Keeps a pool of clones of a template under the scroll content; Init must come first. SetCount
 * grows the pool when needed, calling createHandler once per new clone. It then shows the first
 * count clones and passes each to dataHandler, hiding the rest without destroying them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UIFramework
{
	/// <summary>
	/// 滚动列表：item克隆到content下，数量变化时复用已有克隆
	/// </summary>
	public class BaseScrollLoop
	{
		protected ScrollRectCus scrollRect;
		protected GameObject itemTemplate;
		private UnityAction<int, GameObject> createHandler;
		private UnityAction<int, GameObject> dataHandler;
		private List<GameObject> items = new List<GameObject>();

		public void Init(ScrollRectCus scrollRect, GameObject item, UnityAction<int, GameObject> createHandler, UnityAction<int, GameObject> dataHandler)
		{
			this.scrollRect = scrollRect;
			this.itemTemplate = item;
			this.createHandler = createHandler;
			this.dataHandler = dataHandler;
		}

		public void SetCount(int count)
		{
			//不够时克隆，每个克隆只create一次
			for (int i = items.Count; i < count; i++)
			{
				GameObject go = Object.Instantiate(itemTemplate);
				go.transform.SetParent(scrollRect.content, false);
				go.SetActive(true);
				items.Add(go);
				createHandler(i, go);
			}
			for (int i = 0; i < items.Count; i++)
			{
				// With a pool of 5, SetCount(3) hides clones 3 and 4 and refreshes 0 to 2;
				// SetCount(0) hides every clone.
				items[i].SetActive(i < count);
				if (i < count)
				{
					dataHandler(i, items[i]);
				}
			}
		}
	}
}
