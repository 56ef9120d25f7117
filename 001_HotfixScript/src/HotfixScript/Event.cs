/*
 * Declares six void delegate shapes taking zero to five generic arguments, so a handler can match
 * any payload of up to five values.
 */
namespace HotfixScript
{
    /// <summary>
    /// 事件委托，0到5个参数，EventSystem 使用
    /// </summary>
    public delegate void Event();
    public delegate void Event<T>(T arg);
    public delegate void Event<T1, T2>(T1 arg1, T2 arg2);
    public delegate void Event<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
    public delegate void Event<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
    public delegate void Event<T1, T2, T3, T4, T5>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
}
