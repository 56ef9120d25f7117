namespace HotfixScript
{
    /// <summary>
    /// buff/羁绊效果种类，配置里的 buffEffectType
    /// </summary>
    public enum BuffEffectType
    {
        /// <summary>
        /// 属性加成，property 为属性串
        /// </summary>
        property = 1,
        /// <summary>
        /// boss出现所需波次减少，property 为整数
        /// </summary>
        bossClamp = 2,
        /// <summary>
        /// 自动攻击
        /// </summary>
        autoAttack = 3,
    }
}
