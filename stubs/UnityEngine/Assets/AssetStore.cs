// Stand-in for Unity's asset database (see README): assets are files under the Assets folder; prefabs are JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.U2D;

namespace UnityEngine
{
	/// <summary>
	/// Finds an asset file under Root, trying the extensions in order when the path has none, and
	/// keeps only a file whose type fits the one asked for; each result is cached by full path and
	/// type until Clear, so repeated loads give the same object.
	/// </summary>
	internal static class AssetStore
	{
		private static readonly string[] extensions = { ".prefab", ".bytes", ".txt", ".json", ".mat", ".controller", ".spriteatlas", ".png" };
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static string root;

		//环境变量 UNITY_ASSETS，否则向上查找带 Resources 子目录的 Assets 文件夹
		public static string Root
		{
			get
			{
				if (root == null)
				{
					root = Environment.GetEnvironmentVariable("UNITY_ASSETS");
					if (string.IsNullOrEmpty(root))
						root = Search(Directory.GetCurrentDirectory()) ?? Search(AppContext.BaseDirectory) ?? Path.GetFullPath("Assets");
				}
				return root;
			}
		}

		private static string Search(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string a = Path.Combine(d.FullName, "Assets");
				if (Directory.Exists(Path.Combine(a, "Resources")))
					return a;
			}
			return null;
		}

		public static void Clear()
		{
			cache.Clear();
			root = null;
		}

		//path 不带扩展名时按类型找同名文件；带扩展名且文件存在时取该文件
		public static Object Load(string path, Type type)
		{
			string file = null;
			if (File.Exists(path) && Path.HasExtension(path))
				file = path;
			else
			{
				foreach (var ext in extensions)
					if (File.Exists(path + ext) && KindOf(ext, type) != null)
					{
						file = path + ext;
						break;
					}
			}
			Type kind = file == null ? null : KindOf(Path.GetExtension(file).ToLowerInvariant(), type);
			if (kind == null)
				return null;
			string key = Path.GetFullPath(file) + "|" + kind.Name;
			Object obj;
			if (!cache.TryGetValue(key, out obj))
			{
				obj = Read(file, kind);
				cache[key] = obj;
			}
			return obj;
		}

		private static Type KindOf(string ext, Type type)
		{
			Type kind;
			switch (ext)
			{
				case ".prefab": kind = typeof(GameObject); break;
				case ".mat": kind = typeof(Material); break;
				case ".controller": kind = typeof(RuntimeAnimatorController); break;
				case ".spriteatlas": kind = typeof(SpriteAtlas); break;
				case ".png": kind = type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D); break;
				default: kind = typeof(TextAsset); break;
			}
			return type.IsAssignableFrom(kind) ? kind : null;
		}

		private static Object Read(string file, Type kind)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			Object obj;
			if (kind == typeof(GameObject))
				return PrefabLoader.Load(File.ReadAllText(file, Encoding.UTF8));
			if (kind == typeof(TextAsset))
				obj = new TextAsset(File.ReadAllBytes(file));
			else
				obj = (Object)Activator.CreateInstance(kind, true);
			obj.name = name;
			return obj;
		}
	}
}
