/*
 * Plain value holder with three public float fields and a constructor, without arithmetic or
 * engine dependency.
 */
namespace HotfixScript.Runtime
{
    /// <summary>
    /// 逻辑层三维坐标，逻辑发给表现层的位置(x,y 位置，z 排序)
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
