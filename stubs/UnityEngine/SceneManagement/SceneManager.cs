// Stand-in for Unity's SceneManager (see README): scenes are not written, so a loaded scene starts empty; loading drops
// the objects not kept by DontDestroyOnLoad and finishes at the end of the next frame.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			EngineHost.sceneLoads.Add(new System.Collections.Generic.KeyValuePair<AsyncOperation, int>(op, Time.frameCount + 1));
			return op;
		}
	}
}
