/*
 * Moves the entity in a straight line at a fixed angle, at the speed held in one of its
 * properties, until a time limit, a distance limit or both are passed. OnBeginAction resets the
 * run and prepares the limits. The first update fixes the direction and the start point, and later
 * updates only advance the entity and check the limits. With moveTime and maxDis both 0, the node
 * sets no end of its own.
 */
using HotfixScript.Runtime;
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 像指定方向移动
    /// </summary>
    [NodeDescAttr("位移/向指定方向移动", ActionNodeFieldType.publicNode)]
    public class MoveToDirNode : ActionNode
    {
        //移动速度属性类型
        [NodeDescAttr("移动速度属性", ActionNodeFieldType.exEnumType, "PropertyTypeConfig")]
        public int propertyId = 8;

        //使用自身坐标系
        [NodeDescAttr("使用自身坐标系", ActionNodeFieldType.Bool)]
        public bool isSelfDir = false;

        //方向角度
        [NodeDescAttr("方向角度", ActionNodeFieldType.Int)]
        public int angle = 0;

        //移动的时间
        [NodeDescAttr("移动多少时间(毫秒)", ActionNodeFieldType.Int)]
        public int moveTime = 0;

        //运行的最大半径范围距离
        [NodeDescAttr("移动多少米", ActionNodeFieldType.Float)]
        public float maxDis = 0;

        private IActionEntity entity;
        //移动方向向量
        Vector2 moveDir = Vector2.up;
        //起始点
        Vector2 startPoint = Vector2.zero;
        //是否已经开始运行
        bool isStart = false;
        //运行的时间
        int m_moveTime = 0;
        //运行的最大半径范围距离
        float m_maxDis = 0;

        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            entity = actionEntity;
            // Resetting isStart makes the next update recompute the direction and start point. The
            // copies below leave the configured moveTime intact, and maxDis is stored squared (2
            // gives 4) so the distance check needs no square root.
            isStart = false;

            //移动的时间
            m_moveTime = moveTime;
            //运行的最大半径范围距离
            m_maxDis = maxDis * maxDis;
        }

        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if (isStart == false)
            {
                isStart = true;

                // The direction is fixed once, on the first update, so isSelfDir uses the entity's
                // angle at that moment, and the summed angle is normalized before conversion.
                if (isSelfDir)
                {
                    moveDir = EntityTransform.CalcDirectionByAngle(EntityTransform.NormalizedAngle(entity.angle + angle));
                }
                else
                {
                    moveDir = EntityTransform.CalcDirectionByAngle(angle);
                }

                //记录起始点，计算移动距离
                startPoint = entity.position;
            }

            // The step length is the property value times deltaTime, so the property acts as units
            // per second when deltaTime is in seconds.
            entity.position += moveDir * entity.GetProperty(propertyId) * deltaTime;


            // The entity moves first and the timer is checked afterwards. moveTime 50 at 16 ms
            // steps counts down 34, 18, 2, -14 and finishes on the fifth update, which has also
            // moved the entity.
            if (moveTime > 0)
            {
                if (m_moveTime > 0)
                {
                    m_moveTime -= milliDeltaTime;
                }
                else
                {
                    Finish();
                }
            }

            if(maxDis > 0)
            {
                if (((startPoint - entity.position).sqrMagnitude > m_maxDis))
                {
                    Finish();
                }
            }
        }
    }
}
