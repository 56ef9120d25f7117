// Stand-in for Unity's AssetBundle (see README): a bundle is a folder; LoadAsset reads <folder>/<name>.<ext>.
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private string folder;

		//文件夹不存在时为 null
		public static AssetBundle LoadFromFile(string path)
		{
			if (!Directory.Exists(path))
				return null;
			return new AssetBundle { folder = path, name = Path.GetFileName(path.TrimEnd('/', '\\')) };
		}

		public Object LoadAsset(string name, Type type)
		{
			return AssetStore.Load(Path.Combine(folder, name), type);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
