// Stand-in for Unity's Transform (see README): the object tree; positions add up along parents (no rotation maths).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform parentTrans;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[SerializeField] private Vector3 m_LocalPosition;
		[SerializeField] private Vector3 m_LocalScale = Vector3.one;
		[SerializeField] private Vector3 m_LocalEulerAngles;

		public Transform parent
		{
			get { return parentTrans; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return parentTrans == null ? this : parentTrans.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTrans)
				return;
			Vector3 world = position;
			bool wasActive = go.activeInHierarchy;
			if (parentTrans != null)
				parentTrans.children.Remove(this);
			else
				EngineHost.roots.Remove(go);
			parentTrans = p;
			if (p != null)
				p.children.Add(this);
			else if (!go.isAsset)
				EngineHost.roots.Add(go);
			if (worldPositionStays)
				position = world;
			if (wasActive != go.activeInHierarchy || p != null)
				EngineHost.Refresh(go);
		}

		//按 "a/b/c" 路径查找子节点（含未激活的）
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children)
					if (c.name == part)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public int GetSiblingIndex()
		{
			return parentTrans == null ? EngineHost.roots.IndexOf(go) : parentTrans.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			// Root objects keep their order here; Unity also reorders root objects in the scene.
			if (parentTrans == null)
				return;
			var list = parentTrans.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 position
		{
			get { return parentTrans == null ? m_LocalPosition : parentTrans.position + m_LocalPosition; }
			set { m_LocalPosition = parentTrans == null ? value : value - parentTrans.position; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalEulerAngles; }
			set { m_LocalEulerAngles = value; }
		}

		public void Rotate(Vector3 eulers)
		{
			// Adds to the Euler angles; Unity composes the turn as a rotation, which differs once
			// several axes turn.
			m_LocalEulerAngles += eulers;
		}

		/// <summary>
		/// Does nothing here; Unity turns the transform to face the point.
		/// </summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
		}
	}
}
