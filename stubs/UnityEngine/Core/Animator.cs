// Stand-in for Unity's Animator (see README): keeps its controller, speed and the last state played.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		internal string stateName;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			this.stateName = stateName;
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, 0f);
		}
	}
}
