/*
 * Contract behind Http: GET with or without a string dictionary, and POST with a dictionary and
 * optionally a raw byte body, each reporting through HttpResultEvent.
 */
using System.Collections.Generic;

namespace HttpRequest
{
    public interface IHttpRequest
    {
        void Get(string url, HttpResultEvent resultEvent);
        void Get(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent);
        void Post(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent);
        void Post(string url, Dictionary<string, string> dic, byte[] bytes, HttpResultEvent resultEvent);
    }
}
