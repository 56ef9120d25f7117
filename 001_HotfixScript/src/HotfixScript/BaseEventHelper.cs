/*
 * Keeps a table of multicast handlers for each integer id, with one table for each argument count
 * from zero to five, so handlers of different arities can use the same id independently. AddEvent
 * creates a typed holder the first time an id is seen and combines the new delegate into it.
 * RemoveEvent detaches a delegate and drops the holder once nothing is left. CallEvent looks up
 * the holder and invokes every attached handler with the given arguments. Holders are stored under
 * the common EventDefaultBase type and cast back on each access, so within one arity an id must
 * always be used with the same type arguments.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript
{
    public class BaseEventHelper
    {
        /// <summary>
        /// Holders for zero-argument handlers. Each of the next five tables serves the arity in its
        /// name, so equal keys in eventDic and event1Dic never collide.
        /// </summary>
        private Dictionary<int, EventDefaultBase> eventDic = new Dictionary<int, EventDefaultBase>();
        private Dictionary<int, EventDefaultBase> event1Dic = new Dictionary<int, EventDefaultBase>();
        private Dictionary<int, EventDefaultBase> event2Dic = new Dictionary<int, EventDefaultBase>();
        private Dictionary<int, EventDefaultBase> event3Dic = new Dictionary<int, EventDefaultBase>();
        private Dictionary<int, EventDefaultBase> event4Dic = new Dictionary<int, EventDefaultBase>();
        private Dictionary<int, EventDefaultBase> event5Dic = new Dictionary<int, EventDefaultBase>();
        #region AddEvent
        /// <summary>
        /// Adding the same delegate twice attaches it twice. It then runs twice per CallEvent and
        /// needs two RemoveEvent calls to detach.
        /// </summary>
        public void AddEvent(int Id, Event ev)
        {
            if (!eventDic.ContainsKey(Id))
            {
                eventDic.Add(Id, new EventDefault());
            }
            ((eventDic[Id] as EventDefault).defaultEvent) += ev;
        }
        /// <summary>
        /// If this id was first registered with a different T, the cast back to
        /// EventDefault&lt;T&gt; yields null, and the following field access throws.
        /// </summary>
        public void AddEvent<T>(int Id, Event<T> ev)
        {
            if (!event1Dic.ContainsKey(Id))
            {
                event1Dic.Add(Id, new EventDefault<T>());
            }
            ((event1Dic[Id] as EventDefault<T>).defaultEvent) += ev;
        }
        public void AddEvent<T1, T2>(int Id, Event<T1, T2> ev)
        {
            if (!event2Dic.ContainsKey(Id))
            {
                event2Dic.Add(Id, new EventDefault<T1, T2>());
            }
            ((event2Dic[Id] as EventDefault<T1, T2>).defaultEvent) += ev;
        }
        public void AddEvent<T1, T2, T3>(int Id, Event<T1, T2, T3> ev)
        {
            if (!event3Dic.ContainsKey(Id))
            {
                event3Dic.Add(Id, new EventDefault<T1, T2, T3>());
            }
            ((event3Dic[Id] as EventDefault<T1, T2, T3>).defaultEvent) += ev;
        }
        public void AddEvent<T1, T2, T3, T4>(int Id, Event<T1, T2, T3, T4> ev)
        {
            if (!event4Dic.ContainsKey(Id))
            {
                event4Dic.Add(Id, new EventDefault<T1, T2, T3, T4>());
            }
            ((event4Dic[Id] as EventDefault<T1, T2, T3, T4>).defaultEvent) += ev;
        }
        public void AddEvent<T1, T2, T3, T4, T5>(int Id, Event<T1, T2, T3, T4, T5> ev)
        {
            if (!event5Dic.ContainsKey(Id))
            {
                event5Dic.Add(Id, new EventDefault<T1, T2, T3, T4, T5>());
            }
            ((event5Dic[Id] as EventDefault<T1, T2, T3, T4, T5>).defaultEvent) += ev;
        }
        #endregion
        #region RemoveEvent
        /// <summary>
        /// Delegate subtraction removes the last matching occurrence. Removing from an unknown id,
        /// or removing a delegate that was never added, changes nothing.
        /// </summary>
        public void RemoveEvent(int Id, Event ev)
        {
            if (eventDic.ContainsKey(Id))
            {
                var e = eventDic[Id] as EventDefault;
                (e.defaultEvent) -= ev;
                // Subtracting the only remaining handler leaves null, which drops the id, so the
                // next AddEvent for it starts a fresh holder.
                if (e.defaultEvent == null || e.defaultEvent.GetInvocationList().Length == 0)
                {
                    eventDic.Remove(Id);
                }
                else
                {
                    eventDic[Id] = e;
                }
            }
        }
        public void RemoveEvent<T>(int Id, Event<T> ev)
        {
            if (event1Dic.ContainsKey(Id))
            {
                var e = event1Dic[Id] as EventDefault<T>;
                (e.defaultEvent) -= ev;
                if (e.defaultEvent == null || e.defaultEvent.GetInvocationList().Length == 0)
                {
                    event1Dic.Remove(Id);
                }
                else
                {
                    event1Dic[Id] = e;
                }
            }
        }
        public void RemoveEvent<T1, T2>(int Id, Event<T1, T2> ev)
        {
            if (event2Dic.ContainsKey(Id))
            {
                var e = event2Dic[Id] as EventDefault<T1, T2>;
                (e.defaultEvent) -= ev;
                if (e.defaultEvent == null || e.defaultEvent.GetInvocationList().Length == 0)
                {
                    event2Dic.Remove(Id);
                }
                else
                {
                    event2Dic[Id] = e;
                }
            }
        }
        public void RemoveEvent<T1, T2, T3>(int Id, Event<T1, T2, T3> ev)
        {
            if (event3Dic.ContainsKey(Id))
            {
                var e = event3Dic[Id] as EventDefault<T1, T2, T3>;
                (e.defaultEvent) -= ev;
                if (e.defaultEvent == null || e.defaultEvent.GetInvocationList().Length == 0)
                {
                    event3Dic.Remove(Id);
                }
                else
                {
                    event3Dic[Id] = e;
                }
            }
        }
        public void RemoveEvent<T1, T2, T3, T4>(int Id, Event<T1, T2, T3, T4> ev)
        {
            if (event4Dic.ContainsKey(Id))
            {
                var e = event4Dic[Id] as EventDefault<T1, T2, T3, T4>;
                (e.defaultEvent) -= ev;
                if (e.defaultEvent == null || e.defaultEvent.GetInvocationList().Length == 0)
                {
                    event4Dic.Remove(Id);
                }
                else
                {
                    event4Dic[Id] = e;
                }
            }
        }
        public void RemoveEvent<T1, T2, T3, T4, T5>(int Id, Event<T1, T2, T3, T4, T5> ev)
        {
            if (event5Dic.ContainsKey(Id))
            {
                var e = event5Dic[Id] as EventDefault<T1, T2, T3, T4, T5>;
                (e.defaultEvent) -= ev;
                if (e.defaultEvent == null || e.defaultEvent.GetInvocationList().Length == 0)
                {
                    event5Dic.Remove(Id);
                }
                else
                {
                    event5Dic[Id] = e;
                }
            }
        }
        #endregion
        #region CallEvent
        /// <summary>
        /// Unknown ids are ignored, so raising an event nobody listens to costs only a lookup.
        /// Handlers run in the order they were added. Delegates are immutable, so a handler that
        /// adds or removes listeners for this id during the call does not change which handlers run
        /// in this call.
        /// </summary>
        public void CallEvent(int Id)
        {
            if (!eventDic.ContainsKey(Id))
            {
                return;
            }
            var e = eventDic[Id] as EventDefault;
            // A null delegate means the holder is empty, so it is removed instead of invoked.
            if ((e.defaultEvent) != null)
            {
                e.defaultEvent();
            }
            else
            {
                eventDic.Remove(Id);
            }
        }
        /// <summary>
        /// Same lookup and invocation as the zero-argument form, but against event1Dic. T must
        /// match the type the id was registered with, or the cast yields null.
        /// </summary>
        public void CallEvent<T>(int Id, T t)
        {
            if (!event1Dic.ContainsKey(Id))
            {
                return;
            }
            var e = event1Dic[Id] as EventDefault<T>;
            if ((e.defaultEvent) != null)
            {
                e.defaultEvent(t);
            }
            else
            {
                event1Dic.Remove(Id);
            }
        }
        /// <summary>
        /// Both arguments are passed unchanged to every attached handler, in the order given.
        /// </summary>
        public void CallEvent<T1, T2>(int Id, T1 t1, T2 t2)
        {
            if (!event2Dic.ContainsKey(Id))
            {
                return;
            }
            var e = event2Dic[Id] as EventDefault<T1, T2>;
            if ((e.defaultEvent) != null)
            {
                e.defaultEvent(t1, t2);
            }
            else
            {
                event2Dic.Remove(Id);
            }
        }
        public void CallEvent<T1, T2, T3>(int Id, T1 t1, T2 t2, T3 t3)
        {
            if (!event3Dic.ContainsKey(Id))
            {
                return;
            }
            var e = event3Dic[Id] as EventDefault<T1, T2, T3>;
            if ((e.defaultEvent) != null)
            {
                e.defaultEvent(t1, t2, t3);
            }
            else
            {
                event3Dic.Remove(Id);
            }
        }
        public void CallEvent<T1, T2, T3, T4>(int Id, T1 t1, T2 t2, T3 t3, T4 t4)
        {
            if (!event4Dic.ContainsKey(Id))
            {
                return;
            }
            var e = event4Dic[Id] as EventDefault<T1, T2, T3, T4>;
            if ((e.defaultEvent) != null)
            {
                e.defaultEvent(t1, t2, t3, t4);
            }
            else
            {
                event4Dic.Remove(Id);
            }
        }
        /// <summary>
        /// Five arguments is the largest form these tables hold.
        /// </summary>
        public void CallEvent<T1, T2, T3, T4, T5>(int Id, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5)
        {
            if (!event5Dic.ContainsKey(Id))
            {
                return;
            }
            var e = event5Dic[Id] as EventDefault<T1, T2, T3, T4, T5>;
            if ((e.defaultEvent) != null)
            {
                e.defaultEvent(t1, t2, t3, t4, t5);
            }
            else
            {
                event5Dic.Remove(Id);
            }
        }
        #endregion
    }
    /// <summary>
    /// An empty base lets holders of every delegate type share one dictionary value type; the typed
    /// subclasses carry the actual delegate.
    /// </summary>
    public class EventDefaultBase
    {
    }
    public class EventDefault : EventDefaultBase
    {
        /// <summary>
        /// BaseEventHelper combines and removes handlers here with += and -=; null means no handler
        /// is attached.
        /// </summary>
        public Event defaultEvent;
    }
    public class EventDefault<T> : EventDefaultBase
    {
        public Event<T> defaultEvent;
    }
    public class EventDefault<T1, T2> : EventDefaultBase
    {
        public Event<T1, T2> defaultEvent;
    }
    public class EventDefault<T1, T2, T3> : EventDefaultBase
    {
        public Event<T1, T2, T3> defaultEvent;
    }
    public class EventDefault<T1, T2, T3, T4> : EventDefaultBase
    {
        public Event<T1, T2, T3, T4> defaultEvent;
    }
    public class EventDefault<T1, T2, T3, T4, T5> : EventDefaultBase
    {
        public Event<T1, T2, T3, T4, T5> defaultEvent;
    }
}
