/*
 * Counts down a lifetime in milliseconds and, once it has run out, finishes and passes the finish
 * on to the entity it was begun with.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 生命周期节点
    /// </summary>
    [NodeDescAttr("时间/生命周期", ActionNodeFieldType.publicNode)]
    public class TimeLifeNode : ActionNode
    {
        //生命周期时间
        [NodeDescAttr("时间(毫秒)", ActionNodeFieldType.Int)]
        public int time; //生命周期时间
        private int m_time; //生命周期时间
        IActionEntity entity;

        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            m_time = time;
            entity = actionEntity;
        }

        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // Finishes on the update after the time reaches zero or less: 20 ms at 16 ms steps
            // counts down 4, -12 and finishes on the third update, while a time of 0 finishes on
            // the first.
            if(m_time > 0)
            {
                m_time -= milliDeltaTime;
                return;
            }

            Finish();
        }

        /// <summary>
        /// 当行动完成，并退出执行时
        /// </summary>
        protected override void OnFinish()
        {
            entity.Finish();
        }
    }
}
