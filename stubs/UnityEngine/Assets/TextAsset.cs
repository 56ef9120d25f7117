// Stand-in for Unity's TextAsset (see README): the bytes of a .bytes/.txt/.json file.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] data;

		public TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}
	}
}
