namespace HotfixScript
{
    /// <summary>
    /// 种族，值为召唤师的羁绊组id（名字见 GameConfig 5，从1开始）
    /// </summary>
    public enum RaceType
    {
    }
}
