namespace HotfixScript
{
    /// <summary>
    /// 逻辑帧时间
    /// </summary>
    public static class TimeRuntime
    {
        public static float deltaTime;
    }
}
