// Stand-in for the Unity player loop (see README): scene roots, MonoBehaviour messages by reflection, the frame loop,
// end-of-frame Destroy, scene loading, and the text console (Console.cs) that stands in for the screen and touch input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Task> webTasks = new List<Task>();
		internal static readonly List<KeyValuePair<AsyncOperation, int>> sceneLoads = new List<KeyValuePair<AsyncOperation, int>>();
		internal static bool quit;
		private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

		//清空所有对象、场景状态、PlayerPrefs 缓存和时间
		public static void Reset()
		{
			foreach (var go in roots.ToArray())
				Kill(go, false);
			roots.Clear();
			destroyQueue.Clear();
			sceneLoads.Clear();
			lock (webTasks)
				webTasks.Clear();
			AssetStore.Clear();
			PlayerPrefs.prefs = null;
			U2D.SpriteAtlasManager.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
			Input.Reset();
			quit = false;
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !quit; i++)
				Frame();
		}

		public static void Wait(float seconds)
		{
			RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime - 1e-4)));
		}

		private static void Frame()
		{
			WaitForRequests();
			Time.frameCount++;
			Time.time += Time.deltaTime;
			var list = ActiveBehaviours();
			foreach (var mb in list)
				if (!mb.started && mb.onState && !mb.destroyed)
				{
					mb.started = true;
					Message(mb, "Start");
				}
			// FixedUpdate runs exactly once per frame, before Update; Unity runs it as many times
			// as fixed steps fit in the elapsed time, possibly none.
			foreach (var name in new[] { "FixedUpdate", "Update", "LateUpdate" })
				foreach (var mb in list)
					if (mb.started && mb.onState && !mb.destroyed && !quit)
						Message(mb, name);
			ProcessDestroyQueue();
			for (int i = sceneLoads.Count - 1; i >= 0; i--)
				if (sceneLoads[i].Value < Time.frameCount)
				{
					var op = sceneLoads[i].Key;
					sceneLoads.RemoveAt(i);
					foreach (var go in roots.ToArray())
						if (!go.keepOnLoad)
							DestroyNow(go);
					op.done = true;
				}
		}

		//激活状态变化后补发 Awake / OnEnable / OnDisable
		internal static void Refresh(GameObject go)
		{
			if (!go.InScene)
				return;
			foreach (var c in go.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (!mb.awoken && go.activeInHierarchy)
				{
					mb.awoken = true;
					Message(mb, "Awake");
				}
				bool on = mb.awoken && !mb.destroyed && mb.enabled && go.activeInHierarchy;
				if (on != mb.onState)
				{
					mb.onState = on;
					Message(mb, on ? "OnEnable" : "OnDisable");
				}
			}
			foreach (var child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m != null)
				Call(mb, m, null);
		}

		internal static MethodInfo FindMessage(Type type, string name)
		{
			var key = (type, name);
			MethodInfo m;
			if (messageCache.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			messageCache[key] = m;
			return m;
		}

		//像 Unity 一样：脚本中的异常记录后继续
		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void ProcessDestroyQueue()
		{
			while (destroyQueue.Count > 0)
			{
				var arr = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in arr)
					DestroyNow(o);
			}
		}

		private static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject go)
			{
				Transform p = go.transform.parentTrans;
				if (p != null)
					p.children.Remove(go.transform);
				else
					roots.Remove(go);
				go.transform.parentTrans = null;
				Kill(go, true);
			}
			else if (o is Component c)
			{
				// Destroying a Transform is silently ignored here; Unity logs an error that the
				// Transform cannot be destroyed.
				if (c is Transform)
					return;
				if (c is MonoBehaviour mb)
					Die(mb);
				c.destroyed = true;
				c.go?.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		private static void Kill(GameObject go, bool messages)
		{
			foreach (var c in go.components.ToArray())
			{
				if (messages && c is MonoBehaviour mb)
					Die(mb);
				c.destroyed = true;
			}
			foreach (var child in go.transform.children.ToArray())
				Kill(child.gameObject, messages);
			go.destroyed = true;
		}

		private static void Die(MonoBehaviour mb)
		{
			if (mb.onState)
			{
				mb.onState = false;
				Message(mb, "OnDisable");
			}
			if (mb.awoken)
				Message(mb, "OnDestroy");
		}

		//网络请求未完成时按真实时间等待（最多 5 秒），模拟时间不会跑在服务器前面
		private static void WaitForRequests()
		{
			Task[] tasks;
			lock (webTasks)
			{
				webTasks.RemoveAll(t => t.IsCompleted);
				tasks = webTasks.ToArray();
			}
			if (tasks.Length > 0)
			{
				try
				{
					Task.WaitAll(tasks, 5000);
				}
				catch (AggregateException)
				{
				}
			}
		}

		internal static void Quit()
		{
			if (quit)
				return;
			Print("Quit");
			foreach (var mb in ActiveBehaviours())
				Message(mb, "OnApplicationQuit");
			// Objects stay alive after quitting here; Unity then disables and destroys them,
			// calling OnDisable and OnDestroy.
			quit = true;
		}

		//激活的物体（先序）；给出 root 时只取其子树
		internal static List<GameObject> AllActive(GameObject root = null)
		{
			var result = new List<GameObject>();
			foreach (var go in root == null ? roots.ToArray() : new[] { root })
				AddActive(go, result);
			return result;
		}

		private static List<MonoBehaviour> ActiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in AllActive())
				foreach (var c in go.components)
					if (c is MonoBehaviour mb && mb.onState)
						list.Add(mb);
			return list;
		}

		private static void AddActive(GameObject go, List<GameObject> result)
		{
			if (!go.activeSelf)
				return;
			result.Add(go);
			foreach (var child in go.transform.children)
				AddActive(child.gameObject, result);
		}

		//完整路径；同名兄弟中第 k 个（k>1）写作 name#k
		internal static string PathOf(GameObject go)
		{
			Transform p = go.transform.parentTrans;
			string seg = go.name;
			int k = 1;
			foreach (var s in p == null ? roots : p.children.Select(t => t.gameObject))
			{
				if (s == go)
					break;
				if (s.name == go.name)
					k++;
			}
			if (k > 1)
				seg += "#" + k;
			return p == null ? seg : PathOf(p.gameObject) + "/" + seg;
		}
	}
}
