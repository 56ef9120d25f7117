namespace HotfixScript
{
    /// <summary>
    /// 属性作用的单位
    /// </summary>
    public enum PropertyUnitType
    {
        /// <summary>
        /// 主角
        /// </summary>
        player,
        /// <summary>
        /// 守护者(召唤师)
        /// </summary>
        summoner,
    }
}
