// Stand-in for Unity's Time (see README): simulated time with a fixed step of 1/30 s per frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return 1f / 30f; } }
		public static float fixedDeltaTime { get { return 1f / 30f; } }
		public static float time { get; internal set; }
		internal static int frameCount;
	}
}
