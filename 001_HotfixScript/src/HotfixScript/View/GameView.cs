/*
 * Boots the hotfix game layer. OnInit stores the singleton and adds the scene and asset
 * components, then waits for the "assetFinish" message to run Start. Start adds helper components,
 * parses the config tables and registers each UI class it can find by name in this assembly. It
 * then gives UIManager three callbacks (UI properties, asset load, asset unload), opens the fade
 * view and turns updates on. LoginSuccess leads to StartLoadGame, which switches to the Battle
 * scene and builds the battle view; ResetRefshAllGame tears that down and builds it again. UI
 * assets loaded through LoadAsset are kept in a dictionary keyed by the loaded object, so
 * DestroyAsset can unload them later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DataConfig;
using HttpRequest;
using UIFramework;
using ABundle;
using HotfixScript.PropertyData;
using HUnityFrame;
using System.Reflection;
using HotfixScript.Runtime;

namespace HotfixScript.View
{
    class GameView : TimerRuntime
    {
        /// <summary>
        /// Set in OnInit and cleared in OnDestroy; other classes such as TextPopup reach the timer
        /// system through it.
        /// </summary>
        public static GameView Instance;

        //缓存加载的UI资源  方便卸载释放
        Dictionary<UnityEngine.Object, AssetObject> uiAssetCacheDic;

        //运行参数
        public BattleEntityView battleEntityView;//战斗界面

        //运行值
        public float clearWaitTime = 0;

        /// <summary>
        /// Loaded from Resources in OnInit; it is null if that resource is missing or is not a
        /// Material, because `as` yields null.
        /// </summary>
        public Material UGUIGrayMat;

        //测试
        public bool isTestVersion = false;

        protected override void OnInit()
        {
            base.OnInit();
            Instance = this;
            // Stays disabled until Start sets enabled back to true, after UIManager has been
            // initialized.
            enabled = false;
            // 50 is only the starting capacity; the dictionary grows as more UI assets load.
            uiAssetCacheDic = new Dictionary<UnityEngine.Object, AssetObject>(50);
            //添加场景管理组件
            AddEntityObject<SceneManagerComp>();

            //等待资源完毕再执行后续
            AddMessageEvent("assetFinish", Start);

            // The assetFinish listener is registered before AssetComp is added, so the handler is
            // already in place when asset loading starts.
            AddEntityObject<AssetComp>();


            // Each LoginSuccess raise calls StartLoadGame again, which adds another GuideComp and
            // changes the scene again.
            EventSystem.Instance.AddEvent(EventIdDefine.LoginSuccess, StartLoadGame);

            UGUIGrayMat = Resources.Load("UGUIGrayMat") as Material;
        }
        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.LoginSuccess, StartLoadGame);
            // FadeViewInitFinish is only subscribed in Start, so this removal matters only if
            // Start has run.
            EventSystem.Instance.RemoveEvent(EventIdDefine.FadeViewInitFinish, EnterLogin);
            Instance = null;
        }

        /// <summary>
        /// 资源加载结束执行
        /// </summary>
        void Start()
        {
            AddEntityObject<ViewEventHelperComp>();//计算公用
            AddEntityObject<PlatformDataComp>();//平台登入组件
            AddEntityObject<PanleAdapterComp>();//广告组件

            // AddEntityObject creates the WebHttpRequest component, and the same call registers it
            // with Http.
            Http.RegisterExHttp(AddEntityObject<WebHttpRequest>());//注册Web请求

            //先解析配置表
            LoadConfigHelper.InitAllConfig(typeof(GameView).Assembly, LoadConfigDatas);

            //注册UI窗体类
            Assembly assembly = typeof(GameView).Assembly;
            // For each UI config row, the type "HotfixScript.View." + className is looked up in
            // this assembly; for example, className "UILoginView" resolves to
            // HotfixScript.View.UILoginView. Rows with no matching type are skipped and get no
            // view class.
            foreach (UIConfig uiConfig in UIConfigCategory.Instance.GetAll().Values)
            {
                Type type = assembly.GetType("HotfixScript.View." + uiConfig.className);
                if (type != null)
                {
                    UIManager.RegisterViewClass(uiConfig.Id, type);
                }
            }
            // UIManager now pulls view settings through LoadUIProperty, loads prefabs through
            // LoadAsset and releases them through DestroyAsset.
            UIManager.InitUI(LoadUIProperty, LoadAsset, DestroyAsset);

            //监听返回登入消息
            EventSystem.Instance.AddEvent(EventIdDefine.FadeViewInitFinish, EnterLogin);

            // The FadeViewInitFinish listener is added before this open, so a finish raised while
            // the fade view opens still reaches EnterLogin.
            UIManager.OpenView(UIConfigDefine.UIFadeInOutView, 0);//打开加载界面

            //运行完毕方法
            GameObject.Find("Main").SendMessage("LoadFinish");

            //开始更新
            enabled = true;
        }
        /// <summary>
        /// Opens the popup text view first, so popups work on either path. In test mode it builds a
        /// fixed identity, derives the save file name from user id, the gameId config string and
        /// the device id plus the data version, loads PlayerDatas from the persistent path and
        /// raises LoginSuccess directly. Otherwise it shows the login view.
        /// </summary>
        void EnterLogin()
        {
            UIManager.OpenView(UIConfigDefine.UIPopupTextView, 0);
            if (isTestVersion)
            {
                PlatformDataComp.Instance.userId = "test1234564545612345";
                PlatformDataComp.Instance.account_type = 2;
                PlatformDataComp.Instance.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
                var gameHash = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, new int[] { GameConfigType.gameId });
                PlatformDataComp.Instance.fileName = PlatformDataComp.Instance.GetSaveDataFileName(PlatformDataComp.Instance.userId, gameHash, SystemInfo.deviceUniqueIdentifier) + PlayerDatas.currDataVersion;
                PlayerDatas.Instance = new PlayerDatas(Application.persistentDataPath, PlatformDataComp.Instance.fileName);
                // A save with an empty nick gets the default "test" name.
                if (string.IsNullOrEmpty(PlayerDatas.Instance.playerPro.nick))
                {
                    PlayerDatas.Instance.playerPro.nick = "test";
                }
                PlayerDatas.Instance.settingPro.dataClearVersion = PlayerDatas.currDataVersion;
                EventSystem.Instance.CallEvent(EventIdDefine.LoginSuccess);
            }
            else
            {
                UIManager.OpenView(UIConfigDefine.UILoginView, 0);
            }
        }


        /// <summary>
        /// 开始加载游戏
        /// </summary>
        public void StartLoadGame()
        {
            AddEntityObject<GuideComp>();//新手引导
            // GuideComp is added right away, but the battle view is only created in the callback,
            // once the Battle scene change has finished.
            SceneManagerComp.Instance.ChangeScene("Battle", () =>
            {
                battleEntityView = AddEntityObject<BattleEntityView>();
            });
        }
        /// <summary>
        /// 重置刷新所有游戏
        /// </summary>
        public void ResetRefshAllGame()
        {
            // Closes every configured view except the fade, popup-text and popup-hurt views, so
            // those stay usable during and after the reset.
            foreach (var viewId in UIConfigCategory.Instance.GetAll().Keys)
            {
                switch (viewId)
                {
                    case UIConfigDefine.UIFadeInOutView:
                    case UIConfigDefine.UIPopupTextView:
                    case UIConfigDefine.UIPopupHurtView:
                        break;
                    default:
                        UIManager.CloseView(viewId);
                        break;
                }
            }
            // Battle runtime, battle view and both pools are destroyed before the scene reload, so
            // the new battle view starts without leftovers.
            BattleRuntime.Instance.Destroy();
            BattleRuntime.Instance = null;
            battleEntityView.Destroy();
            GameObjectPool.Instance.Destroy();//回收入资源池
            GameRoleViewPool.Instance.Destroy();//回收入资源池
            // The same Battle scene is loaded again; inside the callback, unused assets are
            // unloaded and a GC is forced before the new battle view is built.
            SceneManagerComp.Instance.ChangeScene("Battle", () =>
            {
                Resources.UnloadUnusedAssets();
                GC.Collect();
                battleEntityView = AddEntityObject<BattleEntityView>();
                // After a delay of 1 through AddTimerEvent, three refresh events are raised so
                // that summoner, property and formation listeners sync with the new battle view.
                AddTimerEvent(1, () =>
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.SummonerAddChange, 0);
                    EventSystem.Instance.CallEvent(EventIdDefine.PropertyChange);
                    EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation);
                });
            });
        }
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            base.OnUpdate(milliDeltaTime, deltaTime);
            //检测UI窗急更新
            UIManager.Update();

            // Adds up the seconds since updates were enabled; this class never resets it.
            clearWaitTime += deltaTime;
        }

        byte[] LoadConfigDatas(string fileName)
        {
            // Config tables are read as raw bytes from "DirPack/Config/" + fileName through
            // AssetComp.
            return AssetComp.Instance.LoadBytes("DirPack/Config/" + fileName);
        }


        /// <summary>
        /// If the view id has no config row, uIProperty is left untouched. Int flags map to bools:
        /// only 1 means true, and any other value means false.
        /// </summary>
        void LoadUIProperty(int viewId, UIProperty uIProperty)
        {
            UIConfig cfg = UIConfigCategory.Instance.Get(viewId);
            if (cfg == null)
            {
                return;
            }
            uIProperty.viewId = viewId;
            uIProperty.resAsset = cfg.resAsset;
            uIProperty.layer = cfg.layer;
            uIProperty.isForceTop = cfg.isForceTop == 1;
            uIProperty.isNotAutoTop = cfg.isNotAutoTop == 1;

            uIProperty.groupComViewIds = cfg.groupIds;
            uIProperty.cacheDestroyMilliTime = cfg.cacheMilliTime;
        }

        /// <summary>
        /// Loads synchronously and calls objEv at once. The AssetObject is stored under its asset,
        /// so loading the same object again overwrites the earlier entry.
        /// </summary>
        void LoadAsset(string resAsset, Action<UnityEngine.Object> objEv)
        {
            AssetObject assetObject = AssetComp.Instance.LoadAsset(resAsset, typeof(UnityEngine.Object));
            uiAssetCacheDic[assetObject.asset] = assetObject;
            objEv(assetObject.asset);
        }
        /// <summary>
        /// Objects that did not come through LoadAsset are ignored. Known ones are unloaded and
        /// then dropped from the cache.
        /// </summary>
        void DestroyAsset(UnityEngine.Object obj)
        {
            if (uiAssetCacheDic.ContainsKey(obj))
            {
                uiAssetCacheDic[obj].UnLoad();
                uiAssetCacheDic.Remove(obj);
            }
        }
    }
}
