/*
 * Keeps a 2D transform whose position, angle and scale compose with an optional parent, and
 * attaches colliders to it. Angles are degrees measured clockwise from up, and the cached up and
 * right axes are rebuilt from the global angle when the local angle is set. Colliders created here
 * go into EntityCollider.colliders and report back through TriggerEnter and TriggerExit, which
 * count overlaps per object id so an object built from several colliders raises one enter and one
 * exit event. The static helpers convert between directions and angles in that same convention.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript.Runtime
{
    public class EntityTransform : EntityObject
    {
        /// <summary>
        /// Cached unit axes; for global angle a, up is (sin a, cos a) and right is (cos a, -sin a).
        /// </summary>
        private Vector2 m_up = Vector2.up;
        public Vector2 right = Vector2.right;
        /// <summary>
        /// 缩放
        /// </summary>
        private float m_scale = 1;
        /// <summary>
        /// 本地坐标
        /// </summary>
        public virtual Vector2 localPosition { get; set; }
        /// <summary>
        /// 本地角度
        /// </summary>
        private float _localAngle;

        /// <summary>
        /// 全局坐标
        /// </summary>
        public virtual Vector2 position
        {
            get
            {
                // Local x runs along the parent's right and y along its up, with no parent scale
                // applied. A parent at (5,0) rotated 90 has up (1,0) and right (0,-1), so local
                // (0,2) gives (7,0).
                if (parent != null)
                {
                    Vector2 b = parent.up * localPosition.y;
                    b += parent.right * localPosition.x;
                    return b + parent.position;
                }
                return localPosition;
            }
            set
            {
                // With a parent the world offset is projected back onto the parent's axes by dot
                // products, so (7,0) under that parent stores local (0,2).
                localPosition = value;
                // 先设置好全局参数， 然后通过全局参数计算出来本地参数
                if (parent != null)
                {
                    Vector2 d = value - parent.position;
                    localPosition = new Vector2(Vector2.Dot(d, parent.right), Vector2.Dot(d, parent.up));
                }
            }
        }
        /// <summary>
        /// Z轴角度 角度
        /// </summary>
        public virtual float localAngle
        {
            get
            {
                return _localAngle;
            }
            set
            {
                // An unchanged value skips all work, the axis rebuild included.
                if (_localAngle != value)
                {
                    _localAngle = BtConvent.ToRoundFloat(value);
                    // Wraps by one turn only: 190 becomes -170, -200 becomes 160.
                    if (_localAngle > 180)
                    {
                        _localAngle -= 360;
                    }
                    else if (_localAngle < -180)
                    {
                        _localAngle += 360;
                    }
                    // Axes follow the global angle, parent included, and are rebuilt only when it
                    // differs from the angle they were last built for. They are refreshed only
                    // from this setter, so rotating a parent leaves a child's cached axes as they
                    // were.
                    if (tempAngle != angle)
                    {
                        tempAngle = angle;
                        // m_up.y briefly holds the angle in radians; angle 90 yields up (1,0) and
                        // right (0,-1).
                        m_up.y = (Mathf.Deg2Rad * tempAngle);
                        m_up.x = Mathf.Sin(m_up.y);
                        right.y = -m_up.x;
                        m_up.y = Mathf.Cos(m_up.y);
                        right.x = m_up.y;
                        m_up = m_up.normalized;
                    }
                }
            }
        }
        /// <summary>
        /// 全局角度
        /// </summary>
        public virtual float angle
        {
            get
            {
                if (parent != null)
                {
                    return localAngle + parent.angle;
                }
                return localAngle;
            }
            set
            {
                // The value is stored directly as the local angle, without subtracting any parent
                // angle.
                localAngle = value;
            }
        }
        /// <summary>
        /// 当前朝向向量
        /// </summary>
        public virtual Vector2 up
        {
            get
            {
                return m_up;
            }
            set
            {
                // A direction becomes an angle; (1,0) gives 90.
                angle = DirectionToAngle(value);
            }
        }
        /// <summary>
        /// 实体当前缩放
        /// </summary>
        public virtual float scale
        {
            get
            {
                if (parent != null)
                {
                    // Scales multiply along the chain: 2 under a parent of 0.5 gives 1.
                    return m_scale * parent.scale;
                }
                return m_scale;
            }
            set
            {
                m_scale = value;
            }
        }
        /// <summary>
        /// Global angle the current axes were built from.
        /// </summary>
        private float tempAngle;
        private EntityTransform _parent;
        /// <summary>
        /// Overlap count per object id, created by AddCollider; an entry exists only while its
        /// count is above zero.
        /// </summary>
        internal Dictionary<uint, int> m_enterEntityDic;
        /// <summary>
        /// Colliders owned by this transform; null before the first AddCollider and again after
        /// RemoveCollider.
        /// </summary>
        private List<EntityCollider> entityCollider;
        private Action<EntityCollider> colliderTriggerEnterEvent;
        private Action<EntityCollider> colliderTriggerExitEvent;
        public EntityTransform parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // Detaching bakes the current world position and angle into local values before
                // the parent is cleared, since the getters still read the old parent; the angle
                // goes straight to the field and skips the axis rebuild. Attaching keeps local
                // values as they are.
                if (value == null)
                {
                    localPosition = position;
                    _localAngle = angle;
                }
                _parent = value;
            }
        }
        /// <summary>
        /// 当前实体传入方向
        /// </summary>
        public void LookAt(Vector2 pos)
        {
            // Turns up toward pos through the angle setter, which writes a local angle.
            angle = DirectionToAngle((pos - position).normalized);
        }


        /// <summary>
        /// 设置触发器进入事件
        /// </summary>
        public void SetColliderEnterEvent(Action<EntityCollider> action)
        {
            colliderTriggerEnterEvent = action;
        }
        /// <summary>
        /// 设置触发器退出事件
        /// </summary>
        public void SetColliderExitEvent(Action<EntityCollider> action)
        {
            colliderTriggerExitEvent = action;
        }
        /// <summary>
        /// 检测触发器事件
        /// </summary>
        /// <param name="entityCollider"></param>
        public void TriggerEnter(EntityCollider entityCollider)
        {
            // Several colliders of one object can enter the same trigger, but only the first
            // raises the event: two circles of one object inside give count 2 and one enter.
            if (!m_enterEntityDic.ContainsKey(entityCollider.objectId))
            {
                m_enterEntityDic.Add(entityCollider.objectId, 0);
            }
            ++m_enterEntityDic[entityCollider.objectId];
            if (m_enterEntityDic[entityCollider.objectId] == 1)
            {
                OnTriggerEnter(entityCollider);
            }
        }
        public void TriggerExit(EntityCollider entityCollider)
        {
            if (m_enterEntityDic.ContainsKey(entityCollider.objectId))
            {
                // Exit fires only when the last overlapping collider of that object leaves; ids
                // never counted are ignored.
                --m_enterEntityDic[entityCollider.objectId];
                if (m_enterEntityDic[entityCollider.objectId] == 0)
                {
                    m_enterEntityDic.Remove(entityCollider.objectId);
                    OnTriggerExit(entityCollider);
                }
            }
        }
        /// <summary>
        /// Overridable hooks; by default they forward to the delegates set above, if any.
        /// </summary>
        protected virtual void OnTriggerEnter(EntityCollider curr)
        {
            colliderTriggerEnterEvent?.Invoke(curr);
        }
        protected virtual void OnTriggerExit(EntityCollider curr)
        {
            colliderTriggerExitEvent?.Invoke(curr);
        }
        /// <summary>
        /// Approximates a box by a row of circles along its longer side: the diameter is the
        /// shorter side, the count is the longer side divided by it rounded down, and centers start
        /// half a diameter in from the long edge. Size (4,1) at offset (0,0) gives four circles of
        /// radius 0.5 at x -1.5, -0.5, 0.5, 1.5; size (3.5,1) gives three and leaves 0.5 uncovered
        /// at the far end.
        /// </summary>
        public void AddCircleByBoxSize(Vector2 offset, Vector2 size, bool isTrigger, bool isStatic, bool isIgnoreStatic)
        {
            // 椭圆的宽度小的一边设为直径
            float r = Mathf.Min(size.x, size.y);
            // 计算出长度总共要放置的多少个圆形
            int count = (int)(Mathf.Max(size.x, size.y) / r);
            // 圆沿长的一边排列
            Vector2 dir = size.x > size.y ? Vector2.right : Vector2.up;
            // 已有的椭圆长度是从 -长边 * 0.5 ~ + 长边 * 0.5
            // 现在根据动态注入的圆的情况来调整偏移量
            offset = offset - dir * (Mathf.Max(size.x, size.y) * 0.5f);
            // Diameter becomes radius here, and offset then moves to the first center.
            r *= 0.5f;
            offset = offset + dir * r;
            // Gap between neighbouring circles; zero makes them touch.
            float space = 0.00f;
            for (int i = 0; i < count; i++)
            {
                var col = AddCollider<CircleCollider>();
                col.isTrigger = isTrigger;
                col.IsStatic = isStatic;
                col.isIgnoreStatic = isIgnoreStatic;
                col.SetColliderInfo(offset, r);
                offset = offset + dir * (r * 2 + space);
            }
        }

        

        
        /// <summary>
        /// 添加一个碰撞体
        /// </summary>
        public T AddCollider<T>() where T : EntityCollider, new()
        {
            // Lazy setup on first use; the count map is created together with the list.
            if (entityCollider == null)
            {
                // 方便直接清空
                m_enterEntityDic = new Dictionary<uint, int>();
                entityCollider = new List<EntityCollider>();
            }
            T col = new T();
            col.isRemoveCollider = false;
            col.SetTransform(this);
            entityCollider.Add(col);
            // Once registered, the collider is tested from the next Update pass.
            EntityCollider.colliders.Add(col.Id, col);
            return col;
        }
        /// <summary>
        /// 移除碰撞器
        /// </summary>
        public void RemoveCollider()
        {
            if (entityCollider != null)
            {
                for (int i = 0; i < entityCollider.Count; ++i)
                {
                    // Update later exits, destroys and unregisters each flagged collider; the list
                    // is dropped, so ActiveCollider cannot revive them and a later AddCollider
                    // starts a fresh list and count map.
                    entityCollider[i].isRemoveCollider = true;
                }
            }
            entityCollider = null;
        }
        /// <summary>
        /// 激活实体上的碰撞器
        /// </summary>
        public void ActiveCollider()
        {
            if (entityCollider != null)
            {
                // 活的之后切换状态,清空碰撞列表
                // 处理误判
                m_enterEntityDic.Clear();
                for (int i = 0; i < entityCollider.Count; ++i)
                {
                    entityCollider[i].isRemoveCollider = false;
                    // Update may already have unregistered a flagged collider, so it is added back
                    // only when missing.
                    if (!EntityCollider.colliders.ContainsKey(entityCollider[i].Id))
                    {
                        EntityCollider.colliders.Add(entityCollider[i].Id, entityCollider[i]);
                    }
                }
            }
        }
        /// <summary>
        /// 关闭碰撞器
        /// </summary>
        public void CloseCollider()
        {
            if (entityCollider != null)
            {
                // 关闭之后 切换状态 清空碰撞列表
                m_enterEntityDic.Clear();
                // The list is kept, so ActiveCollider can restore these colliders. Because counts
                // were cleared first, the exits Update replays for this transform's triggers find
                // no entry and raise no events.
                for (int i = 0; i < entityCollider.Count; ++i)
                {
                    entityCollider[i].isRemoveCollider = true;
                }
            }
        }
        protected override void OnDestroy()
        {
            // Destroying the entity flags its colliders for removal in the next Update.
            RemoveCollider();
        }
        /// <summary>
        /// 根据y轴旋转一个方向
        /// 负数代表逆时针旋转
        /// 正数代表顺时针旋转
        /// 传入一个角度， 返回一个该角度下的方向向量
        /// </summary>
        /// <param name="dirOffsetAngle"></param>
        /// <returns></returns>
        public static Vector2 CalcDirectionByAngle(float dirOffsetAngle)
        {
            // Adding 360 leaves sin and cos unchanged: 90 gives (1,0), -90 gives (-1,0).
            if (dirOffsetAngle < 0)
            {
                dirOffsetAngle = 360 + dirOffsetAngle;
            }
            // 绕Y轴 顺时针旋转的角度，转换为弧度
            Vector2 dir = Vector2.zero;
            dir.x = Mathf.Sin(Mathf.Deg2Rad * dirOffsetAngle);
            dir.y = Mathf.Cos(Mathf.Deg2Rad * dirOffsetAngle);

            // 获取新的方向
            return dir;
        }
        /// <summary>
        /// 根据当前的方向和角度， 计算新的向量用于判别某些对象是否在扇形内用于角度触发器的侦查
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static Vector2 CalcDirectionByAngle(Vector2 dir, float angle)
        {
            // Rotates dir clockwise by angle degrees and returns a unit vector whatever dir's
            // length: up rotated by 90 gives (1,0).
            angle = DirectionToAngle(dir) + angle;
            angle = NormalizedAngle(angle);
            angle = BtConvent.ToRoundFloat(angle);
            dir.y = (Mathf.Deg2Rad * angle);
            dir.x = Mathf.Sin(dir.y);
            dir.y = Mathf.Cos(dir.y);
            return dir;
        }
        /// <summary>
        /// 返回一个 -180 ~ 0 ~ 180 的角度 正数顺时针，负数逆时针
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static float DirectionToAngle(Vector2 dir)
        {
            // SignedAngle from dir to up is positive when up lies counterclockwise of dir, which
            // makes clockwise directions positive: (1,0) gives 90, (-1,0) gives -90.
            return NormalizedAngle(Vector2.SignedAngle(dir, Vector2.up));
        }
        /// <summary>
        /// 计算并返回偏移之后的坐标
        /// 将offect应用到pos上
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="dir"></param>
        /// <param name="offect"></param>
        /// <returns></returns>
        public static Vector2 CalcTransformPoint(Vector2 pos, Vector2 dir, Vector2 offect)
        {
            // 然后让方向应用偏移
            dir = CalcDirectionByAngle(dir, DirectionToAngle(offect.normalized));
            // 这步的向量方向都是基于右
            pos += dir * offect.magnitude;
            // The offset is read in dir's frame, y along dir and x along dir's right: dir (1,0)
            // with offset (0,2) adds (2,0), with offset (1,0) adds (0,-1).
            return pos;
        }
        /// <summary>
        /// 返回一个 -180 ~ 0 ~ 180 的角度 正数顺时针，负数逆时针
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static float NormalizedAngle(float angle)
        {
            // Shifts by one turn at most, so only inputs in -540..540 land in -180..180; 270 gives
            // -90.
            if (angle > 180)
            {
                angle -= 360;
            }
            else if (angle < -180)
            {
                angle += 360;
            }
            return angle;
        }
    }
}
