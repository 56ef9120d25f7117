/*
 * Bootstraps the game: sets up logging, frame-rate and sleep settings, and builds the runtime and
 * view subsystems. The constructor creates a persistent UpdateCus GameObject that forwards Unity's
 * Update to this object each frame. Each Update advances a running clock, then updates GameRuntime
 * before GameView, so the view draws the state the runtime just produced.
 */
using System.Threading;
using UnityEngine;
using HotfixScript.Runtime;
using HotfixScript;
using HotfixScript.View;
using System;
using HUnityFrame;

namespace HotfixScript
{
    public class GameClient : IUpdateCus
    {
        public static GameClient gameClient;
        /// <summary>
        /// Entry point: the logger is installed before the constructor runs, so any logging during
        /// subsystem setup has a target.
        /// </summary>
        public static void Init()
        {
            Log.ILog = new UnityLogger();
            gameClient = new GameClient();
        }
        public GameClient()
        {
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.runInBackground = true;
            GameObject updateObj = new GameObject("UpdateCus");
            updateObj.AddComponent<UpdateCus>().cus = this;
            gameRuntime = new GameRuntime();
            gameView = new GameView();
            gameRuntime.InitBase();
            // GameRuntime is initialized before GameView so the view's setup can rely on runtime
            // state.
            gameView.InitBase();
        }

        public int Random(int a,int b)
        {
           return RandomHelper.random.Next(a, b);
        }

        public float Random(float a,float b)
        {
            // Maps a random fraction from RandFloat01 onto the range; e.g. a=2, b=6 and a fraction
            // of 0.25 gives 2 + 0.25*4 = 3.
            return Runtime.Mathf.Lerp(a, b, RandomHelper.RandFloat01());
        }

        /// <summary>
        /// Runs the runtime on a fixed 20 ms step with Thread.Sleep between steps. Every time
        /// elapsed passes 4 simulated seconds (about 200 steps), it compares the main-thread clock
        /// with its value at the last check; if that clock moved less than 2 seconds, the loop
        /// ends.
        /// </summary>
        private void UpdateGameRuntime()
        {
            int millisecond = 20;
            TimeRuntime.deltaTime = millisecond * 0.001f;
            bool running = true;
            float elapsed = 0;
            float lastTime = 0;
            while (running)
            {
                gameRuntime.Update(millisecond, TimeRuntime.deltaTime);
                Thread.Sleep(millisecond);
                elapsed += TimeRuntime.deltaTime;
                if (elapsed > 4)
                {
                    elapsed = 0;
                    if (this.time - lastTime < 2)
                    {
                        running = false;
                    }
                    lastTime = this.time;
                }
            }
        }
        /// <summary>
        /// 这边换个主线程也行，因为使用sleep 导致1000/60当做20毫秒计算
        /// </summary>
        private float time;
        public void Update(int millisecond, float deltaTime)
        {
            // time is the clock UpdateGameRuntime watches; it advances only here.
            time += deltaTime;
            TimeRuntime.deltaTime = deltaTime;
            gameRuntime.Update(millisecond, deltaTime);
            gameView.Update(millisecond, deltaTime);
        }


        #region 子系统

        private GameRuntime gameRuntime;
        private GameView gameView;

        #endregion
    }
}
