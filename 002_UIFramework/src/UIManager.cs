/*
 * One instance, created by InitUI, opens, caches and destroys UI views by integer id. Opening
 * instantiates the class registered for the id and fetches a UIProperty from a per-id cache, or
 * builds one through the registration and asset-load callbacks; OnUpdate initializes each view
 * once its load completes. Closing hides a view and then either keeps it in a timed list for reuse
 * or returns its property to the cache, where it expires later; linked children are closed too.
 * Each view gets its own Canvas, sorted per layer in steps of 50. UIModelTexture renders models in
 * the world or onto a RawImage, and active world models send views to the top canvas.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



namespace UIFramework
{
    /// <summary>
    /// ui管理
    /// </summary>
    public class UIManager
    {
        /// <summary>
        /// Set only by InitUI; every static entry point below dereferences it, so InitUI must run
        /// first.
        /// </summary>
        public static UIManager Instance = null;
        public GameObject uiRootObject;        // ui的root物体

        public GameObject viewObj;    // ui界面（实际打开的ui界面）
        public Camera viewCamera;
        public Canvas viewCanvas; //world

        public GameObject modelObj;    // ui模型对象存放（会展示的ui场景模型对象）
        public Camera modelCamera;

        public GameObject topViewObj;
        public Camera topCamera;
        public Canvas topCanvas;

        public EventSystem eventSystem;    // ui事件

        public Transform hideViewTrans;   // 待再次显示的父节点。缓存

        /// <summary>
        /// Callback that fills a new UIProperty for a view id; it is called only when no cached
        /// property exists.
        /// </summary>
        private Action<int, UIProperty> uiProRegEvent;
        /// <summary>
        /// Asset loader that takes a resource path and a completion callback; both view prefabs and
        /// models load through it.
        /// </summary>
        private Action<string, Action<UnityEngine.Object>> assetLoadEvent;
        /// <summary>
        /// Asset release callback, called when a cached property expires and when a model asset is
        /// dropped.
        /// </summary>
        private Action<UnityEngine.Object> assetDestroyEvent;


        /// <summary>
        /// Static, so registrations made before InitUI are kept; maps a view id to the UIBaseView
        /// subclass that OpenUI instantiates.
        /// </summary>
        private static Dictionary<int, Type> uiClassDic = new Dictionary<int, Type>();
        /// <summary>
        /// Released properties per view id; LoadUIProperty reuses them first in, first out, and
        /// OnUpdate expires them.
        /// </summary>
        private Dictionary<int, List<UIProperty>> uiCachePropertyDic; //ui界面缓存的UI属性 ，只存在已经加载好的
        /// <summary>
        /// Properties whose assets are still loading; OnUpdate polls CheckLoadFinish on each one.
        /// </summary>
        private List<UIProperty> uIPropertiesLoadList; //ui加载properties中 （缓存没有的动态加载）
        /// <summary>
        /// Views counted as open; an entry whose property is still null was opened but has not
        /// finished loading.
        /// </summary>
        private Dictionary<int, UIBaseView> uiViewDic;   //已经打开的uiview对象
        /// <summary>
        /// Maps a parent view id to its child view ids; CloseUI closes every listed child after the
        /// parent.
        /// </summary>
        private Dictionary<int, List<int>> uiParentByChildList; //所有界面关闭，如果有关联的子，也需要关闭自己
        /// <summary>
        /// Next free sortingOrder per sorting layer name, advanced by 50 on each request.
        /// </summary>
        private Dictionary<string, int> layerDic; //Canvas 的层级  
        /// <summary>
        /// Closed views kept whole so that reopening skips loading; each one carries a
        /// waitCloseTime in seconds.
        /// </summary>
        private List<UIBaseView> waitUIBaseCloseList; //等待关闭的
        /// <summary>
        /// Views currently parented under topCanvas; they move back to viewCanvas when the last
        /// world model is released.
        /// </summary>
        private List<UIBaseView> topViewChildBaseViewList; //top层的子view

        /// <summary>
        /// Number of world models created without a RawImage; while it is above zero the model and
        /// top roots are active and views prefer the top canvas.
        /// </summary>
        private int enableModelCount;  //模型激活数量
        /// <summary>
        /// Offset counter for render-texture cameras, advanced by UIModelTexture.CreateCamera.
        /// </summary>
        internal int modelTextureFullCamPosY;  // RawImageModel 的摆放位置集合
        /// <summary>
        /// Combined Update of every loaded open view, invoked at the end of OnUpdate.
        /// </summary>
        private Action _update;


        public static void InitUI(Action<int, UIProperty> uiProRegEvent, Action<string, Action<UnityEngine.Object>> assetLoadEvent,  Action<UnityEngine.Object> assetDestroyEvent)
        {
            // Replaces any previous instance; the constructor instantiates the UI root prefab.
            Instance = new UIManager(uiProRegEvent, assetLoadEvent, assetDestroyEvent);
        }

        //扩展。如 xxxView : UIBaseView {} UIManager.RegisterViewClass<xxxView>(DefineUI.xxx)
        public static void RegisterViewClass<T>(int viewId) where T : UIBaseView
        {
            // Registering the same id again overwrites the earlier type.
            uiClassDic[viewId] = typeof(T);
        }
        public static void RegisterViewClass(int viewId, Type type)
        {
            uiClassDic[viewId] = type;
        }

        //ui update,绑定update方法
        public static void Update()
        {
            // Must be driven every frame, because load completion, timed destruction and view
            // updates all happen in OnUpdate.
            Instance.OnUpdate();
        }

        /// <summary>
        /// 打开ui界面 
        /// </summary>
        /// <param name="viewId">ui界面标识符 属性管理 UIDefineConfig.cs</param>
        /// <param name="parentId">父ui界面标识符（关闭父的同时，关闭所有子ui, 0为没有父节点）</param>
        public static UIBaseView OpenView(int viewId, int parentId = 0)
        {
           // Returns at once; a newly created view has no property until its assets finish loading
           // and OnUpdate initializes it. An unregistered id gives null.
           return Instance.OpenUI(viewId, parentId);
        }

        /// <summary>
        /// 关闭ui界面
        /// </summary>
        /// <param name="viewId">ui界面标识符 属性管理 UIDefineConfig.cs</param>
        public static void CloseView(int viewId)
        {
            // Ids that are unknown or already closed are ignored.
            Instance.CloseUI(viewId);
        }

        /// <summary>
        /// 生成模型 并返回模型对象
        /// </summary>
        /// <param name="resAsset">模型资源</param>
        /// <param name="rawImage">null为 世界模型</param>
        /// <returns></returns>
        public static UIModelTexture CreateModelTexture(string resAsset, RawImageCus rawImage = null)
        {
            // Without a rawImage the model is a world model and raises enableModelCount.
            return Instance._createModelTexture(resAsset, rawImage);
        }


        public static UIBaseView GetView(int viewId)
        {
	        UIBaseView view = null;
	        // TryGetValue leaves view null when the id is not open.
	        Instance.uiViewDic.TryGetValue(viewId, out view);
	        return view;
        }

		/// <summary>
		/// Each CallEvent overload does nothing when the view is not open; otherwise the key and
		/// arguments go to the view's CallEvent.
		/// </summary>
		public static void CallEvent(int viewId)
		{
			UIBaseView view;
			if (Instance.uiViewDic.TryGetValue(viewId, out view))
			{
				view.CallEvent();
			}
		}
		
		public static void CallEvent(int viewId, string key)
		{
			UIBaseView view;
			if (Instance.uiViewDic.TryGetValue(viewId, out view))
			{
				view.CallEvent(key);
			}
		}

		public static void CallEvent(int viewId, string key, object obj)
		{
			UIBaseView view;
			if (Instance.uiViewDic.TryGetValue(viewId, out view))
			{
				view.CallEvent(key, obj);
			}
		}

		/// <summary>
		/// With a single non-array argument, C# overload resolution prefers the object overload
		/// above over this params form.
		/// </summary>
		public static void CallEvent(int viewId, string key, params object[] objs)
		{
			UIBaseView view;
			if (Instance.uiViewDic.TryGetValue(viewId, out view))
			{
				view.CallEvent(key, objs);
			}
		}

		public static void CallEvent(int viewId, int key)
		{
			UIBaseView view;
			if (Instance.uiViewDic.TryGetValue(viewId, out view))
			{
				view.CallEvent(key);
			}
		}
		
		public static void CallEvent(int viewId, int key, object obj)
		{
			UIBaseView view;
			if (Instance.uiViewDic.TryGetValue(viewId, out view))
			{
				view.CallEvent(key, obj);
			}
		}

		public static void CallEvent(int viewId, int key, params object[] objs)
		{
			UIBaseView view;
			if (Instance.uiViewDic.TryGetValue(viewId, out view))
			{
				view.CallEvent(key, objs);
			}
		}
		
		#region ui管理底层功能

		internal UIManager(Action<int, UIProperty> uiProRegEv, Action<string, Action<UnityEngine.Object>> assetLoadEv, Action<UnityEngine.Object> assetDestroyEv)
        {
            uiProRegEvent = uiProRegEv;
            assetLoadEvent = assetLoadEv;
            assetDestroyEvent = assetDestroyEv;

            // Loads the root prefab named UI from a Resources folder; DontDestroyOnLoad keeps it
            // across scene loads.
            var root = UnityEngine.Object.Instantiate(Resources.Load("UI")) as GameObject;
            UnityEngine.Object.DontDestroyOnLoad(root);
            uiRootObject = root;

            // Every Find path must exist in the prefab, or the .gameObject access on the null
            // result throws.
            viewObj = uiRootObject.transform.Find("View").gameObject;  // ui界面（大场景ui）
            viewCamera = uiRootObject.transform.Find("View/ViewCamera").gameObject.GetComponent<Camera>();
            viewCanvas = uiRootObject.transform.Find("View/ViewCanvas").gameObject.GetComponent<Canvas>();
            
            modelObj = uiRootObject.transform.Find("Model").gameObject;  // ui模型界面（ui大场景模型）
            modelCamera = uiRootObject.transform.Find("Model/ModelCamera").gameObject.GetComponent<Camera>();
            // The model and top roots stay inactive until the first world model is created.
            modelObj.SetActive(false);
            
            topViewObj = uiRootObject.transform.Find("TopView").gameObject;
            topCamera = uiRootObject.transform.Find("TopView/TopCamera").gameObject.GetComponent<Camera>();
            topCanvas = uiRootObject.transform.Find("TopView/TopCanvas").gameObject.GetComponent<Canvas>();
            topViewObj.SetActive(false);
            
            eventSystem = uiRootObject.transform.Find("EventSystem").gameObject.GetComponent<EventSystem>();  // ui事件系统

            hideViewTrans = uiRootObject.transform.Find("HideView").transform;  // 隐藏ui界面
            // An inactive parent, so views moved here for caching stop rendering and receiving
            // input.
            hideViewTrans.gameObject.SetActive(false);
            uIPropertiesLoadList = new List<UIProperty>();
            uiCachePropertyDic = new Dictionary<int, List<UIProperty>>();
            uiViewDic = new Dictionary<int, UIBaseView>(50);
            uiParentByChildList = new Dictionary<int, List<int>>();
            // Capacity equals the number of UILayerEnum names.
            layerDic = new Dictionary<string, int>(typeof(UILayerEnum).GetEnumNames().Length);
            waitUIBaseCloseList = new List<UIBaseView>();
            topViewChildBaseViewList = new List<UIBaseView>(20);
        }


        /// <summary>
        /// Runs three passes in order: finish pending loads, count down closed views, then count
        /// down cached properties. After that it calls the views' Update.
        /// </summary>
        internal void OnUpdate()
        {
            //load ui
            if (uIPropertiesLoadList.Count > 0)
            {
                // Iterating backwards keeps the indices valid after RemoveAt.
                for (int i = uIPropertiesLoadList.Count - 1; i > -1; i--)
                {
                    if (uIPropertiesLoadList[i].CheckLoadFinish())
                    {
                        LoadUIPropertyFinish(uIPropertiesLoadList[i]);
                        uIPropertiesLoadList.RemoveAt(i);
                    }
                }
            }

            if (waitUIBaseCloseList.Count > 0)
            {
                for (int i = waitUIBaseCloseList.Count - 1; i > -1; i--)
                {
                    // Only positive cache times count down; a negative one keeps the closed view
                    // here until OpenUI takes it back.
                    if (waitUIBaseCloseList[i].property.cacheDestroyMilliTime > 0)
                    {
                        // waitCloseTime is in seconds and is reduced by the frame time.
                        if (waitUIBaseCloseList[i].waitCloseTime > 0)
                            waitUIBaseCloseList[i].waitCloseTime -= Time.deltaTime;
                        else
                        {
                            // On expiry the property goes to the property cache, where its own
                            // timer starts, and the view object is destroyed.
                            ReleaseCacheProperty(waitUIBaseCloseList[i].property);
                            waitUIBaseCloseList[i].Destroy();

                            waitUIBaseCloseList.RemoveAt(i);
                        }
                    }
                }
            }

            //check cache destory
            if (uiCachePropertyDic.Count > 0)
            {
                // Each cached property with a time of zero or more counts down, while negative
                // ones stay until reused. Example: cacheDestroyMilliTime 0 gives waitCloseTime 0,
                // so the property is destroyed on the next update.
                var enumerator = uiCachePropertyDic.Values.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var properties = enumerator.Current;
                    for (int i = properties.Count - 1; i > -1; i--)
                    {
                        if (properties[i].cacheDestroyMilliTime >= 0) //需要缓存销毁
                        {
                            if (properties[i].waitCloseTime > 0)
                                properties[i].waitCloseTime -= Time.deltaTime;
                            else
                            {
                                // The asset release callback gets the loaded asset before the
                                // property destroys its own objects. Lists emptied here stay in
                                // the dictionary until LoadUIProperty removes them.
                                assetDestroyEvent(properties[i].assetObj);  // 手动缓存销毁
                                properties[i].Destroy();
                                properties.RemoveAt(i);
                            }
                        }
                    }
                }
            }
            // _update is null when no loaded view is open.
            if (_update != null)
            {
                _update();
            }
        }

        //释放界面缓存属性
        void ReleaseCacheProperty(UIProperty property)
        {
            // Undoes the sorting setup: isAddCanvs is set by RestSetUILayer, and here the
            // GraphicRaycaster and Canvas are removed from property.go.
            if (property.isAddCanvs)
            {
                property.isAddCanvs = false;
                UnityEngine.Object.Destroy(property.go.GetComponent<GraphicRaycaster>());
                UnityEngine.Object.Destroy(property.go.GetComponent<Canvas>());
            }

            // Group properties are released one by one, so each ends in the cache list of its own
            // view id instead of staying attached to this one.
            if (property.groupArray != null)
            {
                for (int j = 0; j < property.groupArray.Count; j++)
                {
                    ReleaseCacheProperty(property.groupArray[j]);
                }
            }
            property.groupArray = null;

            //释放并缓存uiproperty
            if (uiCachePropertyDic.ContainsKey(property.viewId))
            {
                uiCachePropertyDic[property.viewId].Add(property);
            }
            else
            {
                uiCachePropertyDic.Add(property.viewId, new List<UIProperty>() { property });
            }
            //设置父节点为不可见ui的父节点
            property.uiAcom.trans.SetParent(hideViewTrans);
            // Converts milliseconds to seconds: cacheDestroyMilliTime 5000 gives a 5 second timer,
            // counted down in OnUpdate.
            property.waitCloseTime = property.cacheDestroyMilliTime * 0.001f;
        }

        //获取ui界面。ui属性
        internal UIProperty LoadUIProperty(int viewId)
        {
            // Returns a property for viewId, taking the oldest cached one if any, or else creating
            // one whose asset load starts now. In both cases its group member properties are
            // fetched recursively the same way.
            UIProperty uipro = null;
            //从缓存中获取属性对象信息
            if (uiCachePropertyDic.ContainsKey(viewId))
            {
                if (uiCachePropertyDic[viewId].Count > 0)
                {
                    uipro = uiCachePropertyDic[viewId][0];
                    uiCachePropertyDic[viewId].RemoveAt(0);
                }
                else
                {
                    // An empty list is removed, so ContainsKey alone does not mean a cached
                    // property exists.
                    uiCachePropertyDic.Remove(viewId);
                }
            }
            //如果没有缓存，从新读取属性注册信息资源
            if (uipro == null)
            {
                // The registration callback must set resAsset, which is then loaded with the
                // property's LoadFinish as completion.
                uipro = new UIProperty();
                uiProRegEvent(viewId, uipro); // 属性缓存为了管理。 可直接转递uipro缓存对象（唯一）重复多可集合缓存属性对象再进一步优化
                assetLoadEvent(uipro.resAsset, uipro.LoadFinish);  // 加载小界面动态生成资源
            }
            // A cached property gets fresh group members here, because ReleaseCacheProperty
            // cleared groupArray. groupComViewIds must not lead back to an ancestor id, or the
            // recursion never ends.
            if (uipro.groupComViewIds != null)
            {
                for (int j = 0; j < uipro.groupComViewIds.Length; j++)
                {
                    uipro.AddGroupUIProperty(LoadUIProperty(uipro.groupComViewIds[j]));
                }
            }
            return uipro;
        }

        //加载ui 属性 完成。
        void LoadUIPropertyFinish(UIProperty property)
        {
            UIBaseView uibase;
            // Called once a pending property reports loaded. It only initializes a view that is
            // still open and has no property yet; if the view was closed meanwhile, the property
            // goes straight to the cache.
            if (uiViewDic.TryGetValue(property.viewId, out uibase) && uibase.property == null)
            {

                //设置父节点到ui界面容器下
                property.SetGroupProperty(); // 递归设置动态组合界面属性
                // The top canvas is used when forced, or when auto-top is allowed, the view was
                // opened while world models existed, and some still do.
                if (property.isForceTop || (!property.isNotAutoTop && uibase.isTopView && enableModelCount > 0))
                {
                    property.SetParent(topCanvas.transform);
                    if (!topViewChildBaseViewList.Contains(uibase))
                        topViewChildBaseViewList.Add(uibase);
                }
                else
                {
                    property.SetParent(viewCanvas.transform);
                }
                uibase.InitUI(property);  // 设置父节点在InitUI前，否则组件基类路径会报错。
                uibase.Open();
                // Subscribed only now, so a view gets no Update before InitUI.
                _update += uibase.Update;//count update
                // Applies the order that GetNextLayer reserved for this view in OpenUI.
                RestSetUILayer(uibase, uibase.currLayer);
            }
            else  //如果view未打开了。缓存属性
            {
                ReleaseCacheProperty(property);
            }
        }
        void AddToParentList(int viewId, int parentId)
        {
            // Records viewId as a child to close along with parentId, creating the list on first
            // use.
            if (uiParentByChildList.ContainsKey(parentId))
            {
                uiParentByChildList[parentId].Add(viewId);
            }
            else
            {
                uiParentByChildList.Add(parentId, new List<int>() { viewId });
            }
        }
        

        int RestSetUILayer(UIBaseView uIBaseView, int currLayer = -1)
        {
            // Gives the view root its own Canvas with overrideSorting, so its order does not
            // depend on the parent canvas, and sets the sorting layer from property.layer. It
            // returns the applied sortingOrder: currLayer -1 takes a fresh order from
            // GetNextLayer, and any other value is used as given.
            UIProperty property = uIBaseView.property;

            Canvas canvas = property.uiAcom.gameObject.GetMissOrAddComponent<Canvas>();
            property.uiAcom.gameObject.GetMissOrAddComponent<GraphicRaycaster>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = UILayerDefine.GetLayerName(property.layer);
            
            if (currLayer > -1)
            {
                canvas.sortingOrder = currLayer;
            }
            else
            {
                canvas.sortingOrder = GetNextLayer(canvas.sortingLayerName);
            }
            property.isAddCanvs = true;
            return canvas.sortingOrder;
        }

        //获取-下一个层级，层级区间（50） sortingLayerName：strLayer
        int GetNextLayer(string sortingLayerName)
        {
            //重置操作
            if (!layerDic.ContainsKey(sortingLayerName))
            {
                layerDic[sortingLayerName] = 0;
            }
            // Hands out orders per sorting layer in steps of 50. Example: the first call returns 0
            // and stores 50, and the next returns 50 and stores 100.
            int layer = layerDic[sortingLayerName];
            // Once the counter passes 32767 (short.MaxValue) the layer is renumbered. Its views,
            // sorted by current order, get 0, 50, 100 and so on, and the caller gets the next
            // step. Example: three views take 0, 50 and 100, and the call returns 150.
            if (layer > 32767)
            {
                layer = 0;
                List<UIBaseView> uiList = new List<UIBaseView>(uiViewDic.Values);

                uiList.Sort(LayerRestSort);

                for (int i = 0; i < uiList.Count; i++)
                {
                    // Views still loading have no property and are skipped, so they keep their
                    // reserved currLayer.
                    if (uiList[i].property != null && UILayerDefine.GetLayerName(uiList[i].property.layer) == sortingLayerName)
                    {
                        uiList[i].currLayer = layer;
                        uiList[i].property.go.GetMissOrAddComponent<Canvas>().sortingOrder = layer;
                        layer += 50;
                    }
                }
            }
            layerDic[sortingLayerName] = layer + 50;
            return layer;
        }

        int LayerRestSort(UIBaseView a, UIBaseView b)
        {
            // Sorts ascending by currLayer, so renumbering keeps the existing front-to-back order.
            return a.currLayer.CompareTo(b.currLayer);
        }

        //查询缓存中是否存在baseview

        bool FindCacheUIBaseView(int viewId, out UIBaseView uIBaseView)
        {
            // Takes the first closed view with this id out of the wait list; from then on the
            // caller owns it.
            uIBaseView = null;
            for (int j = 0; j < waitUIBaseCloseList.Count; j++)
            {
                if (waitUIBaseCloseList[j].property.viewId == viewId)
                {
                    uIBaseView = waitUIBaseCloseList[j];
                    waitUIBaseCloseList.RemoveAt(j);
                    return true;
                }
            }
            return false;
        }

        internal UIBaseView OpenUI(int viewId, int parentId = 0)
        {
            // Covers three cases. An open view is re-parented and given a new order. A view in the
            // closed list is revived without loading. Otherwise a new instance of the registered
            // class is created and its property is queued for loading.
            if (parentId != 0) //关闭相关的界面，则需要关闭这个界面
            {
                // The parent link is recorded before the case is known, even for a view that is
                // already open.
                AddToParentList(viewId, parentId);
            }

            UIBaseView uIBaseView;
            //detect miss
            if (uiViewDic.TryGetValue(viewId, out uIBaseView))
            {
                // Still loading: there is nothing to re-parent yet, and LoadUIPropertyFinish will
                // open the view.
                if (uIBaseView.property == null)
                    return uIBaseView;

                if (uIBaseView.property.isForceTop || (!uIBaseView.property.isNotAutoTop && enableModelCount > 0))
                {
                    uIBaseView.property.SetParent(topCanvas.transform);
                    if (!topViewChildBaseViewList.Contains(uIBaseView))
                        topViewChildBaseViewList.Add(uIBaseView);
                }
                else
                {
                    uIBaseView.property.SetParent(viewCanvas.transform);
                }

                uIBaseView.parentId = parentId;
                uIBaseView.Open();

                // The default -1 takes a fresh order from GetNextLayer, which moves the view above
                // the others on its layer.
                uIBaseView.currLayer = RestSetUILayer(uIBaseView);
            }
            else if (FindCacheUIBaseView(viewId, out uIBaseView))
            {
                if (uIBaseView.property.isForceTop || (!uIBaseView.property.isNotAutoTop && enableModelCount > 0))
                {
                    uIBaseView.property.SetParent(topCanvas.transform);
                    if (!topViewChildBaseViewList.Contains(uIBaseView))
                        topViewChildBaseViewList.Add(uIBaseView);
                }
                else
                {
                    uIBaseView.property.SetParent(viewCanvas.transform);
                }
                uIBaseView.waitCloseTime = 0;
                // Returns the view to uiViewDic and _update, undoing what CloseUI removed.
                uiViewDic.Add(viewId, uIBaseView);
                uIBaseView.parentId = parentId;
                uIBaseView.Open();
                _update += uIBaseView.Update;
                uIBaseView.currLayer = RestSetUILayer(uIBaseView);
            }
            else
            {
                if (uiClassDic.ContainsKey(viewId))
                {
                    //create property 
                    uIBaseView = (Activator.CreateInstance(uiClassDic[viewId])) as UIBaseView;
                    uIBaseView.parentId = parentId;
                    // isTopView records whether world models existed when the view was created;
                    // LoadUIPropertyFinish checks it.
                    uIBaseView.isTopView = enableModelCount > 0;
                    // Registered before loading, so CloseUI can cancel the view and
                    // LoadUIPropertyFinish can find it by id.
                    uiViewDic.Add(viewId, uIBaseView);
                    UIProperty property = LoadUIProperty(viewId);
                    uIPropertiesLoadList.Add(property);
                    // Reserves the sorting order now, so views keep the order they were opened in
                    // even if their assets finish out of order.
                    uIBaseView.currLayer = GetNextLayer(UILayerDefine.GetLayerName(property.layer));
                }
                else
                {
                    // An unregistered id logs an error and returns null.
                    Debug.LogError("view not Rgister class, viewId: " + viewId);
                }
            }
            return uIBaseView;
        }

        internal void CloseUI(int viewId)
        {
            //如果存在界面中
            UIBaseView baseView;
            // Closes an open view and, recursively, its children. A loaded view either waits in
            // the closed list or, when cacheDestroyMilliTime is zero, releases its property and is
            // destroyed at once. A view still loading is only removed, and its property is cached
            // when the load completes.
            if (uiViewDic.TryGetValue(viewId, out baseView))
            {
                uiViewDic.Remove(viewId);
                topViewChildBaseViewList.Remove(baseView);

                // Moving the view under the hidden parent makes it invisible at once, whichever
                // path follows.
                if (baseView.uiACom != null && baseView.uiACom.trans != null)
                    baseView.uiACom.trans.SetParent(hideViewTrans);

                if (baseView.property != null)
                {
                    //resmove
                    _update -= baseView.Update;
                    // Update is unsubscribed before CloseInternal, so the view gets no update
                    // after closing.
                    baseView.CloseInternal();
                    //不存在关联的界面关闭后缓存 
                    if (baseView.property.cacheDestroyMilliTime != 0) //界面关闭的时候，缓存
                    {
                        // Converts milliseconds to seconds, e.g. 2000 gives 2 seconds counted in
                        // OnUpdate.
                        baseView.waitCloseTime = baseView.property.cacheDestroyMilliTime * 0.001f;
                        waitUIBaseCloseList.Add(baseView);
                    }
                    else
                    {
                        ReleaseCacheProperty(baseView.property);
                        baseView.Destroy();
                    }
                }



                // Drops this id from its parent's child list, so closing the parent later does not
                // revisit it.
                if (baseView.parentId > 0)
                {
                    List<int> parentList;
                    if (uiParentByChildList.TryGetValue(baseView.parentId, out parentList))
                    {
                        for (int i = 0; i < parentList.Count; i++)
                        {
                            if (parentList[i] == viewId)
                            {
                                parentList.RemoveAt(i);
                                break;
                            }
                        }
                    }
                    baseView.parentId = 0;
                }

                //close child list , 关闭相关的界面
                List<int> childrenList = null;
                if (uiParentByChildList.TryGetValue(viewId, out childrenList))
                {
                    // The entry is removed before the loop, so each child's CloseUI looks up this
                    // id as its parent, finds nothing, and leaves the list being iterated
                    // unchanged.
                    uiParentByChildList.Remove(viewId);
                    for (int i = 0; i < childrenList.Count; i++)
                    {
                        CloseUI(childrenList[i]);
                    }
                }
            }
        }


        #region 目前模型不能增加缓存
        //模型目前没有缓存
        internal UIModelTexture _createModelTexture(string resAsset, RawImageCus rawImage = null)
        {
            // Only world models (no rawImage) are counted; the first one switches on the model and
            // top roots. Models are not cached.
            if (rawImage == null)
            {
                if (enableModelCount == 0)
                {
                    modelObj.SetActive(true);
                    topViewObj.SetActive(true);
                }
                enableModelCount++;
            }
            return new UIModelTexture(resAsset, rawImage);
        }

        //加载模型
        internal void LoadModelObject(string resAsset, Action<UnityEngine.Object> loadFinish)
        {
            // Models load through the same asset callback as views.
            assetLoadEvent(resAsset, loadFinish);
        }

        //模型释放
        internal void DestroyModelAssetObj(UnityEngine.Object obj, bool isLostCount)
        {
            // isLostCount is true only when a world model goes away; swapping a model's asset
            // through SetModel passes false and keeps the count.
            assetDestroyEvent(obj);

            if (isLostCount)
            {
                enableModelCount--;
                // When the last world model goes, the views parked on the top canvas move back to
                // viewCanvas.
                if (enableModelCount <= 0)
                {
                    enableModelCount = 0;
                    modelObj.SetActive(false);
                    for (int i = 0; i < topViewChildBaseViewList.Count; i++)
                    {
                        // Views whose property reports IsDone false are not moved, only dropped
                        // from the list.
                        if (topViewChildBaseViewList[i].property.IsDone)
                        {
                            // Resets the rect to stretch over its parent with zero offsets, unit
                            // scale and zero position.
                            var rt = topViewChildBaseViewList[i].property.go.transform as RectTransform;
                            rt.SetParent(viewCanvas.transform);
                            rt.localScale = Vector3.one;
                            rt.anchorMin = Vector2.zero;
                            rt.anchorMax = Vector2.one;
                            rt.offsetMin = Vector2.zero;
                            rt.offsetMax = Vector2.zero;
                            rt.anchoredPosition3D = Vector3.zero;
                        }
                    }
                    topViewChildBaseViewList.Clear();
                    topViewObj.SetActive(false);
                }
            }
        }
        #endregion
        
        //modelobj 调用
        internal void AddToModelView(GameObject go)
        {
            // Called by UIModelTexture for world models.
            go.transform.SetParent(modelObj.transform);
        }

    
		#endregion
	}


    /// <summary>
    /// 模型entity , 只有RawImage不为空时有效
    /// </summary>
    public class UIModelTexture
    {
        //Entity
        public RectTransform parentRT;
        /// <summary>
        /// Set only for RawImage models; the rendered texture is shown through it.
        /// </summary>
        public RawImageCus rawImageCus;
        /// <summary>
        /// Camera and model parent are built by CreateCamera for RawImage models; for world models
        /// both stay null.
        /// </summary>
        public Camera rtCamera;
        public Transform rtParent;

        public GameObject go;
        public Transform trans;
        /// <summary>
        /// The loaded source asset, released through UIManager when it is replaced or destroyed.
        /// </summary>
        UnityEngine.Object assetObj;
        /// <summary>
        /// Set by Destroy, so a load that completes afterwards releases its asset instead of
        /// instantiating it.
        /// </summary>
        bool isDestroy;


        //entity position
        private Vector3 _pos;

        /// <summary>
        /// Values set before the model loads are kept here and applied in LoadFinish.
        /// </summary>
        private Vector3 _localPos;
        private Vector3 _localEulerAngles;
        /// <summary>
        /// Reads the live transform once loaded and the stored value before that; the setter always
        /// stores, so a later load applies the value.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                if (trans != null)
                {
                    return trans.position;
                }
                return _pos;
            }
            set
            {
                _pos = value;
                if (trans != null)
                {
                    trans.position = _pos;
                }
            }
        }
        public Vector3 localPosition
        {
            get
            {
                if (trans != null)
                {
                    return trans.localPosition;
                }
                return _localPos;
            }
            set
            {
                _localPos = value;
                if (trans != null)
                {
                    trans.localPosition = _localPos;
                }
            }
        }

        public Vector3 localEulerAngles
        {
            get
            {
                if (trans != null)
                {
                    return trans.localEulerAngles;
                }
                return _localEulerAngles;
            }
            set
            {
                _localEulerAngles = value;
                if (trans != null)
                {
                    trans.localEulerAngles = _localEulerAngles;
                }
            }
        }

        /// <summary>
        /// Ignored until the model has loaded, and the rotation is not stored for later.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            if (trans != null)
            {
                trans.Rotate(eulers);
            }
        }

        /// <summary>
        /// With a rawImage the model renders to a texture through its own camera; without one it is
        /// a world model under the model root.
        /// </summary>
        public UIModelTexture(string resAsset, RawImageCus rawImage = null)
        {

            if (rawImage != null)
            {
                rawImageCus = rawImage;
                parentRT = rawImage.transform as RectTransform;
                CreateCamera();
            }
            SetModel(resAsset);
        }

        /// <summary>
        /// Destroys the current instance and releases its asset without changing the world model
        /// count, then starts the new load.
        /// </summary>
        public void SetModel(string resAsset)
        {
            if (go != null)
                UnityEngine.Object.Destroy(go);
            go = null;
            trans = null;

            if (assetObj != null)
                UIManager.Instance.DestroyModelAssetObj(assetObj, false);
            assetObj = null;
            UIManager.Instance.LoadModelObject(resAsset, LoadFinish);
        }

        void LoadFinish(UnityEngine.Object obj)
        {
            // Destroyed before the load completed: the asset is released, and for a world model so
            // is its count.
            if (isDestroy)
            {
                UIManager.Instance.DestroyModelAssetObj(obj, parentRT == null);
                parentRT = null;
                rawImageCus = null;
                return;
            }

            assetObj = obj;
            go = UnityEngine.Object.Instantiate(assetObj) as GameObject;
            trans = go.transform;
            if (parentRT == null)
            {
                UIManager.Instance.AddToModelView(go);
            }
            else
            {
                trans.SetParent(rtParent);
                // Releases the previous texture when a model is swapped.
                if (rtCamera.targetTexture != null)
                    RenderTexture.ReleaseTemporary(rtCamera.targetTexture);
                // Texture size follows the RawImage rect's sizeDelta, truncated to ints, with a
                // 16-bit depth buffer; a 255.7 by 128 rect gives a 255x128 target.
                RenderTexture rt = RenderTexture.GetTemporary((int)parentRT.sizeDelta.x, (int)parentRT.sizeDelta.y, 16, RenderTextureFormat.ARGB32); //设置过渡渲染参数  
                rtCamera.targetTexture = rt;//用rt为camera渲染目标赋值  
                rtCamera.enabled = true;
                rawImageCus.texture = rt;
            }

            // A non-zero world position wins, and a non-zero local position then overrides it.
            // With no world position, the local position is applied, zero included.
            if (_pos != Vector3.zero)
            {
                trans.position = _pos;
                if (_localPos != Vector3.zero)
                {
                    trans.localPosition = _localPos;
                }
            }
            else
            {
                trans.localPosition = _localPos;
            }
            trans.localEulerAngles = _localEulerAngles;
        }

        void CreateCamera()
        {
            // Builds a disabled orthographic camera under the UI root that clears to transparent.
            // The model parent sits 20 units in front, inside the 50 unit far plane.
            GameObject rtGo = new GameObject("camera_rtt");
            rtParent = new GameObject("rtParent").transform;
            rtParent.SetParent(rtGo.transform);
            rtParent.localScale = Vector3.one;
            rtParent.localPosition = Vector3.forward * 20;
            rtCamera = rtGo.AddComponent<Camera>();

            rtCamera.transform.SetParent(UIManager.Instance.uiRootObject.transform, false);
            // Each camera sits 10 units lower than the previous one, at -10, -20 and so on down to
            // -1010; after that the counter wraps and the positions repeat.
            rtCamera.transform.localPosition = Vector3.up * -(10 + UIManager.Instance.modelTextureFullCamPosY);
            UIManager.Instance.modelTextureFullCamPosY += 10;
            if (UIManager.Instance.modelTextureFullCamPosY > 1000)
            {
                UIManager.Instance.modelTextureFullCamPosY = 0;
            }
            rtCamera.fieldOfView = 40;
            rtCamera.clearFlags = CameraClearFlags.SolidColor;
            rtCamera.backgroundColor = new Color(0, 0, 0, 0);
            rtCamera.farClipPlane = 50;
            rtCamera.orthographic = true;
            rtCamera.orthographicSize = 5;
            // Enabled in LoadFinish once a render target exists.
            rtCamera.enabled = false;
        }


        public void Destroy()
        {
            // Can run before the load completes; isDestroy then makes LoadFinish release the
            // asset.
            isDestroy = true;

            // World models (no parentRT) also lower the model count.
            if (assetObj != null)
                UIManager.Instance.DestroyModelAssetObj(assetObj, parentRT == null);
            assetObj = null;
            if (go != null)
                UnityEngine.Object.Destroy(go);
            go = null;
            trans = null;
            if (rawImageCus != null)
            {
                // Returns the temporary render texture that LoadFinish assigned.
                RenderTexture.ReleaseTemporary(rawImageCus.texture as RenderTexture);
                rawImageCus.texture = null;
            }
            rawImageCus = null;
            if (rtCamera != null)
            {
                // Destroying the camera object also removes rtParent, which is its child.
                UnityEngine.Object.Destroy(rtCamera.gameObject);
            }
            rtCamera = null;
            rtParent = null;
        }
    }
}
