namespace HUnityFrame
{
    /// <summary>
    /// 配置行标记，以 Id 为键
    /// </summary>
    public interface IConfig
    {
    }
}
