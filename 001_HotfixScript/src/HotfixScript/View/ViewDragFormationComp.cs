/*
 * Lets the player drag units onto formation slots. OnInit builds slot positions and groups them
 * into rows of up to four by y, sorting cells by x and rows by y, so (xIndex, yIndex) address a
 * grid. A drag starts from the DragUnitChangeFormation event or from a press on an occupied slot
 * that then moves; both paths go through OnDragUnitChangeFormation, which spawns a UnitView. While
 * dragging, OnUpdate snaps the view to nearby slots and raises previews with false; on release a
 * drag longer than 0.2 s over a slot commits the slot or 0 with true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DataConfig;
using UIFramework;
using ABundle;
using HotfixScript.PropertyData;
using HUnityFrame;
namespace HotfixScript.View
{
    class ViewDragFormationComp : EntityObject
    {
        //单位
        UnitView unitView;

        //兵站行
        List<int[]> rowIdsList;
        //兵站坐标缓存
        Dictionary<int, Vector3> posDic;

        /// <summary>
        /// Set once the dragged unit is over a slot, or when the drag starts from a slot; only then
        /// does release commit a placement.
        /// </summary>
        bool isMoveFormationState;//是否已经进入兵站命中状态
        /// <summary>
        /// Column and row of the current slot in rowIdsList.
        /// </summary>
        int xIndex, yIndex;//兵站命中索引
        /// <summary>
        /// Set by a press made while no drag is active, cleared on every release.
        /// </summary>
        bool isMousePress;
        /// <summary>
        /// True when the current slot passes CheckCanSetFormation, or when the drag started from a
        /// slot.
        /// </summary>
        bool isDragFormationOK;//是否在兵站范围内
        /// <summary>
        /// True when the summoner had no formation data, which means it is being dragged in from
        /// the list.
        /// </summary>
        bool isFromViewListDrag;
        int sounmonerId;
        /// <summary>
        /// True from OnDragUnitChangeFormation until the next release.
        /// </summary>
        bool isStartEdit;
        /// <summary>
        /// Reset only by a press made while no drag is active; a drag started by the event alone
        /// keeps counting from the older value.
        /// </summary>
        float downPressTime;
        protected override void OnInit()
        {
            rowIdsList = new List<int[]>();
            posDic = new Dictionary<int, Vector3>();
            foreach (var kv in FormatConfigCategory.Instance.GetAll())
            {
                float xV = 0, yV = 0;
                string[] cos = kv.Value.position.Split(',');
                float.TryParse(cos[0], out xV);
                float.TryParse(cos[1], out yV);
                var formationPos = ExCommonStatic.GetFormationAdaptaPos(new Runtime.Vector2(xV, yV));
                var pos = new Vector3(formationPos.x, formationPos.y, -5);
                //记录pos
                posDic[kv.Key] = pos;
                //找到行插入 如果不存在此行 创建新行
                bool isFind = false;
                // A slot joins the first row whose first slot has y within 0.1 and which still has
                // a free cell. Zero marks a free cell, so a key of 0 cannot be stored as a slot.
                // Example: five slots at y 2.0 fill one row of four, and the fifth starts a new
                // row with the same y.
                for (int i = 0; i < rowIdsList.Count; i++)
                {
                    if (Mathf.Abs(posDic[rowIdsList[i][0]].y - pos.y) < 0.1f)
                    {
                        for (int j = 0; j < rowIdsList[i].Length; j++)
                        {
                            if (rowIdsList[i][j] == 0)
                            {
                                rowIdsList[i][j] = kv.Key;
                                isFind = true;
                                break;
                            }
                        }
                        if (isFind)
                        {
                            break;
                        }
                    }
                }
                if (!isFind)
                {
                    // New row of four cells with the key in cell 0 and the rest 0.
                    rowIdsList.Add(new int[4]);
                    rowIdsList[rowIdsList.Count - 1][0] = kv.Key;
                }
            }

            //行内排序
            for (int i = 0; i < rowIdsList.Count; i++)
            {
                // SortCol treats 0 as x 999, so free cells go after real slots. Example: {7,0,3,0}
                // with x(7)=1 and x(3)=-1 becomes {3,7,0,0}.
                Array.Sort(rowIdsList[i], SortCol);
            }

            //行排序
            rowIdsList.Sort(SortRow);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.DragUnitChangeFormation, OnDragUnitChangeFormation);
            enabled = true;
        }
        int SortCol(int a, int b)
        {
            var aPos = a == 0 ? new Vector3(999, 0, 0) : posDic[a];
            var bPos = b == 0 ? new Vector3(999, 0, 0) : posDic[b];
            return aPos.x.CompareTo(bPos.x);
        }
        int SortRow(int[] a, int[] b)
        {
            var aPos = posDic[a[0]];
            return aPos.y.CompareTo(posDic[b[0]].y);
        }
        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.DragUnitChangeFormation, OnDragUnitChangeFormation);
        }
        void OnDragUnitChangeFormation(int summonerId)
        {
            sounmonerId = summonerId;

            //查看是兵站拖拽召唤师 还是召唤师背包拖动到兵站
            var formationDataPro = PlayerDatas.Instance.GetFormationDataBySummonerId(summonerId);
            // Null formation data is read as a list drag; otherwise formationDataPro.configId
            // locates the slot the drag starts from.
            isFromViewListDrag = formationDataPro == null;//没有兵站数据 是召唤师背包拖动


            // Any earlier drag view is destroyed, so only one UnitView exists at a time.
            if (unitView != null) { unitView.Destroy(); }
            unitView = AddEntityObject<UnitView>();
            Vector3 startPos;
            if (isFromViewListDrag)
            {
                // A list drag starts outside slot mode, at the pointer's world position.
                isMoveFormationState = false;
                startPos = SceneManagerComp.Instance.ScreenToWorldPoint(Input.mousePosition);
                startPos.z = -5;
            }
            else
            {
                isDragFormationOK = true;
                isMoveFormationState = true;
                //计算兵站索引
                for (int i = 0; i < rowIdsList.Count; i++)
                {
                    for (int j = 0; j < rowIdsList[i].Length; j++)
                    {
                        if (rowIdsList[i][j] == formationDataPro.configId)
                        {
                            xIndex = j;
                            yIndex = i;
                            break;
                        }
                    }
                }
                startPos = posDic[rowIdsList[yIndex][xIndex]];
            }
            // The player's own unit uses the hero's animation asset; other units use the summoner
            // view. Both are shown at scale 1.5.
            if (sounmonerId == PlayerDatas.Instance.playerPro.playerTempSummonerId)
            {
                var playerCfg = PlayerConfigCategory.Instance.Get(PlayerDatas.Instance.playerPro.heroId);
                unitView.InitUnitView(playerCfg.animaAssetId, startPos, 1.5f, 1);
            }
            else
            {
                unitView.InitSummonerView(summonerId, startPos, 1.5f);
            }
            // Later movement thresholds are measured from this start point.
            mousePos = startPos;
            isStartEdit = true;
        }

        Vector3 mousePos = Vector3.zero;
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // Every release destroys the drag view and clears the press; the rest only runs while
            // a drag is active.
            if (Input.GetMouseButtonUp(0))
            {
                if (unitView != null) { unitView.Destroy(); unitView = null; }
                isMousePress = false;
                if (isStartEdit)
                {
                    // A drag released within 0.2 s only raises SetUnitActiveByFormation with true
                    // and commits nothing.
                    if (downPressTime < 0.2f)
                    {
                        isStartEdit = false;
                        EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActiveByFormation, sounmonerId, true);
                        return;
                    }

                    //可以拖动 开始放置兵站
                    if (isMoveFormationState)
                    {
                        if (isDragFormationOK)
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, sounmonerId, rowIdsList[yIndex][xIndex], true);
                        }
                        else
                        {
                            // Committing slot 0 takes the unit off the formation.
                            EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, sounmonerId, 0, true);
                        }
                    }
                    EventSystem.Instance.CallEvent(EventIdDefine.DragUnitChangeFormationEnd);
                    isStartEdit = false;
                }

                return;
            }
            if (isStartEdit)
            {
                //按下状态中检测
                downPressTime += deltaTime;

                // In slot mode the pointer is only re-checked after it moves more than 0.5 from
                // the last checked point, so small moves keep the current snap.
                if (isMoveFormationState)
                {
                    Vector3 pointerPos = SceneManagerComp.Instance.ScreenToWorldPoint(Input.mousePosition);
                    pointerPos.z = -5;
                    if ((mousePos - pointerPos).magnitude > 0.5f)
                    {
                        mousePos = pointerPos;
                        //检查是否能落在其他兵站上
                        foreach (var kv in posDic)
                        {
                            // The first slot within 0.8 that has formation data is taken, and the
                            // view snaps to it.
                            if ((kv.Value - pointerPos).magnitude < 0.8f)
                            {
                                if (PlayerDatas.Instance.GetFormationDataPro(kv.Key) != null)
                                {
                                    for (int i = 0; i < rowIdsList.Count; i++)
                                    {
                                        for (int j = 0; j < rowIdsList[i].Length; j++)
                                        {
                                            if (rowIdsList[i][j] == kv.Key)
                                            {
                                                xIndex = j;
                                                yIndex = i;
                                                unitView.SetPosition(posDic[rowIdsList[yIndex][xIndex]]);
                                                // If placement is allowed, a drag from a slot hides
                                                // the floating view and previews the unit on the
                                                // slot; a list drag keeps its view visible.
                                                if (PlayerDatas.Instance.CheckCanSetFormation(sounmonerId, rowIdsList[yIndex][xIndex]))
                                                {
                                                    isDragFormationOK = true;
                                                    EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActiveByFormation, sounmonerId, true);
                                                    EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, sounmonerId, rowIdsList[yIndex][xIndex], false);
                                                    if (!isFromViewListDrag)
                                                    {
                                                        unitView.SetActive(false);
                                                        return;
                                                    }
                                                }
                                                else
                                                {
                                                    isDragFormationOK = false;
                                                    if (!isFromViewListDrag)
                                                    {
                                                        unitView.SetActive(true);
                                                    }
                                                    // Not allowed: the preview is cleared with slot 0,
                                                    // and a drag from a slot shows the floating view
                                                    // again.
                                                    EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, sounmonerId, 0, false);
                                                }
                                                return;
                                            }
                                        }
                                    }
                                }


                            }
                        }
                        // No slot near the pointer: the preview is turned off and the view follows
                        // the pointer freely.
                        isDragFormationOK = false;
                        EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActiveByFormation, sounmonerId, false);
                        unitView.SetActive(true);
                        unitView.SetPosition(pointerPos);
                    }
                }
                else
                {
                    //继续拖动召唤师 
                    mousePos = UnityEngine.Input.mousePosition;
                    Vector3 pointerPos = SceneManagerComp.Instance.ScreenToWorldPoint(mousePos);
                    pointerPos.z = -5;
                    unitView.SetPosition(pointerPos);
                    mousePos = pointerPos;
                    //检查是否能落在其他兵站上
                    foreach (var kv in posDic)
                    {
                        // Within 1 of a slot with data, the drag switches to slot mode and
                        // previews the slot whether or not it is allowed; isDragFormationOK
                        // records the answer for release.
                        if ((kv.Value - pointerPos).sqrMagnitude < 1)
                        {
                            if (PlayerDatas.Instance.GetFormationDataPro(kv.Key) != null)
                            {
                                for (int i = 0; i < rowIdsList.Count; i++)
                                {
                                    for (int j = 0; j < rowIdsList[i].Length; j++)
                                    {
                                        if (rowIdsList[i][j] == kv.Key)
                                        {
                                            isMoveFormationState = true;
                                            xIndex = j;
                                            yIndex = i;
                                            if (PlayerDatas.Instance.CheckCanSetFormation(sounmonerId, rowIdsList[yIndex][xIndex]))
                                            {
                                                isDragFormationOK = true;
                                            }
                                            else
                                            {
                                                isDragFormationOK = false;
                                            }
                                            unitView.SetPosition(posDic[rowIdsList[yIndex][xIndex]]);
                                            EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, sounmonerId, rowIdsList[yIndex][xIndex], false);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no drag active, a press records its world point. While the button is held
                // and has moved more than 0.5, slots within 1 of the press point (the field, not
                // the local copy) are checked. An occupied slot starts a drag of its summoner, and
                // the player's slot starts one of playerTempSummonerId.
                if (Input.GetMouseButtonDown(0))
                {
                    isMousePress = true;
                    downPressTime = 0;
                    //计算按下位置 初始化坐标
                    Vector3 startPos = SceneManagerComp.Instance.ScreenToWorldPoint(Input.mousePosition);
                    startPos.z = -5;
                    mousePos = startPos;
                }
                else if (isMousePress)
                {
                    //检测屏幕坐标是否移动命中兵站和范围
                    Vector3 mousePos = SceneManagerComp.Instance.ScreenToWorldPoint(Input.mousePosition);
                    mousePos.z = -5;
                    if ((this.mousePos - mousePos).magnitude > 0.5f)
                    {
                        //遍历所有
                        foreach (var kv in posDic)
                        {
                            if ((kv.Value - this.mousePos).sqrMagnitude < 1)
                            {
                                var dataPro = PlayerDatas.Instance.GetFormationDataPro(kv.Key);
                                if (dataPro != null)
                                {
                                    if (dataPro.summonerId > 0)
                                    {
                                        OnDragUnitChangeFormation(dataPro.summonerId);
                                    }
                                    else if (PlayerDatas.Instance.PlayerFormationId == kv.Key)//检查是否是主角
                                    {
                                        OnDragUnitChangeFormation(PlayerDatas.Instance.playerPro.playerTempSummonerId);
                                    }
                                }
                            }
                        }
                    }
                }
                return;
            }
        }
    }
}
