/*
 * Logging contract with plain and formatted variants of Trace, Debug, Info, Warning and Error,
 * plus an Error overload that takes an exception.
 */
using System;

namespace HUnityFrame
{
    /// <summary>
    /// 日志输出接口，由使用方实现（如 UnityLogger）
    /// </summary>
    public interface ILog
    {
        void Trace(string msg);
        void Debug(string msg);
        void Info(string msg);
        void Warning(string msg);
        void Error(string msg);
        void Error(Exception e);
        void Trace(string message, params object[] args);
        void Warning(string message, params object[] args);
        void Info(string message, params object[] args);
        void Debug(string message, params object[] args);
        void Error(string message, params object[] args);
    }
}
