namespace HotfixScript
{
    /// <summary>
    /// 按名字取的属性id，值同 PropertyDefine
    /// </summary>
    public enum PropertyEnumType
    {
        /// <summary>
        /// 转生魂石加成
        /// </summary>
        soulMoney = PropertyDefine.reLifeNumSoulGetAddRatio,
        /// <summary>
        /// 宝物升级花费减免
        /// </summary>
        upTresureCostRatio = PropertyDefine.baowuUpLevelCostRatio,
    }
}
