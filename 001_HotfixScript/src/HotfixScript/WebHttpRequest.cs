/*
 * Serves HTTP GET and POST requests through UnityWebRequest and reports to callbacks from a
 * per-update queue. Each request starts sending as soon as it is queued, so transfers overlap, but
 * only the request at the head of the list is polled. On each update the head's callback receives
 * its progress; once the head completes, it is removed, filled with data or error, reported a last
 * time and disposed. A request that finishes early still waits behind the ones queued before it.
 * The object clears enabled when the queue is empty, and every Get or Post sets it again.
 */
using HttpRequest;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace HotfixScript
{
    class WebHttpRequest : EntityObject, IHttpRequest
    {
        /// <summary>
        /// Pairs one request with its callback and with the result object that is passed to every
        /// call of that callback.
        /// </summary>
        private class RequestItem
        {
            public UnityWebRequest www;
            public HttpResultEvent resultEvent;
            public HttpResult httpResult;
            public UnityWebRequestAsyncOperation unityWebRequestAsync;
            public RequestItem(UnityWebRequest w, HttpResultEvent resultEvent)
            {
                www = w;
                this.resultEvent = resultEvent;

                httpResult = new HttpResult();
                httpResult.url = w.url;

                // Sending starts in the constructor, so creating a RequestItem already starts the
                // transfer.
                unityWebRequestAsync = www.SendWebRequest();             
                // downloadedBytes is read only at send time and is not updated anywhere else in
                // this file.
                httpResult.downloadedBytes = this.www.downloadedBytes;
            }
        }

        List<RequestItem> m_requestItemList;
        protected override void OnInit()
        {
            // Starts disabled until the first request is queued.
            enabled = false;
            m_requestItemList = new List<RequestItem>();
        }
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if (m_requestItemList != null && m_requestItemList.Count > 0)
            {
                RequestItem requestItem = m_requestItemList[0];
                // The progress fields are refreshed for the head request only; queued requests
                // behind it keep their old values until they reach the head.
                requestItem.httpResult.isDone = requestItem.unityWebRequestAsync.isDone;
                requestItem.httpResult.progress = requestItem.unityWebRequestAsync.progress;
                if (requestItem.www.isDone)
                {
                    m_requestItemList.RemoveAt(0);
                    // A request counts as successful only if the result is Success and no error
                    // text is set; otherwise only the error field is filled.
                    if (requestItem.www.result == UnityWebRequest.Result.Success 
                        && string.IsNullOrEmpty(requestItem.www.error) == true)
                    {
                        if (requestItem.www.downloadHandler != null)
                        {
                            requestItem.httpResult.bytes = requestItem.www.downloadHandler.data;
                            requestItem.httpResult.text = requestItem.www.downloadHandler.text;
                        }
                        else if (requestItem.www.uploadHandler != null)
                        {
                            requestItem.httpResult.bytes = requestItem.www.uploadHandler.data;
                        }
                    }
                    else
                    {
                        requestItem.httpResult.error = requestItem.www.error;
                    }
                    if (requestItem.resultEvent != null)
                    {
                        // This final call tells completion apart from progress calls by bytes,
                        // text or error being set.
                        requestItem.resultEvent(requestItem.httpResult);
                    }
                    // The request is disposed after the callback, so the callback can still read
                    // the result but must not keep the UnityWebRequest.
                    requestItem.www.Dispose();
                }
                else
                {
                    // The callback may run on many updates while isDone is false, so callers must
                    // handle repeated progress reports.
                    if (requestItem.resultEvent != null)
                    {
                        requestItem.resultEvent(requestItem.httpResult);
                    }
                }
            }
            else
            {
                // With an empty queue the object disables itself; each Get or Post turns it back
                // on.
                enabled = false;
            }
        }
        public void Get(string url, HttpResultEvent resultEvent)
        {
            UnityWebRequest www = UnityWebRequest.Get(url);
            m_requestItemList.Add(new RequestItem(www, resultEvent));
            enabled = true;
        }
        /// <summary>
        /// Builds a query string from the pairs. For example, a=1 and b=2 give "?a=1&amp;b=2". Keys
        /// and values are appended as given, and a null or empty dictionary adds nothing.
        /// </summary>
        public void Get(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent)
        {
            string arg = "";
            if (dic != null && dic.Count > 0)
            {
                arg = "?";
                foreach (KeyValuePair<string, string> pair in dic)
                {
                    // The "&" goes only before the second pair onward, since arg is just "?"
                    // (length 1) until the first pair is added.
                    if (arg.Length > 1)
                    {
                        arg += "&";
                    }
                    arg += pair.Key + "=" + pair.Value;
                }
            }
            UnityWebRequest www = UnityWebRequest.Get(url + arg);
            m_requestItemList.Add(new RequestItem(www, resultEvent));
            enabled = true;
        }

        /// <summary>
        /// Sends the dictionary as form fields through UnityWebRequest.Post.
        /// </summary>
        public void Post(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent)
        {
            UnityWebRequest www = UnityWebRequest.Post(url, dic);
            m_requestItemList.Add(new RequestItem(www, resultEvent));
            enabled = true;
        }

        /// <summary>
        /// Builds a multipart form: the bytes go in a binary field named "data" and each pair
        /// becomes a text field. A null bytes array or dictionary is simply skipped.
        /// </summary>
        public void Post(string url, Dictionary<string, string> dic, byte[] bytes, HttpResultEvent resultEvent)
        {
            WWWForm form = new WWWForm();
            if (bytes != null)
            {
                form.AddBinaryData("data",bytes);
            }
            if (dic != null)
            {
                foreach (KeyValuePair<string, string> pair in dic)
                {
                    form.AddField(pair.Key,pair.Value);
                }
            }
            UnityWebRequest www = UnityWebRequest.Post(url, form);
            
            m_requestItemList.Add(new RequestItem(www, resultEvent));
            enabled = true;
        }

    }
}
