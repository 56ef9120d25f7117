/*
 * Engine-free 2D vector for logic code: a value type with public fields, arithmetic operators, and
 * helpers for length, direction, distance, stepping toward a point and signed angles. Equality is
 * approximate, so == and Equals treat vectors closer than about 1e-5 as equal.
 */
using System;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 逻辑层二维向量（不依赖引擎），用法同 Unity 的 Vector2
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        /// <summary>
        /// 单位向量，长度过小时为零向量
        /// </summary>
        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                // Lengths at or below 1e-5 give zero instead of dividing by a near-zero magnitude;
                // (3, 4) becomes (0.6, 0.8).
                return m > 1E-05f ? new Vector2(x / m, y / m) : zero;
            }
        }

        public static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 dir = target - current;
            float sqr = dir.sqrMagnitude;
            // Returns target when already there or when one step reaches it; from (0,0) toward
            // (3,4) any delta of 5 or more gives (3,4). A negative delta skips this check and
            // moves away from target.
            if (sqr == 0f || (maxDistanceDelta >= 0f && sqr <= maxDistanceDelta * maxDistanceDelta))
            {
                return target;
            }
            // Scales the direction by delta over its length: from (0,0) toward (3,4) with delta 2
            // the factor is 2/5, giving (1.2, 1.6).
            return current + dir * (maxDistanceDelta / (float)Math.Sqrt(sqr));
        }

        /// <summary>
        /// from 到 to 的夹角(度)，逆时针为正
        /// </summary>
        public static float SignedAngle(Vector2 from, Vector2 to)
        {
            float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            // Either vector being near zero length gives 0 instead of dividing by zero.
            if (d < 1E-15f)
            {
                return 0f;
            }
            float angle = (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
            // The sign comes from the 2D cross product: from (1,0) to (0,1) gives +90, to (0,-1)
            // gives -90.
            return from.x * to.y - from.y * to.x < 0f ? -angle : angle;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
        /// <summary>
        /// Squared distance is compared against 1e-10, so vectors within about 1e-5 of each other
        /// are equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
    }
}
