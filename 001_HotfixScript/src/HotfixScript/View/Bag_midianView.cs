/*
 * Shows battle bag items in a recycling scroll view with two categories, consumables (type 1) and
 * skill books (type 2), plus a fetters window that narrows consumables to one classify group.
 * RestAllItem regroups the bag by type into itemDic and totals type-1 counts per classify into
 * groupNumDic. It then re-applies the current category and, for type 1, the current group filter.
 * DataHandle and ItemClickEquip both index itemPros with a row's dataIndex, so it is replaced
 * before each scroll count change. The detail window's button either uses one consumable to add
 * its buff or levels up a skill book's skill, then rebuilds everything.
 */
namespace HotfixScript.View
{
    using System.Collections.Generic;
    using DataConfig;
    using HotfixScript.PropertyData;
    using HotfixScript.Runtime;
    using UIFramework;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using EventSystem = HotfixScript.EventSystem;
    using UnityEngine.UI;
    using Vector2 = UnityEngine.Vector2;

    class Bag_midianView : UICompBase
    {
        private ScrollViewLoop scrollViewLoop;
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        private Dictionary<int, List<ItemPro>> itemDic;
        private List<ItemPro> itemPros;
        private ItemPro currSelectItemPro;
        private AComponent SummonerWin;
        /// <summary>
        /// Receives this view, whose groupNumDic and ShowFettersType are public; isOpenFetterWin
        /// tracks whether the window is showing.
        /// </summary>
        private MidianFettersWin fettersWin;
        public bool isOpenFetterWin;

        /// <summary>
        /// Total stack count per consumable classify group, e.g. stacks of 3 and 2 in the same
        /// group give 5; rebuilt in RestAllItem.
        /// </summary>
        public Dictionary<string, int> groupNumDic;
        private int itemType = 1;
        /// <summary>
        /// An empty string means no group filter; the value persists across RestAllItem calls, so a
        /// rebuild keeps the chosen group.
        /// </summary>
        private string currFetterGroup = "";

        public Bag_midianView(AComponent aComponent) : base(aComponent)
        {
            RegsisMenuButton(2);
            groupNumDic = new Dictionary<string, int>();
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"),
            (dataIndex, go) =>
            {
                CreateHandle(dataIndex, go);
            }, (dataIndex, go) =>
            {
                DataHandle(dataIndex, go);
            });

            SummonerWin = uiACom.GetComp<AComponent>("SummonerWin");
            SummonerWin.InitComponent();
            SummonerWin.SetPointerExHandle<PointerClickHandler>("ImageMask", (eventData) =>
            {
                OnWinMask(eventData);
            });

            SummonerWin.SetButtonClickEvent("ButtonSell", () =>
            {
                OnButtonSell();
            });

            fettersWin = new MidianFettersWin(this, uiACom.GetComp<AComponent>("FettersWin"));
            uiACom.SetButtonClickEvent("ButtonFetters", () =>
            {
                OnButtonFetters();
            });

            // Bag changes rebuild the groups and the visible list through RestAllItem.
            EventSystem.Instance.AddEvent(EventIdDefine.BattleBagChange, new Event(RestAllItem));
        }


        /// <summary>
        /// Toggles the fetters window, flipping isOpenFetterWin in step with each Show or Close
        /// call.
        /// </summary>
        private void OnButtonFetters()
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

        /// <summary>
        /// Sets the group filter and rebuilds itemPros for the current itemType. If that type has
        /// no items, the list is empty. An empty groupId gives the whole type list from itemDic.
        /// Otherwise it is a new list, in bag order, of the items whose consumables config classify
        /// equals groupId; items missing from the config are left out.
        /// </summary>
        public void ShowFettersType(string groupId)
        {
            currFetterGroup = groupId;
            itemPros = new List<ItemPro>();
            if (!itemDic.ContainsKey(itemType))
            {
                RefshScrollView();
                return;
            }
            if (!string.IsNullOrEmpty(currFetterGroup))
            {
                itemPros = new List<ItemPro>();
                var pros = itemDic[itemType];
                for (int i = 0; i < pros.Count; i++)
                {
                    if (ConsumablesConfigCategory.Instance.Contain(pros[i].configId) && ConsumablesConfigCategory.Instance.Get(pros[i].configId).classify == currFetterGroup)
                    {
                        itemPros.Add(pros[i]);
                    }
                }
                RefshScrollView();
            }
            else
            {
                itemPros = itemDic[itemType];
                RefshScrollView();
            }
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.BattleBagChange, new Event(RestAllItem));
        }

        protected override void OnShow()
        {
            RestAllItem();
        }


        /// <summary>
        /// Both dictionaries are rebuilt from the battle bag on every call, so counts never
        /// accumulate across calls.
        /// </summary>
        private void RestAllItem()
        {
            itemDic = new Dictionary<int, List<ItemPro>>();
            groupNumDic = new Dictionary<string, int>();
            for (int i = 0; i < PlayerDatas.Instance.battleBag.items.Length; i++)
            {
                var pro = PlayerDatas.Instance.battleBag.items[i];
                if (!itemDic.ContainsKey(pro.type))
                {
                    itemDic.Add(pro.type, new List<ItemPro>());
                }
                itemDic[pro.type].Add(pro);

                // Only type-1 items with a consumables config count toward groupNumDic; a group's
                // first stack adds the key and later stacks add to it.
                if (pro.type == 1 && ConsumablesConfigCategory.Instance.Contain(pro.configId))
                {
                    var config = ConsumablesConfigCategory.Instance.Get(pro.configId);
                    if (!groupNumDic.ContainsKey(config.classify))
                    {
                        groupNumDic.Add(config.classify, pro.count);
                    }
                    else
                    {
                        groupNumDic[config.classify] += pro.count;
                    }
                }
            }

            if (itemType == 1)
            {
                // Calls the base handler directly rather than this class's override, which would
                // run ChangeSubMenu(1) and show the unfiltered list; ShowFettersType then
                // re-applies currFetterGroup.
                base.OnClickSubMenu1(null);
                ShowFettersType(currFetterGroup);
            }
            else if (itemType == 2)
            {
                // For skill books, the override runs ChangeSubMenu(2) and no group filter applies.
                OnClickSubMenu2(null);
            }
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {

            var itemScrollLoop = new ScrollLoopItemEx(dataIndex, go);
            itemScrollLoop.SetButtonClickEvent("Button", () =>
            {
                ItemClickEquip(go);
            });
            scrollItemDic[go] = itemScrollLoop;
        }

        /// <summary>
        /// Each row is filled from the config table of the current category; consumable icons take
        /// their native size, while skill book icons are set to 400 by 400.
        /// </summary>
        private void DataHandle(int dataIndex, GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            itemScrollLoop.dataIndex = dataIndex;
            var itemPro = itemPros[dataIndex];
            if (itemType == 1)
            {
                if (ConsumablesConfigCategory.Instance.Contain(itemPro.configId))
                {
                    var config = ConsumablesConfigCategory.Instance.Get(itemPro.configId);
                    itemScrollLoop.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                    itemScrollLoop.GetComp<ImageCus>("ImageIcon").SetNativeSize();
                    itemScrollLoop.GetComp<UITextMeshProCus>("TextCount").text = itemPro.count + "";
                }
            }
            else if (itemType == 2)
            {
                if (SkillBookConfigCategory.Instance.Contain(itemPro.configId))
                {
                    var config = SkillBookConfigCategory.Instance.Get(itemPro.configId);
                    itemScrollLoop.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                    (itemScrollLoop.GetComp<ImageCus>("ImageIcon").transform as RectTransform).sizeDelta = Vector2.one * 400;
                    itemScrollLoop.GetComp<UITextMeshProCus>("TextCount").text = itemPro.count + "";
                }
            }
        }


        /// <summary>
        /// Stores the item as the target of the window button, then fills the window from the
        /// current category's config; the star image is hidden in both categories.
        /// </summary>
        private void ItemClickEquip(GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            var itemPro = itemPros[itemScrollLoop.dataIndex];
            SummonerWin.gameObject.SetActive(true);
            currSelectItemPro = itemPro;
            if (itemType == 1)
            {
                if (ConsumablesConfigCategory.Instance.Contain(itemPro.configId))
                {
                    SummonerWin.GetGameObject("Image_Star").SetActive(false);
                    var config = ConsumablesConfigCategory.Instance.Get(itemPro.configId);
                    SummonerWin.GetComp<UITextMeshProCus>("TextName").text = ExCommonStatic.GetEquipQualityColorName(config.name);
                    SummonerWin.GetComp<UITextMeshProCus>("TextDesc").text = config.desc;
                    SummonerWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                    SummonerWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
                }
            }
            else if (itemType == 2)
            {
                if (SkillBookConfigCategory.Instance.Contain(itemPro.configId))
                {
                    SummonerWin.GetGameObject("Image_Star").SetActive(false);
                    var config = SkillBookConfigCategory.Instance.Get(itemPro.configId);
                    SummonerWin.GetComp<UITextMeshProCus>("TextName").text = ExCommonStatic.GetEquipQualityColorName(config.name);
                    SummonerWin.GetComp<UITextMeshProCus>("TextDesc").text = config.desc;
                    SummonerWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                    (SummonerWin.GetComp<ImageCus>("ImageIcon").transform as RectTransform).sizeDelta = Vector2.one * 400;
                }
            }
        }

        /// <summary>
        /// Choosing consumables through the menu shows the whole type-1 list, while currFetterGroup
        /// keeps its value and is applied again on the next RestAllItem.
        /// </summary>
        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            ChangeSubMenu(1);
        }

        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            ChangeSubMenu(2);
        }

        /// <summary>
        /// Menus 3 and 4 only run the base handling and leave itemType unchanged.
        /// </summary>
        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
        }

        protected override void OnClickSubMenu4(PointerEventData pointerClick)
        {
            base.OnClickSubMenu4(pointerClick);
        }

        /// <summary>
        /// itemPros becomes the list held in itemDic, or a new empty list when that type has no
        /// items, which gives zero rows.
        /// </summary>
        private void ChangeSubMenu(int itemType)
        {
            this.itemType = itemType;
            if (itemDic.ContainsKey(itemType))
            {
                itemPros = itemDic[itemType];
            }
            else
            {
                itemPros = new List<ItemPro>();
            }
            RefshScrollView();
        }

        private void RefshScrollView()
        {
            scrollViewLoop.SetCount(itemPros.Count);
        }

        private void OnWinMask(PointerEventData eventData)
        {
            SummonerWin.gameObject.SetActive(false);
        }

        /// <summary>
        /// A consumable loses one unit by Id before its buff is added, and a skill book calls
        /// SkillUpLevel with the book's skillId. In both cases the window closes and RestAllItem
        /// rebuilds the groups and list at once.
        /// </summary>
        private void OnButtonSell()
        {
            if (itemType == 1)
            {
                if (ConsumablesConfigCategory.Instance.Contain(currSelectItemPro.configId))
                {
                    PlayerDatas.Instance.RemoveBattleBagItem(currSelectItemPro.Id, 1);
                    var config = ConsumablesConfigCategory.Instance.Get(currSelectItemPro.configId);
                    BattleRuntime.Instance.AddBuff(config.buffId);
                }
            }
            else if (itemType == 2)
            {
                if (SkillBookConfigCategory.Instance.Contain(currSelectItemPro.configId))
                {
                    var config = SkillBookConfigCategory.Instance.Get(currSelectItemPro.configId);
                    PlayerDatas.Instance.SkillUpLevel(config.skillId);
                }
            }
            SummonerWin.gameObject.SetActive(false);
            RestAllItem();
        }
    }
}
