/*
 * Base for pointer handlers: it stores one callback, and SetEvent replaces any earlier one.
 * Subclasses forward Unity pointer events through CallPointerEvent, which does nothing while no
 * callback is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UIFramework
{
	/// <summary>
	/// 指针事件基类
	/// </summary>
	public abstract class PointerBaseHandle : MonoBehaviour
	{
		protected UnityAction<PointerEventData> pointerEvent;

		public void SetEvent(UnityAction<PointerEventData> ev)
		{
			pointerEvent = ev;
		}

		protected void CallPointerEvent(PointerEventData eventData)
		{
			if (pointerEvent != null)
			{
				pointerEvent(eventData);
			}
		}
	}
}
