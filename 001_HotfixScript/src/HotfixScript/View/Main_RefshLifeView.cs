/*
 * Runs the rebirth panel. Each time it is shown it plays an opening animation, works out the
 * boss-level threshold for rebirth, and shows either a description of rebirth or the level still
 * needed. The threshold comes from game config, but is replaced by the needLevel of the first
 * ReLifeCondiConfig, in ascending clamp order, whose clamp is above the player's rebirth count.
 * The rebirth button opens a confirm popup showing a soul value. OK or a completed reward ad then
 * calls ReLifeAllData and resets the game. Close plays a closing animation and hides the object
 * after 0.5 seconds; timerEvent holds the pending timer, and an existing one is marked closed
 * before being replaced.
 */
using System;
using System.Collections.Generic;
using DataConfig;
using HotfixScript.PropertyData;
using TMPro;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;

namespace HotfixScript.View
{
    /// <summary>
    /// 转生
    /// </summary>
    internal class Main_RefshLifeView : UICompBase
    {
        private Animator animator;

        private UITextMeshProCus textDesc;
        private TimerEvent timerEvent;
        /// <summary>
        /// 转生的最大关卡
        /// </summary>
        private int zhuanshengCondition;

        /// <summary>
        /// Sorted once by clamp in the constructor, so OnShow can stop at the first match.
        /// </summary>
        private List<ReLifeCondiConfig> reLifeCondiConfigs;
        
        public Main_RefshLifeView(AComponent aComponent, GameObject ClickState) : base(aComponent)
        {
            uiACom.SetButtonClickEvent("Button", OnButtonReLife);
            animator = uiACom.GetGameObject("Image").GetComponent<Animator>();
            this.animator.speed = 5f;
            textDesc = uiACom.GetComp<UITextMeshProCus>("Text_Desc");
            uiACom.SetButtonClickEvent("ButtonCanel", OnButtonCanel);
            uiACom.SetButtonClickEvent("ButtonOK", OnButtonOK);
            uiACom.SetButtonClickEvent("ButtonAD", OnButtonAD);
            uiACom.GetGameObject("ImagePopup").SetActive(false);
            reLifeCondiConfigs = new List<ReLifeCondiConfig>(ReLifeCondiConfigCategory.Instance.GetAll().Values);
            reLifeCondiConfigs.Sort(Sort);
        }

        private int Sort(ReLifeCondiConfig a, ReLifeCondiConfig b)
        {
            return a.clamp.CompareTo(b.clamp);
        }

        protected override void OnShow()
        {
            // Cancels a pending close timer, so a close started just before this show cannot hide
            // the panel that is now open.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }

            timerEvent = null;
            uiACom.GetGameObject("Button").SetActive(true);
            animator.Play("JuanzhouToRight", 0, 0);
            // If parsing fails, TryParse leaves zhuanshengCondition at 0. For example, with clamps
            // 1, 3 and 5 and a rebirth count of 2, the loop picks the entry with clamp 3 and uses
            // its needLevel. A count of 5 or more matches no entry and keeps the config value.
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.zhuanshengCondition).pamas, out zhuanshengCondition);
            var reLifeNum = PlayerDatas.Instance.GetLogDataValue(GetLogValueType.reLifeNum);
            for (int i = 0; i < reLifeCondiConfigs.Count; i++)
            {
                if (reLifeNum < reLifeCondiConfigs[i].clamp)
                {
                    zhuanshengCondition = reLifeCondiConfigs[i].needLevel;
                    break;
                }
            }

            // At or above the threshold, the description is shown left-aligned at the smaller
            // size; otherwise the required level is shown centred.
            if (PlayerDatas.Instance.battlePro.levelBossNum >= zhuanshengCondition)
            {
                textDesc.fontSize = 28f;
                textDesc.text = "将你目前的进度转换为魂石，再次展开你的旅程，让自己更加强大!";
                textDesc.horizontalAlignment = HorizontalAlignmentOptions.Left;
                return;
            }

            textDesc.fontSize = 36f;
            textDesc.text = "到达" + zhuanshengCondition.ToString() + "关后可以转生!";
            textDesc.horizontalAlignment = HorizontalAlignmentOptions.Center;
        }

        /// <summary>
        /// Hides the rebirth button and clears the text at once. The closing animation plays only
        /// while the Animator's object is active in the hierarchy, and the object itself is hidden
        /// 0.5 seconds later by the timer.
        /// </summary>
        public override void Close()
        {
            uiACom.GetGameObject("Button").SetActive(false);
            textDesc.text = "";
            if (animator.gameObject.activeInHierarchy)
            {
                animator.Play("JuanzhouToRight1", 0, 0);
            }

            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            
            timerEvent = GameView.Instance.AddTimerEvent(0.5f, () =>
            {
                // Clears the field first, so later shows or closes do not mark a timer that has
                // already fired.
                timerEvent = null;
                if (uiACom != null)
                {
                    uiACom.gameObject.SetActive(false);
                }
            });
        }

        /// <summary>
        /// Marks any pending close timer as closed, so it does not run after the view is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }

            timerEvent = null;
        }

        private void OnButtonReLife()
        {
            // Uses the threshold computed in OnShow, so it is correct only after the panel has
            // been shown.
            if (PlayerDatas.Instance.battlePro.levelBossNum < zhuanshengCondition)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "关卡数不足");
                return;
            }

            EventSystem.Instance.CallEvent(EventIdDefine.ShowBattleHelpDesc, HelpDescIdDefine.help4);
            //触发文案
            uiACom.GetGameObject("ImagePopup").SetActive(true);
            uiACom.GetComp<UITextMeshProCus>("TextLeft").text =
                PlayerDatas.Instance.GetSoulCalc().ToString();
        }

        private void OnButtonOK()
        {
            uiACom.GetGameObject("ImagePopup").SetActive(false);
            // Passes 1 here and 3 after the reward ad. In both cases ResetRefshAllGame follows the
            // data reset.
            PlayerDatas.Instance.ReLifeAllData(1);
            GameView.Instance.ResetRefshAllGame();
        }

        private void OnButtonAD()
        {
            // AdSlotSuccessBack is given as the success callback; the ad slot id is read from game
            // config.
            PanleAdapterComp.Instance.LoadRewardAd(ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance,
                GameConfigType.zhuanshengSlotId), AdSlotSuccessBack);
        }

        private void AdSlotSuccessBack()
        {
            uiACom.GetGameObject("ImagePopup").SetActive(false);
            PlayerDatas.Instance.ReLifeAllData(3);
            GameView.Instance.ResetRefshAllGame();
        }

        private void OnButtonCanel()
        {
            uiACom.GetGameObject("ImagePopup").SetActive(false);
        }
    }
}
