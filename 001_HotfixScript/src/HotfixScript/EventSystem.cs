/*
 * Exposes one shared BaseEventHelper instance, created on first access. It also defines handle
 * types, each of which takes a distinct numeric id from a counter shared by all handle types.
 */
using System.Collections.Generic;
using UnityEngine;
using HUnityFrame;

namespace HotfixScript
{
    public class EventSystem : BaseEventHelper
    {
        static EventSystem instance;

        public static EventSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventSystem();
                }

                return instance;
            }
        }
    }
    class EventBaseHandle
    {
        /// <summary>
        /// Shared by every EventHandle subclass. Each read of idBase increments it, so every
        /// subclass gets its own id when its static fields are initialized.
        /// </summary>
        public static int _IdBase;
        public bool enabled = true;
    }
    abstract class EventHandle<T> : EventBaseHandle
    {
        public T dataHandle;
        public System.Action<T> _ev;
        public static int idBase { get { _IdBase++; return _IdBase; } }
        public abstract int GetID { get; }
        /// <summary>
        /// Does nothing when no callback is set.
        /// </summary>
        public void Invoke(T handle)
        {
            if (_ev != null)
            {
                _ev(handle);
            }
        }
    }

    class NetworkComHandle : EventHandle<NetworkComHandle>
    {
        public override int GetID { get => id; }
        static int id = idBase;
        public byte[] bytes;
        public bool isSend;
        public bool isDisconnect;
        /// <summary>
        /// Created during static initialization, after id, because static initializers run in the
        /// order they are declared.
        /// </summary>
        public static NetworkComHandle instance = new NetworkComHandle();
    }

    class DBEventComHandle : EventHandle<DBEventComHandle>
    {
        public override int GetID { get => id; }
        static int id = idBase;
        public List<Dictionary<string, object>> datas;
        public bool isRead;
        public bool isEventFromDB;
    }
}
