/*
 * Moves the entity straight toward a fixed point at the speed given by one of its properties, and
 * finishes once the entity is within minDis of that point.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 向指定目标点移动
    /// </summary>
    [NodeDescAttr("位移/移动到目标点", ActionNodeFieldType.publicNode)]
    public class MoveToPointNode : ActionNode
    {
        //终点坐标
        [NodeDescAttr("目标点坐标", ActionNodeFieldType.Vector)]
        public Vector2 endPoint = Vector2.zero;
        //移动速度
        [NodeDescAttr("移动速度属性", ActionNodeFieldType.exEnumType, "PropertyTypeConfig")]
        public int propertyId = 8;

        //距离多少停下
        [NodeDescAttr("距离多少停下", ActionNodeFieldType.Float)]
        public float minDis = 0.5f;

        private IActionEntity entity;

        //距离多少停下
        private float m_minDis = 0;
        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            entity = actionEntity;
            // minDis is squared once here so each update can compare squared lengths: 0.5 gives
            // 0.25.
            m_minDis = minDis * minDis;
        }

        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // MoveTowards caps the step at the remaining distance, so the entity stops on endPoint
            // instead of passing it. With minDis 0, the strict less-than check below cannot pass.
            entity.position = Vector2.MoveTowards(entity.position, endPoint, entity.GetProperty(propertyId) * deltaTime);
            
            //距离多少时已经到终点，结束容差范围
            if ((entity.position - endPoint).sqrMagnitude < m_minDis)
            {
                Finish();
            }
        }
    }
}
