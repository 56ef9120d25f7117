/*
 * Treats the body as a circle whose radius is scaled by the transform and whose centre is offset
 * from the transform, and tests that circle against CircleCollider and PolygonCollider bodies.
 * When they overlap and neither side is a trigger, it builds a push vector. It adds the vector to
 * its own currElastic and subtracts it from the other body's, applying it to the other body at
 * once unless that body is static. Any other collider type never counts as overlapping.
 */
using UnityEngine.Events;
namespace HotfixScript.Runtime
{
    class BoxCollider:EntityCollider
    {
        private Vector2 offset;
        private float radius;
        /// <summary>
        /// The setter stores the unscaled radius and the getter multiplies by transform.scale, so
        /// later scale changes take effect without setting the radius again.
        /// </summary>
        public float Raduis
        {
            get { return radius * transform.scale; }
            set { radius = value; }
        }
        
        public float SqrRaduis { get { return Raduis * Raduis; } }
        private Vector2 pos;
        /// <summary>
        /// The centre is computed once and then cached while isAtCheck is set. Later reads return
        /// the same point until isAtCheck is cleared.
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
        /// Offset and radius are stored unscaled, and scale is applied each time Raduis is read.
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
                // Points from the other circle's centre toward this one. Adding it pushes this
                // body away, and subtracting it pushes the other body the opposite way.
                var offset = (position - circleCollider.position);
                // Comparing squared distances avoids a square root. Example: with radii 1 and 1
                // and centres 1.5 apart, 2.25 < 4, so they overlap.
                if(offset.sqrMagnitude < (Mathf.Pow(Raduis + circleCollider.Raduis,2)))
                {
                    if (!isTrigger && !entityCollider.isTrigger)
                    {
                        float dis = offset.magnitude;
                        // This is the depth of overlap. With the numbers above it is 2 - 1.5 =
                        // 0.5, and with both otherElastic values at 0.2 the push length becomes
                        // 0.5 + 0.2 = 0.7. If the centres coincide, normalized gives a zero
                        // direction and there is no push.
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
                // The polygon is tested in three steps, stopping at the first hit: its transform
                // origin inside the circle, then any vertex inside the circle, then
                // IsPolygonWithCircle.
                if ((position - polygonCollider.transform.position).sqrMagnitude < SqrRaduis)
                {
                    if (!isTrigger && !entityCollider.isTrigger)
                    {
                        var offset = position - polygonCollider.transform.position;
                        // Here the push length is the whole distance from the centre to the
                        // polygon's origin plus the averaged otherElastic, not a depth of overlap.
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
                
                // Vertices are compared directly with position, so they must be in the same space
                // as position.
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
                        // The push still points away from the polygon's origin, not from the part
                        // of the shape that was hit.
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
