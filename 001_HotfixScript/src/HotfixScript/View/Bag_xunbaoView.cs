/*
 * Drives the treasure-hunting side panel: its button spends soul stones on a new treasure, then
 * opens the treasure view it was given, and its labels show the current soul stones and either the
 * cost of the next dig or that every treasure is found. The labels are rebuilt on show, after each
 * dig and on every SoulGoldUpdate event. Show and Close share one pending hide timer, so a Close
 * followed quickly by a Show keeps the panel visible.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class Bag_xunbaoView : UICompBase
    {
        AComponent findtreasure;
        Animator animator;
        TimerEvent timerEvent;
        /// <summary>
        /// Treasure view that is shown after each dig; it is passed in by the owning window.
        /// </summary>
        Bag_baokuView bag_BaokuView;
        public Bag_xunbaoView(Bag_baokuView bag_Baoku, AComponent aComponent) : base(aComponent) { 
            bag_BaokuView = bag_Baoku; 
            findtreasure = uiACom.GetComp<AComponent>("findtreasure");
            findtreasure.InitComponent();
            findtreasure.SetButtonClickEvent("Button", OnFindTreasure);
            // The subscription lasts until OnDestroy removes it, so refreshes keep arriving while
            // the panel is hidden.
            EventSystem.Instance.AddEvent(EventIdDefine.SoulGoldUpdate, RefshSoulValue);

            animator = uiACom.GetComp<Animator>("Image");
            animator.speed = 5;
        }
        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.SoulGoldUpdate, RefshSoulValue);
        }
        protected override void OnShow() {         
            RefshSoulValue();
            // Cancels a hide still pending from Close, so the panel is not switched off 0.3
            // seconds after being shown again.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
                timerEvent = null;
            }
            animator.Play("JuanzhouToRight", 0, 0);
        }
        public override void Close() {
            if(animator.gameObject.activeInHierarchy)
            {
                animator.Play("JuanzhouToRight1", 0, 0);
            }
            // A second Close cancels the earlier timer before scheduling its own, so only one hide
            // is ever pending.
            if(timerEvent !=  null)
            {
                timerEvent.isClose = true;
            }
            // Waits 0.3 seconds before deactivating, leaving the closing animation time to play.
            timerEvent = GameView.Instance.AddTimerEvent(0.3f, delegate () {
                timerEvent = null;
                // The view may already be torn down when the timer fires.
                if (uiACom != null)
                {
                    uiACom.gameObject.SetActive(false);
                }
            });
        }
        void OnFindTreasure()
        {
            PlayerDatas.Instance.FindTreasure();
            bag_BaokuView.Show();
            RefshSoulValue();
        }

        void RefshSoulValue()
        {
            List<TreasureConfig> treasureConfigs = new List<TreasureConfig>();
            // A treasure counts as not yet found when GetTreasurePro(key, true) returns null. For
            // example, with 3 configured treasures and 2 already found, the list holds 1 and the
            // button stays visible.
            foreach(KeyValuePair<int,TreasureConfig> treasureConfig in TreasureConfigCategory.Instance.GetAll())
            {
                if(PlayerDatas.Instance.GetTreasurePro(treasureConfig.Key, true) == null)
                {
                    treasureConfigs.Add(treasureConfig.Value);
                }
            }
            // The "f0" format prints the amounts with no decimal places.
            if(treasureConfigs.Count >0)
            {                
                findtreasure.GetComp<UITextMeshProCus>("Text_Desc1").text = "当前魂石："+ PlayerDatas.Instance.SoulMoney.ToString("f0");
                NumberSuperValue needcost =  PlayerDatas.Instance.GetFindTreasureCost();
                findtreasure.GetComp<UITextMeshProCus>("Text_Desc2").text = "发掘新宝藏所需："+ needcost.ToString("f0") ;
                findtreasure.GetGameObject("Button").SetActive(true);
            }
            else
            {
                findtreasure.GetComp<UITextMeshProCus>("Text_Desc1").text = "恭喜你已经发掘了所有宝藏!!  当前魂石：" + PlayerDatas.Instance.SoulMoney.ToString("f0");
                findtreasure.GetComp<UITextMeshProCus>("Text_Desc2").text = "";
                findtreasure.GetGameObject("Button").SetActive(false);
            }         
                   
        }
    }
}
