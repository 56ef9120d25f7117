/*
 * Gives the entity its visual object from the configured resource on the first update and finishes
 * at once, so the node acts as a one-shot step.
 */
using UnityEngine;
namespace HotfixScript.Runtime
{ 
    /// <summary>
    /// 创建游戏形象节点
    /// </summary>
    [NodeDescAttr("对象/形象创建器", ActionNodeFieldType.publicNode)]
    public class UnitObjectNode : ActionNode
    {
        [NodeDescAttr("形象资源", ActionNodeFieldType.StringFromObj)]
        public string resAsset = ""; //资源地址

        //执行主体
        IActionEntity entity;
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
            // Uses the entity stored at begin, so the node must be begun before its first update,
            // and resAsset is handed over as it is.
            entity.SetImageObject(resAsset);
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
