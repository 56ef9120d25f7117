/*
 * A damage ranking popup that lists BattleRuntime's attackHurtLogDic entries in a recycling scroll
 * view, highest damage first. sortList holds indices into that dictionary, and DataHandle maps
 * each visible row through sortList to a dictionary entry. While the view is enabled, OnUpdate
 * re-sorts the list and resets the row count every half second. Clicking the mask closes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIFramework;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using TMPro;

namespace HotfixScript.View
{
    class UIHurtLogView : UIBaseView
    {
        ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Maps each pooled row object to its wrapper. CreateHandle fills it so DataHandle can look
        /// rows up; looking up a row that was not registered would throw.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        float time = 0;
        List<int> sortList;
        protected override void OnLoad()
        {
            sortList = new List<int>();
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
                uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
        }

        void OnPointerClickHandler(PointerEventData pointerEventData)
        {
            Close();
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx loopItemEx = new ScrollLoopItemEx(dataIndex,go);
            scrollItemDic[go] = loopItemEx;
        }


        private void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx loopItemEx = scrollItemDic[go];
            loopItemEx.dataIndex = dataIndex;
            // The row position becomes a dictionary index here: with damages [5, 20, 10], sortList
            // is [1, 2, 0], so row 0 shows entry 1.
            dataIndex = sortList[dataIndex];
            int summoerId = BattleRuntime.Instance.attackHurtLogDic.GetKeyAt(dataIndex);
            NumberSuperValue hurt = BattleRuntime.Instance.attackHurtLogDic.GetValueAt(dataIndex);
            string name = "";
            // Id 1 is labelled as the main role with the player's formation id; any other id is
            // resolved through its formation data to the summoner config name.
            if (summoerId == 1) {
                name = "主角(<color=green>阵" + PlayerDatas.Instance.PlayerFormationId.ToString() + "</color>)";
            } else {
                FormationDataPro formationDataPro =PlayerDatas.Instance.GetFormationDataBySummonerId(summoerId);
                name = BattleRuntime.Instance.GetSummonerCombat(formationDataPro.configId)
                    .summonedConfig.name + "(<color=green>阵" + formationDataPro.configId.ToString() +
                    "</color>)";
            }
                loopItemEx.GetComp<UITextMeshProCus>("Text").text = "<color=#E9FF00>" + name + ": " +
                hurt.ToString() + "</color>";
        }

        protected override void OnShow()
        {
            // Rebuilds the identity list 0..Count-1 so every entry is present before the first
            // sort.
            sortList = new List<int>();
            for(int i= 0; i < BattleRuntime.Instance.attackHurtLogDic.Count; i++)
            {
                sortList.Add(i);
            }
            UpdateData();
            enabled = true;
        }

        private void UpdateData()
        {
            // Entries added since the last pass make the counts differ, and the list is then
            // rebuilt in full before sorting.
            if (sortList.Count != BattleRuntime.Instance.attackHurtLogDic.Count)
            {
                sortList = new List<int>();
                for (int i = 0; i < BattleRuntime.Instance.attackHurtLogDic.Count; i++)
                {
                    sortList.Add(i);
                }
            }
            sortList.Sort(Sort);
            scrollViewLoop.SetCount(sortList.Count);
        }

        /// <summary>
        /// Compares dictionary indices so that higher damage comes first. Equal damage returns 0,
        /// and since List.Sort is unstable, tied entries have no guaranteed order.
        /// </summary>
        private int Sort(int a,int b)
        {
            NumberSuperValue aHurt = BattleRuntime.Instance.attackHurtLogDic.GetValueAt(a);
            NumberSuperValue bHurt= BattleRuntime.Instance.attackHurtLogDic.GetValueAt(b);
            if (aHurt > bHurt)
            {
                return -1;
            }else if (aHurt == bHurt)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        protected override void OnUpdate()
        {
            time += Time.deltaTime;
            // Limits the refresh to twice a second.
            if (time > 0.5f)
            {
                time = 0;
                UpdateData();
            }
        }
    }
}
