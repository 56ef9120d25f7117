// Stand-in for Unity's prefab assets (see README): a prefab is a small JSON file
// {"name":..,"active":..,"components":[{"type":..,"fields":{..}}],"children":[..]}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		private static int assemblyCount;

		public static GameObject Load(string json)
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (var doc = JsonDocument.Parse(json, options))
			{
				var pending = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = Build(doc.RootElement, null, pending);
				foreach (var pair in pending)
					foreach (var field in pair.Value.EnumerateObject())
						SetMember(pair.Key, field.Name, field.Value, root);
				return root;
			}
		}

		private static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
		{
			JsonElement v;
			var go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
			if (e.TryGetProperty("active", out v))
				go.activeSelfValue = v.GetBoolean();
			if (e.TryGetProperty("tag", out v))
				go.tag = v.GetString();
			if (parent != null)
			{
				go.transform.parentTrans = parent;
				parent.children.Add(go.transform);
			}
			if (e.TryGetProperty("components", out v))
				foreach (var ce in v.EnumerateArray())
				{
					string typeName = ce.GetProperty("type").GetString();
					Type type = FindType(typeName);
					if (type == null)
					{
						Debug.LogError("prefab " + go.name + ": unknown component type " + typeName);
						continue;
					}
					var c = (Component)Activator.CreateInstance(type, true);
					go.Attach(c);
					JsonElement fields;
					if (ce.TryGetProperty("fields", out fields))
						pending.Add(new KeyValuePair<Component, JsonElement>(c, fields));
				}
			if (e.TryGetProperty("children", out v))
				foreach (var child in v.EnumerateArray())
					Build(child, go.transform, pending);
			return go;
		}

		//短名或全名，在所有已加载的程序集中查找组件类型；同名时后加载的程序集优先
		internal static Type FindType(string name)
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (assemblies.Length != assemblyCount)
			{
				typeCache.Clear();
				assemblyCount = assemblies.Length;
			}
			Type found;
			if (typeCache.TryGetValue(name, out found))
				return found;
			for (int i = assemblies.Length - 1; i >= 0; i--)
			{
				Type[] types;
				try
				{
					types = assemblies[i].GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types;
				}
				foreach (var t in types)
					if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t) && (found == null || (t.FullName == name && found.FullName != name)))
						found = t;
			}
			if (found != null)
				typeCache[name] = found;
			return found;
		}

		private static void SetMember(Component c, string name, JsonElement value, GameObject root)
		{
			// Only public fields and properties are set, so a private field marked SerializeField
			// cannot be filled from a prefab in this stub, unlike Unity, which serializes such
			// fields.
			var field = c.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			var prop = field == null ? c.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance) : null;
			if (field == null && (prop == null || !prop.CanWrite))
			{
				Debug.LogError("prefab " + root.name + ": " + c.GetType().Name + " has no member " + name);
				return;
			}
			object v = Convert(value, field != null ? field.FieldType : prop.PropertyType, root);
			if (field != null)
				field.SetValue(c, v);
			else
				prop.SetValue(c, v);
		}

		private static object Convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return null;
			if (t == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool))
				return v.GetBoolean();
			if (t.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive)
				return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
			{
				var f = new List<float>();
				foreach (var x in v.EnumerateArray())
					f.Add((float)x.GetDouble());
				while (f.Count < 4)
					f.Add(t == typeof(Color) ? 1f : 0f);
				if (t == typeof(Vector2))
					return new Vector2(f[0], f[1]);
				if (t == typeof(Vector3))
					return new Vector3(f[0], f[1], f[2]);
				return new Color(f[0], f[1], f[2], f[3]);
			}
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				//相对预制体根节点的路径
				string path = v.GetString();
				Transform target = string.IsNullOrEmpty(path) || path == "." ? root.transform : root.transform.Find(path);
				if (target == null)
					return null;
				if (t == typeof(GameObject))
					return target.gameObject;
				return typeof(Transform).IsAssignableFrom(t) ? target : target.gameObject.GetComponent(t);
			}
			// Arrays, lists and any other type not handled above throw here, unlike Unity, which
			// serializes arrays and lists of supported types.
			throw new NotSupportedException("prefab field of type " + t.Name);
		}
	}
}
