using System;

namespace ABundle
{
    public static class ABundleVersion
    {
        /// <summary>
        /// 开发模式（编辑器内直接读资源）；这里的资源包本就是目录，读法一样
        /// </summary>
        public static bool development;
        /// <summary>
        /// 输出每个初始化状态
        /// </summary>
        public static bool isDebug;
        /// <summary>
        /// 应用版本，和更新服务器的版本比较
        /// </summary>
        public static string version = "1.0.0";
        /// <summary>
        /// 资源版本
        /// </summary>
        public static int bundleVersion;
        /// <summary>
        /// 需要玩家确认时弹出（消息，结果回调）
        /// </summary>
        public static Action<string, Action<bool>> confimCancelEvent;
    }
}
