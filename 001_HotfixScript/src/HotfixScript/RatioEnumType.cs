namespace HotfixScript
{
    /// <summary>
    /// RatioConfig 的成长系数种类
    /// </summary>
    public enum RatioEnumType
    {
        /// <summary>
        /// 关卡血量 ratioHP
        /// </summary>
        levelHpRatio,
        /// <summary>
        /// 金币掉落 ratioGold
        /// </summary>
        goldDropRatio,
        /// <summary>
        /// 阵位攻击 ratioFormatAttack
        /// </summary>
        formationRaio,
        /// <summary>
        /// 阵位升级花费 ratioFormatCost
        /// </summary>
        formationGoldRatio,
    }
}
