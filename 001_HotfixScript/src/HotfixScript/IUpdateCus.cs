namespace HotfixScript
{
    /// <summary>
    /// 每帧驱动的对象，UpdateCus 调用
    /// </summary>
    public interface IUpdateCus
    {
        void Update(int millisecond, float deltaTime);
    }
}
