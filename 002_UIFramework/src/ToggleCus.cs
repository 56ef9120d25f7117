using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
	[ReplaceComponent(typeof(Toggle))]
	public class ToggleCus : Toggle
	{
#if UNITY_EDITOR
		protected override void OnValidate()
		{
		}

		protected override void Reset()
		{
		}
#endif
	}
}
