/*
 * Provides two reusable-object pools that subclasses customize through On* hooks. The unkeyed pool
 * hands out free objects first-in first-out and calls OnCreate when it is empty. The keyed pool
 * keeps a free list for each key and remembers which key created each object, so Release can
 * return it to that list. Each list is capped at CacheCount. Released objects can optionally wait
 * in a time-ordered queue until Update advances the pool clock past their ready time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript
{
    public abstract class ObjectPool<T> where T : new()
    {
        /// <summary>
        /// Holds only objects returned by Release. Objects currently handed out are not tracked, so
        /// Destroy never reaches them.
        /// </summary>
        List<T> m_poolFreeList;

        public bool isNotFreeModel;

        public ObjectPool(int count = 0)
        {
            if (count > 0)
            {
                m_poolFreeList = new List<T>(count);
            }
            else
            {
                m_poolFreeList = new List<T>();
            }
        }
        public virtual T Get()
        {
            T retObj;

            if (m_poolFreeList.Count == 0)
            {
                //池中是空的.
                retObj = OnCreate();
            }
            else
            {
                retObj = m_poolFreeList[0];
                m_poolFreeList.RemoveAt(0);

            }

            return retObj;
        }
        /// <summary>
        /// OnRelease finishes before the object becomes available again. The list does not check
        /// for duplicates, so each object should be released once per Get.
        /// </summary>
        public void Release(T obj)
        {
            OnRelease(obj);
            m_poolFreeList.Add(obj);
        }
        public virtual void Destroy()
        {
            for (int i = 0; i < m_poolFreeList.Count; i++)
            {
                OnRemove(m_poolFreeList[i]);
            }
            m_poolFreeList.Clear();
            OnDestroy();
        }
        protected virtual void OnDestroy()
        {

        }
        protected virtual T OnCreate()
        {
            return new T();
        }
        protected virtual void OnRelease(T obj)
        {

        }
        protected virtual void OnRemove(T obj)
        {

        }

    }

    public abstract class ObjectPool<K, T> where T : new()
    {
        Dictionary<K, List<T>> m_poolFreeDic;

        /// <summary>
        /// Maps each object to the key it was created under. Release uses this to pick a list and
        /// ignores objects that are missing from it.
        /// </summary>
        Dictionary<T, K> m_poolKeyDic;

        /// <summary>
        /// The pool-clock time at which each delayed object may rejoin its free list.
        /// </summary>
        Dictionary<T, float> m_poolTimeDic;

        /// <summary>
        /// Delayed objects in release order. The list exists only after SetObjCacheWaitTime is
        /// called with a positive time, and that same call is what makes Update and Release use it.
        /// </summary>
        List<T> m_allObjList;

        int maxCount;

        public bool isNotFreeModel;

        float m_time;

        float m_cacheTime;

        /// <summary>
        /// Limit on free objects per key; a release beyond it goes to OnRemove instead.
        /// </summary>
        protected virtual int CacheCount { get { return 100; } }
        public ObjectPool(int count = 0)
        {
            maxCount = count;
            if (count > 0)
            {
                m_poolFreeDic = new Dictionary<K, List<T>>(count);
                m_poolKeyDic = new Dictionary<T, K>(count);
                m_poolTimeDic = new Dictionary<T, float>(count);
            }
            else
            {
                m_poolFreeDic = new Dictionary<K, List<T>>();
                m_poolKeyDic = new Dictionary<T, K>();
                m_poolTimeDic = new Dictionary<T, float>();
            }
            m_time = 0;
        }

        public void SetObjCacheWaitTime(float time)
        {
            m_cacheTime = time;
            if (time > 0)
            {
                if (maxCount > 0)
                {
                    m_allObjList = new List<T>(maxCount);
                }
                else
                {
                    m_allObjList = new List<T>();
                }
            }
        }


        /// <summary>
        /// Moves at most one object per call, the oldest in the queue. With a 2-second wait, an
        /// object released at clock 10 moves on the first Update that takes the clock past 12.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_cacheTime > 0)
            {
                m_time += deltaTime;
                if (m_allObjList.Count > 0 && m_time > m_poolTimeDic[m_allObjList[0]])
                {
                    OnDelayAddToFree(m_allObjList[0]);
                    K refK = m_poolKeyDic[m_allObjList[0]];
                    if (!m_poolFreeDic.ContainsKey(refK))
                    {
                        m_poolFreeDic.Add(refK, new List<T>() { m_allObjList[0] });
                    }
                    else
                    {
                        m_poolFreeDic[refK].Add(m_allObjList[0]);
                    }

                    m_poolTimeDic.Remove(m_allObjList[0]);
                    m_allObjList.RemoveAt(0);
                }
            }
        }

        public virtual T Get(K k, object obj)
        {
            return Get(k);
        }
        /// <summary>
        /// With isNotFreeModel set, every call creates a new object. Otherwise the key's list is
        /// used front first, and a missing or empty list falls back to CreateObj.
        /// </summary>
        public virtual T Get(K k)
        {
            //如果是独特实例，即不卸载的人物不做缓存处理
            if (isNotFreeModel)
            {
                return CreateObj(k);
            }
            T retObj;
            List<T> retList;
            if (m_poolFreeDic.TryGetValue(k, out retList))
            {
                if (retList.Count > 0)
                {
                    retObj = retList[0];
                    retList.RemoveAt(0);
                }
                else
                {
                    retObj = CreateObj(k);
                }
            }
            else
            {
                retObj = CreateObj(k);
            }

            return retObj;
        }

        /// <summary>
        /// Records the key for Release. An object that OnCreate returns twice keeps its first key.
        /// </summary>
        T CreateObj(K k)
        {
            T obj = OnCreate(k);
            if (!m_poolKeyDic.ContainsKey(obj))
            {
                m_poolKeyDic.Add(obj, k);
            }
            return obj;
        }

        public void Release(T obj)
        {
            OnRelease(obj);
            if (obj == null)
            {
                return;
            }

            K k;
            if (m_poolKeyDic.TryGetValue(obj, out k))
            {
                // Only the free list counts toward the cap; objects still waiting in the queue do
                // not.
                if (m_poolFreeDic.ContainsKey(k) && m_poolFreeDic[k].Count >= CacheCount)
                {
                    OnRemove(obj);
                    return;
                }

                if (m_cacheTime > 0)
                {
                    m_poolTimeDic[obj] = m_time + m_cacheTime;
                    m_allObjList.Add(obj);
                }
                else
                {
                    if (m_poolFreeDic.ContainsKey(k))
                    {
                        m_poolFreeDic[k].Add(obj);
                    }
                    else
                    {
                        List<T> list = new List<T>();
                        list.Add(obj);
                        m_poolFreeDic.Add(k, list);
                    }
                }
            }

        }

        /// <summary>
        /// Delayed objects for this key are left in the queue, and Update later starts a new free
        /// list for them.
        /// </summary>
        public virtual void Destroy(K k)
        {
            List<T> retList;
            if (m_poolFreeDic.TryGetValue(k, out retList))
            {
                for (int i = 0; i < retList.Count; i++)
                {
                    OnRemove(retList[i]);
                }
                m_poolFreeDic.Remove(k);
            }

        }

        /// <summary>
        /// OnRemove runs only for free objects, not for objects handed out or still delayed; the
        /// clock restarts at zero.
        /// </summary>
        public virtual void Destroy()
        {
            foreach (List<T> retList in m_poolFreeDic.Values)
            {
                for (int i = 0; i < retList.Count; i++)
                {
                    OnRemove(retList[i]);
                }
            }
            m_poolFreeDic.Clear();
            m_poolKeyDic.Clear();
            m_poolTimeDic.Clear();
            if (m_allObjList != null)
            {
                m_allObjList.Clear();
            }
            m_time = 0;
            OnDestroy();
        }

        protected virtual void OnDestroy()
        {

        }

        protected virtual void OnDelayAddToFree(T obj)
        {

        }

        protected virtual T OnCreate(K key)
        {
            return new T();
        }

        protected virtual void OnRelease(T obj)
        {

        }

        protected virtual void OnRemove(T obj)
        {

        }


    }
}
