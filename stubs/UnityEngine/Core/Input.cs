// Stand-in for Unity's Input (see README): the console's click presses and releases the left button in the next frame;
// its drag presses in one frame and releases in a later one. The pointer sits where the console last pointed.
namespace UnityEngine
{
	public static class Input
	{
		internal static int clickFrame = -1;
		internal static int pressFrame = -1;
		internal static int releaseFrame = -1;
		internal static Vector3 pointer = Center;

		//屏幕中心
		internal static Vector3 Center
		{
			get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
		}

		internal static void Reset()
		{
			clickFrame = pressFrame = releaseFrame = -1;
			pointer = Center;
		}

		public static Vector3 mousePosition
		{
			get { return pointer; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && (clickFrame == Time.frameCount || pressFrame == Time.frameCount);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && (clickFrame == Time.frameCount || releaseFrame == Time.frameCount);
		}
	}
}
