/*
 * Runs its child actions one after another, and each tick resumes at the first child that is not
 * yet done. OnPushAction builds the children from a JSON array and OnBeginAction starts them all
 * together. OnUpdate reports the state of the last child it updated.
 */
using LitJson;
namespace HotfixScript.Runtime
{
    [NodeDescAttr("顺序容器",ActionNodeFieldType.Container)]
    public class Sequence :ActionNode
    {
        private ActionNode[] m_actionNodes;
        private int m_forIndex;
        private int m_actionCount;
        protected override  void OnPushAction(JsonData jsonData)
        {
            actionRunState = ActionRunState.runtime;
            m_forIndex = 0;
            m_actionCount = jsonData.Count;
            m_actionNodes = new ActionNode[m_actionCount];
            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i] = ActionParseHelper.ParseActionNode(jsonData[i]);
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
            // The scan restarts at index 0 every tick. Any state other than runtime or none moves
            // it on to the next child, so the container ends with whatever state the last child
            // reports.
            for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)  
            {
                actionRunState = m_actionNodes[m_forIndex].Update(milliDeltaTime,deltaTime);
                if (actionRunState == ActionRunState.runtime || actionRunState == ActionRunState.none)
                {
                    break;   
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
