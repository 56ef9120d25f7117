namespace HotfixScript
{
    /// <summary>
    /// 子弹飞行方式，BulletEffectConfig.bulletFlyType；0 为飞向目标
    /// </summary>
    public enum BulletFlyType
    {
        /// <summary>
        /// 不飞行，延时后直接在目标处爆开
        /// </summary>
        Delay = 1,
    }
}
