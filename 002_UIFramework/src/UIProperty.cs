/*
 * Holds one view's settings and runtime state. LoadFinish instantiates the loaded asset under the
 * manager's hidden-view transform and caches its AComponent. CheckLoadFinish reports ready only
 * when this view and every view in groupArray have their component; SetGroupProperty then parents
 * the grouped views under this one. Each reparenting stretches the RectTransform to fill its new
 * parent, and Destroy leaves the view counting as unloaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// 排序枚举
/// </summary>
public enum UILayerEnum
{
    /// <summary>
    /// Values are symmetric around Middle: Low2 is -3, Low1 -2 and Low -1, while Top, Top1 and Top2
    /// are 1, 2 and 3.
    /// </summary>
    Low2 = -1 - 2,
    Low1 = -1 - 1,
    Low = -1 - 0,

    Middle = 0,


    Top = 1 + 0,
    Top1 = 1 + 1,
    Top2 = 1 + 2,
}

namespace UIFramework
{
    public class UIProperty
    {
        public int viewId;
        public string resAsset;

        public int layer;
        public bool isForceTop;
        public bool isNotAutoTop;

        public int[] groupComViewIds;
        public int[] groupCustomLayers;


        public int cacheDestroyMilliTime;



        internal UnityEngine.Object assetObj;
        internal GameObject go;
        internal AComponent uiAcom;

        internal List<UIProperty> groupArray;

        internal bool isAddCanvs;

        //关闭等待 时间
        internal float waitCloseTime;

        internal void LoadFinish(UnityEngine.Object obj)
        {
            assetObj = obj;
            go = UnityEngine.Object.Instantiate(assetObj) as GameObject;
            go.transform.SetParent(UIManager.Instance.hideViewTrans);
            // If the prefab's root has no AComponent, uiAcom stays null and the view never counts
            // as done.
            uiAcom = go.GetComponent<AComponent>();
        }

        internal void AddGroupUIProperty(UIProperty property)
        {
            if (groupArray == null)
            {
                groupArray = new List<UIProperty>();
            }
            groupArray.Add(property);
        }

        internal bool IsDone
        {
            get
            {
                return uiAcom != null;
            }
        }

        /// <summary>
        /// 检查是否加载完成
        /// </summary>
        internal bool CheckLoadFinish()
        {
            // Example: with two grouped views, one still loading, this returns false even though
            // this view itself is done.
            if (IsDone)
            {
                if (groupArray != null)
                {
                    for (int i = 0; i < groupArray.Count; i++)
                    {
                        if (!groupArray[i].IsDone)
                        {
                            return false;
                        }
                    }
                }
            }
            return IsDone;
        }

        /// <summary>
        /// Call only once CheckLoadFinish is true, since SetParent reads uiAcom on both this view
        /// and each grouped view.
        /// </summary>
        internal void SetGroupProperty()
        {
            if (groupArray != null)
            {
                for (int i = 0; i < groupArray.Count; i++)
                {
                    groupArray[i].SetParent(this);
                }
            }
        }

        internal void SetParent(UIProperty property)
        {

            uiAcom.trans.SetParent(property.uiAcom.trans);
            Regularization();

        }
        internal void SetParent(Transform trans)
        {
            uiAcom.trans.SetParent(trans);
            Regularization();
        }
        internal void SetParent(RectTransform trans)
        {


            uiAcom.trans.SetParent(trans);
            Regularization();

        }

        /// <summary>
        /// Anchors from zero to one with zero offsets make the rect fill its parent exactly,
        /// whatever size the prefab was authored at.
        /// </summary>
        internal void Regularization()
        {
            uiAcom.rectTrans.localScale = Vector3.one;
            uiAcom.rectTrans.anchorMin = Vector2.zero;
            uiAcom.rectTrans.anchorMax = Vector2.one;

            uiAcom.rectTrans.offsetMin = Vector2.zero;
            uiAcom.rectTrans.offsetMax = Vector2.zero;
            uiAcom.rectTrans.anchoredPosition3D = Vector3.zero;
        }



        internal void Destroy()
        {
            UnityEngine.Object.Destroy(go);
            // Clearing uiAcom makes IsDone false, so the view must load again before reuse.
            uiAcom = null;
            assetObj = null;
        }
    }
}
