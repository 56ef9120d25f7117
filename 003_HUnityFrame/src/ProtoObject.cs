namespace HUnityFrame
{
    /// <summary>
    /// 配置表（行和表）的基类，读取完成后调用 EndInit
    /// </summary>
    public class ProtoObject
    {
        public virtual void EndInit()
        {
        }
    }
}
