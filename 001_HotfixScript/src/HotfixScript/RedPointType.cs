namespace HotfixScript
{
    /// <summary>
    /// 红点检测种类
    /// </summary>
    public enum RedPointType
    {
        /// <summary>
        /// 兵营有可解锁的阵位
        /// </summary>
        barrackCanUpLv = 1,
    }
}
