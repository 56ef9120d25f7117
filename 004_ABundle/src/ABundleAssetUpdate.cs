/*
 * MonoBehaviour whose Unity Update forwards each frame to its ABundleAsset, doing nothing while
 * none is assigned.
 */
using UnityEngine;

namespace ABundle
{
    /// <summary>
    /// 初始化期间驱动 ABundleAsset 的帧更新，完成后销毁
    /// </summary>
    public class ABundleAssetUpdate : MonoBehaviour
    {
        public ABundleAsset bundleAsset;

        void Update()
        {
            if (bundleAsset != null)
            {
                bundleAsset.Update();
            }
        }
    }
}
