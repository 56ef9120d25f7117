// Stand-in for Unity's renderers (see README): no drawing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class MeshRenderer : Renderer
	{
	}
}
