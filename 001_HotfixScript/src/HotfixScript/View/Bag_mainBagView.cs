/*
 * Shows the type-1 items of the battle bag in a recycling scroll view and opens a detail window
 * where one unit of the selected item can be used to apply its buff. RestAllItem regroups every
 * battle bag item by type into itemDic. While itemType is 1, it then goes through OnClickSubMenu1
 * and ChangeSubMenu to point itemPros at that group and resize the scroll view. DataHandle and
 * ItemClickEquip both index itemPros with a row's dataIndex, so itemPros is replaced before each
 * count change. The bag is regrouped when the view is shown and on each battle bag change event.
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

    class Bag_mainBagView : UICompBase
    {
        private ScrollViewLoop scrollViewLoop;
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        private Dictionary<int, List<ItemPro>> itemDic;
        private List<ItemPro> itemPros;
        private ItemPro currSelectItemPro;
        private AComponent SummonerWin;
        /// <summary>
        /// Only 1 is ever assigned, since the other sub-menu handlers leave it unchanged, so this
        /// view stays on type-1 items.
        /// </summary>
        private int itemType = 1;
        public Bag_mainBagView(AComponent aComponent) : base(aComponent)
        {
            RegsisMenuButton(1);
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

            // Any battle bag change rebuilds the grouping and, for type 1, the visible list.
            EventSystem.Instance.AddEvent(EventIdDefine.BattleBagChange, new Event(RestAllItem));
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
        /// Rebuilds itemDic from scratch, keeping bag order within each type; a type with no items
        /// gets no key, which ChangeSubMenu turns into an empty list.
        /// </summary>
        private void RestAllItem()
        {
            itemDic = new Dictionary<int, List<ItemPro>>();
            for (int i = 0; i < PlayerDatas.Instance.battleBag.items.Length; i++)
            {
                var pro = PlayerDatas.Instance.battleBag.items[i];
                if (!itemDic.ContainsKey(pro.type))
                {
                    itemDic.Add(pro.type, new List<ItemPro>());
                }
                itemDic[pro.type].Add(pro);
            }

            if (itemType == 1)
            {
                // Calling the override with a null event runs the base menu handling and
                // re-applies ChangeSubMenu(1), so the list picks up the new grouping.
                OnClickSubMenu1(null);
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
        /// Fills a row only for type-1 items whose configId is in the consumables config: the icon
        /// at native size plus the stack count.
        /// </summary>
        private void DataHandle(int dataIndex, GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            itemScrollLoop.dataIndex = dataIndex;
            var itemPro = itemPros[dataIndex];

            if (itemType == 1 && ConsumablesConfigCategory.Instance.Contain(itemPro.configId))
            {
                var config = ConsumablesConfigCategory.Instance.Get(itemPro.configId);
                itemScrollLoop.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                itemScrollLoop.GetComp<ImageCus>("ImageIcon").SetNativeSize();
                itemScrollLoop.GetComp<UITextMeshProCus>("TextCount").text = itemPro.count + "";
            }
        }


        /// <summary>
        /// Stores the item as the use target before filling the window; the star image is hidden
        /// for consumables.
        /// </summary>
        private void ItemClickEquip(GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            var itemPro = itemPros[itemScrollLoop.dataIndex];
            SummonerWin.gameObject.SetActive(true);
            currSelectItemPro = itemPro;
            if (itemType == 1 && ConsumablesConfigCategory.Instance.Contain(itemPro.configId))
            {
                SummonerWin.GetGameObject("Image_Star").SetActive(false);
                var config = ConsumablesConfigCategory.Instance.Get(itemPro.configId);
                SummonerWin.GetComp<UITextMeshProCus>("TextName").text = ExCommonStatic.GetEquipQualityColorName(config.name);
                SummonerWin.GetComp<UITextMeshProCus>("TextDesc").text = config.desc;
                SummonerWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                SummonerWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
            }
        }

        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            ChangeSubMenu(1);
        }

        /// <summary>
        /// Menus 2 to 4 only run the base handling, so they change neither itemType nor the list.
        /// </summary>
        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);

        }

        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
        }

        protected override void OnClickSubMenu4(PointerEventData pointerClick)
        {
            base.OnClickSubMenu4(pointerClick);
        }

        /// <summary>
        /// The parameter shadows the field and is written into it first. itemPros becomes the same
        /// list object held in itemDic, or an empty list when that type has no items, which gives a
        /// zero-row scroll view.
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
        /// Removes one unit of the selected item by Id before applying the consumable's buff. The
        /// list is not redrawn here; it is rebuilt only through RestAllItem, on a bag change event
        /// or when the view is shown.
        /// </summary>
        private void OnButtonSell()
        {
            PlayerDatas.Instance.RemoveBattleBagItem(currSelectItemPro.Id, 1);
            if (itemType == 1 && ConsumablesConfigCategory.Instance.Contain(currSelectItemPro.configId))
            {
                var config = ConsumablesConfigCategory.Instance.Get(currSelectItemPro.configId);
                BattleRuntime.Instance.AddBuff(config.buffId);
            }
            SummonerWin.gameObject.SetActive(false);

        }
    }
}
