// Stand-in for Unity's GameObject (see README): name, active state, components, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum PrimitiveType { Cube = 3 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isAsset;   //资源（预制体）对象，不在场景中
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			// Every object gets a RectTransform here; Unity gives objects made this way a plain
			// Transform.
			Attach(new RectTransform());
			if (!asset)
				EngineHost.roots.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return activeSelfValue && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		//在场景中（根节点在场景根列表里）
		internal bool InScene
		{
			get { return !destroyed && !transform.root.gameObject.isAsset; }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			activeSelfValue = value;
			EngineHost.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return default(T);
			T t = GetComponent<T>();
			if (t != null)
				return t;
			foreach (Transform child in transform.children)
			{
				t = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (t != null)
					return t;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			EngineHost.Refresh(this);
			return c;
		}

		public static GameObject Find(string name)
		{
			// A leading slash does not tie the path to a root object here, unlike Unity; any
			// active object whose path ends with it matches.
			foreach (var go in EngineHost.AllActive())
				if (go.name == name || (name.Contains("/") && EngineHost.PathOf(go).EndsWith(name.TrimStart('/'))))
					return go;
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			// Only a MeshRenderer is added here; Unity also adds a MeshFilter and a collider.
			go.AddComponent<MeshRenderer>();
			return go;
		}

		//反射调用各脚本上的同名无参方法（含私有的）
		public void SendMessage(string methodName)
		{
			bool found = false;
			foreach (var c in components.ToArray())
			{
				MethodInfo m = c is MonoBehaviour ? EngineHost.FindMessage(c.GetType(), methodName) : null;
				if (m == null)
					continue;
				found = true;
				EngineHost.Call(c, m, null);
			}
			if (!found)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
