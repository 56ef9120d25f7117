namespace HotfixScript
{
    /// <summary>
    /// 记录值种类，属性配置里的 logType（0 表示不按记录值计算）
    /// </summary>
    public enum GetLogValueType
    {
        /// <summary>
        /// 转生次数
        /// </summary>
        reLifeNum = 1,
        /// <summary>
        /// 历史最高关卡
        /// </summary>
        historyHighLevelId = 2,
    }
}
