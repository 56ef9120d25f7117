/*
 * Shows the player's active buffs in a recycled scroll list inside the battle screen. The
 * constructor wires a ScrollViewLoop whose CreateHandle and DataHandle callbacks wrap and fill row
 * objects, and subscribes OnShow to BuffChangeEvent so the row count follows the buff bag. Update
 * is called each frame by the owning battle view and, about once a second, rewrites the countdown
 * and name of every created row from PlayerDatas. OnDestroy removes the subscription added in the
 * constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UIFramework;
using DataConfig;
using HotfixScript.PropertyData;

namespace HotfixScript.View
{
    internal class Battle_BuffView : UICompBase
    {
        /// <summary>
        /// Seconds accumulated since the last row refresh; Update compares it with 1 and resets it
        /// to 0.
        /// </summary>
        private float timer = 0;
        private ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Row wrappers keyed by the pooled row object: CreateHandle fills it and DataHandle and
        /// Update read it, so a row must be created before it is bound.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        public Battle_BuffView(AComponent aComponent):base(aComponent)
        {
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
            EventSystem.Instance.AddEvent(EventIdDefine.BuffChangeEvent, OnShow);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.BuffChangeEvent, OnShow);
        }
        protected override void OnShow()
        {
            // When any buff exists, raises ShowBattleHelpDesc with help id 0; the battle view then
            // shows that help text, or clears the label if the id has no entry.
            if(PlayerDatas.Instance.buffBag.buffPros.Length != 0)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.ShowBattleHelpDesc,0);
            }
            // Resizing the loop list to the buff count makes it rebind its rows through
            // DataHandle.
            scrollViewLoop.SetCount(PlayerDatas.Instance.buffBag.buffPros.Length);
        }

        public void Update()
        {
            // Throttles the refresh to roughly once a second; any time past 1 s is dropped when
            // the timer resets.
            if (timer >= 1)
            {
                timer = 0;
                if (PlayerDatas.Instance.buffBag.buffPros != null && PlayerDatas.Instance.buffBag.buffPros.Length != 0)
                {
                    foreach (var item in scrollItemDic)
                    {
                        // Pooled rows keep their last dataIndex, so a row whose index is beyond
                        // the current buff count is skipped rather than read.
                        if (item.Value.dataIndex < PlayerDatas.Instance.buffBag.buffPros.Length)
                        {
                            var buffPro = PlayerDatas.Instance.buffBag.buffPros[item.Value.dataIndex];
                            // Only this tick writes the countdown, so a newly bound row gets it on
                            // the next refresh.
                            item.Value.GetComp<UITextMeshProCus>("TextCD").text = GetTimeDesc(buffPro.lifeMilliTime);
                            var buffConfig = BuffConfigCategory.Instance.Get(buffPro.configId);
                            item.Value.GetComp<UITextMeshProCus>("TextName").text = buffConfig.name+"*"+buffPro.currLayer;
                        }
                    }
                }
            }
            timer += Time.deltaTime;
        }

        private string GetTimeDesc(int lifeMilliTime)
        {
            // Milliseconds are truncated to whole seconds before the unit is chosen.
            int timeSecond = (int)(lifeMilliTime * 0.001f);
            if (timeSecond >= 60)
            {
                // Example: 90500 ms gives 90 s, shown as 1.50 minutes; 4000000 ms gives 4000 s,
                // shown as 1.11 hours; 59999 ms gives 59 seconds.
                if (timeSecond >= 3600)
                {
                    return (timeSecond / 3600f).ToString("f2") + "小时";
                }
                else
                {
                    return (timeSecond / 60f).ToString("f2") + "分钟";
                }
            }
            else
            {
                return timeSecond.ToString() + "秒";
            }
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx sLItem = new ScrollLoopItemEx(dataIndex, go);
            sLItem.SetButtonClickEvent("Button", () => { ItemClick(go); });
            // Indexer assignment replaces any wrapper already stored for the same object instead
            // of throwing.
            scrollItemDic[go] = sLItem;
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx sLItem = scrollItemDic[go];
            // Update later uses this stored index to look up the row's buff.
            sLItem.dataIndex = dataIndex;
            BuffPro buffPro = PlayerDatas.Instance.buffBag.buffPros[dataIndex];
            BuffConfig buffConfig = BuffConfigCategory.Instance.Get(buffPro.configId);
            // Name plus current layer, e.g. a buff with three layers shows its name followed by
            // *3.
            sLItem.GetComp<UITextMeshProCus>("TextName").text = buffConfig.name + "*" + buffPro.currLayer;
        }

        private void ItemClick(GameObject go)
        {
        }
    }
}
