// Stand-in for Unity's UI controls (see README): Selectable, Button, Toggle, Slider keep their state; Button raises onClick.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public UnityEvent onClick = new UnityEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Any pointer button clicks here; Unity's Button ignores all but the left button.
			if (isActiveAndEnabled && interactable)
				onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public bool isOn = true;

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable)
				isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[SerializeField] private float m_Value;
		public float maxValue = 1f;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, 0f, maxValue); }
		}
	}
}
