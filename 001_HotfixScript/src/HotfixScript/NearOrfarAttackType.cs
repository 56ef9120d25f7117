/*
 * Two int constants, Near 1 and Far 2; 0 matches neither.
 */
namespace HotfixScript
{
    /// <summary>
    /// 召唤师远近战类型，配置 SummonedConfig.nearOrfarType
    /// </summary>
    public class NearOrfarAttackType
    {
        public const int Near = 1;
        public const int Far = 2;
    }
}
