// Stand-in for Unity's sprite atlases (see README): GetSprite gives a blank Sprite with the asked name.
using System;

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		public Sprite GetSprite(string name)
		{
			return new Sprite { name = name };
		}
	}

	public static class SpriteAtlasManager
	{
		public static event Action<string, Action<SpriteAtlas>> atlasRequested;

		internal static void Clear()
		{
			atlasRequested = null;
		}
	}
}
