/*
 * Turns the local vertex list into world positions through the inherited GetPosVector, using the
 * transform's up, right and position, and keeps the vertex order.
 */
using System.Collections.Generic;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 多边形碰撞体，顶点为本地坐标（按 transform 的朝向与缩放转到世界坐标）
    /// </summary>
    class PolygonCollider : EntityCollider
    {
        public List<Vector2> points = new List<Vector2>();
        private List<Vector2> worldPoints = new List<Vector2>();

        /// <summary>
        /// 世界坐标的顶点(有序)
        /// </summary>
        public List<Vector2> GetVector2s()
        {
            // The same list instance is cleared and returned on every call, so a caller that keeps
            // the result past the next call must copy it.
            worldPoints.Clear();
            for (int i = 0; i < points.Count; i++)
            {
                worldPoints.Add(GetPosVector(points[i], transform.up, transform.right, transform.position));
            }
            return worldPoints;
        }
    }
}
