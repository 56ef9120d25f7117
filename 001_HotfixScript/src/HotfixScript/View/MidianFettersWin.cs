/*
 * Lists the consumable classify groups as a filter menu for the midian view. The constructor
 * collects each distinct classify value once, in config order, then adds an empty entry that
 * stands for all groups. A recycling scroll list reuses item objects: CreateHandle wires each
 * pooled object once and DataHandle rebinds it to whichever row it now shows. Clicking a row
 * updates the header text, passes the chosen group to the midian view and closes this window.
 */
using System.Collections.Generic;
using DataConfig;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
namespace HotfixScript.View
{
    class MidianFettersWin : UICompBase
    {
        ScrollViewLoop scrollViewLoop;
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        List<string> fettersGroup;
        Bag_midianView bag_MidianView;
        public MidianFettersWin(Bag_midianView bag_MidianView, AComponent aComponent) : base(aComponent) {
            this.bag_MidianView = bag_MidianView;
            fettersGroup = new List<string>();
            // Example: classify values A, B, A, C give the list A, B, C, plus the empty entry, so
            // the scroll shows 4 rows.
            foreach(ConsumablesConfig consumablesConfig in ConsumablesConfigCategory.Instance.GetAll().Values)
            {
                if(fettersGroup.Contains(consumablesConfig.classify) == false)
                {
                    fettersGroup.Add(consumablesConfig.classify);
                }
            }
            fettersGroup.Add("");
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            // The Item object serves as the template for the pooled rows.
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
        }
        protected override void OnShow()
        {
            scrollViewLoop.SetCount(fettersGroup.Count);
        }
        void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx selfExItem = new ScrollLoopItemEx(dataIndex, go);
            // The handler captures the GameObject rather than the index, because a pooled object
            // shows different rows over time.
            selfExItem.SetButtonClickEvent("Button", delegate ()
            {
                ItemClick(go);
            });
            scrollItemDic[go] = selfExItem;
        }
        void DataHandle(int dataIndex, GameObject go) {
            ScrollLoopItemEx selfExItem = scrollItemDic[go];
            // The current row is stored on the item so that ItemClick reads the row the object
            // shows now, not the one it was created for.
            selfExItem.dataIndex = dataIndex;
            string fetters = fettersGroup[dataIndex];
            if (string.IsNullOrEmpty(fetters) == false)
            {
                selfExItem.GetComp<UITextMeshProCus>("TextName").text = fetters;
            }
            else
            {
                // The empty group is labelled as the catch-all entry.
                selfExItem.GetComp<UITextMeshProCus>("TextName").text = "全部";
            }
        }
        void ItemClick(GameObject go)
        {
            ScrollLoopItemEx selfExItem = scrollItemDic[go];
            string fetters = fettersGroup[selfExItem.dataIndex];
            if (string.IsNullOrEmpty(fetters) == false)
            {
                uiACom.GetComp<UITextMeshProCus>("TextFetters").text = fetters;
            }
            else {
                uiACom.GetComp<UITextMeshProCus>("TextFetters").text = "全部";
            }
            // The raw value is passed on, so choosing the catch-all entry sends an empty string.
            bag_MidianView.ShowFettersType(fetters);
            // Clears the midian view's open-window flag before closing, so that view sees the
            // filter window as shut.
            bag_MidianView.isOpenFetterWin = false;
            Close();
        }
    }
}
