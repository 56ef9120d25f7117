/*
 * Returns the existing component of type T, adding one only when none exists, so repeated calls
 * reuse it.
 */
using UnityEngine;

namespace UIFramework
{
	public static class GameObjectExtension
	{
		//获取组件，没有则添加
		public static T GetMissOrAddComponent<T>(this GameObject go) where T : Component
		{
			T comp = go.GetComponent<T>();
			if (comp == null)
			{
				comp = go.AddComponent<T>();
			}
			return comp;
		}
	}
}
