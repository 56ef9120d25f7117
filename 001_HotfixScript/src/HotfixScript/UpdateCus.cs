/*
 * Bridges Unity's frame callbacks to an IUpdateCus target. The base class keeps its GameObject
 * across scene loads and raises GameQuit when the application quits. Each subclass hooks one
 * callback (Update, LateUpdate or FixedUpdate) and forwards the delta in seconds and in whole
 * milliseconds.
 */
using UnityEngine;

namespace HotfixScript
{
    /// <summary>
    /// 默认的Update
    /// </summary>
    public class UpdateCusBase:MonoBehaviour
    {
        public IUpdateCus cus;
        protected float deltaTime;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
        private void OnApplicationQuit()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.GameQuit);
        }
    }

    public class UpdateCus : UpdateCusBase
    {        
        private void Update()
        {
            if (cus != null)
            {
                deltaTime = Time.deltaTime;
                // Milliseconds are truncated; e.g. 0.0166 s becomes 16.
                cus.Update((int)(deltaTime * 1000), deltaTime);
            }
        }
    }

    /// <summary>
    /// LateUpdate
    /// </summary>
    public class LateUpdateCus : UpdateCusBase
    {
        private void LateUpdate()
        {
            if (cus != null)
            {
                deltaTime = Time.deltaTime;
                cus.Update((int)(deltaTime * 1000), deltaTime);
            }
        }
    }

    public class FixedUpdateCus : UpdateCusBase
    {
        private void FixedUpdate()
        {
            if (cus != null)
            {
                // Uses the fixed step, so 0.02 s always passes 20 ms.
                deltaTime = Time.fixedDeltaTime;
                cus.Update((int)(deltaTime * 1000), deltaTime);
            }
        }
    }
}
