/*
 * Acts as a raycast filter on its graphic: the graphic blocks raycasts everywhere except inside up
 * to three target rects. When no start rect is set, the whole area blocks.
 */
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

            var inStart = RectTransformUtility.RectangleContainsScreenPoint(startTarget, sp, eventCamera);
            bool inEnd = false, inOther = false;
            if (endTraget)
            {
                inEnd = RectTransformUtility.RectangleContainsScreenPoint(endTraget, sp, eventCamera);
            }
            if (otherTarget)
            {
                inOther = RectTransformUtility.RectangleContainsScreenPoint(otherTarget, sp, eventCamera);
            }
            // A point inside any target counts as invalid, so the raycast falls through to
            // whatever lies beneath.
            return !(inStart || inEnd || inOther);
        }
        
        public void SetRectTarget(RectTransform startRect, RectTransform endRect, RectTransform otherRect)
        {
            startTarget = startRect;
            endTraget = endRect;
            otherTarget = otherRect;
        }
    }
}
