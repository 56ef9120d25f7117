// Stand-in for Unity's UnityWebRequest (see README): HttpClient on a worker task. The setting UNITY_HOST_MAP
// ("host[:port]=host[:port],...") redirects hosts; a request to a host that is neither mapped nor loopback fails
// without any network call.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError }

		/// <summary>
		/// Every request here times out after 30 seconds; Unity's requests have no timeout unless
		/// timeout is set.
		/// </summary>
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string url;
		public string method;
		public DownloadHandler downloadHandler = new DownloadHandler();
		public UploadHandler uploadHandler;
		public string error;
		private HttpContent content;
		private volatile bool done;
		private Result state = Result.InProgress;

		public bool isDone { get { return done; } }
		public Result result { get { return state; } }
		/// <summary>
		/// This stays 0 until the request finishes; Unity's count grows as bytes arrive.
		/// </summary>
		public ulong downloadedBytes { get { return done && downloadHandler.data != null ? (ulong)downloadHandler.data.Length : 0UL; } }

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest { url = uri, method = "GET" };
		}

		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			return Post(uri, new FormUrlEncodedContent(formFields));
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return Post(uri, formData.ToContent());
		}

		private static UnityWebRequest Post(string uri, HttpContent content)
		{
			var req = new UnityWebRequest { url = uri, method = "POST", content = content };
			req.uploadHandler = new UploadHandler(content.ReadAsByteArrayAsync().Result);
			return req;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			Uri target = MapHost(url);
			if (target == null)
				Finish(Result.ConnectionError, "Cannot connect to destination host", null);
			else
			{
				var message = new HttpRequestMessage(new HttpMethod(method), target);
				if (content != null)
				{
					message.Content = new ByteArrayContent(uploadHandler.data);
					foreach (var h in content.Headers)
						message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				Task task = Task.Run(async () =>
				{
					try
					{
						using (var resp = await client.SendAsync(message))
						{
							byte[] body = await resp.Content.ReadAsByteArrayAsync();
							if (resp.IsSuccessStatusCode)
								Finish(Result.Success, null, body);
							else
								Finish(Result.ProtocolError, "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase, body);
						}
					}
					catch (Exception e)
					{
						Finish(Result.ConnectionError, e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host", null);
					}
				});
				lock (EngineHost.webTasks)
					EngineHost.webTasks.Add(task);
			}
			return new UnityWebRequestAsyncOperation(this);
		}

		private void Finish(Result r, string err, byte[] body)
		{
			downloadHandler.data = body ?? new byte[0];
			error = err;
			state = r;
			done = true;
		}

		//主机映射：先按 host:port，再按 host；未映射的非本机地址返回 null
		private static Uri MapHost(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
				return null;
			string map = Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "";
			foreach (var entry in map.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = entry.Split('=');
				if (kv.Length != 2)
					continue;
				string from = kv[0].Trim(), to = kv[1].Trim();
				if (from == uri.Host + ":" + uri.Port || from == uri.Host)
				{
					var b = new UriBuilder(uri);
					string[] hp = to.Split(':');
					b.Host = hp[0];
					if (hp.Length > 1)
						b.Port = int.Parse(hp[1]);
					return b.Uri;
				}
			}
			IPAddress ip;
			bool loopback = uri.IsLoopback || (IPAddress.TryParse(uri.Host, out ip) && IPAddress.IsLoopback(ip));
			return loopback ? uri : null;
		}

		/// <summary>
		/// This does nothing here; Unity's Dispose frees the request's native resources.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class DownloadHandler
	{
		public byte[] data;

		public string text
		{
			get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); }
		}
	}

	public class UploadHandler
	{
		public readonly byte[] data;

		public UploadHandler(byte[] data)
		{
			this.data = data;
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		private readonly UnityWebRequest request;

		public UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			this.request = request;
		}

		public override bool isDone { get { return request.isDone; } }
		/// <summary>
		/// This is fixed at 0.5 until done; Unity reports the real transfer progress.
		/// </summary>
		public float progress { get { return request.isDone ? 1f : 0.5f; } }
	}
}
