/*
 * Bridges to a native ad layer through InterOutMessage. OnInit sends an init call with ResultBack
 * as the reply handler. Each Load* method clears the reward flag, stores a one-shot success
 * callback and a show code, then sends its load call. ResultBack reacts to status strings: on a
 * cached video it sends the stored show code; on reward verification it queues the callback and a
 * save onto the main thread through LoomComp; on close it shows a success popup if a reward was
 * verified.
 */
using System;
using ABundle;
using HotfixScript.Runtime;
using HotfixScript.PropertyData;
using HUnityFrame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HotfixScript.View
{

    class PanleAdapterComp : EntityObject
    {
        public static PanleAdapterComp Instance;

        /// <summary>
        /// One-shot callback: it is cleared before being queued, so a repeated verify message
        /// cannot run it twice.
        /// </summary>
        Action eventSuccess;
        /// <summary>
        /// 等待展示的广告代码
        /// </summary>
        int waitShowCode = 0;
        /// <summary>
        /// Cleared by every Load* call and set on reward verification; read when the video closes
        /// to decide on the success popup.
        /// </summary>
        bool isRewardOK = false;
        protected override void OnInit()
        {
            Instance = this;
            InterOutMessage.Call(1, "YOUR_AD_APP_ID", "秀逗召唤师", new Action<string>(ResultBack));

        }
        protected override void OnDestroy()
        {
            Instance = null;
        }
        void ResultBack(string message)
        {
            if (message.Equals("OnRewardVideoCached"))
            {
                // Stays 0 until some Load* call runs, so a cached message before any request sends
                // nothing.
                if (waitShowCode > 0)
                {
                    InterOutMessage.Call(waitShowCode);
                }
            }
            else if (message.Equals("OnRewardVerifyTrue"))
            {
                isRewardOK = true;
                if (eventSuccess != null)
                {
                    var ev = eventSuccess;
                    eventSuccess = null;
                    // Both actions go through LoomComp onto the main thread; the save is queued
                    // after the callback, so it runs after the callback in queue order.
                    LoomComp.Instance.QueueOnMainThread(ev);
                    LoomComp.Instance.QueueOnMainThread(() =>
                    {
                        if (PlayerDatas.Instance != null)
                        {
                            PlayerDatas.Instance.Save();
                        }
                    });
                }
            }
            else if (message.Equals("rewardVideoAd close"))
            {
                //关闭后判断视频是否看完
                if (isRewardOK)
                {
                    LoomComp.Instance.QueueOnMainThread(() =>
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "<color=green>领取成功</color>");
                    });
                }
            }
            else if (message.Equals("init success"))
            {
                // Once init succeeds, a load call is sent with the user id and the default slot.
                InterOutMessage.Call(2, PlatformDataComp.Instance.userId, "YOUR_AD_SLOT_ID");
            }

        }
        /// <summary>
        /// 加载奖励视频
        /// </summary>
        public void LoadRewardAd(string slot, Action successEv)
        {
            isRewardOK = false;
            eventSuccess = successEv;
            // The four Load* methods differ only in the show code, the InterOutMessage call code
            // and its arguments.
            waitShowCode = 202;
            InterOutMessage.Call(2, PlatformDataComp.Instance.userId, slot);
        }
        //模板型广告加载
        public void LoadExpressRewardAd(string slot, Action successEv)
        {
            isRewardOK = false;
            eventSuccess = successEv;
            waitShowCode = 303;
            InterOutMessage.Call(3, slot);
        }
        public void LoadFullScreenVideoAd(string slot, Action successEv)
        {
            isRewardOK = false;
            eventSuccess = successEv;
            waitShowCode = 404;
            InterOutMessage.Call(4, slot);
        }
        public void LoadExpressFeedAd(string slot, Action successEv)
        {
            isRewardOK = false;
            eventSuccess = successEv;
            waitShowCode = 505;
            InterOutMessage.Call(5, slot);
        }
    }
}
