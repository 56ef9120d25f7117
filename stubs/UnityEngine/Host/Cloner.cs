// Stand-in for Unity's Instantiate (see README): a deep copy of the object tree; serialized fields are copied and
// references into the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Transform parent)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
				return original.CloneAsset();
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(srcGo, map);
			foreach (var pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			copy.name = srcGo.name + "(Clone)";
			if (parent != null)
				copy.transform.SetParent(parent, false);
			EngineHost.Refresh(copy);
			return original is GameObject ? copy : map[original];
		}

		private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name, false);
			dst.activeSelfValue = src.activeSelfValue;
			dst.tag = src.tag;
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.children)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				EngineHost.roots.Remove(cc);
				cc.transform.parentTrans = dst.transform;
				dst.transform.children.Add(cc.transform);
			}
			return dst;
		}

		//Unity 序列化的字段：public 或 [SerializeField]，且非 [NonSerialized]
		private static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields))
				return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						list.Add(f);
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(src.GetType()))
			{
				object v;
				if (TryCopy(f.GetValue(src), map, out v))
					f.SetValue(dst, v);
			}
		}

		private static bool TryCopy(object v, Dictionary<Object, Object> map, out object result)
		{
			result = v;
			// A null field stays null here; Unity's serializer gives null arrays, lists and
			// serializable class fields a new empty instance.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
				return true;
			Type t = v.GetType();
			if (v is Object o)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
					result = mapped;
				return true;
			}
			if (v is UnityEvent)
			{
				//运行时添加的监听不随实例化复制
				result = Activator.CreateInstance(t);
				return true;
			}
			if (v is Delegate)
				return false;
			// Structs are copied whole, so Object references inside them still point into the
			// original tree; Unity remaps them.
			if (t.IsValueType)
				return true;
			if (t.IsArray)
			{
				var arr = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					object e;
					if (TryCopy(arr.GetValue(i), map, out e))
						na.SetValue(e, i);
				}
				result = na;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)v)
				{
					object e;
					nl.Add(TryCopy(item, map, out e) ? e : null);
				}
				result = nl;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				result = n;
				return true;
			}
			return false;
		}
	}
}
