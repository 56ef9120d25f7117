/*
 * Builds a tree of entities. Each node owns children keyed by a process-wide increasing id, passes
 * Update down the tree and can run handlers by name. A node's collections exist only between
 * InitBase and Destroy: AddEntityObject calls InitBase on the child, and a root has to call it
 * itself. After InitBase a node stays idle until enabled is set to true. Destroy tears down the
 * children first, detaches the node from its parent and runs OnDestroy last.
 */
namespace HotfixScript
{
    using HUnityFrame;
    using System;
    using System.Collections.Generic;

    public class EntityObject
    {
        private EntityObject m_Entity;
        private DictionaryClass<uint, EntityObject> m_entityDic;
        private Dictionary<string, Action> messageEventDic;
        private Dictionary<string, Action<object>> messageEventObjDic;
        /// <summary>
        /// Shared counter for ids; the first entity created gets 1.
        /// </summary>
        public static uint baseObjectId = 0;
        public uint objectId;
        public bool enabled;

        public EntityObject()
        {
            // The pre-increment means no entity gets id 0.
            this.objectId = ++baseObjectId;
        }

        /// <summary>
        /// With a target entity, only that entity's handler for key runs, not this one's. This
        /// needs InitBase first, because the handler table is null before it and after Destroy.
        /// </summary>
        public void SendMessageEvent(string key, EntityObject entity = null)
        {
            if (entity != null)
            {
                entity.SendMessageEvent(key, null);
            }
            else
            {
                if (this.messageEventDic.ContainsKey(key))
                {
                    this.messageEventDic[key]?.Invoke();
                }
            }
        }

        public void SendMessageEvent(string key, object obj, EntityObject entity = null)
        {
            if (entity != null)
            {
                entity.SendMessageEvent(key, obj, null);
            }
            else
            {
                if (this.messageEventObjDic.ContainsKey(key))
                {
                    this.messageEventObjDic[key]?.Invoke(obj);
                }
            }
        }

        /// <summary>
        /// One handler per key, so a later call replaces the earlier one. Parameterless and object
        /// handlers live in separate tables, so the same key can hold one of each.
        /// </summary>
        public void AddMessageEvent(string key, Action action)
        {
            this.messageEventDic[key] = action;
        }

        public void AddMessageEvent(string key, Action<object> action)
        {
            this.messageEventObjDic[key] = action;
        }

        /// <summary>
        /// Removes only a parameterless handler; RemoveMessageObjEvent covers the object table.
        /// </summary>
        public void RemoveMessageEvent(string key)
        {
            if (this.messageEventDic.ContainsKey(key))
            {
                this.messageEventDic.Remove(key);
            }
        }

        public void RemoveMessageObjEvent(string key)
        {
            if (this.messageEventObjDic.ContainsKey(key))
            {
                this.messageEventObjDic.Remove(key);
            }
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnUpdate(int milliDeltaTime, float deltaTime)
        {
        }

        protected virtual void OnDestroy()
        {
        }
        public void InitBase()
        {
            // Creates fresh collections on every call, so any children or handlers the entity had
            // before are dropped.
            this.m_entityDic = new DictionaryClass<uint, EntityObject>();
            this.messageEventDic = new Dictionary<string, Action>();
            this.messageEventObjDic = new Dictionary<string, Action<object>>();
            this.enabled = false;
            this.OnInit();
        }
        /// <summary>
        /// Children update from the last position to the first. If a child's update disables this
        /// entity, for instance by destroying it, the rest of the loop and this entity's OnUpdate
        /// are skipped. Going backwards keeps the lower positions valid when a child removes
        /// itself.
        /// </summary>
        public virtual void Update(int milliDeltaTime, float deltaTime)
        {
            if (this.enabled)
            {
                for (int i = this.m_entityDic.Count - 1; i >= 0; i--)
                {
                    this.m_entityDic.GetValueAt(i).Update(milliDeltaTime, deltaTime);
                    if (!this.enabled)
                    {
                        break;
                    }
                }
                if (this.enabled)
                {
                    this.OnUpdate(milliDeltaTime, deltaTime);
                }
            }
        }

        /// <summary>
        /// Order matters here. enabled goes false first so a running Update loop stops. Each
        /// child's Destroy removes that child from this table through its Entity link. OnDestroy
        /// runs only after every field has been cleared.
        /// </summary>
        public void Destroy()
        {
            this.enabled = false;
            if (this.Entity != null)
            {
                this.Entity.RemoveEntityObject(this);
            }
            if (this.m_entityDic != null)
            {
                for (int i = this.m_entityDic.Count - 1; i >= 0; i--)
                {
                    this.m_entityDic.GetValueAt(i).Destroy();
                }
                this.m_entityDic.Clear();
            }
            this.m_entityDic = null;
            this.m_Entity = null;
            this.messageEventDic = null;
            this.messageEventObjDic = null;
            this.OnDestroy();
        }

        /// <summary>
        /// Returns null before InitBase or after Destroy, since no child table exists then.
        /// </summary>
        public T AddEntityObject<T>() where T: EntityObject, new()
        {
            if (this.m_entityDic == null)
            {
                return default(T);
            }
            T t = Activator.CreateInstance<T>();
            this.AddEntityObject(t);
            return t;
        }

        /// <summary>
        /// An id already present is ignored. The parent link is set before InitBase, so the child's
        /// OnInit can already reach its parent.
        /// </summary>
        public void AddEntityObject(EntityObject entityObject)
        {
            if (this.m_entityDic != null && !this.m_entityDic.ContainsKey(entityObject.objectId))
            {
                this.m_entityDic.Add(entityObject.objectId, entityObject);
                entityObject.Entity = this;
                entityObject.InitBase();
            }
        }

        public bool ContainsEntityKey(uint objId)
        {
            return this.m_entityDic != null && this.m_entityDic.ContainsKey(objId);
        }

        /// <summary>
        /// Destroys every child of type T. Each Destroy removes that child from this table, which
        /// the backward loop tolerates.
        /// </summary>
        public void DestroyEntityObject<T>()
        {
            if (this.m_entityDic != null)
            {
                for (int i = this.m_entityDic.Count - 1; i >= 0; i--)
                {
                    if (this.m_entityDic.GetValueAt(i) is T)
                    {
                        this.m_entityDic.GetValueAt(i).Destroy();
                    }
                }
            }
        }

        /// <summary>
        /// Drops matching children from the table without destroying them or clearing their Entity
        /// link.
        /// </summary>
        public void RemoveEntityObject<T>()
        {
            if (this.m_entityDic != null)
            {
                for (int i = this.m_entityDic.Count - 1; i >= 0; i--)
                {
                    if (this.m_entityDic.GetValueAt(i) is T)
                    {
                        this.m_entityDic.RemoveAt(i);
                    }
                }
            }
        }

        public void RemoveEntityObject(EntityObject entityObject)
        {
            if (this.m_entityDic != null && this.m_entityDic.ContainsKey(entityObject.objectId))
            {
                this.m_entityDic.Remove(entityObject.objectId);
            }
        }

        public EntityObject GetEntityObject(uint id)
        {
            if (this.m_entityDic == null)
            {
                return null;
            }
            if (this.m_entityDic.ContainsKey(id))
            {
                return this.m_entityDic[id];
            }
            return null;
        }

        /// <summary>
        /// Searches from the last position, so when several children match, the one at the highest
        /// position is returned.
        /// </summary>
        public T GetEntityObject<T>() where T: EntityObject
        {
            if (this.m_entityDic == null)
            {
                return default(T);
            }
            for (int i = this.m_entityDic.Count - 1; i >= 0; i--)
            {
                if (this.m_entityDic.GetValueAt(i) is T)
                {
                    return (T) this.m_entityDic.GetValueAt(i);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Matches come out in reverse position order. null means there is no child table, and an
        /// empty list means nothing matched.
        /// </summary>
        public List<T> GetEntityObjectList<T>() where T: EntityObject
        {
            if (this.m_entityDic == null)
            {
                return null;
            }
            List<T> list = new List<T>();
            for (int i = this.m_entityDic.Count - 1; i >= 0; i--)
            {
                if (this.m_entityDic.GetValueAt(i) is T)
                {
                    list.Add((T) this.m_entityDic.GetValueAt(i));
                }
            }
            return list;
        }

        /// <summary>
        /// Children are dropped without Destroy, so their parent links stay set.
        /// </summary>
        public void ClearEntityObject()
        {
            if (this.m_entityDic != null)
            {
                this.m_entityDic.Clear();
            }
        }

        public int GetEntityCount()
        {
            if (this.m_entityDic == null)
            {
                return 0;
            }
            return this.m_entityDic.Count;
        }

        public EntityObject Entity
        {
            get
            {
                return this.m_Entity;
            }
            set
            {
                this.m_Entity = value;
            }
        }
    }
}
