namespace ABundle
{
    /// <summary>
    /// 资源初始化状态，通过 Initialize 的回调报告
    /// </summary>
    public enum ABundleStateEnum
    {
        检查版本,
        加载资源,
        强制更新,
        InitFinish,
        哈希变化可以更新zip,
    }
}
