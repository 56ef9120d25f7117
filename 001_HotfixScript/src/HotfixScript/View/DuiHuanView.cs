/*
 * Drives a two-option exchange panel: one option grants gold scaled from the current level's gold
 * value, the other grants a fixed money amount. The constructor binds both buttons and parses
 * their settings from game config. OnShow renders the rewards, the remaining daily uses and the ad
 * icons. Each button reads the player's saved counter for that option and then either refuses,
 * grants directly, or grants through a rewarded-ad callback. Both grant methods update one shared
 * counter record and then redraw the panel.
 */
using System;
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    /// <summary>
    /// 兑换界面
    /// </summary>
    internal class DuiHuanView : UICompBase
    {
        //金币兑换比
        private int goldRatio;
        //金币兑换次数
        private int goldDailyFreeNum;
        /// <summary>
        /// Daily cap covering both free and ad-gated uses; uses from goldDailyFreeNum up to this
        /// cap need an ad.
        /// </summary>
        private int goldDailyTotalNum;
        private string adSlot1 = "";

        //钞票兑换数量
        private int zhuanshiNum;
        //钞票兑换次数
        private int zhuanshiDailyFreeNum;
        private int zhuanshiDailyTotalNum;
        private string adSlot2 = "";


        public DuiHuanView(AComponent aComponent) : base(aComponent)
        {
            uiACom.SetButtonClickEvent("ButtonFree1", OnButtonFree1);
            uiACom.SetButtonClickEvent("ButtonFree2", OnButtonFree2);

            string strDuihuanGold = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.duihuanGoldId);//金币兑换
            string strDuihuanZhuanshi = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.duihuanZhuanshi);//钞票兑换
            // Each config string must hold at least four comma-separated fields, in this order:
            // ratio or amount, free count, total count and ad slot.
            string[] strArray = strDuihuanGold.Split(',');
            string[] strZhuanshiArray = strDuihuanZhuanshi.Split(',');
            // A field that fails to parse leaves its value at 0.
            int.TryParse(strArray[0], out goldRatio);
            int.TryParse(strArray[1], out goldDailyFreeNum);
            int.TryParse(strArray[2], out goldDailyTotalNum);
            adSlot1 = strArray[3];

            int.TryParse(strZhuanshiArray[0], out zhuanshiNum);
            int.TryParse(strZhuanshiArray[1], out zhuanshiDailyFreeNum);
            int.TryParse(strZhuanshiArray[2], out zhuanshiDailyTotalNum);
            adSlot2= strZhuanshiArray[3];

        }
        
        protected override void OnShow()
        {

            // goldRatio is a percentage, so 150 is passed as 1.5f; PushGold grants using the same
            // expression, so the shown value matches the grant.
            uiACom.GetComp<UITextMeshProCus>("TextAward1").text = BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(goldRatio *0.01f).ToString();
            uiACom.GetComp<UITextMeshProCus>("TextAward2").text = zhuanshiNum.ToString();

            int duihuanGold = PlayerDatas.Instance.duihuanAdPro.duihuanNum1;
            int duihuanZhuanshi= PlayerDatas.Instance.duihuanAdPro.duihuanNum2;

            // Shows uses left over the cap: with a total of 5 and 2 used, it reads 3/5.
            uiACom.GetComp<UITextMeshProCus>("TextDaily1").text = $"（今日可用{goldDailyTotalNum - duihuanGold}/{goldDailyTotalNum}）";
            uiACom.GetComp<UITextMeshProCus>("TextDaily2").text = $"（今日可用{zhuanshiDailyTotalNum - duihuanZhuanshi}/{zhuanshiDailyTotalNum}）";

            // The ad icon appears once the used count reaches the free count, the same point where
            // the button switches to the ad branch.
            uiACom.GetGameObject("ImageAd1").SetActive(duihuanGold >= goldDailyFreeNum);
            uiACom.GetGameObject("ImageAd2").SetActive(duihuanZhuanshi >= zhuanshiDailyFreeNum);

        }

        private void OnButtonFree1()
        {
            int dhNum = PlayerDatas.Instance.duihuanAdPro.duihuanNum1;
            // The cap is checked before the free count, so the limit message wins even when the
            // free count is set higher than the total.
            if (dhNum >= goldDailyTotalNum)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "今日次数已用完");
            }
            else if (dhNum < goldDailyFreeNum)
            {
                PushGold();
            }
            else
            {
                // PushGold runs only when the ad component calls it back.
                PanleAdapterComp.Instance.LoadRewardAd(adSlot1, PushGold);
            }
        }

        private void OnButtonFree2()
        {
            int dhNum = PlayerDatas.Instance.duihuanAdPro.duihuanNum2;
            if (dhNum >= zhuanshiDailyTotalNum)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "今日次数已用完");
            }
            else if (dhNum < zhuanshiDailyFreeNum)
            {
                PushZhuanshi();
            }
            else
            {
                PanleAdapterComp.Instance.LoadRewardAd(adSlot2, PushZhuanshi);
            }
        }

        private void PushGold()
        {
            // The timestamp is set only on the first exchange of either kind, while both counters
            // are still zero.
            if (PlayerDatas.Instance.duihuanAdPro.duihuanNum1 == 0 && PlayerDatas.Instance.duihuanAdPro.duihuanNum2 == 0)
            {
                PlayerDatas.Instance.duihuanAdPro.dateTime = PlatformDataComp.Instance.serverTime.ToString();
            }
            PlayerDatas.Instance.duihuanAdPro.duihuanNum1++;
            PlayerDatas.Instance.Gold += BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(goldRatio * 0.01f);
       
            // Notifies gold listeners elsewhere; OnShow then redraws the counts and ad icons.
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
            OnShow();
        }

        private void PushZhuanshi()
        {
            if (PlayerDatas.Instance.duihuanAdPro.duihuanNum1 == 0 && PlayerDatas.Instance.duihuanAdPro.duihuanNum2 == 0)
            {
                PlayerDatas.Instance.duihuanAdPro.dateTime = PlatformDataComp.Instance.serverTime.ToString();
            }
            PlayerDatas.Instance.duihuanAdPro.duihuanNum2++;
            // Unlike PushGold, this path raises no update event before redrawing.
            PlayerDatas.Instance.AddMoney(zhuanshiNum);
            OnShow();
        }

    }
}
