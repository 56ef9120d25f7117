/*
 * Writes one integer property on the entity and finishes on the same update, so the node acts as a
 * one-shot step inside a larger action.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 添加游戏对象的属性
    /// 属性：类型 + 数值
    /// </summary>
    [NodeDescAttr("对象/属性添加器", ActionNodeFieldType.publicNode)]
    public class PropertyAddNode : ActionNode
    {
        [NodeDescAttr("属性类型", ActionNodeFieldType.exEnumType, "PropertyTypeConfig")]
        public int propertyId; //属性类型

        [NodeDescAttr("属性值", ActionNodeFieldType.Int)]
        public int propertyValue; //属性数值

        IActionEntity entity; //执行主体
        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            entity = actionEntity;
        }

        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // SetProperty receives the configured value as it is. The entity used here is the one
            // stored at begin, so the node must be begun before it is updated.
            entity.SetProperty(propertyId, propertyValue);
            Finish();
        }


        /// <summary>
        /// 当行动完成，并退出执行时
        /// </summary>
        protected override void OnFinish()
        {

        }

    }
}
