/*
 * Static logging front; only Debug and Error are forwarded, and both do nothing while ILog is
 * null.
 */
namespace HUnityFrame
{
    /// <summary>
    /// 日志入口，输出转给设置的 ILog，未设置时不输出
    /// </summary>
    public static class Log
    {
        public static ILog ILog;

        public static void Debug(string msg)
        {
            ILog?.Debug(msg);
        }

        public static void Error(string msg)
        {
            ILog?.Error(msg);
        }
    }
}
