using UnityEngine;

namespace UIFramework
{
    public class MaskClick : MonoBehaviour, ICanvasRaycastFilter
    {
        private RectTransform startTarget;
        private RectTransform endTraget;
        private RectTransform otherTarget;
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (startTarget == null)
                return true;

            var c = RectTransformUtility.RectangleContainsScreenPoint(startTarget, sp, eventCamera);
            bool b = false, c1 = false;
            if (endTraget)
            {
                b = RectTransformUtility.RectangleContainsScreenPoint(endTraget, sp, eventCamera);
            }
            if (otherTarget)
            {
                c1 = RectTransformUtility.RectangleContainsScreenPoint(otherTarget, sp, eventCamera);
            }
            return !(c || b || c1);
        }
        
        public void SetRectTarget(RectTransform rect1, RectTransform rect2, RectTransform rect3)
        {
            startTarget = rect1;
            endTraget = rect2;
            otherTarget = rect3;
        }
    }
}
