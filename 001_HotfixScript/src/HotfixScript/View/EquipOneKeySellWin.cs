/*
 * Lists every unlocked item in the battle bag that still has an equipment config entry, totals its
 * sale value, and sells them all with one button. OnShow rebuilds the list and total each time the
 * window opens. The scroll view then recycles row objects through CreateHandle and DataHandle,
 * which read the same list. OnButtonSell sells whatever OnShow collected and reports the total
 * computed at that moment.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UIFramework;
using System.Collections.Generic;
using DataConfig;
using HotfixScript.PropertyData;

namespace HotfixScript.View
{
    internal class EquipOneKeySellWin : UICompBase
    {
        private ScrollViewLoop scrollViewLoop;
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;//存储容器里的引用变量
        private List<EquipPro> equipPros;
        private int sellMoney = 0;
        /// <summary>
        /// Clicking the mask closes the window. The looping scroll view is given a template "Item"
        /// and two callbacks: one registers each new row object, the other fills a row for a data
        /// index.
        /// </summary>
        public EquipOneKeySellWin(AComponent aComponent) : base(aComponent)
        {
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
            uiACom.SetButtonClickEvent("ButtonSell", OnButtonSell);
        }

        private void OnPointerClickHandler(PointerEventData pointerEventData)
        {
            Close();
        }

        /// <summary>
        /// Relies on equipPros and sellMoney from the last OnShow; the amount shown is not
        /// recalculated after selling.
        /// </summary>
        private void OnButtonSell()
        {
            for (int i = 0; i < equipPros.Count; i++)
            {
                PlayerDatas.Instance.OnKeySellEquip(equipPros[i]);
            }

            // The total is wrapped in a TextMeshPro rich-text color tag so the popup renders it
            // green.
            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "<color=green>" + "获得钻石：" + sellMoney + "</color>");
            // Raised after every item is sold so listeners can refresh their view of the bag.
            EventSystem.Instance.CallEvent(EventIdDefine.EquipAddEvent);

            Close();
        }



        protected override void OnShow()
        {
            // Reset on each show so items sold or locked since the last opening are not kept.
            equipPros = new List<EquipPro>();
            sellMoney = 0;
            for (int i = 0; i < PlayerDatas.Instance.battleBag.equips.Length; i++)
            {
                var equipPro = PlayerDatas.Instance.battleBag.equips[i];
                // Items whose configId has no config entry are skipped, because the later Get
                // calls for quality, name and icon need that entry.
                if (EquipConfigCategory.Instance.Contain(equipPro.configId))
                {
                    if (!equipPro.isLock)
                    {
                        // The price depends only on quality. For example, three unlocked items
                        // give sellMoney as the sum of three per-quality prices.
                        sellMoney += ExCommonStatic.GetEquipSellQualityMoney(EquipConfigCategory.Instance.Get(equipPro.configId).quality);
                        equipPros.Add(equipPro);
                    }
                }
            }

            uiACom.GetComp<UITextMeshProCus>("TextMoney").text = sellMoney + "";
            // Sorted before SetCount so row indices follow the sorted order.
            equipPros.Sort(Sort);
            scrollViewLoop.SetCount(equipPros.Count);
        }

        /// <summary>
        /// Higher quality comes first, and ties fall back to ascending configId. Example: qualities
        /// 3 and 2 give 3000 and 2000, and bValue.CompareTo(aValue) returns -1, so a sorts first.
        /// Scaling both values by 1000 keeps the same order as comparing quality directly.
        /// </summary>
        private int Sort(EquipPro a, EquipPro b)
        {
            var equipA = EquipConfigCategory.Instance.Get(a.configId);
            var equipB = EquipConfigCategory.Instance.Get(b.configId);

            var aValue = equipA.quality * 1000;
            var bValue = equipB.quality * 1000;
            if (aValue == bValue)
                return a.configId.CompareTo(b.configId);

            return bValue.CompareTo(aValue);

        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
            // Keyed by the row GameObject so DataHandle can find the wrapper again when the row is
            // reused for another index.
            scrollItemDic[go] = scrollLoopItemEx;
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            // Needs CreateHandle to have already registered this GameObject, or the dictionary
            // indexer throws.
            ScrollLoopItemEx item = scrollItemDic[go];
            item.dataIndex = dataIndex;
            var data = equipPros[dataIndex];
            var equipConfig = EquipConfigCategory.Instance.Get(data.configId);
            item.GetComp<UITextMeshProCus>("TextName").text = ExCommonStatic.GetEquipQualityColorName(equipConfig.name, equipConfig.quality);

            // The config description gets a trailing newline only when it is non-empty, so the
            // word lines start on their own line.
            var eDec = string.IsNullOrEmpty(equipConfig.desc) ? "" : equipConfig.desc + "\n";

            for (int i = 0; i < data.resultData.wordDatas.Length; i++)
            {
                var wordData = data.resultData.wordDatas[i];

                var config = EquipWordConfigCategory.Instance.Get(wordData.wordType);

                eDec += config.desc + "  +" + wordData.numberDec + "%\n";

                if (i == 2)//只显示3条
                    break;
            }



            item.GetComp<UITextMeshProCus>("TextDesc").text = eDec;
            item.GetComp<ImageCus>("Image_icon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", equipConfig.icon);
        }
    }
}
