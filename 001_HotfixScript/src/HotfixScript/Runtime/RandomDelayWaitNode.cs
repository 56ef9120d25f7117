/*
 * Waits a random number of milliseconds, drawn from the entity's own Random between delayTimeMin
 * and delayTimeMax each time the node begins, and then finishes.
 */
using UnityEngine;
namespace HotfixScript.Runtime
{
    /// <summary>
    /// 延迟等待节点
    /// </summary>
    [NodeDescAttr("时间/随机延迟等待", ActionNodeFieldType.publicNode)]
    public class RandomDelayWaitNode : ActionNode
    {
        [NodeDescAttr("随机时间范围min(毫秒)", ActionNodeFieldType.Int)]
        public int delayTimeMin; //延迟时间-min

        [NodeDescAttr("随机时间范围max(毫秒)", ActionNodeFieldType.Int)]
        public int delayTimeMax; //延迟时间-max

        private int delayTime; //延迟时间
        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            delayTime = actionEntity.Random(delayTimeMin, delayTimeMax);
        }


        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // Counts down like the fixed delay: the node finishes on the first update that takes
            // the remaining time below zero, such as 30 ms left and a 40 ms step.
            delayTime -= milliDeltaTime;
            if(delayTime < 0)
            {
                Finish();
            }
        }
    }
}
