/*
 * Static front for HTTP calls: each Get and Post forwards its arguments unchanged to the
 * IHttpRequest given to RegisterExHttp, and a later registration replaces an earlier one. Calling
 * before any registration throws NullReferenceException, because the field is still null.
 */
using System.Collections.Generic;

namespace HttpRequest
{
    /// <summary>
    /// Http 请求入口，转给注册的实现
    /// </summary>
    public static class Http
    {
        private static IHttpRequest httpRequest;

        public static void RegisterExHttp(IHttpRequest request)
        {
            httpRequest = request;
        }

        public static void Get(string url, HttpResultEvent resultEvent)
        {
            httpRequest.Get(url, resultEvent);
        }

        public static void Get(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent)
        {
            httpRequest.Get(url, dic, resultEvent);
        }

        public static void Post(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent)
        {
            httpRequest.Post(url, dic, resultEvent);
        }

        public static void Post(string url, Dictionary<string, string> dic, byte[] bytes, HttpResultEvent resultEvent)
        {
            httpRequest.Post(url, dic, bytes, resultEvent);
        }
    }
}
