/*
 * Shows player stats in two tabs that share the same text fields. Tab 0 shows battle stats read
 * from BattleRuntime; tab 1 shows the rebirth count, highest level and gold-drop bonus, and blanks
 * the remaining fields. currMenu records the active tab, so when a PropertyChange or GoldUpdate
 * event calls RefshProAll, the matching tab is redrawn. A row of four count buttons highlights the
 * selected one in green and stores its position in optIndex.
 */
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace HotfixScript.View
{
    internal class Main_PropertyView : UICompBase
    {
        /// <summary>
        /// Counts in the same order as buttonImages and the four count buttons, so optIndex selects
        /// one of them.
        /// </summary>
        private int[] upLevels;

        /// <summary>
        ///Button
        /// </summary>
        private ImageCus[] buttonImages;

        /// <summary>
        /// Index of the highlighted count button, from 0 to 3; the constructor sets it to 0.
        /// </summary>
        private int optIndex;

        /// <summary>
        /// The active tab: 0 for battle stats, 1 for the other values. It starts at 0.
        /// </summary>
        private int currMenu;

        public Main_PropertyView(AComponent aComponent) : base(aComponent)
        {
            upLevels = new[] { 1, 10, 100, 999 };
            this.RegsisMenuButton(2);
            uiACom.SetButtonClickEvent("Button1", OnClickUpCount1);
            uiACom.SetButtonClickEvent("Button10", OnClickUpCount10);
            uiACom.SetButtonClickEvent("Button100", OnClickUpCount100);
            uiACom.SetButtonClickEvent("ButtonMax", OnClickUpCountMax);
            uiACom.SetButtonClickEvent("ButtonLvUp", OnClickUpLevel);
         
            buttonImages = new[]
            {
                uiACom.GetGameObject("Button1").GetComponent<ImageCus>(),
                uiACom.GetGameObject("Button10").GetComponent<ImageCus>(),
                uiACom.GetGameObject("Button100").GetComponent<ImageCus>(),
                uiACom.GetGameObject("ButtonMax").GetComponent<ImageCus>()
            };
            // Both events redraw whichever tab is active. The listeners are removed in OnDestroy.
            EventSystem.Instance.AddEvent(EventIdDefine.PropertyChange, RefshProAll);
            EventSystem.Instance.AddEvent(EventIdDefine.GoldUpdate, RefshProAll);
            // Highlights the first count button when the view is created.
            OnClickUpCount1();
        }

        /// <summary>
        /// Redraws the battle-stat text on each show, without changing currMenu.
        /// </summary>
        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.ShowBattleHelpDesc, HelpDescIdDefine.help1);
            RefshBattlePro();
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.PropertyChange, RefshProAll);
            EventSystem.Instance.RemoveEvent(EventIdDefine.GoldUpdate, RefshProAll);
        }

        /// <summary>
        /// The event target for both listeners. It chooses the redraw by currMenu, so an update
        /// never writes the wrong tab's text.
        /// </summary>
        private void RefshProAll()
        {
            if (currMenu == 0)
            {
                RefshBattlePro();
            }
            else
            {
                RefshFuZhuPro();
            }
        }

        /// <summary>
        /// Most values come from GetPropertyUnitValue and are shown with a percent sign as they
        /// are. The critical damage value is a ratio multiplied by 100 first, so 1.5 is shown as
        /// 150%.
        /// </summary>
        private void RefshBattlePro()
        {
            uiACom.GetComp<UITextMeshProCus>("TextAttack").text =
                "点击伤害：" + BattleRuntime.Instance.mainRole.attackValue.ToString();
            uiACom.GetComp<UITextMeshProCus>("TextSecoAttack").text =
                "点击加成：" + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.attackAddRatio)
                                .ToString() + "%";
            uiACom.GetComp<UITextMeshProCus>("TextPhyRatio").text =
                "物理加成：" + BattleRuntime.Instance
                                .GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio).ToString() + "%";
            uiACom.GetComp<UITextMeshProCus>("TextMagicRatio").text =
                "魔法加成：" + BattleRuntime.Instance
                                .GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.magicAddRatio).ToString() + "%";
            uiACom.GetComp<UITextMeshProCus>("TextHitValue").text =
                "暴击伤害：" + (BattleRuntime.Instance.mainRole.hitHurtRatio * 100).ToString() + "%";
            uiACom.GetComp<UITextMeshProCus>("TextHitRatio").text =
                "暴击概率：" + BattleRuntime.Instance
                                .GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.hitRatio).ToString() + "%";
            uiACom.GetComp<UITextMeshProCus>("TextNearRatio").text =
                "近战加成：" + BattleRuntime.Instance
                                .GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.nearAddRatio).ToString() + "%";
            uiACom.GetComp<UITextMeshProCus>("TextFarRatio").text =
                "远程加成：" + BattleRuntime.Instance
                                .GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.farAddRatio).ToString() + "%";
        }

        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            currMenu = 0;
            RefshBattlePro();
        }

        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            currMenu = 1;
            RefshFuZhuPro();
        }

        /// <summary>
        /// Writes into the battle tab's text objects and clears the five it does not use, so no
        /// battle values remain visible on this tab.
        /// </summary>
        private void RefshFuZhuPro()
        {
            uiACom.GetComp<UITextMeshProCus>("TextAttack").text =
                "转生次数：              " + PlayerDatas.Instance.GetLogDataValue(GetLogValueType.reLifeNum).ToString();
            uiACom.GetComp<UITextMeshProCus>("TextSecoAttack").text =
                "历史最高关卡：      " + PlayerDatas.Instance.GetLogDataValue(GetLogValueType.historyHighLevelId).ToString();
            uiACom.GetComp<UITextMeshProCus>("TextPhyRatio").text =
                "金币掉落加成：       " + BattleRuntime.Instance.GetAllGoldAddRatio().ToString() +
                "%";
            uiACom.GetComp<UITextMeshProCus>("TextHitValue").text =
                "";
            uiACom.GetComp<UITextMeshProCus>("TextMagicRatio").text =
                "";
            uiACom.GetComp<UITextMeshProCus>("TextHitRatio").text =
                "";
            uiACom.GetComp<UITextMeshProCus>("TextNearRatio").text =
                "";
            uiACom.GetComp<UITextMeshProCus>("TextFarRatio").text =
                "";
        }

        private void OnClickUpLevel()
        {
        }

        private void OnClickUpCount1()
        {
            RefshUpCount(0);
        }

        private void OnClickUpCount10()
        {
            RefshUpCount(1);
        }

        private void OnClickUpCount100()
        {
            RefshUpCount(2);
        }

        private void OnClickUpCountMax()
        {
            RefshUpCount(3);
        }

        /// <summary>
        /// Records the choice and colours only the chosen button green. For index 2, the
        /// "Button100" image turns green and the other three turn white.
        /// </summary>
        private void RefshUpCount(int index)
        {
            optIndex = index;
            for (int i = 0; i < buttonImages.Length; i++)
            {
                if (index == i)
                {
                    buttonImages[i].color = Color.green;
                }
                else
                {
                    buttonImages[i].color = Color.white;
                }
            }
        }
    }
}
