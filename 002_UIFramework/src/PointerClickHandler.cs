/*
 * Forwards Unity click events on this object to the callback given to SetEvent.
 */
using UnityEngine.EventSystems;

namespace UIFramework
{
	public class PointerClickHandler : PointerBaseHandle, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData)
		{
			CallPointerEvent(eventData);
		}
	}
}
