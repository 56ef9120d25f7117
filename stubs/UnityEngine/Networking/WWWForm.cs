// Stand-in for Unity's WWWForm (see README): url-encoded fields, or multipart/form-data once binary data is added.
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	/// <summary>
	/// Sends fields URL-encoded, or as multipart once any binary data is added, with each binary
	/// part named after its field plus ".dat".
	/// </summary>
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			files.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
		}

		internal HttpContent ToContent()
		{
			if (files.Count == 0)
				return new FormUrlEncodedContent(fields);
			var multi = new MultipartFormDataContent();
			foreach (var f in fields)
				multi.Add(new StringContent(f.Value ?? ""), f.Key);
			foreach (var f in files)
			{
				var bytes = new ByteArrayContent(f.Value);
				bytes.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
				multi.Add(bytes, f.Key, f.Key + ".dat");
			}
			return multi;
		}
	}
}
