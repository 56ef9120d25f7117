namespace HotfixScript
{
    /// <summary>
    /// 伤害飘字类型，暴击时不分物理魔法
    /// </summary>
    public class HurtType
    {
        public const int None = 0;
    }
}
