/*
 * Combines child condition nodes with a short-circuit OR: each update ticks the children in order
 * and stops at the first one that returns condiSuccess. If no child returns it, the container
 * reports whatever the last child returned. The children are parsed, begun with one entity and
 * destroyed in the same order as in the AND container.
 */
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 或 - 只要有一个条件成功就成功
    /// </summary>
    [NodeDescAttr("(或)条件判断容器", ActionNodeFieldType.Container)]
    public class ConditionOR : ActionNode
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
            // State and index are reset on push, before the children are parsed.
            actionRunState = ActionRunState.runtime;
            m_forIndex = 0;
            //解析对应Json内的节点集合
            m_actionCount = jsonData.Count;
            m_actionNodes = new ActionNode[m_actionCount];

            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i] = ActionParseHelper.ParseActionNode(jsonData[i]);
            }
        }

        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            // An empty container is finished at begin, and with no children the update loop
            // changes nothing.
            if (m_actionCount == 0)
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
            for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)
            {
                // For example, the results runtime then condiSuccess stop after the second child,
                // so a third child is not ticked, while runtime, finish, runtime reports runtime.
                actionRunState = m_actionNodes[m_forIndex].Update(milliDeltaTime, deltaTime);
                //遇到一个通过的条件就退出，返回成功
                if (actionRunState == ActionRunState.condiSuccess)
                {
                    return;
                }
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
