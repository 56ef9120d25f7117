/*
 * Base for UI views with a fixed call order: InitUI binds the view's AComponent, builds its child
 * lookup and runs OnLoad; Open runs OnShow; Update runs OnUpdate only while enabled; Destroy runs
 * OnDestroy. Close goes through UIManager by view id. Subclasses override the virtual hooks and
 * CallEvent overloads, which do nothing by default.
 */
namespace UIFramework
{
	/// <summary>
	/// ui界面基类，由UIManager驱动
	/// </summary>
	public abstract class UIBaseView
	{
		public UIProperty property { get; private set; }
		public AComponent uiACom { get; private set; }

		public bool enabled;    //是否执行OnUpdate
		public int currLayer;   //当前Canvas层级
		internal bool isTopView;
		internal int parentId;
		internal float waitCloseTime;  //关闭缓存等待时间

		//加载完成并设置父节点后调用
		public void InitUI(UIProperty property)
		{
			this.property = property;
			uiACom = property.uiAcom;
			// The child lookup is built before OnLoad, so subclasses can find children by name
			// inside OnLoad.
			uiACom.InitComponent();
			OnLoad();
		}

		public void Open()
		{
			OnShow();
		}

		public void Update()
		{
			if (enabled)
			{
				OnUpdate();
			}
		}

		//关闭（界面物体已由UIManager移到隐藏节点）
		public void CloseInternal()
		{
		}

		//销毁，界面物体由UIManager缓存管理
		public void Destroy()
		{
			OnDestroy();
		}

		public void Close()
		{
			UIManager.CloseView(property.viewId);
		}

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnShow()
		{
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void CallEvent()
		{
		}

		public virtual void CallEvent(string key)
		{
		}

		public virtual void CallEvent(string key, object obj)
		{
		}

		public virtual void CallEvent(string key, params object[] objs)
		{
		}

		public virtual void CallEvent(int key)
		{
		}

		public virtual void CallEvent(int key, object obj)
		{
		}

		public virtual void CallEvent(int key, params object[] objs)
		{
		}
	}
}
