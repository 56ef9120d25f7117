/*
 * Holds a list of child actions parsed from JSON and drives them either all at once or one after
 * another, as chosen by isParallel. The children are built on push, begun with the same entity,
 * walked by OnUpdate from index 0 on every call and destroyed in order. m_forIndex is reused by
 * both the update and destroy loops, and the container's state reflects the children's results on
 * that tick.
 */
using UnityEngine;
using LitJson;

namespace HotfixScript.Runtime
{ 
    /// <summary>
    /// 事件组合-包含子事件的行为集合
    /// </summary>
    [NodeDescAttr("事件容器", ActionNodeFieldType.Container)]
    public class EventContainer : ActionNode
    {
        [NodeDescAttr("事件Id", ActionNodeFieldType.exEnumType, "EventIdConfig")]
        public int eventId;

        [NodeDescAttr("是否并行", ActionNodeFieldType.Bool)]
        public bool isParallel;

        //子行为集合
        private ActionNode[] m_actionNodes;

        //遍历索引符
        int m_forIndex = 0;

        int m_actionCount = 0;

        /// <summary>
        /// 当行动添加
        /// </summary>
        protected override void OnPushAction(JsonData jsonData)
        {
            //解析对应Json内的节点集合
            m_actionCount = jsonData.Count;
            m_actionNodes = new ActionNode[m_actionCount];

            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i] = ActionParseHelper.ParseActionNode(jsonData[i]);
            }

            // An empty array marks the container finished at push time.
            if(m_actionCount == 0)
            {
                actionRunState = ActionRunState.finish;
            }
        }

        /// <summary>
        /// 当开始行动是执行
        /// </summary>
        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i].BeginAction(actionEntity);
            }
            
        }

        bool isStart = false;
        ActionRunState m_currState = ActionRunState.runtime;
        /// <summary>
        /// 当准备开始
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            m_forIndex = 0;

            //并行
            if (isParallel)
            {
                // Parallel mode starts from finish and falls back to runtime if any child still
                // returns runtime or condiSuccess. Every child is ticked on each update, and the
                // container finishes only on a tick where none of them returns either state.
                actionRunState = ActionRunState.finish;
                while (m_forIndex < m_actionCount)
                {
                    m_currState = m_actionNodes[m_forIndex].Update(milliDeltaTime, deltaTime);
                    if (m_currState == ActionRunState.runtime || m_currState == ActionRunState.condiSuccess)
                        actionRunState = ActionRunState.runtime;

                    m_forIndex++;
                }
                   
            }
            else
            {
                while (m_forIndex < m_actionCount)
                {
                    // Sequential mode passes over children that return any other state within the
                    // same tick and stops the walk at the first child still in runtime or
                    // condiSuccess. For example, finish, runtime, runtime reports runtime after
                    // ticking two children. Because the walk restarts at 0 each time, earlier
                    // children are ticked again on every update.
                    actionRunState = m_actionNodes[m_forIndex].Update(milliDeltaTime, deltaTime);
                    if (actionRunState == ActionRunState.runtime || actionRunState == ActionRunState.condiSuccess)
                        break;

                    m_forIndex++;
                }
            }
        }

        /// <summary>
        /// 当行动完成，并退出执行时
        /// </summary>
        protected override void OnDestroy()
        {
            m_forIndex = 0;
            while (m_forIndex < m_actionCount)
            {
                m_actionNodes[m_forIndex].Destroy();
                m_forIndex++;
            }
        }
    }
}
