/*
 * Changes scenes behind a fade. ChangeScene stores the target scene and callback, then raises
 * FadeToBlack. The asynchronous load starts only when the OnFadeToBlack event arrives, and the
 * component enables its update only while that load is pending. When loading finishes, it frees
 * memory, runs the callback, picks up the new scene's "Main Camera" and raises FadeToClear. The
 * camera it finds is what the screen and world conversions use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace HotfixScript
{
    public class SceneManagerComp : EntityObject
    {
        public static SceneManagerComp Instance;
        public Camera camera;
        protected override void OnInit()
        {
            Instance = this;
            // Kept off until a load is in progress; OnFadeToBlack turns it on and OnUpdate turns
            // it off again.
            this.enabled = false;
            EventSystem.Instance.AddEvent(EventIdDefine.OnFadeToBlack, new Event(OnFadeToBlack));
        }

        private void OnFadeToBlack()
        {
            // Single mode replaces every loaded scene; currScene must already be set by
            // ChangeScene.
            this.asyncOperation = SceneManager.LoadSceneAsync(currScene, LoadSceneMode.Single);
            enabled = true;
        }

        protected override void OnDestroy()
        {
            Instance = null;
            EventSystem.Instance.RemoveEvent(EventIdDefine.OnFadeToBlack, new Event(OnFadeToBlack));
        }

        private string currScene = "";
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if (asyncOperation != null && asyncOperation.isDone)
            {
                // Runs after the old scene is gone, so its objects and assets can now be collected
                // and unloaded.
                GC.Collect();
                Resources.UnloadUnusedAssets();
                asyncOperation = null;
                enabled = false;
                if (callBackEvent != null)
                {
                    // The field is cleared before the callback runs, so a callback that calls
                    // ChangeScene keeps its own new callback.
                    var ev = callBackEvent;
                    callBackEvent = null;
                    ev();
                }
                // Searched after each load because the old camera went away with the old scene; if
                // none is found, the previous reference is kept.
                GameObject cameraObj = GameObject.Find("Main Camera");
                if(cameraObj!=null)
                    camera = cameraObj.GetComponent<Camera>();
                EventSystem.Instance.CallEvent(EventIdDefine.FadeToClear);
            }
        }

        private Action callBackEvent;

        private AsyncOperation asyncOperation;


        public void ChangeScene(string sceneName, Action callBack)
        {
            this.callBackEvent = callBack;
            this.currScene = sceneName;
            EventSystem.Instance.CallEvent(EventIdDefine.FadeToBlack);
        }

        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            // Returns zero while no camera has been found, e.g. before the first scene change
            // completes.
            if (camera == null)
                return Vector3.zero;
           return camera.WorldToScreenPoint(pos);
        }
        public Vector3 ScreenToWorldPoint(Vector3 pos)
        {
            if (camera == null)
                return Vector3.zero;
            return camera.ScreenToWorldPoint(pos);
        }
    }
}
