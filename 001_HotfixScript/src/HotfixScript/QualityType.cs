namespace HotfixScript
{
    /// <summary>
    /// 召唤师品质，配置里的 quality 1 到 5
    /// </summary>
    public enum QualityType
    {
        N = 1,
        R = 2,
        S = 3,
        SR = 4,
        SSR = 5,
    }
}
