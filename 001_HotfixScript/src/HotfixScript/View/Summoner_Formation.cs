/*
 * Lists each formation config in a recycling scroll view. Locked slots show their attack value and
 * unlock level; unlocked slots show level, attack and the head icon of the player or of the
 * assigned summoner. Four sub-menu tabs set currUpCount to 999, 100, 10 or 1. The cost text in
 * DataHandle and the upgrade done when an item is tapped both use this value. The list refreshes
 * on show, after each upgrade, and on battle level change or barracks refresh events.
 */
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;

    namespace HotfixScript.View
{
    class Summoner_Formation : UICompBase
    {
        ScrollViewLoop scrollViewLoop;
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        /// <summary>
        /// Filled once at construction from all formation configs; dataIndex indexes straight into
        /// it.
        /// </summary>
        List<FormatConfig> formatConfigs;

        //当前升级数量
        int currUpCount = 1;
        public Summoner_Formation(AComponent aComponent) : base(aComponent)
        {
            formatConfigs = new List<FormatConfig>(FormatConfigCategory.Instance.GetAll().Values);
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
                uiACom.GetGameObject("Item"), CreateHandle, DataHandle);

            // Four tabs. OnClickSubMenu4 runs here with null so the single-level step is selected
            // from the start.
            RegsisMenuButton(4);
            OnClickSubMenu4(null);
            EventSystem.Instance.AddEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
            EventSystem.Instance.AddEvent(EventIdDefine.RefSummonerBarracks, OnBattleLevelChange);
        }

        /// <summary>
        /// Registers two buttons per pooled item: the item button upgrades the formation, and
        /// ButtonFormation previews it.
        /// </summary>
        void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
            scrollLoopItemEx.SetButtonClickEvent("Button", () =>
            {
                ItemClick(go);
            });
            scrollLoopItemEx.SetButtonClickEvent("ButtonFormation", () =>
            {
                OnButtonFormation(go);
            });
            scrollItemDic[go] = scrollLoopItemEx;
        }
        /// <summary>
        /// A null player formation entry means the slot is still locked. It then shows the config
        /// attack, and either an unlock prompt with a red point once levelBossNum has reached
        /// unLockLevel, or the required level.
        /// </summary>
        void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = scrollItemDic[go];
            scrollLoopItemEx.dataIndex = dataIndex;
            var item = formatConfigs[dataIndex];
            var itemData = PlayerDatas.Instance.GetFormationDataPro(item.Id);

            // Both markers are cleared first because pooled objects keep the state of the index
            // they showed before.
            scrollLoopItemEx.GetGameObject("ImageRedPoint").SetActive(false);
            scrollLoopItemEx.GetGameObject("ImageIcon").SetActive(false);
            if (itemData == null)
            {
                scrollLoopItemEx.GetComp<UITextMeshProCus>("TextDesc").text = "攻击力：" + new NumberSuperValue(item.attackValue).ToString();

                if (PlayerDatas.Instance.battlePro.levelBossNum >= item.unLockLevel)
                {
                    scrollLoopItemEx.GetGameObject("ImageRedPoint").SetActive(true);
                    scrollLoopItemEx.GetComp<UITextMeshProCus>("TextLevel").text = "可解锁阵形";
                }
                else
                {
                    scrollLoopItemEx.GetComp<UITextMeshProCus>("TextLevel").text = item.unLockLevel.ToString() + "关解锁";
                }
            }
            else
            {
                scrollLoopItemEx.GetGameObject("ImageIcon").SetActive(true);
                // The player's own slot shows the player head. Other slots show the assigned
                // summoner's head, or hide the icon when GetSummoned finds nobody.
                if (item.Id == PlayerDatas.Instance.PlayerFormationId)
                {
                    scrollLoopItemEx.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", "Icon_Head_player");

                }
                else
                {
                    var targetSummoner = PlayerDatas.Instance.GetSummoned(itemData.summonerId);
                    if (targetSummoner != null)
                    {
                        if (SummonedConfigCategory.Instance.Contain(targetSummoner.configId))
                        {
                            int animaId = SummonedConfigCategory.Instance.Get(targetSummoner.configId).animaAssetId;
                            if (ImageAnimaConfigCategory.Instance.Contain(animaId))
                            {
                                scrollLoopItemEx.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaId).headIcon);

                            }
                        }
                    }
                    else
                    {
                        scrollLoopItemEx.GetGameObject("ImageIcon").SetActive(false);
                    }

                }

                scrollLoopItemEx.GetComp<UITextMeshProCus>("TextLevel").text = "Lv." + itemData.level.ToString();
                scrollLoopItemEx.GetComp<UITextMeshProCus>("TextDesc").text = "攻击力：" + new NumberSuperValue(itemData.attackNumber).ToString();
            }
            scrollLoopItemEx.GetComp<UITextMeshProCus>("TextName").text = item.name;
            ////消耗

            scrollLoopItemEx.GetComp<UITextMeshProCus>("TextCost").text = PlayerDatas.Instance.GetFormatUpLevelCostNumber(item.Id, currUpCount).ToString();
        }
        /// <summary>
        /// Upgrades the tapped formation by currUpCount levels through FormatUpLevel, then redraws
        /// the visible items so level, attack and cost update.
        /// </summary>
        void ItemClick(GameObject go)
        {
            var scrollItem = scrollItemDic[go];
            var item = formatConfigs[scrollItem.dataIndex];
            PlayerDatas.Instance.FormatUpLevel(item.Id, currUpCount, true);
            RefshScrollList();
        }
        /// <summary>
        /// 显示形态界面
        /// </summary>
        void OnButtonFormation(GameObject go)
        {
            var scrollItem = scrollItemDic[go];
            var item = formatConfigs[scrollItem.dataIndex];
            // Hands the formation id to the battle entity view for its large formation display.
            GameView.Instance.battleEntityView.BigShowwFormation(item.Id);
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.GuideEnterHome, 6);
            RefshScrollList();
        }
        /// <summary>
        /// If the UI has already been torn down, the handler unsubscribes itself instead of
        /// refreshing.
        /// </summary>
        void OnBattleLevelChange()
        {
            if (uiACom == null)
            {
                EventSystem.Instance.RemoveEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
                EventSystem.Instance.RemoveEvent(EventIdDefine.RefSummonerBarracks, OnBattleLevelChange);
                return;
            }
            RefshScrollList();
        }
        /// <summary>
        /// The count stays the same; SetCount is used to rebind the visible items to current data.
        /// </summary>
        void RefshScrollList()
        {
            scrollViewLoop.SetCount(formatConfigs.Count);
        }
        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.RefSummonerBarracks, OnBattleLevelChange);
        }

        #region 菜单切换按钮
        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            // Largest of the four step sizes; the cost text shows GetFormatUpLevelCostNumber for
            // this count.
            currUpCount = 999;
            RefshScrollList();
        }
        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            currUpCount = 100;
            RefshScrollList();
        }
        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
            currUpCount = 10;
            RefshScrollList();
        }
        protected override void OnClickSubMenu4(PointerEventData pointerClick)
        {
            base.OnClickSubMenu4(pointerClick);
            currUpCount = 1;
            RefshScrollList();
        }
        #endregion
    }
}
