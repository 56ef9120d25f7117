// Stand-in for Unity's Component (see README).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Each property reaches its GameObject through go; while go is null, name falls back to the
	/// object's own name.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go == null ? null : go.transform; }
		}

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if (go == null) base.name = value; else go.name = value; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}
	}
}
