namespace HttpRequest
{
    /// <summary>
    /// 请求结果，未完成时 isDone 为 false 并带进度
    /// </summary>
    public class HttpResult
    {
        public string url;
        public ulong downloadedBytes;
        public bool isDone;
        public float progress;
        public byte[] bytes;
        public string text;
        public string error;
    }
}
