// Stand-in for Unity's Resources (see README): Load reads Assets/Resources/<path>.<ext>.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			return AssetStore.Load(Path.Combine(AssetStore.Root, "Resources", path), systemTypeInstance);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Frees nothing and is already done, unlike Unity, which unloads unused assets
			// asynchronously.
			return new AsyncOperation { done = true };
		}
	}
}
