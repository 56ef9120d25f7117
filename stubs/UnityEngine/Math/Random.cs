// Stand-in for Unity's Random (see README).
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		//max 不包含
		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}
	}
}
