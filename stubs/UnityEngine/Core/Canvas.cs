// Stand-in for Unity's Canvas, ICanvasRaycastFilter and RectTransformUtility (see README).
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public bool overrideSorting;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility
	{
		//没有布局计算：按 sizeDelta 和世界位置判断
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
			Rect r = rect.rect;
			return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Ignores the camera, rotation and scale, and always succeeds; Unity projects the
			// point through the camera.
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}
	}
}
