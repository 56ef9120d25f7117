/*
 * Runs all child actions at the same time, and reports finished only when none of them is still
 * running. OnPushAction builds the children from a JSON array, OnBeginAction starts them all, and
 * OnUpdate updates all of them each tick. A loopBreak from any child is passed up at once.
 */
using LitJson;
namespace HotfixScript.Runtime
{
    [NodeDescAttr("并行容器",ActionNodeFieldType.Container)]
    public class Parallel:ActionNode
    {
        private ActionNode[] m_actionNodes;
        private int m_forIndex;
        private int m_actionCount;
        private ActionRunState m_currState = ActionRunState.runtime;
        protected override  void OnPushAction(JsonData jsonData)
        {
            m_actionCount = jsonData.Count;
            m_actionNodes = new ActionNode[m_actionCount];
            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i] = ActionParseHelper.ParseActionNode(jsonData[i]);
            }

            // With no children, the container is finished before it begins.
            if (m_actionCount == 0)
            {
                actionRunState = ActionRunState.finish;
            }
        }

        protected override  void OnBeginAction(IActionEntity actionEntity)
        {
            if (m_actionCount == 0)
            {
                actionRunState = ActionRunState.finish;
            }

            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i].BeginAction(actionEntity);
            }
        }

        protected override void OnUpdate(int milliDeltaTime,float deltaTime)
        {
            // Starts from finish each tick. Any child that is still running or in state none turns
            // it back to runtime.
            actionRunState = ActionRunState.finish;
            for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)
            {
                m_currState = m_actionNodes[m_forIndex].Update(milliDeltaTime,deltaTime);
                // loopBreak stops the scan, so later children are not updated this tick. It is
                // reported upward, which lets an enclosing LoopContainer end.
                if (m_currState == ActionRunState.loopBreak)
                {
                    actionRunState = m_currState;
                    break;
                }
                
                if (m_currState == ActionRunState.runtime || m_currState == ActionRunState.none)
                {
                    actionRunState = ActionRunState.runtime;  
                }
            }
        }

        protected override void OnDestroy()
        {
            for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)
            {
                m_actionNodes[m_forIndex].Destroy();
            }
        }
    }
}
