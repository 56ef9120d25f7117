/*
 * Detects overlaps for a circular body whose centre is offset from its transform and whose radius
 * scales with it, against other circles and against polygons. When both bodies are solid rather
 * than triggers, it separates them with a push vector. The vector is added to this body's
 * currElastic and taken off the other's, and is applied to the other body at once unless that body
 * is static. Collider types other than these two return false.
 */
using UnityEngine.Events;
namespace HotfixScript.Runtime
{
    class CircleCollider:EntityCollider
    {
        private Vector2 offset;
        private float radius;
        /// <summary>
        /// Raduis reads the stored radius times transform.scale, while writes store the raw value.
        /// </summary>
        public float Raduis
        {
            get { return radius * transform.scale; }
            set { radius = value; }
        }
        
        public float SqrRaduis { get { return Raduis * Raduis; } }
        private Vector2 pos;
        /// <summary>
        /// The first read after isAtCheck is cleared computes the centre from the transform, the
        /// offset and the up and right axes. Later reads reuse it until the flag is cleared again.
        /// </summary>
        public Vector2 position { get {
                if (isAtCheck)
                {
                    return pos;
                }
                isAtCheck = true;
                pos = transform.position;
                pos = GetPosVector(offset,transform.up,transform.right,pos);
                return pos;
            } }

        public override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// Both values are kept unscaled, and scaling happens when Raduis is read.
        /// </summary>
        public void SetColliderInfo(Vector2 offset,float raduis)
        {
            this.offset = offset;
            this.radius = raduis;
        }
        

        public override bool IsCollider(EntityCollider entityCollider)
        {
            var circleCollider = entityCollider as CircleCollider;
            if (circleCollider != null)
            {
                // This runs from the other circle toward this one, which is the direction this
                // body is pushed.
                var offset = (position - circleCollider.position);
                // The circles overlap when the squared distance is below the squared sum of the
                // radii. Example: radii 0.5 and 1 with centres 1 apart gives 1 < 2.25, which is an
                // overlap.
                if(offset.sqrMagnitude < (Mathf.Pow(Raduis + circleCollider.Raduis,2)))
                {
                    if (!isTrigger && !entityCollider.isTrigger)
                    {
                        float dis = offset.magnitude;
                        // Depth of overlap: with the numbers above, 1.5 - 1 = 0.5. Half the sum of
                        // both otherElastic values is added on top, so values of 0.1 and 0.3 make
                        // the push 0.7 long.
                        dis = (Raduis + circleCollider.Raduis) - dis;
                        Vector2 elastic = offset.normalized * (dis + (entityCollider.otherElastic + otherElastic) * 0.5f);
                        currElastic += elastic;
                        if (!entityCollider.IsStatic)
                        {
                            entityCollider.currElastic -= elastic;
                            entityCollider.ApplyColliderElastic();
                        }
                    }
                    return true;
                }
                return false;
            }

            var polygonCollider = entityCollider as PolygonCollider;
            if (polygonCollider != null)
            {
                // The first hit ends the test. The polygon's origin inside the circle is checked
                // first, then each vertex, then IsPolygonWithCircle for the remaining shape case.
                if ((position - polygonCollider.transform.position).sqrMagnitude < SqrRaduis)
                {
                    if (!isTrigger && !entityCollider.isTrigger)
                    {
                        var offset = position - polygonCollider.transform.position;
                        // The push length here is the centre-to-origin distance plus the averaged
                        // otherElastic, rather than an overlap depth.
                        Vector2 elastic = offset.normalized * (offset.magnitude +  (entityCollider.otherElastic + otherElastic) * 0.5f);
                        currElastic += elastic;
                        if (!entityCollider.IsStatic)
                        {
                            entityCollider.currElastic -= elastic;
                            entityCollider.ApplyColliderElastic();
                        }
                    }
                    return true;    
                }
                
                // Vertices are measured directly against position, so both use the same
                // coordinates.
                for (int i = 0; i < polygonCollider.GetVector2s().Count; i++)
                {
                    if ((polygonCollider.GetVector2s()[i] - position).sqrMagnitude < SqrRaduis)
                    {
                        if (!isTrigger && !entityCollider.isTrigger)
                        {
                            var offset = position - polygonCollider.GetVector2s()[i];
                            Vector2 elastic = offset.normalized * (offset.magnitude +  (entityCollider.otherElastic + otherElastic) * 0.5f);
                            currElastic += elastic;
                            if (!entityCollider.IsStatic)
                            {
                                entityCollider.currElastic -= elastic;
                                entityCollider.ApplyColliderElastic();
                            }
                        }
                        return true;
                    }
                }
                
                if (IsPolygonWithCircle(polygonCollider.GetVector2s(),position,Raduis))
                {
                    if (!isTrigger && !entityCollider.isTrigger)
                    {
                        // Even when the hit comes from the final shape test, the push is directed
                        // away from the polygon's origin.
                        var offset = position - polygonCollider.transform.position;
                        Vector2 elastic = offset.normalized * (offset.magnitude +  (entityCollider.otherElastic + otherElastic) * 0.5f);
                        currElastic += elastic;
                        if (!entityCollider.IsStatic)
                        {
                            entityCollider.currElastic -= elastic;
                            entityCollider.ApplyColliderElastic();
                        }
                    }
                    return true;
                }
            }

            return false;
        }
    }
}
