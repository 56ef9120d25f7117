/*
 * Runs a group of child nodes side by side and ends the group as soon as any child reports finish
 * or loopBreak. The children are parsed from the JSON array when actions are pushed, begun
 * together with the same entity, ticked in array order on every update and destroyed together. The
 * index field m_forIndex is shared by the update and destroy loops.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 中断容器 - 只要一个不成功,结束容器
    /// </summary>
    [NodeDescAttr("中断容器", ActionNodeFieldType.Container)]
    public class BreakContainer : ActionNode
    {
        //行动节点集合
        private ActionNode[] m_actionNodes;

        int m_forIndex = 0;

        int m_actionCount = 0;
        /// <summary>
        /// 当行动添加
        /// </summary>
        protected override void OnPushAction(LitJson.JsonData jsonData)
        {
            // An empty array leaves the node finished at once, and OnBeginAction repeats this
            // check.
            m_actionCount = jsonData.Count;
            m_actionNodes = new ActionNode[m_actionCount];

            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i] = ActionParseHelper.ParseActionNode(jsonData[i]);
            }

            if (m_actionCount == 0)
            {
                actionRunState = ActionRunState.finish;
            }
        }

        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            if(m_actionCount == 0)
            {
                actionRunState = ActionRunState.finish;
            }

            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i].BeginAction(actionEntity);
            }

        }

        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // Each tick, every child up to and including the first one that returns finish or
            // loopBreak is updated, and later children skip that tick. The node's own state is the
            // last child result read, so runtime, runtime, finish gives finish.
            for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)
            {
                actionRunState = m_actionNodes[m_forIndex].Update(milliDeltaTime, deltaTime);
                if (actionRunState == ActionRunState.loopBreak || actionRunState == ActionRunState.finish)
                    return;
            }
        }

        /// <summary>
        /// 当行动完成，并退出执行时
        /// </summary>
        protected override void OnDestroy()
        {
            for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)
            {
                m_actionNodes[m_forIndex].Destroy();
            }
        }

    }

    
}
