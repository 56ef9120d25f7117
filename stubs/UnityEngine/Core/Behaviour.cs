// Stand-in for Unity's Behaviour (see README): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (go != null)
					EngineHost.Refresh(go);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && go != null && go.activeInHierarchy; }
		}
	}
}
