/*
 * Shows the player's summoned units in a recycling scroll list and sorts them with one of four
 * sort buttons. The list is filtered by quality tab or by a fetter group. When currFetterGroup is
 * above zero, ShowFettersType builds the list; otherwise currQuality picks a list from
 * summonedsDic, which ResetAllSummonerDic rebuilds from player data. A quick tap on an item puts
 * it into or takes it out of the formation through events, and holding it still for 0.2 seconds
 * opens SummonerWinView. Global events for summoner changes, formation edit open/close, drag end
 * and one-key star-up all lead back to a rebuild and a refresh of the list.
 */
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using System;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    namespace HotfixScript.View
{

    /// <summary>
    /// 仙人营
    /// </summary>
    class Summoner_Barracks : UICompBase
    {
        /// <summary>
        /// Recycles item GameObjects: CreateHandle runs once per pooled object, and DataHandle runs
        /// each time that object is bound to a data index.
        /// </summary>
        ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Maps each pooled item GameObject to its wrapper. DataHandle rewrites the wrapper's
        /// dataIndex, so click handlers keyed by GameObject always find the summoner currently
        /// shown.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        //当前的仙人品质
        QualityType currQuality;

        //当前显示的仙人列表
        List<SummonedPro> summoneds;

        //总列表
        Dictionary<QualityType, List<SummonedPro>> summonedsDic;

        /// <summary>
        /// Backgrounds of the four sort buttons, in the same order as sortType values 0 to 3.
        /// </summary>
        ImageCus[] sortImages;
        /// <summary>
        /// 0 sorts by quality, 1 by star level and 3 by fetter group; any other value, including 2,
        /// falls to the attack branch in Sort.
        /// </summary>
        int sortType;
        SummonerWinView summonerWinView;
        /// <summary>
        /// Set on pointer down over an item and cleared on mouse-up in Update. The delayed check in
        /// ItemPressClick opens the detail window only while it is still true.
        /// </summary>
        bool isItemPress;
        /// <summary>
        /// Time of the last press; ItemClick ignores releases that come more than 0.2 seconds after
        /// it.
        /// </summary>
        float itemPressTime;
        Vector3 itemPressPos = Vector3.zero;

        int currPressId;
        Color sortSelectColo;
        /// <summary>
        /// True while formation slot numbers are shown. OnButtonFormation toggles it, and OnClose
        /// and OnDestroy switch it back.
        /// </summary>
        bool isFormateState = false;

        FettersWin fettersWin;
        /// <summary>
        /// Tracks whether fettersWin is open, so the fetters button alternates between Show and
        /// Close.
        /// </summary>
        public bool isOpenFetterWin = false;
        /// <summary>
        /// Maps each fetter groupId to the Id of the first FettersConfig met with that group; Sort
        /// uses this Id as the key for fetter ordering.
        /// </summary>
        Dictionary<int, int> fettersConfigsDic = new Dictionary<int, int>();

        //当前激活的羁绊id 大于0 表示激活
        protected int currFetterGroup = -1;
        /// <summary>
        /// Wires the sort, formation, star-up and fetter buttons, creates the scroll list and
        /// subscribes to the global events that OnDestroy removes again. Sort button 1 starts
        /// tinted to match the default sortType of 0.
        /// </summary>
        public Summoner_Barracks(AComponent aComponent) : base(aComponent)
        {
            // Five sub-menu tabs; the OnClickSubMenu1 to 5 overrides below map them to qualities
            // N, R, S, SR and SSR.
            RegsisMenuButton(5);
            summonerWinView = new SummonerWinView(uiACom.GetComp<AComponent>("SummonerWin"));

            uiACom.SetButtonClickEvent("ButtonSort1", OnSortList1);
            uiACom.SetButtonClickEvent("ButtonSort2", OnSortList2);
            uiACom.SetButtonClickEvent("ButtonSort3", OnSortList3);
            uiACom.SetButtonClickEvent("ButtonSort4", OnSortList4);
            uiACom.SetButtonClickEvent("ButtonFormation", OnButtonFormation);
            // Initial label for the hidden state, the same text OnButtonFormation sets when
            // isFormateState turns false.
            uiACom.GetComp<UITextMeshProCus>("TextFormation").text = "显示序号";

            // Tint for the selected sort button; OnSortImages resets the others to white.
            ColorUtility.TryParseHtmlString("#FF5A0D", out sortSelectColo);
            sortImages = new ImageCus[4];
            for (int i = 0; i < sortImages.Length; i++)
            {
                sortImages[i] = uiACom.GetGameObject("ButtonSort" + (i + 1)).GetComponent<ImageCus>();
                if (i == 0)
                {
                    sortImages[i].color = sortSelectColo;
                }
            }

            uiACom.SetButtonClickEvent("ButtonRight2", OnOneKeyUpStar);
            uiACom.SetButtonClickEvent("ImageSortBt", OnImageSortBt);
            uiACom.GetGameObject("drapTips").SetActive(false);

            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
                uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
            EventSystem.Instance.AddEvent(EventIdDefine.SummonerAddChange, RefshScrollView);
            EventSystem.Instance.AddEvent(EventIdDefine.SummonerAddChange, RefshScrollView);
            EventSystem.Instance.AddEvent(EventIdDefine.DragUnitChangeFormationEnd, DragUnitChangeFormationEnd);
            EventSystem.Instance.AddEvent(EventIdDefine.OpenFormationEdit, OnOpenEdit);
            EventSystem.Instance.AddEvent(EventIdDefine.CloseFormationEdit, OnCloseEdit);
            // The same event id also delivers an int argument; SummonerUpdateChange handles that
            // form with a full rebuild.
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SummonerAddChange, SummonerUpdateChange);
            EventSystem.Instance.AddEvent(EventIdDefine.RefSummonerBarracks, DragUnitChangeFormationEnd);
            EventSystem.Instance.AddEvent(EventIdDefine.OneKeyUpStarEvent, OnOneKeyUpStarFinish);



            // Only the first config per groupId is kept, in the enumeration order of GetAll; later
            // configs of that group are skipped.
            fettersConfigsDic = new Dictionary<int, int>();
            foreach (FettersConfig item in FettersConfigCategory.Instance.GetAll().Values)
            {
                if (!fettersConfigsDic.ContainsKey(item.groupId))
                {
                    fettersConfigsDic.Add(item.groupId, item.Id);
                }
            }


            fettersWin = new FettersWin(this, uiACom.GetComp<AComponent>("FettersWin"));
            uiACom.SetButtonClickEvent("ButtonFetters", OnButtonFetters);
        }

        /// <summary>
        /// Rebuilds the grouping on every show so it matches current player data, then restores the
        /// fetter group view or falls back to the first tab.
        /// </summary>
        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.GuideEnterHome, 7);
            ResetAllSummonerDic();

            if (currFetterGroup > 0)
            {
                ShowFettersType(currFetterGroup);
            }
            else
            {
                // Passing null runs the same path as tapping the first tab and selects quality N.
                OnClickSubMenu1(null);
            }
        }

        /// <summary>
        /// Turns slot numbers off if they were on, so the battle view does not keep showing them
        /// after the panel closes.
        /// </summary>
        protected override void OnClose()
        {
            if (isFormateState)
            {
                OnButtonFormation();
            }
        }
        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.SummonerAddChange, RefshScrollView);
            EventSystem.Instance.RemoveEvent(EventIdDefine.SummonerAddChange, RefshScrollView);
            EventSystem.Instance.RemoveEvent(EventIdDefine.DragUnitChangeFormationEnd, DragUnitChangeFormationEnd);
            EventSystem.Instance.RemoveEvent(EventIdDefine.OpenFormationEdit, OnOpenEdit);
            EventSystem.Instance.RemoveEvent(EventIdDefine.CloseFormationEdit, OnCloseEdit);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SummonerAddChange, SummonerUpdateChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.RefSummonerBarracks, DragUnitChangeFormationEnd);
            // Broadcasts edit close so a formation edit in progress ends along with the panel.
            EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);
            EventSystem.Instance.RemoveEvent(EventIdDefine.OneKeyUpStarEvent, OnOneKeyUpStarFinish);
            //回复显示形态
            if (isFormateState)
            {
                OnButtonFormation();
            }
        }

        /// <summary>
        /// Flips isFormateState, then updates the button label and sends the battle view 1 to show
        /// or 0 to hide slot numbers.
        /// </summary>
        void OnButtonFormation()
        {
            if (isFormateState)
            {
                isFormateState = false;
            }
            else
            {
                isFormateState = true;
            }
            if (isFormateState)
            {
                uiACom.GetComp<UITextMeshProCus>("TextFormation").text = "取消显示";
                UIManager.CallEvent(UIConfigDefine.UIBattleView,1);
            }
            else
            {
                uiACom.GetComp<UITextMeshProCus>("TextFormation").text = "显示序号";
                UIManager.CallEvent(UIConfigDefine.UIBattleView, 0);
            }
        }

        #region 羁绊
        void OnButtonFetters()
        {
            if (!isOpenFetterWin)
            {
                isOpenFetterWin = true;
                fettersWin.Show();
            }
            else
            {
                isOpenFetterWin = false;
                fettersWin.Close();
            }
        }
        #endregion
        /// <summary>
        /// Groups each summoner whose config exists by that config's quality, in a fresh
        /// dictionary. While formation editing is on, summoners already in a formation are left
        /// out, so only units that can still be placed remain. Summoners with unknown config ids
        /// are dropped.
        /// </summary>
        void ResetAllSummonerDic()
        {
            summonedsDic = new Dictionary<QualityType, List<SummonedPro>>();
            for (int i = 0; i < PlayerDatas.Instance.battlePro.summoneds.Length; i++)
            {
                SummonedPro summoned = PlayerDatas.Instance.battlePro.summoneds[i];
                if (SummonedConfigCategory.Instance.Contain(summoned.configId))
                {
                    if (!BattleRuntime.Instance.isFormationEditState || PlayerDatas.Instance.GetFormationDataBySummonerId(summoned.Id) == null)
                    {
                        if (!summonedsDic.ContainsKey((QualityType)SummonedConfigCategory.Instance.Get(summoned.configId).quality))
                        {
                            summonedsDic.Add((QualityType)SummonedConfigCategory.Instance.Get(summoned.configId).quality, new List<SummonedPro>());
                        }
                        summonedsDic[(QualityType)SummonedConfigCategory.Instance.Get(summoned.configId).quality].Add(summoned);
                    }
                }
            }
        }
        /// <summary>
        /// Removes each summoner that holds a formation slot from the displayed list in place, then
        /// refreshes. When summoneds is a list taken from summonedsDic, this also changes that
        /// dictionary entry; OnCloseEdit rebuilds the dictionary and brings those summoners back.
        /// </summary>
        void OnOpenEdit()
        {
            for (int i = 0; i < PlayerDatas.Instance.battlePro.formations.Length; i++)
            {
                FormationDataPro formationDataPro = PlayerDatas.Instance.battlePro.formations[i];
                if (formationDataPro.summonerId > 0)
                {
                    for (int index = 0; index < summoneds.Count; index++)
                    {
                        if (summoneds[index].Id == formationDataPro.summonerId)
                        {
                            summoneds.RemoveAt(index);
                            break;
                        }
                    }
                }
            }
            RefshScrollView();
        }
        void OnCloseEdit()
        {
            ResetAllSummonerDic();
            if (currFetterGroup > 0)
            {
                ShowFettersType(currFetterGroup);
            }
            else
            {
                ChangeSubMenu(currQuality);
            }
        }
        /// <summary>
        /// Only resizes the loop list. DataHandle reads summoneds when items are bound, so the list
        /// must already be filtered and sorted before this call.
        /// </summary>
        void RefshScrollView()
        {
            if (summoneds != null)
            {
                scrollViewLoop.SetCount(summoneds.Count);
            }
        }
        /// <summary>
        /// Re-enables scrolling after a drag and rebuilds the current view, either the fetter group
        /// or the quality tab.
        /// </summary>
        void DragUnitChangeFormationEnd()
        {
            //开启拖拽
            uiACom.GetComp<ScrollRectCus>("Scroll View").enabled = true;
            if (currFetterGroup > 0)
            {
                ShowFettersType(currFetterGroup);
            }
            else
            {
                ChangeSubMenu(currQuality);
            }
        }
        /// <summary>
        /// Runs once per pooled GameObject. The click closure captures go, not an index, because
        /// the same object is later rebound to other indices.
        /// </summary>
        void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
            scrollLoopItemEx.SetButtonClickEvent("Button", () =>
            {
                ItemClick(go);
            });
            // Pointer down starts the press timing that ItemClick and the delayed detail window
            // both rely on.
            scrollLoopItemEx.SetPointerExHandle<PointerDownHandler>("Button", ItemPressClick);
            scrollItemDic[go] = scrollLoopItemEx;
        }
        /// <summary>
        /// Binds summoneds[dataIndex] to a pooled item. It shows the slot badge and slot number if
        /// the summoner is placed, the star sprite, the head icon looked up through the summoned
        /// and image anima configs, and the dispatch marker.
        /// </summary>
        void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = scrollItemDic[go];
            scrollLoopItemEx.dataIndex = dataIndex;
            var item = summoneds[dataIndex];
            var formatData = PlayerDatas.Instance.GetFormationDataBySummonerId(item.Id);
            scrollLoopItemEx.GetComp<ImageCus>("ImageFormat").gameObject.SetActive(formatData != null);
            if (formatData != null)
            {
                scrollLoopItemEx.GetComp<UITextMeshProCus>("TextFormId").text = formatData.configId.ToString();
            }
            // The sprite name is the star level as text, so star level 3 loads sprite "3" from the
            // atlas.
            scrollLoopItemEx.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", item.starLevel.ToString());
            if (SummonedConfigCategory.Instance.Contain(item.configId))
            {
                int animaId = SummonedConfigCategory.Instance.Get(item.configId).animaAssetId;
                if (ImageAnimaConfigCategory.Instance.Contain(animaId))
                {
                    scrollLoopItemEx.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaId).headIcon);

                }
            }
            scrollLoopItemEx.GetGameObject("TextPaiqian").SetActive(PlayerDatas.Instance.IsAtPaiqianTask(item.Id));
        }

        /// <summary>
        /// Counts as a tap only if it arrives within 0.2 seconds of pointer down; longer holds are
        /// left to the detail window. A placed summoner is removed by sending slot 0, and a
        /// dispatched one is refused with a popup. Otherwise the summoner goes into the slot from
        /// GetNullPosFormationId, or a popup is shown when that id is 0 or less. Every path except
        /// the dispatched one ends by raising DragUnitChangeFormationEnd, which rebuilds the list.
        /// </summary>
        void ItemClick(GameObject go)
        {
            if (Time.time - itemPressTime > 0.2f)
            {
                return;
            }
            var scrollItem = scrollItemDic[go];
            int summonerId = summoneds[scrollItem.dataIndex].Id;
            if (PlayerDatas.Instance.GetFormationDataBySummonerId(summonerId) != null)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, summonerId, 0, true);
                EventSystem.Instance.CallEvent(EventIdDefine.DragUnitChangeFormationEnd);
                return;
            }
            if (PlayerDatas.Instance.IsAtPaiqianTask(summonerId))
            {
                //正在派遣
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "正在派遣中");
                return;
            }
            int addFormId = PlayerDatas.Instance.GetNullPosFormationId();
            if (addFormId > 0)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, summonerId, addFormId, true);
            }
            else
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "已无空位");
            }
            EventSystem.Instance.CallEvent(EventIdDefine.DragUnitChangeFormationEnd);
        }

        /// <summary>
        /// Starts press tracking for an item and schedules the check that opens the detail window.
        /// </summary>
        void ItemPressClick(PointerEventData pointerEventData)
        {
            if (pointerEventData.pointerEnter == null)
            {
                return;
            }

            // The pointer target is a child of the item, and its parent is the pooled GameObject
            // used as the key in scrollItemDic.
            GameObject go = pointerEventData.pointerEnter.transform.parent.gameObject;
            if (scrollItemDic.ContainsKey(go))
            {
                isItemPress = true;
                itemPressTime = Time.time;
                itemPressPos = Input.mousePosition;
                // After 0.2 seconds the window opens only if the pointer moved less than one pixel
                // (squared distance under 1) and Update has not seen the release.
                GameView.Instance.AddTimerEvent(0.2f, () =>
                {

                    if ((itemPressPos - Input.mousePosition).sqrMagnitude < 1 && isItemPress)
                    {
                        var item = scrollItemDic[go];
                        summonerWinView.Show();
                        summonerWinView.SetSummoner(summoneds[item.dataIndex]);
                    }
                });
            }
        }

        void OnItemImageDrap(PointerEventData pointerEventData)
        {
            uiACom.GetGameObject("drapTips").SetActive(false);
            EventSystem.Instance.CallEvent(EventIdDefine.OpenFormationEdit);
            EventSystem.Instance.CallEvent(EventIdDefine.DragUnitChangeFormation, currPressId);
        }
        /// <summary>
        /// Must be driven every frame from outside. On left mouse release after a press, it hides
        /// the drag tip, re-enables scrolling, clears the press flag and ends formation editing if
        /// it was on.
        /// </summary>
        public void Update()
        {
            //如果接触了拖拽
            if (isItemPress && Input.GetMouseButtonUp(0))
            {
                uiACom.GetGameObject("drapTips").SetActive(false);
                uiACom.GetComp<ScrollRectCus>("Scroll View").enabled = true;
                isItemPress = false;
                if (BattleRuntime.Instance.isFormationEditState) //变为非编辑状态
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);
                }
            }
        }
        #region 菜单切换按钮
        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            ChangeSubMenu(QualityType.N);
        }
        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            ChangeSubMenu(QualityType.R);
        }
        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
            ChangeSubMenu(QualityType.S);
        }
        protected override void OnClickSubMenu4(PointerEventData pointerClick)
        {
            base.OnClickSubMenu4(pointerClick);
            ChangeSubMenu(QualityType.SR);
        }
        protected override void OnClickSubMenu5(PointerEventData pointerClick)
        {
            base.OnClickSubMenu5(pointerClick);
            ChangeSubMenu(QualityType.SSR);
        }
        #endregion
        #region 羁绊 显示
        /// <summary>
        /// Stores groupId first, so a value of 0 or less clears the fetter view and returns to
        /// quality N. Otherwise it builds a fresh list of each summoner whose config lists groupId
        /// in groupIds. Each summoner is added at most once, then the list is sorted and shown.
        /// </summary>
        public void ShowFettersType(int groupId)
        {
            currFetterGroup = groupId;
            if (groupId > 0)
            {
                summoneds = new List<SummonedPro>();
                for (int i = 0; i < PlayerDatas.Instance.battlePro.summoneds.Length; i++)
                {
                    var summoned = PlayerDatas.Instance.battlePro.summoneds[i];
                    if (SummonedConfigCategory.Instance.Contain(summoned.configId))
                    {
                        var config = SummonedConfigCategory.Instance.Get(summoned.configId);
                        if (config.groupIds != null)
                        {
                            for (int g = 0; g < config.groupIds.Length; g++)
                            {
                                if (config.groupIds[g] == groupId)
                                {
                                    summoneds.Add(summoned);
                                    break;
                                }
                            }
                        }
                    }
                }


                if (summoneds.Count > 0)
                {
                    summoneds.Sort(Sort);
                }
                RefshScrollView();
            }
            else
            {
                ChangeSubMenu(QualityType.N);
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds summonedsDic when it was never built or when edit mode is on, so placed units
        /// stay excluded. It then shows the list for this quality, or an empty list when there is
        /// none, and sorts it in place inside the dictionary.
        /// </summary>
        void ChangeSubMenu(QualityType quality)
        {
            if (summonedsDic == null || BattleRuntime.Instance == null || BattleRuntime.Instance.isFormationEditState)
            {
                ResetAllSummonerDic();
            }
            currQuality = quality;
            if (summonedsDic.ContainsKey(currQuality))
            {
                summoneds = summonedsDic[currQuality];
            }
            else
            {
                summoneds = new List<SummonedPro>();
            }
            if (summoneds.Count > 0)
            {
                summoneds.Sort(Sort);
            }
            RefshScrollView();
        }

        /// <summary>
        /// Builds one integer key per summoner and orders by key descending. The formation bonus is
        /// multiplied by 10000 so it outweighs the key chosen by sortType; dispatched summoners are
        /// negated, and ties fall back to configId.
        /// </summary>
        int Sort(SummonedPro a, SummonedPro b)
        {
            int sortA = 0;
            int sortB = 0;
            FormationDataPro formationA = PlayerDatas.Instance.GetFormationDataBySummonerId(a.Id);
            FormationDataPro formationB = PlayerDatas.Instance.GetFormationDataBySummonerId(b.Id);
            if (formationA != null)
            {
                // A placed summoner adds 20 minus its slot id, so slot 3 gives 17; unplaced
                // summoners stay at 0. With sortType 0, slot 3, quality 4 and star 5 give
                // 17*10000+4000+5 = 174005. An unplaced summoner with quality 5 and star 9 gives
                // 5009 and is listed after it.
                sortA += (20 - formationA.configId);
            }
            if (formationB != null)
            {
                sortB += (20 - formationB.configId);
            }
            var configA = SummonedConfigCategory.Instance.Get(a.configId);
            var configB = SummonedConfigCategory.Instance.Get(b.configId);
            if (sortType == 0)
            {
                //按等级排序
                sortA = sortA * 10000 + configA.quality * 1000 + a.starLevel;
                sortB = sortB * 10000 + configB.quality * 1000 + b.starLevel;
            }
            else if (sortType == 1)
            {
                //按星级排序
                sortA = sortA * 10000 + a.starLevel * 10;
                sortB = sortB * 10000 + b.starLevel * 10;
            }
            else if (sortType == 3)
            {
                //按羁绊
                if (configA.groupIds != null && configA.groupIds.Length > 0 && fettersConfigsDic.ContainsKey(configA.groupIds[0]))
                {
                    // Summoners of the same first fetter group share a key, so they end up next to
                    // each other.
                    sortA = sortA * 10000 + fettersConfigsDic[configA.groupIds[0]];
                }
                else
                {
                    sortA = sortA * 10000 + a.starLevel * 10;
                }
                if (configB.groupIds != null && configB.groupIds.Length > 0 && fettersConfigsDic.ContainsKey(configB.groupIds[0]))
                {
                    sortB = sortB * 10000 + fettersConfigsDic[configB.groupIds[0]];
                }
                else
                {
                    sortB = sortB * 10000 + b.starLevel * 10;
                }
            }
            else
            {
                //按攻击力排序
                float attackA = new NumberSuperValue(configA.attackRatio).ToFloat() * (1 + a.starLevel);
                float attackB = new NumberSuperValue(configB.attackRatio).ToFloat() * (1 + b.starLevel);
                sortA = sortA * 10000 + (int)(attackA);
                sortB = sortB * 10000 + (int)(attackB);
            }
            // Negating puts a dispatched summoner below every non-negative key, so it sorts after
            // the others.
            if (PlayerDatas.Instance.IsAtPaiqianTask(a.Id))
            {
                sortA *= -1;
            }
            if (PlayerDatas.Instance.IsAtPaiqianTask(b.Id))
            {
                sortB *= -1;
            }
            // Equal keys order by ascending configId; otherwise the larger key comes first because
            // of the multiply by -1.
            if (sortA == sortB)
            {
                return a.configId.CompareTo(b.configId);
            }
            else
            {
                return sortA.CompareTo(sortB) * -1;
            }
        }

        void OnSortList1()
        {
            OnSortImages(0);
        }
        void OnSortList2()
        {
            OnSortImages(1);
        }
        void OnSortList3()
        {
            OnSortImages(2);
        }
        void OnSortList4()
        {
            OnSortImages(3);
        }
        /// <summary>
        /// Stores the chosen sort and tints only that button, then re-sorts the current list in
        /// place and refreshes it.
        /// </summary>
        void OnSortImages(int index)
        {
            sortType = index;
            for (int i = 0; i < sortImages.Length; i++)
            {
                if (index == i)
                {
                    sortImages[i].color = sortSelectColo;
                }
                else
                {
                    sortImages[i].color = Color.white;
                }
            }
            if (summoneds.Count > 0)
            {
                summoneds.Sort(Sort);
            }
            RefshScrollView();
        }

        /// <summary>
        /// Toggles the ImageRight panel on each press.
        /// </summary>
        void OnImageSortBt()
        {
            var go = uiACom.GetGameObject("ImageRight");
            if (go.activeInHierarchy)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(true);
            }
        }

        /// <summary>
        /// 武将一键升星
        /// </summary>
        void OnOneKeyUpStar()
        {
            // OnOneKeyUpStarFinish picks up the result through the OneKeyUpStarEvent subscription.
            PlayerDatas.Instance.OneKeyUpStarSummoner();
        }
        /// <summary>
        /// 武将一键升星结束
        /// </summary>
        void OnOneKeyUpStarFinish()
        {
            // Rebuilds the grouping, then restores whichever view was active: fetter group or
            // quality tab.
            ResetAllSummonerDic();
            if (currFetterGroup > 0)
            {
                ShowFettersType(currFetterGroup);
            }
            else
            {
                ChangeSubMenu(currQuality); 
            }


        }

        /// <summary>
        /// The id argument is not used; any change to a summoner rebuilds the whole view.
        /// </summary>
        void SummonerUpdateChange(int id)
        {
            ResetAllSummonerDic();
            if (currFetterGroup > 0)
            {
                ShowFettersType(currFetterGroup);
            }
            else
            {
                ChangeSubMenu(currQuality);
            }


        }

    }
}
