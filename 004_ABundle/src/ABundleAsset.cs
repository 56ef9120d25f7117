/*
 * Runs asset start-up as a small state machine that a helper MonoBehaviour drives each frame. With
 * update checks on, it fetches a JSON version file and stops with 强制更新 when the server version is
 * higher. Otherwise, including when the request fails, it creates a BundleManager rooted at
 * streamingAssetsPath. Progress goes to the initEvent callback, and LoadAsset only works after the
 * 加载资源 step has run. Destroy stops the helper, frees the request and unloads every bundle.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace ABundle
{
    /// <summary>
    /// 资源入口：Initialize 后自己逐帧推进（检查版本、准备资源包），通过回调报告状态；
    /// 资源从 streamingAssetsPath 下的包读取
    /// </summary>
    public class ABundleAsset
    {
        /// <summary>
        /// Shape of the version JSON read with JsonUtility, so the field names must match its keys.
        /// </summary>
        [Serializable]
        private class VersionInfo
        {
            public string version;
            public string url;
        }

        private Action<ABundleStateEnum, string, float> initEvent;
        private ABundleStateEnum state;
        private BundleManager bundleManager;
        private ABundleAssetUpdate assetUpdate;
        private UnityWebRequest versionRequest;
        private UnityWebRequestAsyncOperation versionOperation;

        public void Initialize(bool isCheckUpdate, Action<ABundleStateEnum, string, float> initEvent)
        {
            this.initEvent = initEvent;
            if (isCheckUpdate)
            {
                // 版本文件地址，可用环境变量 ABUNDLE_VERSION_URL 设置
                string url = Environment.GetEnvironmentVariable("ABUNDLE_VERSION_URL");
                // A missing or empty variable falls back to a built-in default address.
                versionRequest = UnityWebRequest.Get(string.IsNullOrEmpty(url) ? "http://127.0.0.1:8090/version" : url);
                versionOperation = versionRequest.SendWebRequest();
                state = ABundleStateEnum.检查版本;
            }
            else
            {
                state = ABundleStateEnum.加载资源;
            }
            // The helper object supplies Unity's per-frame Update until StopUpdate destroys it.
            GameObject go = new GameObject("ABundleAsset");
            assetUpdate = go.AddComponent<ABundleAssetUpdate>();
            assetUpdate.bundleAsset = this;
        }

        /// <summary>
        /// 每帧由 ABundleAssetUpdate 调用
        /// </summary>
        public void Update()
        {
            if (state == ABundleStateEnum.检查版本)
            {
                if (!versionOperation.isDone)
                {
                    // Download progress is halved, so checking fills 0 to 0.5 of the overall bar.
                    Report(ABundleStateEnum.检查版本, "检查版本...", versionOperation.progress * 0.5f);
                    return;
                }
                VersionInfo info = null;
                if (versionRequest.result == UnityWebRequest.Result.Success)
                {
                    info = JsonUtility.FromJson<VersionInfo>(versionRequest.downloadHandler.text);
                }
                // The request is disposed before branching, so neither outcome leaves it open.
                versionRequest.Dispose();
                versionRequest = null;
                // 服务器的版本更新时强制更新，否则（含请求失败）继续
                if (info != null && CompareVersion(info.version, ABundleVersion.version) > 0)
                {
                    StopUpdate();
                    // Here the message argument carries the update url from the version file.
                    Report(ABundleStateEnum.强制更新, info.url, 1f);
                    return;
                }
                // There is no return here, so loading starts in the same frame once the check
                // passes.
                state = ABundleStateEnum.加载资源;
            }
            if (state == ABundleStateEnum.加载资源)
            {
                bundleManager = new BundleManager(null);
                bundleManager.InitManifest();
                // State is set to InitFinish but only reported on the next frame, after this
                // frame's 0.9 report.
                state = ABundleStateEnum.InitFinish;
                Report(ABundleStateEnum.加载资源, "加载资源...", 0.9f);
                return;
            }
            StopUpdate();
            Report(ABundleStateEnum.InitFinish, "加载完成", 1f);
            // Both final states are reported back to back in one frame, and StopUpdate above ends
            // the per-frame calls.
            Report(ABundleStateEnum.哈希变化可以更新zip, "加载完成", 1f);
        }

        private void Report(ABundleStateEnum aBundleState, string msg, float progress)
        {
            if (ABundleVersion.isDebug)
            {
                Debug.Log("ABundleAsset: " + aBundleState + " " + msg + " " + progress);
            }
            if (initEvent != null)
            {
                initEvent(aBundleState, msg, progress);
            }
        }

        /// <summary>
        /// 比较 a.b.c 形式的版本号，缺少的位按0
        /// </summary>
        private static int CompareVersion(string a, string b)
        {
            string[] aa = (a ?? "").Split('.');
            string[] bb = (b ?? "").Split('.');
            // Parts compare as numbers, so 1.10 beats 1.9 and 1.0 equals 1.0.0; parts that fail to
            // parse count as 0.
            for (int i = 0; i < Math.Max(aa.Length, bb.Length); i++)
            {
                int.TryParse(i < aa.Length ? aa[i] : "0", out int x);
                int.TryParse(i < bb.Length ? bb[i] : "0", out int y);
                if (x != y)
                {
                    return x.CompareTo(y);
                }
            }
            return 0;
        }

        private void StopUpdate()
        {
            if (assetUpdate != null)
            {
                GameObject.Destroy(assetUpdate.gameObject);
                assetUpdate = null;
            }
        }

        public AssetObject LoadAsset(string fullPath, Type type)
        {
            int index = fullPath.LastIndexOf('/');
            // "ui/main/Panel" splits into pack "ui/main" and asset "Panel"; a path with no slash
            // throws ArgumentOutOfRangeException.
            return LoadAsset(fullPath.Substring(0, index), fullPath.Substring(index + 1), type);
        }

        public AssetObject LoadAsset(string packPath, string assetName, Type type)
        {
            // bundleManager stays null until the 加载资源 step, so calls before it throw
            // NullReferenceException.
            return bundleManager.LoadAsset(packPath, assetName, type);
        }

        public void Destroy()
        {
            StopUpdate();
            if (versionRequest != null)
            {
                versionRequest.Dispose();
                versionRequest = null;
            }
            if (bundleManager != null)
            {
                bundleManager.Destroy();
                bundleManager = null;
            }
            // Clearing the callback means nothing more is reported after Destroy.
            initEvent = null;
        }
    }
}
