/*
 * Builds a name-to-GameObject map of a prefab's descendants so views can look up children by name.
 * The walk is depth first; a nested AComponent is itself registered, but its own children are left
 * to it. InitComponent must run before lookups, otherwise GetGameObject returns null. The button
 * and pointer helpers build on the same lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIFramework
{
	/// <summary>
	/// 预制体组件注册：按名字查找子物体（子AComponent下的物体由其自己管理）
	/// </summary>
	public class AComponent : MonoBehaviour
	{
		private Dictionary<string, GameObject> goDic;

		public Transform trans
		{
			get { return transform; }
		}

		public RectTransform rectTrans
		{
			get { return transform as RectTransform; }
		}

		//注册所有子物体（同名取第一个），预制体复用时可再次调用
		public void InitComponent()
		{
			// A new dictionary drops the entries of any earlier call, so a rerun reflects the
			// current hierarchy.
			goDic = new Dictionary<string, GameObject>();
			RegisterChild(trans);
		}

		private void RegisterChild(Transform parent)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				// Depth-first order decides duplicates, so a grandchild under an earlier sibling
				// wins over a later direct child with the same name.
				if (!goDic.ContainsKey(child.name))
				{
					goDic.Add(child.name, child.gameObject);
				}
				//子AComponent的子物体不注册
				if (child.GetComponent<AComponent>() == null)
				{
					RegisterChild(child);
				}
			}
		}

		public GameObject GetGameObject(string key)
		{
			GameObject go = null;
			if (goDic != null)
			{
				goDic.TryGetValue(key, out go);
			}
			return go;
		}

		public T GetComp<T>(string key) where T : Component
		{
			GameObject go = GetGameObject(key);
			if (go == null)
			{
				return null;
			}
			return go.GetComponent<T>();
		}

		//按钮点击（替换之前的监听）
		public void SetButtonClickEvent(string key, UnityAction ev)
		{
			Button button = GetComp<Button>(key);
			// GetComp returns null for a missing key or for an object without a Button, which
			// throws NullReferenceException here.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(ev);
		}

		public void SetPointerExHandle<T>(string key, UnityAction<PointerEventData> ev) where T : PointerBaseHandle
		{
			GetGameObject(key).GetMissOrAddComponent<T>().SetEvent(ev);
		}
	}
}
