// Stand-in for Unity's ScrollRect (see README): only its content; no scrolling.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
	}
}
