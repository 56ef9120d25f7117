/*
 * Moves the entity to a target point, either in a straight line or along an S-shaped path of two
 * half circles, depending on whether isSLineDir is 0. The first update fixes the target and can
 * keep the entity's current x or y. When the curve is used, the first curved update splits the
 * path into quarter points and a midpoint. A guide point then moves toward the midpoint, and later
 * toward the end, at the property speed. Its progress ratio places the entity on a circle around
 * the first or the second quarter point, and the node finishes on an update that finds the entity
 * within overDis of the target.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// S型移动
    /// </summary>
    [NodeDescAttr("位移/S型移动", ActionNodeFieldType.publicNode)]
    public class SLineMoveNode : ActionNode
    {
        //终点坐标
        [NodeDescAttr("目标点坐标", ActionNodeFieldType.Vector)]
        public Vector2 endPoint = Vector2.zero;
        //移动速度
        [NodeDescAttr("移动速度属性", ActionNodeFieldType.exEnumType, "PropertyTypeConfig")]
        public int propertyId = 8;
        //使用当前位置X坐标
        [NodeDescAttr("使用当前位置X坐标", ActionNodeFieldType.Bool)]
        public bool isUseCurrX = false;

        //使用当前位置Y坐标
        [NodeDescAttr("使用当前位置Y坐标", ActionNodeFieldType.Bool)]
        public bool isUseCurrY = false;

        //结束距离
        [NodeDescAttr("到达结束距离", ActionNodeFieldType.Float)]
        public float overDis = 0.5f;

        //移动速度
        [NodeDescAttr("移动速度", ActionNodeFieldType.Float)]
        public float moveSpeed = 0;

        //第一次移动方向
        [NodeDescAttr("S型移动首次方向", ActionNodeFieldType.Int)]
        public int isSLineDir = 0; 

        //执行主体
        private IActionEntity entity;

        //目标点
        Vector2 currTarget = Vector2.zero;
        //设置的总长度
        float totaolDis = 0;
        //当前移动位置
        Vector2 currMovePos = Vector2.zero;
        //移动方向
        Vector2 currDir = Vector2.zero;
        //计算目标点
        Vector2 currCalcTarget = Vector2.zero;
        //计算使用的正弦半径
        float sinRaduis = 0;
        //是否已正弦
        bool isSin = false;

        //目标点2
        public Vector2 currTarget2 = Vector2.zero;

        Vector2 targetPoint = Vector2.zero;

        //是否已经开始运行
        bool isStart = false;
        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            entity = actionEntity;
            isStart = false;
            isSin = false;
            // A totaolDis of 0 marks the curve setup as pending, so every begin rebuilds it.
            totaolDis = 0;
        }

        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if(!isStart)
            {
                isStart = true;
                // For example, endPoint (5, 9) with isUseCurrY set and the entity at (1, 2) gives
                // the target (5, 2).
                targetPoint = endPoint;

                if (isUseCurrX)
                {
                    targetPoint.x = entity.position.x;
                }

                if (isUseCurrY)
                {
                    targetPoint.y = entity.position.y;
                }
            }

            //到目标点的距离
            float targetDis = Vector2.Distance(targetPoint, entity.position);
            
            //距离多少时已经到终点，结束容差范围
            if (targetDis > overDis)
            {
                if(isSLineDir != 0)
                {
                    // Worked example: from (0, 0) to (8, 0), the radius is 2, the quarter points
                    // are (2, 0) and (6, 0), the midpoint is (4, 0), totaolDis is 4 and currDir
                    // becomes (1, 0).
                    if(totaolDis == 0)
                    {
                        //设置正玄半径长度
                        sinRaduis = targetDis * 0.25f;
                        //当前位置
                        currMovePos = entity.position;
                        //移动方向
                        currDir = targetPoint - entity.position;
                        //第一个目标点
                        currTarget = entity.position + currDir * 0.25f;
                        //第二个目标点
                        currTarget2 = entity.position + currDir * 0.75f;
                        //计算目标点
                        currCalcTarget = entity.position + currDir * 0.5f;
                        //总长度
                        totaolDis = (entity.position - currCalcTarget).magnitude;
                        currDir = currDir.normalized;
                    }

                    //目标位置计算
                    currMovePos = Vector2.MoveTowards(currMovePos, currCalcTarget, entity.GetProperty(propertyId) * deltaTime);
                    
                    //当前点到目标点距离
                    float currToOverDis = Vector2.Distance(currMovePos, currCalcTarget);
                    //当前进度百分比
                    float ratio = 1 - currToOverDis / totaolDis;

                    //用于计算正弦偏移
                    Vector2 currOffPos = Vector2.zero;

                    // The ratio above runs from 0 at the start of a half to 1 at its end, so 1 of
                    // 4 units left gives 0.75.
                    if (!isSin)
                    {
                        // Past 98 percent, the guide snaps to the midpoint and the second half
                        // begins, measured from the midpoint to the target. This tick still places
                        // the entity on the first circle using the old ratio.
                        if (ratio > 0.98f)
                        {
                            isSin = true;
                            currMovePos = currCalcTarget;
                            totaolDis = (currMovePos - targetPoint).magnitude;
                            currCalcTarget = targetPoint;
                        }
                        //正弦偏移
                        currOffPos.x = Mathf.Sin(ratio * Mathf.PI * isSLineDir);
                        // Together with the x line above, ratio 0 gives (0, 1) before rotation,
                        // and ratio 1 with isSLineDir 1 gives (0, -1), the opposite side of a unit
                        // circle. The sign of isSLineDir mirrors x, and a larger magnitude sweeps
                        // more of the circle.
                        currOffPos.y = Mathf.Cos(ratio * Mathf.PI * isSLineDir);

                        //生成实际偏移量
                        currOffPos = EntityTransform.CalcDirectionByAngle(currOffPos, EntityTransform.DirectionToAngle(-currDir));
                        //实际负载点位置
                        entity.position = currTarget + currOffPos * sinRaduis;
                    }
                    else
                    {
                        //正弦偏移
                        currOffPos.x = Mathf.Sin(ratio * Mathf.PI * -isSLineDir);
                        // The second half negates isSLineDir, so its arc bends to the other side
                        // of the line, around the three-quarter point.
                        currOffPos.y = Mathf.Cos(ratio * Mathf.PI * -isSLineDir);

                        //生成实际偏移量
                        currOffPos = EntityTransform.CalcDirectionByAngle(currOffPos, EntityTransform.DirectionToAngle(-currDir));
                        //实际负载点位置
                        entity.position = currTarget2 + currOffPos * sinRaduis;
                    }
                    
                    // Returning here skips the straight move below, so the curve alone sets the
                    // position.
                    return;
                }
                
                // Straight mode for isSLineDir 0, capped by MoveTowards so the target is not
                // passed.
                entity.position = Vector2.MoveTowards(entity.position, targetPoint, entity.GetProperty(propertyId) * deltaTime);
            }
            else
            {
                Finish();
            }
        }
    }
}
