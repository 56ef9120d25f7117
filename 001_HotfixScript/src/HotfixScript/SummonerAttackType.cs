/*
 * Integer constants for the configured attack type: 1 physical, 2 magic.
 */
namespace HotfixScript
{
    /// <summary>
    /// 召唤师攻击类型，配置 SummonedConfig.attackType
    /// </summary>
    public class SummonerAttackType
    {
        public const int Physical = 1;
        public const int Magic = 2;
    }
}
