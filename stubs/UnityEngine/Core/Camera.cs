// Stand-in for Unity's Camera (see README): no drawing; points map one to one between screen and world.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		public float fieldOfView = 60f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;

		//场景中标记为 MainCamera 的第一个激活的相机
		public static Camera main
		{
			get
			{
				foreach (var go in EngineHost.AllActive())
				{
					var cam = go.GetComponent<Camera>();
					if (go.tag == "MainCamera" && cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}
}
