/*
 * Boots the game: it sets bundle debug flags, starts the asset bundle system with a state
 * callback, and outside development mode creates the update UI and routes bundle confirm prompts
 * to it. The callback forwards progress to that UI, shows a mandatory update dialog, or on
 * 哈希变化可以更新zip loads the hotfix code. LoadFinish tears the update UI down afterwards.
 */
using System;
using UnityEngine;

public class MainGame : MonoBehaviour
{
    public bool development = false;
    public bool isABundleDebug = false;
    public bool isLoadDllModel = false;
    public bool isCheckUpdate = false;

    ABundle.ABundleAsset bundleAsset;

    UIABundleUpdate uIABundleUpdate;
    // Start is called before the first frame update
    void Start()
    {
        enabled = false;
        // Inspector values for these two flags are overridden, so the hotfix assembly path is
        // taken.
        development = false;
        isLoadDllModel = true;
        ABundle.ABundleVersion.development = development;
        ABundle.ABundleVersion.isDebug = isABundleDebug;
        this.bundleAsset = new ABundle.ABundleAsset();
        bundleAsset.Initialize(isCheckUpdate, BundleAssetInitFinish);
        if (!development)
        {
            uIABundleUpdate = new UIABundleUpdate();
            ABundle.ABundleVersion.confimCancelEvent = (msg, ev) =>
            {
                uIABundleUpdate.PopupComfigCancel(msg, ev);
            };
        }
    }

    void BundleAssetInitFinish(ABundle.ABundleStateEnum aBundleState, string msg, float process)
    {
        if (aBundleState == ABundle.ABundleStateEnum.哈希变化可以更新zip)
        {
            // Later bundle prompts no longer go to the update UI once loading begins.
            ABundle.ABundleVersion.confimCancelEvent = null;
            LoadGame();           
        }
        else if (aBundleState == ABundle.ABundleStateEnum.强制更新)
        {
            string strmsg = "";
            if (string.IsNullOrEmpty(msg))
            {
                strmsg = "有新版本更新了！！\n请前往平台进行更新,谢谢支持";
            }
            else
            {
                // The TextMeshPro link tag lets UIABundleUpdate open msg when the text is clicked.
                strmsg = "有新版本更新了！！\n<link=\"" + msg + "\"><u>" + msg + "</u></link>";
            }

            // With a link, OK opens it and cancel quits; without one, either button quits.
            uIABundleUpdate.PopupComfigCancel(strmsg, (isOk) =>
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    if (isOk)
                    {
                        Application.OpenURL(msg);
                    }
                    else
                    {
                        Application.Quit();
                    }
                }
                else
                {
                    Application.Quit();
                }
            });
        }
        else
        {
            // Null in development mode, where no update UI exists.
            if (uIABundleUpdate != null)
            {
                uIABundleUpdate.UpdateInfo(msg, process);
            }
        }

    }

    private void LoadGame()
    {
        if (isLoadDllModel)
        {
            ABundle.AssetObject assetObject = bundleAsset.LoadAsset("FilePack/Hotfix/HotfixScript", typeof(TextAsset));
            if (assetObject != null && assetObject.asset != null)
            {
                var asset = assetObject.asset as TextAsset;
                // Decompresses and converts the asset bytes, loads them as an assembly and
                // resolves the client type.
                System.Type type = System.Reflection.Assembly.Load(ABundle.ABundleUtil.BytesToDnCode(ABundle.ABundleUtil.DecompressBytes(asset.bytes))).GetType("HotfixScript.GameClient");
                bundleAsset.Destroy();
                bundleAsset = null;
                // Init is called as a static method with no arguments, after the bundle system is
                // destroyed.
                type.GetMethod("Init").Invoke(null, null);
                return;
            }
            else
            {
                Debug.LogError("加载DLL发生错误：文件不存在");
            }
        }
        else
        {
            bundleAsset.Destroy();
            bundleAsset = null;
            HotfixScript.GameClient.Init();
        }

    }

    public void LoadFinish()
    {
        if (uIABundleUpdate != null)
        {
            uIABundleUpdate.Destroy();
            uIABundleUpdate = null;
        }
    }
}
