namespace HotfixScript
{
    /// <summary>
    /// 怪物种类，0 为普通
    /// </summary>
    public enum MonsterType
    {
        /// <summary>
        /// 精英
        /// </summary>
        jingying = 1,
        boss = 2,
    }
}
