/*
 * Waits a set number of milliseconds and then finishes. The configured delay is copied into a
 * countdown at begin, so each run starts fresh, and each update subtracts the elapsed
 * milliseconds.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 延迟等待节点
    /// </summary>
    [NodeDescAttr("时间/延迟等待", ActionNodeFieldType.publicNode)]
    public class DelayWaitNode : ActionNode
    {
        [NodeDescAttr("延迟时间(毫秒)", ActionNodeFieldType.Int)]
        public int delayTime; //延迟时间

        private int m_delayTime; //延迟时间
        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            m_delayTime = delayTime;
        }

        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            m_delayTime -= milliDeltaTime;
            // Finishes only once the countdown goes below zero: 100 ms at 16 ms steps reaches 4
            // after six updates and -12 on the seventh, which finishes.
            if(m_delayTime < 0)
            {
                Finish();
            }
        }
    }
}
