/*
 * Wraps one scroll-list item and the data index it shows. It forwards key-based lookups of
 * objects, components, clicks and pointer handlers to the item's root AComponent, which
 * construction initializes first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UIFramework
{
	public class ScrollLoopItemEx
	{
		public int dataIndex;
		public AComponent m_rootACom;
		public ScrollLoopItemEx(int index, GameObject item)
		{
			// GetComponent returns null when the object has no AComponent, and InitCom then
			// throws.
			InitCom(index, item.GetComponent<AComponent>());
		}
		public ScrollLoopItemEx(int index, AComponent aCom)
		{
			InitCom(index, aCom);
		}
		private void InitCom(int index, AComponent aCom)
		{
			dataIndex = index;
			m_rootACom = aCom;
			m_rootACom.InitComponent();
		}

		public void SetButtonClickEvent(string key, UnityAction ev)
		{
			m_rootACom.SetButtonClickEvent(key, ev);
		}

		public GameObject GetGameObject(string key)
		{
			return m_rootACom.GetGameObject(key);
		}

		public void SetPointerExHandle<T>(string key, UnityAction<PointerEventData> ev) where T : PointerBaseHandle
		{
			m_rootACom.SetPointerExHandle<T>(key, ev);
		}

		public virtual T GetComp<T>(string key) where T : Component
		{
			return m_rootACom.GetComp<T>(key);
		}
	}
}
