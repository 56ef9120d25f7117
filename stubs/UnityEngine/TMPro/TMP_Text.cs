// Stand-in for TextMeshPro's text components (see README): the text, its size and alignment, and its <link> tags.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum HorizontalAlignmentOptions { Left = 1, Center = 2 }

	public class TMP_Text : MaskableGraphic
	{
		[SerializeField] private string m_text = "";
		public float fontSize = 36f;
		public HorizontalAlignmentOptions horizontalAlignment = HorizontalAlignmentOptions.Left;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		//按当前文本解析 <link="id">…</link>
		public TMP_TextInfo textInfo
		{
			get
			{
				var links = new List<TMP_LinkInfo>();
				// Links are re-read from the raw text on every access; TextMeshPro fills textInfo
				// only when it generates the text mesh.
				foreach (Match m in Regex.Matches(m_text ?? "", "<link(?:=\"?([^\">]*)\"?)?>(.*?)</link>", RegexOptions.Singleline))
					links.Add(new TMP_LinkInfo { linkId = m.Groups[1].Value });
				return new TMP_TextInfo { linkInfo = links.ToArray(), linkCount = links.Count };
			}
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TMP_TextInfo
	{
		public TMP_LinkInfo[] linkInfo;
		internal int linkCount;
	}

	public struct TMP_LinkInfo
	{
		internal string linkId;

		public string GetLinkID()
		{
			return linkId;
		}
	}

	public static class TMP_TextUtilities
	{
		//没有版面：点在文本上即点中第一个链接
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			return text.textInfo.linkCount > 0 ? 0 : -1;
		}
	}
}
