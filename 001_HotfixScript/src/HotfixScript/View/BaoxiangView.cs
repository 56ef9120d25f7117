/*
 * Runs a panel of twelve reward slots that each unlock for a watched ad and then go on a per-slot
 * cooldown. Each slot's click handler checks the slot's cooldown and either shows a popup text or
 * fills the one shared popup, chestWin, storing the slot's position in index and its config in
 * chestConfig. The popup's Button requests a reward ad with that config. AdSlotSuccessBack then
 * restarts the slot's cooldown and grants rewards chosen by the range of index. TimerCD redraws
 * the countdown labels once a second by rescheduling itself, and OnDestroy closes that timer, so a
 * click handler must run before OnLookGuanggao or AdSlotSuccessBack.
 */
using System;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UIFramework;
using UnityEngine.EventSystems;
using DataConfig;
using HotfixScript.PropertyData;
using System.Collections.Generic;
using HotfixScript.Runtime;
using HUnityFrame;
using LitJson;

namespace HotfixScript.View
{
    /// <summary>
    /// Slots 0-2 are chests giving money, gold, equipment and summons, slots 3-8 give potions or
    /// random potion items, and slots 9-11 raise the battle bag's equipment capacity; all share one
    /// cooldown rule kept in chestAwardPro.cds.
    /// </summary>
    internal class BaoxiangView : UICompBase
    {


        /// <summary>
        /// One popup is reused by all twelve slots, so every handler must overwrite or reset each
        /// field it shows, or the previous slot's values stay visible.
        /// </summary>
        private AComponent chestWin;

        //最后宝箱观看时间
        private ChestAwardPro chestAwardPro;
        /// <summary>
        /// Config of the slot whose popup was last opened; OnLookGuanggao and AdSlotSuccessBack
        /// read it, so both act on whatever slot was clicked last.
        /// </summary>
        private ShopAdChestConfig chestConfig;

        /// <summary>
        /// Handle to the pending one-second refresh; TimerCD closes it before creating the next
        /// one, and OnDestroy closes it when the view goes away.
        /// </summary>
        private TimerEvent timerEvent;


        //0-小木箱,1-铁木箱,2-金木箱
        private int index;

        #region 基础方法 

        /// <summary>
        /// Buttons baoxiang1 to baoxiang12 map to handlers that set index 0 to 11, and the config
        /// id each handler loads is index + 1.
        /// </summary>
        public BaoxiangView(AComponent aComponent) : base(aComponent)
        {
            uiACom.SetButtonClickEvent("baoxiang1", OnClickBaoxiang1);
            uiACom.SetButtonClickEvent("baoxiang2", OnClickBaoxiang2);
            uiACom.SetButtonClickEvent("baoxiang3", OnClickBaoxiang3);
            uiACom.SetButtonClickEvent("baoxiang4", OnClickBaoxiang4);
            uiACom.SetButtonClickEvent("baoxiang5", OnClickBaoxiang5);
            uiACom.SetButtonClickEvent("baoxiang6", OnClickBaoxiang6);
            uiACom.SetButtonClickEvent("baoxiang7", OnClickBaoxiang7);
            uiACom.SetButtonClickEvent("baoxiang8", OnClickBaoxiang8);
            uiACom.SetButtonClickEvent("baoxiang9", OnClickBaoxiang9);
            uiACom.SetButtonClickEvent("baoxiang10", OnClickBaoxiang10);
            uiACom.SetButtonClickEvent("baoxiang11", OnClickBaoxiang11);
            uiACom.SetButtonClickEvent("baoxiang12", OnClickBaoxiang12);


            chestWin = uiACom.GetComp<AComponent>("chestWin");
            // The popup is initialised and then wired: a click on ImageMask hides it, and Button
            // starts the reward ad for the currently selected slot.
            chestWin.InitComponent();
            chestWin.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClick);
            chestWin.SetButtonClickEvent("Button", OnLookGuanggao);
            // Hidden until a slot passes its cooldown check.
            chestWin.gameObject.SetActive(false);

            // Cooldown reads in every handler and TimerCD, and the write in AdSlotSuccessBack, all
            // go through this field.
            chestAwardPro = PlayerDatas.Instance.chestAwardPro;
        }

        protected override void OnShow()
        {
            // Starts the countdown refresh whenever the panel is shown; TimerCD closes any earlier
            // timer first, so repeated shows do not stack refresh loops.
            TimerCD();
        }

        protected override void OnDestroy()
        {
            // Marks the pending timer closed so the self-rescheduling refresh stops after the view
            // is destroyed.
            if (timerEvent != null) timerEvent.isClose = true;
            timerEvent = null;
        }
        #endregion


        private void OnClickBaoxiang1()
        {
            // Stored for AdSlotSuccessBack, which uses it both as the cooldown slot and to pick
            // the reward branch.
            index = 0;
            //计算该宝箱的可否点击，若点击，加载看广告;若没有到时间，弹出提醒不可点击
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                // cds holds the absolute totalSeco at which the slot unlocks, and zero means never
                // claimed. For example, cds 1000 at totalSeco 940 blocks the slot with 60 s left;
                // at totalSeco 1000 the value is no longer greater, so the slot opens.
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "小型视频宝箱";
            // Chest slots load their sprite from the atlas at a fixed 0.77 scale, while slots 3-11
            // copy the icon from the main view at 0.6 with native size.
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Baoxiang", "木箱开");
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.77f;

            // Config id 1 matches index 0; the chest slots use ids 1-3.
            chestConfig = ShopAdChestConfigCategory.Instance.Get(1);
            chestWin.GetComp<UITextMeshProCus>("TextMoney").text = chestConfig.awardMoney.ToString();
            // goldRatio is a percentage, so 50 becomes 0.5f; AdSlotSuccessBack grants gold with
            // the same expression, so the preview matches the reward if the level gold has not
            // changed in between.
            chestWin.GetComp<UITextMeshProCus>("TextGold").text = BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(chestConfig.goldRatio * 0.01f).ToString();
            chestWin.GetComp<UITextMeshProCus>("TextSoul").text = "随机装备：" + chestConfig.equipNum.ToString() + "个";
            chestWin.GetComp<UITextMeshProCus>("TextSumoner").text = "随机召唤物：" + chestConfig.summonerNum.ToString() + "个";

            // The chest reward rows are shown again and TextDesc is cleared here, because the
            // non-chest slots hide these rows and write a description into the shared popup.
            chestWin.GetGameObject("baoxiang").SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "";

        }

        private void OnClickBaoxiang2()
        {
            index = 1;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "中型视频宝箱";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Baoxiang", "银箱开");
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.77f;

            chestConfig = ShopAdChestConfigCategory.Instance.Get(2);
            chestWin.GetComp<UITextMeshProCus>("TextMoney").text = chestConfig.awardMoney.ToString();
            chestWin.GetComp<UITextMeshProCus>("TextGold").text = BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(chestConfig.goldRatio * 0.01f).ToString();
            chestWin.GetComp<UITextMeshProCus>("TextSoul").text = "随机装备：" + chestConfig.equipNum.ToString() + "个";
            chestWin.GetComp<UITextMeshProCus>("TextSumoner").text = "随机召唤物：" + chestConfig.summonerNum.ToString() + "个";

            chestWin.GetGameObject("baoxiang").SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "";

        }

        private void OnClickBaoxiang3()
        {
            index = 2;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "大型视频宝箱";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Baoxiang", "金箱开");
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.77f;

            chestConfig = ShopAdChestConfigCategory.Instance.Get(3);
            chestWin.GetComp<UITextMeshProCus>("TextMoney").text = chestConfig.awardMoney.ToString();
            chestWin.GetComp<UITextMeshProCus>("TextGold").text = BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(chestConfig.goldRatio * 0.01f).ToString();
            chestWin.GetComp<UITextMeshProCus>("TextSoul").text = "随机装备：" + chestConfig.equipNum.ToString() + "个";
            chestWin.GetComp<UITextMeshProCus>("TextSumoner").text = "随机召唤物：" + chestConfig.summonerNum.ToString() + "个";

            chestWin.GetGameObject("baoxiang").SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "";

        }

        private void OnClickBaoxiang4()
        {
            index = 3;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "弱效自动攻击药水";
            // The icon is copied from the slot's own Image4 in the main panel; SetNativeSize then
            // sizes it to the sprite.
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image4").sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            chestConfig = ShopAdChestConfigCategory.Instance.Get(4);
            // The potion description is written only when the consumable id exists; otherwise
            // TextDesc keeps whatever an earlier slot left there.
            if (ConsumablesConfigCategory.Instance.Contain(chestConfig.yaoshuiId))
            {
                chestWin.GetComp<UITextMeshProCus>("TextDesc").text = ConsumablesConfigCategory.Instance.Get(chestConfig.yaoshuiId).desc;
            }
        }

        private void OnClickBaoxiang5()
        {
            index = 4;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "中效自动攻击药水";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image5").sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            chestConfig = ShopAdChestConfigCategory.Instance.Get(5);
            if (ConsumablesConfigCategory.Instance.Contain(chestConfig.yaoshuiId))
            {
                chestWin.GetComp<UITextMeshProCus>("TextDesc").text = ConsumablesConfigCategory.Instance.Get(chestConfig.yaoshuiId).desc;
            }
        }
        private void OnClickBaoxiang6()
        {
            index = 5;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "强效自动攻击药水";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image6").sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            chestConfig = ShopAdChestConfigCategory.Instance.Get(6);

            if (ConsumablesConfigCategory.Instance.Contain(chestConfig.yaoshuiId))
            {
                chestWin.GetComp<UITextMeshProCus>("TextDesc").text = ConsumablesConfigCategory.Instance.Get(chestConfig.yaoshuiId).desc;
            }
        }

        private void OnClickBaoxiang7()
        {
            index = 6;

            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "小型药水包";
            // "Image" + (index + 1) resolves to Image7 here; slots 8 to 12 use the same pattern to
            // reach Image8 to Image12.
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image" + (index + 1)).sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            // index + 1 gives config id 7, the same index-to-id rule the earlier handlers write
            // out as literals.
            chestConfig = ShopAdChestConfigCategory.Instance.Get(index + 1);
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "随机获得多种药水";



        }
        private void OnClickBaoxiang8()
        {
            index = 7;

            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }


            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "中型药水包";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image" + (index + 1)).sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            chestConfig = ShopAdChestConfigCategory.Instance.Get(index + 1);
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "随机获得多种药水";

        }

        private void OnClickBaoxiang9()
        {
            index = 8;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }


            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "大型药水包";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image" + (index + 1)).sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            chestConfig = ShopAdChestConfigCategory.Instance.Get(index + 1);
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "随机获得多种药水";
        }
        private void OnClickBaoxiang10()
        {
            index = 9;

            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "小型装备背包";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image" + (index + 1)).sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            chestConfig = ShopAdChestConfigCategory.Instance.Get(index + 1);
            // The number shown is equipNum, the same amount AdSlotSuccessBack adds to equipMaxNum
            // for slots 9-11.
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "装备背包容量 +" + chestConfig.equipNum;
        }
        private void OnClickBaoxiang11()
        {
            index = 10;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }


            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "中型装备背包";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image" + (index + 1)).sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            chestConfig = ShopAdChestConfigCategory.Instance.Get(index + 1);
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "装备背包容量 +" + chestConfig.equipNum;

        }

        private void OnClickBaoxiang12()
        {
            index = 11;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }

            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "大型装备背包";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = uiACom.GetComp<ImageCus>("Image" + (index + 1)).sprite;
            chestWin.GetComp<ImageCus>("ImageIcon").transform.localScale = Vector3.one * 0.6f;
            chestWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            chestWin.GetGameObject("baoxiang").SetActive(false);
            chestConfig = ShopAdChestConfigCategory.Instance.Get(index + 1);
            chestWin.GetComp<UITextMeshProCus>("TextDesc").text = "装备背包容量 +" + chestConfig.equipNum;
        }


        /// <summary>
        /// Closing the popup through the mask does not touch the cooldown; the slot stays
        /// claimable.
        /// </summary>
        private void OnPointerClick(PointerEventData eventData)
        {
            chestWin.gameObject.SetActive(false);
        }


        private void OnLookGuanggao()
        {
            // Uses the adSlotId of the config stored by the last click handler, and passes
            // AdSlotSuccessBack as the callback that grants the reward.
            PanleAdapterComp.Instance.LoadRewardAd(chestConfig.adSlotId, AdSlotSuccessBack);
        }
        /// <summary>
        /// Hides the popup, restarts the slot's cooldown, grants the reward for the range index
        /// falls in, and then shows the success text.
        /// </summary>
        private void AdSlotSuccessBack()
        {
            //记录最新广告获取时间
            chestWin.gameObject.SetActive(false);
            // cdMin is in minutes, so it is turned into seconds: with totalSeco 5000 and cdMin 30
            // the slot unlocks at 6800, and TimerCD counts down to that value.
            chestAwardPro.cds[index] = PlayerDatas.Instance.playerPro.totalSeco + chestConfig.cdMin * 60;
            //添加奖励

            if (index > 2 && index < 9)
            {
                // Indexes 3 to 8: a single potion is added to the battle bag when yaoshuiId is
                // positive, and random items are drawn only when equipRandoms has entries.
                if (chestConfig.yaoshuiId > 0)
                {
                    PlayerDatas.Instance.AddToBattleBag(1, chestConfig.yaoshuiId, 1);
                }

                if (chestConfig.equipRandoms != null && chestConfig.equipRandoms.Length > 0)
                {
                    for (int i = 0; i < chestConfig.equipNum; i++)
                    {
                        // Two-stage draw: first a ThreeSelectOneConfig id from equipRandoms, then
                        // one id from its summonerIds, which goes into the battle bag with type 1
                        // and count 1.
                        int randId = chestConfig.equipRandoms[RandomHelper.RandomNumber(0, chestConfig.equipRandoms.Length)];
                        ThreeSelectOneConfig threeConfig = ThreeSelectOneConfigCategory.Instance.Get(randId);
                        int equipId = threeConfig.summonerIds[RandomHelper.RandomNumber(0, threeConfig.summonerIds.Length)];
                        PlayerDatas.Instance.AddToBattleBag(1, equipId, 1);
                    }
                }

            }
            else if (index > 8)
            {
                // Indexes 9 to 11 only raise the battle bag's equipment capacity; no item or
                // currency is granted.
                PlayerDatas.Instance.battleBag.equipMaxNum += chestConfig.equipNum;
            }
            else
            {
                // Indexes 0 to 2 grant money, level-scaled gold (then GoldUpdate is raised),
                // equipNum random equipment and summonerNum random summons.
                PlayerDatas.Instance.AddMoney(chestConfig.awardMoney);
                PlayerDatas.Instance.Gold += BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(chestConfig.goldRatio * 0.01f);
                EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);

                // Equipment is drawn the same two-stage way as in the potion branch, but it is
                // added with AddEquip instead of the battle bag.
                for (int i = 0; i < chestConfig.equipNum; i++)
                {
                    int randId = chestConfig.equipRandoms[RandomHelper.RandomNumber(0, chestConfig.equipRandoms.Length)];
                    ThreeSelectOneConfig threeConfig = ThreeSelectOneConfigCategory.Instance.Get(randId);
                    int equipId = threeConfig.summonerIds[RandomHelper.RandomNumber(0, threeConfig.summonerIds.Length)];
                    PlayerDatas.Instance.AddEquip(equipId);
                }
                // Snapshot of every summoned config so a random position can be drawn; draws are
                // independent, so the same summon can come up more than once.
                List<SummonedConfig> listSummon = new List<SummonedConfig>(SummonedConfigCategory.Instance.GetAll().Values);
                for (int i = 0; i < chestConfig.summonerNum; i++)
                {
                    SummonedConfig summonedConfig = listSummon[RandomHelper.random.Next(0, listSummon.Count)];
                    PlayerDatas.Instance.AddSummonerd(summonedConfig.Id, 1);
                }

                // Raised once after all summons are added, not once per summon.
                EventSystem.Instance.CallEvent(EventIdDefine.SummonerAddChange, 0);

            }
            // Shown after every branch, including the capacity-only one.
            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "宝箱获取成功");

        }


        /// <summary>
        /// Closes the previous timer, redraws each slot's countdown and ad icon, and then schedules
        /// itself again one second later.
        /// </summary>
        private void TimerCD()
        {
            if (timerEvent != null) timerEvent.isClose = true;

            for (int i = 0; i < chestAwardPro.cds.Length; i++)
            {
                // Only the first twelve entries have labels (TextCD1 to TextCD12); any extra
                // entries in cds are skipped.
                if (i < 12)
                {
                    if (chestAwardPro.cds[i] > 0 && chestAwardPro.cds[i] > PlayerDatas.Instance.playerPro.totalSeco)
                    {
                        // Remaining time is cds minus the current totalSeco, formatted by
                        // GetTimeDescBySeco; for example, 6800 - 5000 gives 1800 s.
                        uiACom.GetComp<UITextMeshProCus>("TextCD" + (i + 1)).text = ExCommonStatic.GetTimeDescBySeco(chestAwardPro.cds[i] - PlayerDatas.Instance.playerPro.totalSeco);
                        // Only slots 4 to 12 (i > 2) have an ImageAd icon; it is hidden while the
                        // slot cools down and shown again once it is claimable.
                        if (i > 2)
                            uiACom.GetGameObject("ImageAd" + (1 + i)).SetActive(false);
                    }
                    else
                    {
                        uiACom.GetComp<UITextMeshProCus>("TextCD" + (i + 1)).text = "";
                        if (i > 2)
                            uiACom.GetGameObject("ImageAd" + (1 + i)).SetActive(true);

                    }
                }
            }
            // Each tick creates a fresh timer event and stores it, so the next call or OnDestroy
            // always closes the newest one.
            timerEvent = GameView.Instance.AddTimerEvent(1, TimerCD);
        }

    }
}
