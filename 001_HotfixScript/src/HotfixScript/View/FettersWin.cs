/*
 * Shows a scrollable list of fetter groups built from the fetters config and reports the picked
 * group to one of two owners, a Summoner_Barracks or a FuncView, chosen by which constructor ran.
 * Each constructor collects the distinct group ids, appends -1 as an extra "all" row, and wires
 * the scroll view to CreateHandle and DataHandle; OnShow then sizes the list. With a FuncView
 * owner, rows highlight the group stored in upFormatSets[0] and the window stays open after a
 * pick. With a barracks owner, a pick updates the TextFetters label, clears isOpenFetterWin and
 * closes the window.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    class FettersWin : UICompBase
    {

        ScrollViewLoop scrollViewLoop;
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        /// <summary>
        /// Group ids in display order: one per distinct config groupId in the order the config
        /// yields them, then -1 for the "all" row.
        /// </summary>
        List<int> fettersGroup;

        Summoner_Barracks summoner_Barracks;
        FuncView funcView;

        /// <summary>
        /// Keeps only the first config met for each groupId; DataHandle and ItemClick read just its
        /// name.
        /// </summary>
        Dictionary<int, FettersConfig> fettersConfigsDic = new Dictionary<int, FettersConfig>();

        public FettersWin(Summoner_Barracks summoner_Barracks, AComponent aComponent) : base(aComponent)
        {
            this.summoner_Barracks = summoner_Barracks;

            fettersGroup = new List<int>();

            fettersConfigsDic = new Dictionary<int, FettersConfig>();

            // Example: configs with groupIds 3, 3, 5 give fettersGroup [3, 5, -1] and three rows;
            // the second config of group 3 is skipped.
            foreach(var m in FettersConfigCategory.Instance.GetAll().Values)
            {
                if(!fettersConfigsDic.ContainsKey(m.groupId))
                {
                    fettersConfigsDic.Add(m.groupId, m);
                    fettersGroup.Add(m.groupId);
                }
            }

            fettersGroup.Add(-1);

            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(
            uiACom.GetComp<ScrollRectCus>("Scroll View"),
             uiACom.GetGameObject("Item"),
             CreateHandle,
             DataHandle);
        }

        public FettersWin(FuncView funcView, AComponent aComponent) : base(aComponent)
        {
            this.funcView = funcView;

            fettersGroup = new List<int>();

            fettersConfigsDic = new Dictionary<int, FettersConfig>();

            foreach (var m in FettersConfigCategory.Instance.GetAll().Values)
            {
                if (!fettersConfigsDic.ContainsKey(m.groupId))
                {
                    fettersConfigsDic.Add(m.groupId, m);
                    fettersGroup.Add(m.groupId);
                }
            }

            fettersGroup.Add(-1);

            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(
            uiACom.GetComp<ScrollRectCus>("Scroll View"),
             uiACom.GetGameObject("Item"),
             CreateHandle,
             DataHandle);
        }

        protected override void OnShow()
        {
            scrollViewLoop.SetCount(fettersGroup.Count);
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx item = new ScrollLoopItemEx(dataIndex, go);

            // The closure captures the row GameObject, not dataIndex, so a click resolves the
            // row's current index, which DataHandle rewrites whenever the row is bound.
            item.SetButtonClickEvent("Button", () =>
            {
                ItemClick(go);
            });

            scrollItemDic[go] = item;
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx item = scrollItemDic[go];
            item.dataIndex = dataIndex;

            var groupId = fettersGroup[dataIndex];

            // Any id not above zero, the -1 row included, gets the "all" label.
            if(groupId > 0)
            {
                FettersConfig fettersConfig = fettersConfigsDic[groupId];
                item.GetComp<UITextMeshProCus>("TextName").text = fettersConfig.name;

                if(funcView != null)
                {
                    item.GetComp<ImageCus>("Image").color = (PlayerDatas.Instance.playerPro.upFormatSets[0] == groupId) ? Color.green : Color.white;
                }
            }
            else
            {
                item.GetComp<UITextMeshProCus>("TextName").text = "全部";

                if (funcView != null)
                {
                    // The "all" row is highlighted when upFormatSets[0] holds no positive group
                    // id.
                    item.GetComp<ImageCus>("Image").color = (PlayerDatas.Instance.playerPro.upFormatSets[0] <= 0) ? Color.green : Color.white;
                }
            }
        }

        void ItemClick(GameObject go)
        {
            var itemEx = scrollItemDic[go];
            var groupId = fettersGroup[itemEx.dataIndex];

            if (funcView == null)
            {
                // Only the barracks owner has a TextFetters label to update; a non-positive id
                // shows the "all" text there.
                if (groupId > 0)
                {
                    FettersConfig fettersConfig = fettersConfigsDic[groupId];
                    uiACom.GetComp<UITextMeshProCus>("TextFetters").text = fettersConfig.name;
                }
                else
                {
                    uiACom.GetComp<UITextMeshProCus>("TextFetters").text = "全部";
                }
            }

            if (funcView != null)
            {
                funcView.ShowFettersType(groupId);
                // Re-setting the count makes the rows re-bind, so the green highlight follows the
                // new choice.
                scrollViewLoop.SetCount(fettersGroup.Count);
            }
            else
            {
                summoner_Barracks.ShowFettersType(groupId);
                summoner_Barracks.isOpenFetterWin = false;
                Close();
            }
        }
    }
}
