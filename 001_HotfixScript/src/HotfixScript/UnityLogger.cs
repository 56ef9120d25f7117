/*
 * Adapts the ILog interface to Unity's console. Trace, Debug and Info all go to Debug.Log, Warning
 * goes to LogWarning and Error to LogError, and an exception goes to LogException so its stack
 * trace appears.
 */
namespace HotfixScript
{
    using HUnityFrame;
    using System;
    using UnityEngine;

    public class UnityLogger : ILog
    {
        /// <summary>
        /// UnityEngine is written out in full because inside this class the simple name Debug
        /// refers to the class's own Debug methods, not the Unity type.
        /// </summary>
        public void Trace(string msg)
        {
            UnityEngine.Debug.Log(msg);
        }

        public void Debug(string msg)
        {
            UnityEngine.Debug.Log(msg);
        }

        public void Info(string msg)
        {
            UnityEngine.Debug.Log(msg);
        }

        public void Warning(string msg)
        {
            UnityEngine.Debug.LogWarning(msg);
        }

        public void Error(string msg)
        {
            UnityEngine.Debug.LogError(msg);
        }

        public void Error(Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }

        /// <summary>
        /// The params overloads use the Format variants, so message takes {0}-style placeholders
        /// that are filled from args.
        /// </summary>
        public void Trace(string message, params object[] args)
        {
            UnityEngine.Debug.LogFormat(message, args);
        }

        public void Warning(string message, params object[] args)
        {
            UnityEngine.Debug.LogWarningFormat(message, args);
        }

        public void Info(string message, params object[] args)
        {
            UnityEngine.Debug.LogFormat(message, args);
        }

        public void Debug(string message, params object[] args)
        {
            UnityEngine.Debug.LogFormat(message, args);
        }

        public void Error(string message, params object[] args)
        {
            UnityEngine.Debug.LogErrorFormat(message, args);
        }
    }
}
