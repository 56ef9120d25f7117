/*
 * Runs a simple 2D collision pass over the registered colliders, kept in the static colliders map
 * keyed by a per-instance Id. Update works in two passes: with type 0 each live collider caches
 * its transform's position and axes, and with any other type each non-static collider tests the
 * others through the virtual IsCollider and records trigger enters and exits. After that, stale
 * trigger entries are flushed and push-out offsets are applied. Colliders flagged with
 * isRemoveCollider are retired in either pass: their trigger entries are exited, Destroy runs and
 * they leave the map. IsPolygonWithCircle and its distance helper give a standalone polygon-circle
 * overlap test.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript.Runtime
{
    public class EntityCollider
    {
        /// <summary>
        /// Last Id handed out; the constructor pre-increments it, so the first collider gets 1, and
        /// RestAllCollider does not reset it.
        /// </summary>
        internal static uint baseColliderId = 0;
        /// <summary>
        /// Registry of active colliders, filled by EntityTransform.AddCollider and ActiveCollider
        /// and walked by index in Update and Collider.
        /// </summary>
        internal static DictionaryClass<uint, EntityCollider> colliders = new DictionaryClass<uint, EntityCollider>();

        /// <summary>
        /// 碰撞挤压力, 从当前帧的叠加到下一帧然后再计算从下一阵应用
        /// </summary>
        public float otherElastic;
        /// <summary>
        /// 碰撞物挤压力， 当前帧计算，下一帧应用
        /// </summary>
        public Vector2 currElastic;
        /// <summary>
        /// 是否是静态碰撞体
        /// </summary>
        public bool IsStatic;
        /// <summary>
        /// 是否是触发器
        /// </summary>
        public bool isTrigger;
        /// <summary>
        /// 静态碰撞体是否忽略碰撞
        /// </summary>
        public bool isIgnoreStatic;
        /// <summary>
        /// 当前物件是否与碰撞体发生碰撞
        /// </summary>
        public bool isCollider;
        /// <summary>
        /// 是否进行碰撞检测
        /// </summary>
        public bool isAtCheck;
        /// <summary>
        /// 是否移除碰撞器
        /// </summary>
        public bool isRemoveCollider;
        /// <summary>
        /// 如果当前是一个触发器,存储碰移动到触发器内的物体
        /// </summary>
        internal DictionaryClass<uint, EntityCollider> m_enterEntitySet;
        /// <summary>
        /// 保存计算碰撞时候用的朝向，角色朝向缓存
        /// </summary>
        public Vector2 usedForward;
        /// <summary>
        /// 保存计算碰撞时候用的朝向，角色右方向缓存
        /// </summary>
        public Vector2 usedRight;
        /// <summary>
        /// 缓存计算碰撞时候的位置
        /// </summary>
        public Vector2 usedPosition;
        /// <summary>
        /// 关联该碰撞器的transform
        /// </summary>
        public EntityTransform transform;
        public uint Id;
        public EntityCollider()
        {
            m_enterEntitySet = new DictionaryClass<uint, EntityCollider>();
            // Ids stay unique across colliders; they key both the registry and each trigger's
            // enter set.
            Id = ++baseColliderId;
        }
        /// <summary>
        /// Comes from the owning transform, so several colliders on one transform share it and
        /// Collider skips pairs with equal values; SetTransform must run first.
        /// </summary>
        public uint objectId{ get { return transform.objectId; } }
        public void SetTransform(EntityTransform trans)
        {
            transform = trans;
        }
        /// <summary>
        /// 存储碰撞计算用的信息（位置，朝向）
        /// </summary>
        public void SaveUsedPositionInfo()
        {
            // Static colliders and triggers never move by collision, and a collider that collided
            // in the last pass keeps the position and axes it cached before that contact.
            if (IsStatic || isTrigger || isCollider)
                return;
            usedForward = transform.up;
            usedRight = transform.right;
            usedPosition = transform.position;
        }
        protected Vector2 GetPosVector(Vector2 currVector, Vector2 up, Vector2 right, Vector2 pos)
        {
            if (IsStatic)
                return pos;
            if (currVector == Vector2.zero)
                return pos;
            // Maps a local offset into world space with the given axes and the transform's scale:
            // offset (1,2), up (0,1), right (1,0), scale 2, pos (10,10) gives (12,14).
            return up * currVector.y * transform.scale + right * currVector.x * transform.scale + pos;
        }
        /// <summary>
        /// 计算是否与实体的碰撞体碰撞
        /// </summary>
        /// <param name="entityCollider"></param>
        /// <returns></returns>
        public virtual bool IsCollider(EntityCollider entityCollider)
        {
            // The base shape never overlaps; subclasses supply the real test.
            return false;
        }

        /// <summary>
        /// 验证实体之间的碰撞事件
        /// </summary>
        public void CheckTiggerOrRest()
        {
            isAtCheck = false;
            if (isTrigger)
            {
                // Only triggers keep entries; one is exited once its collider has left the
                // registry or is flagged for removal, walking from the end so RemoveAt does not
                // shift entries still to visit.
                for (int i = m_enterEntitySet.Count - 1; i > -1; --i)
                {
                    uint id = m_enterEntitySet.GetKeyAt(i);
                    if (!colliders.ContainsKey(id) || colliders[id].isRemoveCollider)
                    {
                        transform.TriggerExit(m_enterEntitySet.GetValueAt(i));
                        m_enterEntitySet.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 碰撞体消失时， 执行退出
        /// </summary>
        public void TiggerAllColliderExit()
        {
            if (isTrigger)
            {
                // Every recorded entry gets an exit on the owning transform before the set is
                // emptied; the transform's per-object counts decide whether listeners hear of it.
                for (int i = 0; i < m_enterEntitySet.Count; ++i)
                {
                    transform.TriggerExit(m_enterEntitySet.GetValueAt(i));
                }
                m_enterEntitySet.Clear();
            }
        }
        /// <summary>
        /// 通用的检测实体碰撞触发
        /// </summary>
        /// <param name="entityCollider"></param>
        public void TriggerEnter(EntityCollider entityCollider)
        {
            // A repeated enter for the same collider Id is ignored, so a pair that keeps
            // overlapping pass after pass raises enter once.
            if (isTrigger && !m_enterEntitySet.ContainsKey(entityCollider.Id))
            {
                m_enterEntitySet.Add(entityCollider.Id, entityCollider);
                transform.TriggerEnter(entityCollider);
            }
        }
        /// <summary>
        /// 通用的检测实体碰撞结束触发
        /// </summary>
        /// <param name="entityCollider"></param>
        public void TriggerExit(EntityCollider entityCollider)
        {
            // Exit only acts on a recorded collider, so the many non-overlapping pairs Collider
            // reports each pass do nothing here.
            if (isTrigger && m_enterEntitySet.ContainsKey(entityCollider.Id))
            {
                m_enterEntitySet.Remove(entityCollider.Id);
                transform.TriggerExit(entityCollider);
            }
        }
        
        /// <summary>
        /// 应用实际的碰撞挤压
        /// </summary>
        public virtual void ApplyColliderElastic()
        {
            // 只有 非静态，非触发器， 并且有碰撞挤压才会执行计算
            if (currElastic != Vector2.zero)
            {
                // The offset is consumed once: added to the world position, then cleared so the
                // next pass does not apply it again.
                transform.position += currElastic;
                currElastic = Vector2.zero;
            }
        }
        public virtual void Destroy()
        {
            
        }
        /// <summary>
        /// 切换战斗时候重置碰撞器集合信息
        /// </summary>
        public static void RestAllCollider()
        {
            // Drops every registration without trigger exits or Destroy; Ids keep counting on from
            // baseColliderId.
            colliders.Clear();
        }
        /// <summary>
        /// 更新碰撞信息
        /// </summary>
        /// <param name="type">0：记录计算位置的临时信息， 1：开始碰撞计算</param>
        public static void Update(byte type)
        {
            // Walks from the end so removing index i does not shift the colliders still to visit.
            for (int i = colliders.Count - 1; i > -1; --i)
            {
                EntityCollider item = colliders.GetValueAt(i);
                if (!item.isRemoveCollider)
                {
                    if (type == 0)
                    {
                        item.SaveUsedPositionInfo();
                    }
                    else
                    {
                        // Any nonzero type runs the overlap test.
                        EntityCollider.Collider(item);
                    }
                }
                else
                {
                    // Retirement order: exits first so listeners see contacts end, then Destroy,
                    // then removal from the registry.
                    item.TiggerAllColliderExit();
                    item.Destroy();
                    colliders.RemoveAt(i);
                }
            }
            // The rest only runs for collision passes: stale trigger entries are flushed and
            // colliding dynamic bodies get their push-out applied.
            if (type == 0)
                return;
            for (int i = 0; i < colliders.Count; ++i)
            {
                EntityCollider item = colliders.GetValueAt(i);
                item.CheckTiggerOrRest();
                if (!item.IsStatic && !item.isTrigger && item.isCollider)
                {
                    item.ApplyColliderElastic();
                }
            }
        }

        static bool IsCollider(Vector2 pos)
        {
            return false;
        }

        private static void Collider(EntityCollider entityCollider)
        {
            if (entityCollider.IsStatic)
                return;
            int maxCount = colliders.Count;
            // Reset each pass and set again only on some overlap; this flag then gates
            // SaveUsedPositionInfo and ApplyColliderElastic.
            entityCollider.isCollider = false;
            for (int i = 0; i < maxCount; ++i)
            {
                EntityCollider collider = colliders.GetValueAt(i);
                // Skips colliders on the same transform, this one included.
                if (entityCollider.objectId == collider.objectId)
                    continue;
                if (entityCollider.isIgnoreStatic && collider.IsStatic)
                    continue;
                if (collider.isRemoveCollider)
                    continue;
                // Only this collider's own trigger set changes; since static colliders return
                // early above, a static trigger never records entries itself.
                if (entityCollider.IsCollider(collider))
                {
                    // 碰撞体碰撞，或者设置了忽略非静态碰撞
                    entityCollider.isCollider = true;
                    entityCollider.TriggerEnter(collider);
                }
                else
                {
                    entityCollider.TriggerExit(collider);
                }
            }
        }

        /// <summary>
        /// 判断一个任意多变形和一个圆是否相交。
        /// 多边形坐标系顺时针为正（unity坐标系）
        /// </summary>
        /// <param name="vertexes">多边形的顶点（注意：应该是有序的点列表，此处用 List 是为了方便初始化。该算法中使用的数组实际也只是用了 List 的长度，没有用到多边形顶点的 x y 坐标）</param>
        /// <param name="circleCenter">圆心的坐标</param>
        /// <param name="r">圆的半径</param>
        /// <returns></returns>
        public static bool IsPolygonWithCircle(List<Vector2> vertexes, Vector2 circleCenter, float r)
        {
            // n: 多边形顶点的数量
            int n = vertexes.Count;
            // Fewer than three vertices enclose no area, so the result is false.
            if (n < 3)
                return false;
            // 圆半径的平方
            float r2 = r * r;
            Vector2[] centerToVertex = new Vector2[n];
            Vector2[] edges = new Vector2[n];
            for (int i = 0; i < n; ++i)
            {
                // 每个顶点与圆心的向量，例：p0 指向 圆心， p1 指向 圆心...，pi 在这是笛卡尔坐标系 ，x 为 vi 的 x 坐标，y 为 vi 的 y 坐标
                centerToVertex[i] = (vertexes[i] - circleCenter);
                // 组成了多边形的向量，从每个顶点指向下一个顶点，最后一个是 v(n-1) 指向 v(0)
                edges[i] = (vertexes[(i + 1) % n] - vertexes[i]);
            }
            // 判断多边形是否包含圆心，是的话就直接判定相交
            float angleSum = Vector2.SignedAngle(centerToVertex[n - 1], centerToVertex[0]);
            // Sums the signed turn between successive center-to-vertex vectors, the first term
            // closing the loop; near ±360 means the center is inside, near 0 outside. Square
            // (0,0),(0,2),(2,2),(2,0) with center (1,1) turns -90 four times for -360.
            for (int i = 0; i < n - 1; ++i)
            {
                angleSum += Vector2.SignedAngle(centerToVertex[i], centerToVertex[i + 1]);
            }
            // 稍微化简了，因为使用浮点数不能直接==0
            if (Mathf.Abs(Mathf.Abs(angleSum) - 360f) < 0.1f)
            {
                return true;
            }
            // 对应 for, 检测是否相交
            for (int i = 0; i < edges.Length; ++i)
            {
                // With the center outside, overlap needs an edge closer than r. The comparison is
                // strict, so center (3,1) with r 1 against that square's edge at x=2 gives false.
                if (SegmentPointSqrDistance(vertexes[i], edges[i], circleCenter) < r2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 计算点到线段距离的平方
        /// </summary>
        /// <param name="x0"></param>
        /// <param name="u"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        private static float SegmentPointSqrDistance(Vector2 x0, Vector2 u, Vector2 x)
        {
            // 整理过的式子
            float r = Vector2.Dot(x - x0, u) / u.sqrMagnitude;
            // r is the projection parameter of x on the segment x0 to x0+u, clamped to 0..1 so the
            // nearest point stays on the segment: x0 (0,0), u (2,0), x (3,1) gives r 1.5, clamped
            // to 1, nearest (2,0), result 2.
            return (x - (x0 + (Mathf.Clamp(r, 0, 1)) * u)).sqrMagnitude;
        }
    }
}
