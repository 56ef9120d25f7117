namespace HotfixScript.View
{
    using System.Collections.Generic;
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
        private Dictionary<int, List<ItemPro>> equipDic;
        private List<ItemPro> equipPros;
        private ItemPro currSelectEquipPro;
        private AComponent SummonerWin;
        private int equipType = 1;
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

            EventSystem.Instance.AddEvent((int)EventIdDefine.BattleBagChange, new Event(RestAllEquip));
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent((int)EventIdDefine.BattleBagChange, new Event(RestAllEquip));
        }

        protected override void OnShow()
        {
            RestAllEquip();
        }


        private void RestAllEquip()
        {
            equipDic = new Dictionary<int, List<ItemPro>>();
            for (int i = 0; i < PlayerDatas.Instance.battleBag.items.Length; i++)
            {
                var pro = PlayerDatas.Instance.battleBag.items[i];
                if (!equipDic.ContainsKey(pro.type))
                {
                    equipDic.Add(pro.type, new List<ItemPro>());
                }
                equipDic[pro.type].Add(pro);
            }

            if (equipType == 1)
            {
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

        private void DataHandle(int dataIndex, GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            itemScrollLoop.dataIndex = dataIndex;
            var equipPro = equipPros[dataIndex];

            if (equipType == 1 && DataConfig.ConsumablesConfigCategory.Instance.Contain(equipPro.configId))
            {
                var config = DataConfig.ConsumablesConfigCategory.Instance.Get(equipPro.configId);
                itemScrollLoop.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                itemScrollLoop.GetComp<ImageCus>("ImageIcon").SetNativeSize();
                itemScrollLoop.GetComp<UITextMeshProCus>("TextCount").text = equipPro.count + "";
            }
        }


        private void ItemClickEquip(GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            var equipPro = equipPros[itemScrollLoop.dataIndex];
            SummonerWin.gameObject.SetActive(true);
            currSelectEquipPro = equipPro;
            if (equipType == 1 && DataConfig.ConsumablesConfigCategory.Instance.Contain(equipPro.configId))
            {
                SummonerWin.GetGameObject("Image_Star").SetActive(false);
                var config = DataConfig.ConsumablesConfigCategory.Instance.Get(equipPro.configId);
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

        private void ChangeSubMenu(int equipType)
        {
            this.equipType = equipType;
            if (equipDic.ContainsKey(equipType))
            {
                equipPros = equipDic[equipType];
            }
            else
            {
                equipPros = new List<ItemPro>();
            }
            RefshScrollView();
        }

        private void RefshScrollView()
        {
            scrollViewLoop.SetCount(equipPros.Count);
        }

        private void OnWinMask(PointerEventData eventData)
        {
            SummonerWin.gameObject.SetActive(false);
        }

        private void OnButtonSell()
        {
            PlayerDatas.Instance.RemoveBattleBagItem(currSelectEquipPro.Id, 1);
            if (equipType == 1 && DataConfig.ConsumablesConfigCategory.Instance.Contain(currSelectEquipPro.configId))
            {
                var config = DataConfig.ConsumablesConfigCategory.Instance.Get(currSelectEquipPro.configId);
                BattleRuntime.Instance.AddBuff(config.buffId);
            }
            SummonerWin.gameObject.SetActive(false);

        }
    }
}
