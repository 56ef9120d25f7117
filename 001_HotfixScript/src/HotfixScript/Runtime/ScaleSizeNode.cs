/*
 * Sets the entity's scale to a starting percentage on the first update, then moves it toward a
 * target percentage at a fixed rate and finishes once the two are equal.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 缩放大小
    /// </summary>
    [NodeDescAttr("缩放/缩放尺寸变化", ActionNodeFieldType.publicNode)]
    public class ScaleSizeNode : ActionNode
    {
        //初始缩放
        [NodeDescAttr("初缩放值(整型百分比)", ActionNodeFieldType.Int)]
        public int scale = 100;

        //目标缩放
        [NodeDescAttr("目标缩放值(整型百分比)", ActionNodeFieldType.Int)]
        public int targetScale = 100;

        //缩放速度
        [NodeDescAttr("缩放速度", ActionNodeFieldType.Int)]
        public int speed = 0;

        //执行主体
        private IActionEntity entity;

        //是否已经开始运行
        bool isStart = false;
        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            entity = actionEntity;
            isStart = false;
        }

        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if(!isStart)
            {
                isStart = true;
                // Converts the percentage to a factor, so 50 becomes 0.5, and the first step
                // toward the target is taken in this same update.
                entity.scale = scale * 0.01f;
            }

            // Exact equality works because Mathf.MoveTowards returns the target itself once it is
            // within one step. From 0.5 to 1.5 at speed 2 with 0.1 s steps, the scale moves by 0.2
            // per update, the step that would reach 1.5 returns 1.5 exactly, and the next update
            // finishes.
            if(entity.scale != targetScale * 0.01f)
            {
                entity.scale = Mathf.MoveTowards(entity.scale, targetScale * 0.01f, speed * deltaTime);
            }
            else
            {
                Finish();
            }
        }
    }
}
