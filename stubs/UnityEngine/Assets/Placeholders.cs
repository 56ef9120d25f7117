// Stand-in for Unity's art assets (see README): blank placeholders that keep only their names.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public enum RenderTextureFormat { ARGB32 }

	public class RenderTexture : Texture
	{
		public int antiAliasing;

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture { name = "TempBuffer " + width + "x" + height };
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public void SetFloat(string name, float value)
		{
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}
}
