// Stand-in for Unity's MonoBehaviour (see README): the frame loop calls its messages by reflection.
using System;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool onState;   //已调用 OnEnable 且未 OnDisable
	}
}
