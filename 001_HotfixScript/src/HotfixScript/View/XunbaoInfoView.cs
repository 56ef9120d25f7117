/*
 * Shows the details of one dispatch task (PaiqianPro) opened from xunbaoView. Init reads the
 * summoned unit assigned to the task, fills its star, icon, name and quality, and starts a timer.
 * The timer shows the remaining time and resizes the reward list to the task's awards. The reward
 * list is a looping scroll that reuses item objects: CreateHandle wraps each new object and
 * DataHandle fills it from awards by index. The claim, recall and invalid-unit paths all remove
 * the task, hide the panel and call parentView.TimerCD. Visibility is switched through
 * gameObject.SetActive, and the owner has to call Destroy to stop the timer.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System;
using System.Collections.Generic;
using TMPro;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class XunbaoInfoView
    {
        private ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Maps each pooled GameObject to its wrapper. CreateHandle fills it and DataHandle reads
        /// it, so an object must be created before it is filled.
        /// </summary>
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        public AComponent uiACom;
        private string[] rectDescNames;
        private TimerEvent timerEvent;
        /// <summary>
        /// The task on display; Init sets it, and every handler and the timer read it, so Init must
        /// run first.
        /// </summary>
        private PaiqianPro paiqianPro;
        /// <summary>
        /// Called back after a task is removed so the parent can redraw its own list.
        /// </summary>
        xunbaoView parentView;

        public XunbaoInfoView(xunbaoView parentView,AComponent aComponent)
        {
            this.parentView = parentView;
            uiACom = aComponent;
            // Initialized before any lookup in this constructor uses the component.
            uiACom.InitComponent();
            rectDescNames = GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');
            uiACom.SetButtonClickEvent("ButtonZhaohui", OnButtonZhaohui);
            uiACom.SetButtonClickEvent("ButtonOnekey", OnButtonOnekey);

            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);

            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            // The list clones the Item template and calls back CreateHandle for new objects and
            // DataHandle to fill them.
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
        }
        private void OnPointerClickHandler(PointerEventData pointerEventData)
        {
            // The mask only hides the panel; the timer keeps firing until Destroy or the next
            // TimerCD call closes it.
            uiACom.gameObject.SetActive(false);
        }
        public void Init(PaiqianPro paiqianPro)
        {
            this.paiqianPro = paiqianPro;
            SummonedPro summoned = PlayerDatas.Instance.GetSummoned(paiqianPro.summonedId);
            // When the unit's config no longer exists, the task is removed, the player is told,
            // and the panel never opens.
            if (!SummonedConfigCategory.Instance.Contain(summoned.configId))
            {
                PlayerDatas.Instance.RemovePaiqianTask(paiqianPro.Id);
                uiACom.gameObject.SetActive(false);
                parentView.TimerCD();
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "该道具已失效自动回收");
                return;
            }
            SummonedConfig summonedConfig = SummonedConfigCategory.Instance.Get(summoned.configId);
            uiACom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", summoned.starLevel.ToString());
            int animaAssetId = SummonedConfigCategory.Instance.Get(summoned.configId).animaAssetId;
            if (ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
            {
                uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaAssetId).headIcon);
            }
            uiACom.GetComp<UITextMeshProCus>("TextName").text = summonedConfig.name;
            uiACom.GetComp<UITextMeshProCus>("TextRace").text = "";
            // Quality comes from the player's unit instance, not from the config.
            uiACom.GetComp<UITextMeshProCus>("TextQuatity").text = ((QualityType)summoned.quality).ToString();
            // The timer fills the countdown and rewards before the panel becomes visible.
            TimerCD();
            uiACom.gameObject.SetActive(true);
        }
        private void OnButtonZhaohui()
        {
            UIManager.OpenView(UIConfigDefine.UIComfigCanelView).CallEvent("确定召回吗？",0);
            // ForceRefsh receives the dialog's yes/no answer and unsubscribes itself.
            EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, ForceRefsh);
        }
        private void OnButtonOnekey()
        {
            // Awards are claimed first; the task is then removed only if it has ended, otherwise
            // the list is resized to the awards that remain. Example: endTime 500 and totalSeco
            // 600 removes it, while equal values keep it.
            PlayerDatas.Instance.OnKeyLingquPaiqianAwards(paiqianPro);
            if (paiqianPro.endTime < PlayerDatas.Instance.playerPro.totalSeco)
            {
                PlayerDatas.Instance.RemovePaiqianTask(paiqianPro.Id);
                uiACom.gameObject.SetActive(false);
                parentView.TimerCD();
            }
            else
            {
                if (paiqianPro.awards != null)
                {
                    scrollViewLoop.SetCount(paiqianPro.awards.Length);
                }
                else
                {
                    scrollViewLoop.SetCount(0);
                }
            }
        }
        private void ForceRefsh(bool isOk)
        {
            // Unsubscribes before acting, so a single answer is handled once.
            EventSystem.Instance.RemoveEvent<bool>(EventIdDefine.ComfigCanelClickEvent, ForceRefsh);
            if (isOk)
            {
                // Recall claims whatever awards exist and removes the task even when its time has
                // not run out.
                PlayerDatas.Instance.OnKeyLingquPaiqianAwards(paiqianPro);
                PlayerDatas.Instance.RemovePaiqianTask(paiqianPro.Id);
                uiACom.gameObject.SetActive(false);
                parentView.TimerCD();
            }
        }
        public void Destroy()
        {
            // Stops the timer chain; the owner has to call this, because hiding the panel does
            // not.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
        }
        private void TimerCD()
        {
            // Closes the previous timer so that Init and the self-rearm never leave two chains
            // running.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            // Past endTime the label reads as completed; when the two values are equal, the
            // remaining time passed on is 0.
            if (paiqianPro.endTime < PlayerDatas.Instance.playerPro.totalSeco)
            {
                uiACom.GetComp<UITextMeshProCus>("TextCD").text = "已完成";
            }
            else
            {
                uiACom.GetComp<UITextMeshProCus>("TextCD").text = ExCommonStatic.GetTimeDescBySeco(paiqianPro.endTime - PlayerDatas.Instance.playerPro.totalSeco);
            }
            // The list count is reset on every tick, so changes to awards appear within one
            // interval.
            if (paiqianPro.awards != null)
            {
                scrollViewLoop.SetCount(paiqianPro.awards.Length);
            }
            else
            {
                scrollViewLoop.SetCount(0);
            }
            // Re-arms itself with an interval argument of 1, the same rate as the shop countdown.
            timerEvent = GameView.Instance.AddTimerEvent(1, TimerCD);
        }
        void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItem = new ScrollLoopItemEx(dataIndex, go);
            // Assigning by key overwrites any earlier wrapper for the same object instead of
            // throwing.
            scrollItemDic[go] = scrollLoopItem;
        }
        void DataHandle(int dataIndex, GameObject go)
        {
            // Throws KeyNotFoundException if CreateHandle never ran for this object.
            ScrollLoopItemEx scrollLoopItem = scrollItemDic[go];
            scrollLoopItem.dataIndex = dataIndex;
            var paiqianAwardPro = paiqianPro.awards[scrollLoopItem.dataIndex];
            // Type 1 reads skill books, 2 consumables and 3 equipment. Other types or missing ids
            // leave the reused item showing its previous contents.
            if (paiqianAwardPro.type == 1)
            {
                if (SkillBookConfigCategory.Instance.Contain(paiqianAwardPro.configId))
                {
                    SkillBookConfig skillBookConfig = SkillBookConfigCategory.Instance.Get(paiqianAwardPro.configId);

                    scrollLoopItem.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", skillBookConfig.icon);
                    scrollLoopItem.GetComp<UITextMeshProCus>("TextName").text = skillBookConfig.name;
                    scrollLoopItem.GetComp<UITextMeshProCus>("TextDesc").text = skillBookConfig.desc;
                }
            }
            else if (paiqianAwardPro.type == 2)
            {
                if (ConsumablesConfigCategory.Instance.Contain(paiqianAwardPro.configId))
                {
                    var consumablesConfig = ConsumablesConfigCategory.Instance.Get(paiqianAwardPro.configId);

                    scrollLoopItem.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", consumablesConfig.icon);
                    scrollLoopItem.GetComp<UITextMeshProCus>("TextName").text = consumablesConfig.name;
                    scrollLoopItem.GetComp<UITextMeshProCus>("TextDesc").text = consumablesConfig.desc;
                }
            }
            else if(paiqianAwardPro.type==3)
            {
                if(EquipConfigCategory.Instance.Contain(paiqianAwardPro.configId))
                {
                    var equipConfig = EquipConfigCategory.Instance.Get(paiqianAwardPro.configId);

                    scrollLoopItem.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", equipConfig.icon);
                    scrollLoopItem.GetComp<UITextMeshProCus>("TextName").text = equipConfig.name;
                    scrollLoopItem.GetComp<UITextMeshProCus>("TextDesc").text = equipConfig.desc;
                }
            }
        }
    }
}
