namespace HttpRequest
{
    /// <summary>
    /// 请求回调，进行中每帧回调一次，完成时再回调一次
    /// </summary>
    public delegate void HttpResultEvent(HttpResult result);
}
