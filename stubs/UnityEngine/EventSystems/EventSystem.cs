// Stand-in for Unity's EventSystem (see README): the console delivers the pointer events.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		//场景中第一个激活的 EventSystem
		public static EventSystem current
		{
			get
			{
				foreach (var go in EngineHost.AllActive())
				{
					var es = go.GetComponent<EventSystem>();
					if (es != null && es.enabled)
						return es;
				}
				return null;
			}
		}
	}
}
