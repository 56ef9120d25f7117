/*
 * Caches loaded AssetBundles by pack path, with a count of handed-out assets per pack.
 * InitManifest must run before LoadAsset. Each successful LoadAsset raises the pack's count and
 * returns an AssetObject whose UnLoad calls Release. When the count drops to zero the bundle is
 * unloaded and forgotten, so the next load opens the file again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ABundle
{
    /// <summary>
    /// 资源包管理：包按路径加载一次，按引用计数卸载
    /// </summary>
    public class BundleManager
    {
        private string rootPath;
        private Dictionary<string, AssetBundle> bundleDic;
        private Dictionary<string, int> refCountDic;

        /// <summary>
        /// rootPath 为空时用 streamingAssetsPath
        /// </summary>
        public BundleManager(string rootPath)
        {
            this.rootPath = rootPath;
        }

        public void InitManifest()
        {
            if (string.IsNullOrEmpty(rootPath))
            {
                rootPath = Application.streamingAssetsPath;
            }
            bundleDic = new Dictionary<string, AssetBundle>();
            refCountDic = new Dictionary<string, int>();
        }

        public AssetObject LoadAsset(string packPath, string assetName, Type type)
        {
            if (!bundleDic.TryGetValue(packPath, out AssetBundle bundle))
            {
                // Packs load from rootPath plus "/" plus the pack path; a failed load returns null
                // and caches nothing.
                bundle = AssetBundle.LoadFromFile(rootPath + "/" + packPath);
                if (bundle == null)
                {
                    return null;
                }
                bundleDic.Add(packPath, bundle);
                refCountDic.Add(packPath, 0);
            }
            UnityEngine.Object asset = bundle.LoadAsset(assetName, type);
            if (asset == null)
            {
                return null;
            }
            // Counting happens only after the asset is found: two loads from one pack give 2, and
            // two UnLoad calls bring it to 0 and unload the pack.
            refCountDic[packPath]++;
            return new AssetObject(this, packPath, asset);
        }

        public void Release(string packPath)
        {
            if (refCountDic == null || !refCountDic.ContainsKey(packPath))
            {
                return;
            }
            refCountDic[packPath]--;
            if (refCountDic[packPath] <= 0)
            {
                // Unload(false) drops the bundle but keeps assets already loaded from it in
                // memory.
                bundleDic[packPath].Unload(false);
                bundleDic.Remove(packPath);
                refCountDic.Remove(packPath);
            }
        }

        public void Destroy()
        {
            if (bundleDic == null)
            {
                return;
            }
            foreach (var item in bundleDic)
            {
                item.Value.Unload(false);
            }
            // After Destroy both dictionaries are null: Release returns early, while LoadAsset
            // throws until InitManifest runs again.
            bundleDic = null;
            refCountDic = null;
        }
    }
}
