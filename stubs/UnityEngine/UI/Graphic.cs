// Stand-in for Unity's UI graphics (see README): Graphic, MaskableGraphic, Image, RawImage, Text, GraphicRaycaster.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;

		public void SetNativeSize()
		{
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class GraphicRaycaster : UIBehaviour
	{
	}
}
