/*
 * A singleton pool that builds ActionExecute objects from JSON text, keyed by asset name. The text
 * comes through a delegate registered with RegsisLoadTextEvent, which must be set before the pool
 * first creates an object.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    public class ActionExecutePool :ObjectPool<string,ActionExecute>
    {
        public delegate string LoadTextEvent(string resAsset);
        
        private LoadTextEvent loadTextEvent;

        private static ActionExecutePool m_instance;

        public static ActionExecutePool Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new ActionExecutePool();
                }

                return m_instance;
            }
        }

        public ActionExecutePool():base(0)
        {
        }

        public void RegsisLoadTextEvent(LoadTextEvent ev)
        {
            loadTextEvent = ev;
        }

        /// <summary>
        /// Loads the asset's text through the delegate, parses it with LitJson into JsonData, and
        /// hands that to InitAction.
        /// </summary>
        protected override ActionExecute OnCreate(string resAsset)
        {
            ActionExecute actionExecute = new ActionExecute();
            LitJson. JsonData jsonData = LitJson.JsonMapper.ToObject<LitJson.JsonData>(loadTextEvent(resAsset));
            actionExecute.InitAction(jsonData);
            return actionExecute;
        }

        protected override void OnRelease(ActionExecute obj)
        {
        }

        protected override void OnDestroy()
        {
            // Clears the singleton, so the next Instance access builds a fresh pool.
            m_instance = null;
        }
    }
}
