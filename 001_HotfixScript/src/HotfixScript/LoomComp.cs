/*
 * Shares one lock-guarded list, queueActions, between any thread that queues work and the update
 * loop that drains it. Each OnUpdate moves the queued actions into runActions while holding the
 * lock, then runs them after releasing it. Actions queued while a batch runs therefore land in
 * queueActions and wait for the next update, and other threads are not held up by slow actions.
 * Instance is set on init and cleared on destroy only if it still points here.
 */
namespace HotfixScript
{
    using HUnityFrame;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// 线程调度：RunAsync 放到工作线程执行，QueueOnMainThread 放到下一次逻辑帧在主线程执行
    /// </summary>
    public class LoomComp : EntityObject
    {
        public static LoomComp Instance;

        private List<Action> queueActions = new List<Action>();
        private List<Action> runActions = new List<Action>();

        protected override void OnInit()
        {
            Instance = this;
            this.enabled = true;
        }

        protected override void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void RunAsync(Action action)
        {
            // Exceptions are caught inside the worker, so they reach Log.Error rather than
            // escaping the pool thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Log.Error(e.ToString());
                }
            });
        }

        public void QueueOnMainThread(Action action)
        {
            lock (queueActions)
            {
                queueActions.Add(action);
            }
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            lock (queueActions)
            {
                runActions.AddRange(queueActions);
                queueActions.Clear();
            }
            for (int i = 0; i < runActions.Count; i++)
            {
                runActions[i]();
            }
            runActions.Clear();
        }
    }
}
