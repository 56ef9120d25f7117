/*
 * A roaming treasure chest. OnLoad reads the interval in minutes, the failure percent, the gold
 * percent and an ad slot id from one comma-separated config string, and OnShow schedules
 * RefshBaoxiang after that interval. RefshBaoxiang creates the chest once, then on each call picks
 * a height and a start side, and OnUpdate moves the chest sideways, turning it back near either
 * edge. Clicking the chest hides it and opens a choice window: the first button rolls against
 * failRatio for a gold reward, and the second goes through a rewarded ad for a larger one. Each
 * outcome hides the chest, stops updates and schedules the next appearance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using UnityEngine.Events;
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using TMPro;
using ABundle;
using Vector3 = UnityEngine.Vector3;

namespace HotfixScript.View
{
    class UILineBaoxiangView : UIBaseView
    {
        int minInterval;//间隔几分钟
        int failRatio;//失败比例
        int currLevelGoldRatio;//当前关卡金币的比例
        String slotId = "";
        float speed = 100;
        AComponent SelectBaoxiangWin;
        AssetObject assetObject;
        GameObject go;
        RectTransform goTrans;
        float clampBanWidth;
        int direction;
        TimerEvent timerEvent;
        NumberSuperValue currLevelGold;
        protected override void OnLoad()
        {
            // Expects at least four fields. For example, "5,30,10,slot" gives a chest every 5
            // minutes, 30% failure and 10% of level gold. Fewer fields throw on indexing, and a
            // field that fails to parse leaves its value at 0.
            string[] strs = GameConfigCategory.Instance.GetGameConfigStrEx(GameConfigType.lineBaoxiangAward).Split(',');
            int.TryParse(strs[0],out minInterval);
            int.TryParse(strs[1], out failRatio);
            int.TryParse(strs[2], out currLevelGoldRatio);
            slotId = strs[3];

            SelectBaoxiangWin = uiACom.GetComp<AComponent>("SelectBaoxiangWin");
            SelectBaoxiangWin.InitComponent();
            SelectBaoxiangWin.SetButtonClickEvent("Button1", OnButton1);
            SelectBaoxiangWin.SetButtonClickEvent("Button2", OnButton2);
        }


        protected override void OnShow()
        {
            // Closing the old timer before adding a new one keeps repeated shows from stacking
            // timers.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            // minInterval counts minutes, so it is multiplied by 60 for the timer.
            timerEvent = GameView.Instance.AddTimerEvent(60* minInterval,RefshBaoxiang);
        }

        protected override void OnDestroy()
        {
            if(timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
            if(assetObject != null)
            {
                assetObject.UnLoad();
                assetObject = null;
            }
            UnityEngine.Object.Destroy(go);
            go = null;
            goTrans = null;
        }


        void RefshBaoxiang()
        {
            // Half the view width is the horizontal bound used for both the start position and the
            // turn points.
            clampBanWidth = uiACom.rectTrans.rect.width * 0.5f;
           
            // The prefab is loaded and instantiated only once and reused later; the scale of 100
            // and the parent are set only at creation.
            if (assetObject == null)
            {
                assetObject = AssetComp.Instance.LoadAsset("FilePack/Model/baoxiang", typeof(GameObject));
                go = UnityEngine.Object.Instantiate(assetObject.asset) as GameObject;
                goTrans = go.transform as RectTransform;
                goTrans.SetParent(uiACom.rectTrans);
                goTrans.localScale = Vector3.one * 100;
                goTrans.anchoredPosition3D = Vector3.zero;
                (go.GetComponent<ButtonCus>()).onClick.AddListener(ClickBaoxiang);
            }
            float ylim = uiACom.rectTrans.rect.height * 0.5f;
            // An even chance of placing the chest at 70% or at 20% of the half-height above the
            // centre.
            if(UnityEngine.Random.Range(0,100) < 50)
            {
                goTrans.anchoredPosition3D = Vector3.up * ylim * 0.7f;
            }
            else
            {
                goTrans.anchoredPosition3D = Vector3.up * ylim * 0.2f;
            }
            enabled = true;
            go.SetActive(true);
            direction = 1;
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                direction = -1;
            }
            // With direction 1 the chest starts at -clampBanWidth and moves right; with -1 it
            // starts at +clampBanWidth and moves left. For a 1080-wide view, the chest starts at x
            // = -540 or 540.
            goTrans.anchoredPosition3D = new Vector3(clampBanWidth * -direction, goTrans.anchoredPosition3D.y, 0);
            // Takes a snapshot of the level gold at spawn time; both rewards are computed from
            // this snapshot, not from the value when the chest is clicked.
            currLevelGold = BattleRuntime.Instance.levelRuntime.addLevelGold;
        }

        protected override void OnUpdate()
        {
            // Moves speed units per second. Direction flips once x passes 100 units inside the
            // bound on its side, so with a half-width of 540 the chest turns near -440 and 440.
            goTrans.anchoredPosition3D += Vector3.right * Time.deltaTime * speed * direction;
            if (direction > 0)
            {
                if (goTrans.anchoredPosition3D.x > clampBanWidth - 100)
                {
                    direction = -direction;
                }
            }
            else
            {
                if (goTrans.anchoredPosition3D.x < -clampBanWidth + 100)
                {
                    direction = -direction;
                }
            }
        }

        /// <summary>
        /// Shows the failure percent and the gold the plain grab would give, computed from the
        /// snapshot with the 0.01 factor.
        /// </summary>
        void ClickBaoxiang()
        {
            SelectBaoxiangWin.gameObject.SetActive(true);
            (SelectBaoxiangWin.GetComp<UITextMeshProCus>("TextDesc1")).text = string.Format("抓住它？<size=28>{0}%概率失败</size>", failRatio);
            (SelectBaoxiangWin.GetComp<UITextMeshProCus>("TextGold")).text = currLevelGold.CalcMaxValueRatio(currLevelGoldRatio * 0.01f).ToString();
            go.SetActive(false);
        }

        void OnButton1()
        {
            go.SetActive(false);
            SelectBaoxiangWin.gameObject.SetActive(false);
            // The integer Random.Range(0, 100) returns 0 to 99, so with failRatio 30, thirty of
            // the hundred values fail.
            if (UnityEngine.Random.Range(0, 100) < failRatio)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "失败了，手一滑它就跑了");
            }
            else
            {
                PlayerDatas.Instance.Gold += currLevelGold.CalcMaxValueRatio(currLevelGoldRatio * 0.01f);
                EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "<color=green>抓取成功</color>");
            }
            timerEvent = GameView.Instance.AddTimerEvent(60 * minInterval, RefshBaoxiang);
            // Stops OnUpdate until the next RefshBaoxiang re-enables it.
            enabled = false;
        }

        void OnButton2()
        {
            // The chest is resolved only in AdSlotSuccessBack, which is passed as the callback.
            PanleAdapterComp.Instance.LoadRewardAd(slotId,AdSlotSuccessBack);
        }

        void AdSlotSuccessBack()
        {
            go.SetActive(false);
            enabled = false;
            SelectBaoxiangWin.gameObject.SetActive(false);
            // Uses a factor of 0.03 per ratio point, three times the 0.01 of the plain grab, with
            // no failure roll: with ratio 10, CalcMaxValueRatio receives 0.3 instead of 0.1.
            PlayerDatas.Instance.Gold += currLevelGold.CalcMaxValueRatio(currLevelGoldRatio * 0.03f);
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
            timerEvent = GameView.Instance.AddTimerEvent(60 * minInterval, RefshBaoxiang);
        }

    }
}
