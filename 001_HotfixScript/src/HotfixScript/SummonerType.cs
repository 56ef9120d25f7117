/*
 * Six summon kinds numbered 1 to 6: three diamond variants first, then the matching three gold
 * variants.
 */
namespace HotfixScript
{
    /// <summary>
    /// 魂石召唤种类，值为 SoulSummonerConfig id
    /// </summary>
    public enum SummonerType
    {
        OneDiamondType = 1,
        TenDiamondType = 2,
        ThousandDiamondType = 3,
        OneGoldType = 4,
        TenGoldType = 5,
        ThousandGoldType = 6,
    }
}
