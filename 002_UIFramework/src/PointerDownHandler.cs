/*
 * Forwards Unity pointer-down events on this object to the callback given to SetEvent.
 */
using UnityEngine.EventSystems;

namespace UIFramework
{
	public class PointerDownHandler : PointerBaseHandle, IPointerDownHandler
	{
		public void OnPointerDown(PointerEventData eventData)
		{
			CallPointerEvent(eventData);
		}
	}
}
