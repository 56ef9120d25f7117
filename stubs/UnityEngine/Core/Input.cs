// Stand-in for Unity's Input (see README): the console's click presses and releases the left button in the next frame.
namespace UnityEngine
{
	public static class Input
	{
		internal static int clickFrame = -1;

		//屏幕中心
		public static Vector3 mousePosition
		{
			get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && clickFrame == Time.frameCount;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && clickFrame == Time.frameCount;
		}
	}
}
