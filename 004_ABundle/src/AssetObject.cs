/*
 * Wraps one loaded asset and the pack it came from; each instance accounts for one reference count
 * in BundleManager.
 */
namespace ABundle
{
    /// <summary>
    /// 加载出的资源，用完调用 UnLoad 释放所在的包
    /// </summary>
    public class AssetObject
    {
        public UnityEngine.Object asset;

        private BundleManager bundleManager;
        private string packPath;

        public AssetObject(BundleManager bundleManager, string packPath, UnityEngine.Object asset)
        {
            this.bundleManager = bundleManager;
            this.packPath = packPath;
            this.asset = asset;
        }

        public void UnLoad()
        {
            if (bundleManager != null)
            {
                bundleManager.Release(packPath);
                // Nulling the manager makes repeated UnLoad calls release the pack only once.
                bundleManager = null;
            }
            asset = null;
        }
    }
}
