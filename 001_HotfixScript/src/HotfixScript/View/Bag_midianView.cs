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
    using Vector2 = UnityEngine.Vector2;

    class Bag_midianView : UICompBase
    {
        private ScrollViewLoop scrollViewLoop;
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        private Dictionary<int, List<ItemPro>> equipDic;
        private List<ItemPro> equipPros;
        private ItemPro currSelectEquipPro;
        private AComponent SummonerWin;
        private MidianFettersWin fettersWin;
        public bool isOpenFetterWin;

        public Dictionary<string, int> groupNumDic;
        private int equipType = 1;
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

            EventSystem.Instance.AddEvent((int)EventIdDefine.BattleBagChange, new Event(RestAllEquip));
        }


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

        public void ShowFettersType(string groupId)
        {
            currFetterGroup = groupId;
            equipPros = new List<ItemPro>();
            if (!equipDic.ContainsKey(equipType))
            {
                RefshScrollView();
                return;
            }
            if (!string.IsNullOrEmpty(currFetterGroup))
            {
                equipPros = new List<ItemPro>();
                var pros = equipDic[equipType];
                for (int i = 0; i < pros.Count; i++)
                {
                    if (DataConfig.ConsumablesConfigCategory.Instance.Contain(pros[i].configId) && DataConfig.ConsumablesConfigCategory.Instance.Get(pros[i].configId).classify == currFetterGroup)
                    {
                        equipPros.Add(pros[i]);
                    }
                }
                RefshScrollView();
            }
            else
            {
                equipPros = equipDic[equipType];
                RefshScrollView();
            }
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
            groupNumDic = new Dictionary<string, int>();
            for (int i = 0; i < PlayerDatas.Instance.battleBag.items.Length; i++)
            {
                var pro = PlayerDatas.Instance.battleBag.items[i];
                if (!equipDic.ContainsKey(pro.type))
                {
                    equipDic.Add(pro.type, new List<ItemPro>());
                }
                equipDic[pro.type].Add(pro);

                if (pro.type == 1 && DataConfig.ConsumablesConfigCategory.Instance.Contain(pro.configId))
                {
                    var config = DataConfig.ConsumablesConfigCategory.Instance.Get(pro.configId);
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

            if (equipType == 1)
            {
                base.OnClickSubMenu1(null);
                ShowFettersType(currFetterGroup);
            }
            else if (equipType == 2)
            {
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

        private void DataHandle(int dataIndex, GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            itemScrollLoop.dataIndex = dataIndex;
            var equipPro = equipPros[dataIndex];
            if (equipType == 1)
            {
                if (DataConfig.ConsumablesConfigCategory.Instance.Contain(equipPro.configId))
                {
                    var config = DataConfig.ConsumablesConfigCategory.Instance.Get(equipPro.configId);
                    itemScrollLoop.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                    itemScrollLoop.GetComp<ImageCus>("ImageIcon").SetNativeSize();
                    itemScrollLoop.GetComp<UITextMeshProCus>("TextCount").text = equipPro.count + "";
                }
            }
            else if (equipType == 2)
            {
                if (DataConfig.SkillBookConfigCategory.Instance.Contain(equipPro.configId))
                {
                    var config = DataConfig.SkillBookConfigCategory.Instance.Get(equipPro.configId);
                    itemScrollLoop.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                    (itemScrollLoop.GetComp<ImageCus>("ImageIcon").transform as RectTransform).sizeDelta = Vector2.one * 400;
                    itemScrollLoop.GetComp<UITextMeshProCus>("TextCount").text = equipPro.count + "";
                }
            }
        }


        private void ItemClickEquip(GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            var equipPro = equipPros[itemScrollLoop.dataIndex];
            SummonerWin.gameObject.SetActive(true);
            currSelectEquipPro = equipPro;
            if (equipType == 1)
            {
                if (DataConfig.ConsumablesConfigCategory.Instance.Contain(equipPro.configId))
                {
                    SummonerWin.GetGameObject("Image_Star").SetActive(false);
                    var config = DataConfig.ConsumablesConfigCategory.Instance.Get(equipPro.configId);
                    SummonerWin.GetComp<UITextMeshProCus>("TextName").text = ExCommonStatic.GetEquipQualityColorName(config.name);
                    SummonerWin.GetComp<UITextMeshProCus>("TextDesc").text = config.desc;
                    SummonerWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                    SummonerWin.GetComp<ImageCus>("ImageIcon").SetNativeSize();
                }
            }
            else if (equipType == 2)
            {
                if (DataConfig.SkillBookConfigCategory.Instance.Contain(equipPro.configId))
                {
                    SummonerWin.GetGameObject("Image_Star").SetActive(false);
                    var config = DataConfig.SkillBookConfigCategory.Instance.Get(equipPro.configId);
                    SummonerWin.GetComp<UITextMeshProCus>("TextName").text = ExCommonStatic.GetEquipQualityColorName(config.name);
                    SummonerWin.GetComp<UITextMeshProCus>("TextDesc").text = config.desc;
                    SummonerWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                    (SummonerWin.GetComp<ImageCus>("ImageIcon").transform as RectTransform).sizeDelta = Vector2.one * 400;
                }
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
            ChangeSubMenu(2);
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
            if (equipType == 1)
            {
                if (DataConfig.ConsumablesConfigCategory.Instance.Contain(currSelectEquipPro.configId))
                {
                    PlayerDatas.Instance.RemoveBattleBagItem(currSelectEquipPro.Id, 1);
                    var config = DataConfig.ConsumablesConfigCategory.Instance.Get(currSelectEquipPro.configId);
                    BattleRuntime.Instance.AddBuff(config.buffId);
                }
            }
            else if (equipType == 2)
            {
                if (DataConfig.SkillBookConfigCategory.Instance.Contain(currSelectEquipPro.configId))
                {
                    var config = DataConfig.SkillBookConfigCategory.Instance.Get(currSelectEquipPro.configId);
                    PlayerDatas.Instance.SkillUpLevel(config.skillId);
                }
            }
            SummonerWin.gameObject.SetActive(false);
            RestAllEquip();
        }
    }
}
