/*
 * Serializable data for tutorial guides. A save container holds a list of guide configs, and each
 * config is tied to a trigger event ID and index and owns a list of step records. Each step says
 * whether to lock other clicks and whether to show a mask, an arrow or a dialog, which UI control
 * to find by name, and where to offset the arrow, its text and the popup. The classes are marked
 * Serializable, so Unity's serializer can read and write the whole tree. Field initializers make
 * new instances start with empty strings, zero offsets and empty lists instead of null.
 */
using System.Collections.Generic;
using UnityEngine;

#region  步骤数据结构
/// <summary>
/// 引导步骤信息
/// </summary>
[System.Serializable]
public class GuideStepInfo
{
    public bool isLockOtherClick;//是否屏蔽其他按钮点击
    public bool isUseMask;//是否显示引导遮罩面
    public bool isArrow;//是否显示指引箭头
    public bool isClickEvent;//步骤是否是需要点击操作结束的步骤
    public float arrowAngle;   //双向箭头旋转角度

    public bool popupDialog;//指引后是否弹对话框

    /// <summary>
    /// 引导步骤id
    /// </summary>
    public string id = "";        //引导步骤id;
    /// <summary>
    /// 指引步骤描述
    /// </summary>
    public string desc = "";          //指引步骤描述
    /// <summary>
    /// 指引步骤按键
    /// </summary>
    public string acomResAsset = "";
    /// <summary>
    /// 指引步骤的目标ui控件的查找名字
    /// </summary>
    public string targetComName = "";
    /// <summary>
    /// 指引引导logo描述
    /// </summary>
    public string arrowDesc = "";

    /// <summary>
    /// 箭头文本偏移位置
    /// </summary>
    public Vector2 arrowTextOffset = Vector2.zero;
    /// <summary>
    /// 箭头偏移位置
    /// </summary>
    public Vector2 arrowOffset = Vector2.zero;

    /// <summary>
    /// 弹出黑板
    /// </summary>
    public Vector2 popupOffset = Vector2.zero;

    /// <summary>
    /// 弹出黑板文本
    /// </summary>
    public string dialogDesc = "";

}

/// <summary>
/// 引导配置 存储结构
/// </summary>
[System.Serializable]
public class GuideConfigSerial
{
    public string id = "";
    public string desc = "";
    public int createTime;
    public int eventId;//引导触发相应的事件ID
    public int eventIndex;//触发事件时的索引 

    /// <summary>
    /// Created empty so steps can be added without a null check.
    /// </summary>
    public List<GuideStepInfo> guideStepInfos = new List<GuideStepInfo>();
}

/// <summary>
/// 引导配置序列化
/// </summary>
[System.Serializable]
public class GuideSaveConfigSerial
{
    public List<GuideConfigSerial> guideConfigs = new List<GuideConfigSerial>();
}
#endregion
