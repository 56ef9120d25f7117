/*
 * Lists the player's treasures in a recycling scroll view, lets each one be upgraded from its row
 * button, and opens a detail window from its image where the treasure can be recycled for soul
 * stones. The ScrollViewLoop routes row creation to CreateHandle, which wires the clicks and
 * stores a wrapper in scrollItemDic, and row binding to DataHandle. Click handlers look the
 * wrapper up by GameObject and read its current dataIndex back into
 * PlayerDatas.Instance.treasureBag.treasures, so the scroll count must follow that array's length.
 * currSelectTreasure carries the treasure from the detail window to the recycle button. The list
 * refreshes when the view is shown and on each battle level change event.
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

    class Bag_baokuView : UICompBase
    {
        private ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Maps each row GameObject to the wrapper made for it in CreateHandle; DataHandle and the
        /// click handlers use the indexer directly, so a row object that never went through
        /// CreateHandle would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        private AComponent TreasureWin;
        /// <summary>
        /// Set by ItemCickInfo when the detail window opens and read by OnButtonSell; it stays null
        /// until the first info click.
        /// </summary>
        private TreasurePro currSelectTreasure;
        public Bag_baokuView(AComponent aComponent) : base(aComponent)
        {
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            // The first callback goes to CreateHandle and the second to DataHandle; DataHandle
            // depends on the wrapper CreateHandle stored for the same object.
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"),
            (dataIndex, go) =>
            {
                CreateHandle(dataIndex, go);
            }, (dataIndex, go) =>
            {
                DataHandle(dataIndex, go);
            });

            TreasureWin = uiACom.GetComp<AComponent>("TreasureWin");
            TreasureWin.InitComponent();
            TreasureWin.GetComp<UITextMeshProCus>("TextSell").text = "回收";
            TreasureWin.SetButtonClickEvent("ButtonSell", () =>
            {
                OnButtonSell();
            });
            // Clicking the mask behind the window only closes it.
            TreasureWin.SetPointerExHandle<PointerClickHandler>("ImageMask", (eventData) =>
            {
                OnWinMask(eventData);
            });

            // Also refreshes the list whenever the battle level changes, not only when the view is
            // shown.
            EventSystem.Instance.AddEvent(EventIdDefine.BattleLevelChange, new Event(OnShow));
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.BattleLevelChange, new Event(OnShow));
        }

        private void OnWinMask(PointerEventData eventData)
        {
            TreasureWin.gameObject.SetActive(false);
        }

        /// <summary>
        /// Recycles the selected treasure. It is removed from the bag first and the list is resized
        /// to the new array length. Then soul stones are added, computed from the treasure's
        /// totalCost through CalcMaxValueRatio(0.8f), and announced in a green popup with the
        /// amount formatted without decimals.
        /// </summary>
        private void OnButtonSell()
        {
            TreasureWin.gameObject.SetActive(false);
            // The field still holds the removed treasure after this call, so its totalCost stays
            // available for the reward below.
            PlayerDatas.Instance.RemoveTreasure(currSelectTreasure.configId);
            scrollViewLoop.SetCount(PlayerDatas.Instance.treasureBag.treasures.Length);
            var addNumber = new NumberSuperValue(currSelectTreasure.totalCost).CalcMaxValueRatio(0.8f);
            PlayerDatas.Instance.AddSoul(addNumber);
            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "<color=green>获得魂石：+" + addNumber.ToString("f0") + "</color>");
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            // The click closures capture go, not dataIndex. They look the wrapper up at click
            // time, so they see the index written by the latest DataHandle call.
            var itemScrollLoop = new ScrollLoopItemEx(dataIndex, go);
            itemScrollLoop.SetButtonClickEvent("Button", () =>
            {
                ItemClick(go);
            });
            itemScrollLoop.SetPointerExHandle<PointerClickHandler>("Image", (eventData) =>
              {
                  ItemCickInfo(go);
              });
            // Indexer assignment replaces an earlier wrapper for the same object instead of
            // throwing on a duplicate key.
            scrollItemDic[go] = itemScrollLoop;
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            // A reused row object takes the index it now shows, which ItemClick and ItemCickInfo
            // read later.
            itemScrollLoop.dataIndex = dataIndex;
            var pro = PlayerDatas.Instance.treasureBag.treasures[itemScrollLoop.dataIndex];
            // A row is filled only when its treasure's configId exists in the treasure config.
            if (TreasureConfigCategory.Instance.Contain(pro.configId))
            {
                var config = TreasureConfigCategory.Instance.Get(pro.configId);
                itemScrollLoop.GetComp<UITextMeshProCus>("TextName").text = config.name;
                itemScrollLoop.GetComp<UITextMeshProCus>("TextLevel").text = "Lv." + pro.level;
                var desc = "";
                // The first description line is built only when desc1 is non-empty and the first
                // effect has at least one word entry; its "X" placeholder takes the effect's first
                // value.
                if (!string.IsNullOrEmpty(config.desc1) && pro.effectData1 != null && pro.effectData1.wordDatas != null && pro.effectData1.wordDatas.Length > 0)
                {
                    var valueData = ProxyConfigData.ParseProperty(pro.effectData1).GetValueAt(0);
                    // A positive logType scales both value and valuePer by one plus the player's
                    // log data value for that type, e.g. value 10 with a log value of 0.5 becomes
                    // 15. isPer on the first word entry then picks which of the two replaces X.
                    if (valueData.logType > 0)
                    {
                        valueData.value += valueData.value * (float)PlayerDatas.Instance.GetLogDataValue((GetLogValueType)valueData.logType);
                        valueData.valuePer += valueData.valuePer * (float)PlayerDatas.Instance.GetLogDataValue((GetLogValueType)valueData.logType);
                        if (pro.effectData1.wordDatas[0].isPer)
                        {
                            desc += config.desc1.Replace("X", valueData.valuePer + "");
                        }
                        else
                        {
                            desc += config.desc1.Replace("X", valueData.value + "");
                        }
                    }
                    else
                    {
                        // Without a logType, the preformatted numberDec text replaces X as is.
                        desc += config.desc1.Replace("X", pro.effectData1.wordDatas[0].numberDec);
                    }
                    // The newline is appended only after a desc1 line, so desc2 starts on its own
                    // line and a lone desc2 has nothing before it.
                    desc += "\n";
                }

                // Same rules as for desc1, applied to the second effect, with no trailing newline.
                if (!string.IsNullOrEmpty(config.desc2) && pro.effectData2 != null && pro.effectData2.wordDatas != null && pro.effectData2.wordDatas.Length > 0)
                {
                    var valueData = ProxyConfigData.ParseProperty(pro.effectData2).GetValueAt(0);
                    if (valueData.logType > 0)
                    {
                        valueData.value += valueData.value * (float)PlayerDatas.Instance.GetLogDataValue((GetLogValueType)valueData.logType);
                        valueData.valuePer += valueData.valuePer * (float)PlayerDatas.Instance.GetLogDataValue((GetLogValueType)valueData.logType);
                        if (pro.effectData2.wordDatas[0].isPer)
                        {
                            desc += config.desc2.Replace("X", valueData.valuePer + "");
                        }
                        else
                        {
                            desc += config.desc2.Replace("X", valueData.value + "");
                        }
                    }
                    else
                    {
                        desc += config.desc2.Replace("X", pro.effectData2.wordDatas[0].numberDec);
                    }
                }
                itemScrollLoop.GetComp<UITextMeshProCus>("TextDesc").text = desc;
                itemScrollLoop.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
                // On every binding, the upgrade button is shown and the TextMax label is hidden
                // and emptied.
                itemScrollLoop.GetGameObject("Button").SetActive(true);
                itemScrollLoop.GetGameObject("TextMax").gameObject.SetActive(false);
                itemScrollLoop.GetComp<UITextMeshProCus>("TextMax").text = "";
                var cost = new NumberSuperValue(pro.currCost);
                // The upgrade cost is currCost lowered by the player's baowuUpLevelCostRatio taken
                // as a percent: 1000 with a ratio of 20 gives 1000 - 1000*20*0.01 = 800, shown
                // with no decimals.
                cost -= cost * BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.baowuUpLevelCostRatio) * 0.01f;
                itemScrollLoop.GetComp<UITextMeshProCus>("TextCost").text = cost.ToString("f0");
            }
        }

        /// <summary>
        /// Records the clicked row's treasure as the recycle target before the window is filled, so
        /// recycling stays possible even for treasures missing from the config.
        /// </summary>
        private void ItemCickInfo(GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            var pro = PlayerDatas.Instance.treasureBag.treasures[itemScrollLoop.dataIndex];
            currSelectTreasure = pro;
            TreasureWin.gameObject.SetActive(true);
            if (TreasureConfigCategory.Instance.Contain(pro.configId))
            {
                var config = TreasureConfigCategory.Instance.Get(pro.configId);
                TreasureWin.GetComp<UITextMeshProCus>("TextName").text = config.name;
                TreasureWin.GetComp<UITextMeshProCus>("TextLevel").text = "Lv." + pro.level;
                var desc = "";
                // Description lines follow the same rules as in DataHandle.
                if (!string.IsNullOrEmpty(config.desc1) && pro.effectData1 != null && pro.effectData1.wordDatas != null && pro.effectData1.wordDatas.Length > 0)
                {
                    var valueData = ProxyConfigData.ParseProperty(pro.effectData1).GetValueAt(0);
                    if (valueData.logType > 0)
                    {
                        valueData.value += valueData.value * (float)PlayerDatas.Instance.GetLogDataValue((GetLogValueType)valueData.logType);
                        valueData.valuePer += valueData.valuePer * (float)PlayerDatas.Instance.GetLogDataValue((GetLogValueType)valueData.logType);
                        if (pro.effectData1.wordDatas[0].isPer)
                        {
                            desc += config.desc1.Replace("X", valueData.valuePer + "");
                        }
                        else
                        {
                            desc += config.desc1.Replace("X", valueData.value + "");
                        }
                    }
                    else
                    {
                        desc += config.desc1.Replace("X", pro.effectData1.wordDatas[0].numberDec);
                    }
                    desc += "\n";
                }

                if (!string.IsNullOrEmpty(config.desc2) && pro.effectData2 != null && pro.effectData2.wordDatas != null && pro.effectData2.wordDatas.Length > 0)
                {
                    var valueData = ProxyConfigData.ParseProperty(pro.effectData2).GetValueAt(0);
                    if (valueData.logType > 0)
                    {
                        valueData.value += valueData.value * (float)PlayerDatas.Instance.GetLogDataValue((GetLogValueType)valueData.logType);
                        valueData.valuePer += valueData.valuePer * (float)PlayerDatas.Instance.GetLogDataValue((GetLogValueType)valueData.logType);
                        if (pro.effectData2.wordDatas[0].isPer)
                        {
                            desc += config.desc2.Replace("X", valueData.valuePer + "");
                        }
                        else
                        {
                            desc += config.desc2.Replace("X", valueData.value + "");
                        }
                    }
                    else
                    {
                        desc += config.desc2.Replace("X", pro.effectData2.wordDatas[0].numberDec);
                    }
                }
                TreasureWin.GetComp<UITextMeshProCus>("TextDesc").text = desc;
                // The icon is re-enabled here because the invalid-item branch below disables it.
                TreasureWin.GetComp<ImageCus>("ImageIcon").enabled = true;
                TreasureWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
            }
            else
            {
                // A treasure whose configId has no config gets placeholder name and description
                // text and a hidden icon; the recycle button is left untouched, so such entries
                // can still be removed.
                TreasureWin.GetComp<UITextMeshProCus>("TextName").text = "无效道具";
                TreasureWin.GetComp<UITextMeshProCus>("TextLevel").text = "Lv." + pro.level;
                TreasureWin.GetComp<UITextMeshProCus>("TextDesc").text = "可回收删除";
                TreasureWin.GetComp<ImageCus>("ImageIcon").enabled = false;
            }
        }

        /// <summary>
        /// Upgrades the row's treasure by configId; the list is redrawn only when UpLevelTreasure
        /// reports success.
        /// </summary>
        private void ItemClick(GameObject go)
        {
            var itemScrollLoop = scrollItemDic[go];
            var pro = PlayerDatas.Instance.treasureBag.treasures[itemScrollLoop.dataIndex];
            if (PlayerDatas.Instance.UpLevelTreasure(pro.configId))
            {
                scrollViewLoop.SetCount(PlayerDatas.Instance.treasureBag.treasures.Length);
            }
        }

        /// <summary>
        /// Skips the refresh while the treasure array is null; this method is also the
        /// BattleLevelChange handler.
        /// </summary>
        protected override void OnShow()
        {
            if (PlayerDatas.Instance.treasureBag.treasures != null)
            {
                scrollViewLoop.SetCount(PlayerDatas.Instance.treasureBag.treasures.Length);
            }
        }
    }
}
