// Stand-in for Unity's renderers (see README): no drawing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material;
		public int sortingOrder;
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class MeshRenderer : Renderer
	{
	}
}
