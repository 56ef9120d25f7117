/*
 * Repeats a list of child actions as one sequence, and ends after a set number of passes or after
 * a set time. OnPushAction builds the children from a JSON array. OnBeginAction starts all the
 * children and clears the counters. Each OnUpdate runs the children in order until one is still
 * running, and restarts them all once the last one finishes. A child that returns loopBreak, or
 * elapsed time reaching loopTime, ends the container through Finish.
 */
using System.Data.Common;
using LitJson;
using UnityEngine;
namespace HotfixScript.Runtime
{
    [NodeDescAttr("循环容器",ActionNodeFieldType.Container)]
    public class LoopContainer :ActionNode
    {
        [NodeDescAttr("循环次数,填0则无限",ActionNodeFieldType.Int)]
        public int loopCount;
        [NodeDescAttr("循环时间,填0则无限",ActionNodeFieldType.Float)]
        public float loopTime;
        private ActionNode[] m_actionNodes;
        private int m_forIndex;
        private int m_actionCount;

        private int m_loopCount;
        private float m_loopTime;

        /// <summary>
        /// Kept from OnBeginAction so that each new pass can restart the children on the same
        /// entity.
        /// </summary>
        private IActionEntity actionEntity;
        protected override  void OnPushAction(JsonData jsonData)
        {
            actionRunState = ActionRunState.runtime;
            m_forIndex = 0;
            // jsonData is read as the array of child node definitions, and its Count sets the
            // child count.
            m_actionCount = jsonData.Count;
            m_actionNodes = new ActionNode[m_actionCount];
            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i] = ActionParseHelper.ParseActionNode(jsonData[i]);
            }
        }

        protected override  void OnBeginAction(IActionEntity actionEntity)
        {
            this.actionEntity = actionEntity;
            if (m_actionCount == 0)
            {
                actionRunState = ActionRunState.finish;
            }
            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[i].BeginAction(actionEntity);
            }

            m_loopCount = 0;
            m_loopTime = 0f;
        }

        protected override void OnUpdate(int milliDeltaTime,float deltaTime)
        {
            // Time is counted only when loopTime is positive, so 0 means no time limit. Example:
            // with loopTime 2 and frames of 0.5, the fourth update reaches 2 and finishes.
            if (loopTime > 0)
            {
                m_loopTime += deltaTime;
                if (m_loopTime >= loopTime)
                {
                    Finish();
                    return;
                }
            }

            // The scan starts from the first child on every update. Children that are done are
            // passed over, and the first one still running stops the scan, so the container takes
            // that child's state.
            for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)  
            {
                actionRunState = m_actionNodes[m_forIndex].Update(milliDeltaTime,deltaTime);
                if (actionRunState == ActionRunState.loopBreak)
                {
                    Finish();
                    return;
                }
                if (actionRunState == ActionRunState.runtime || actionRunState == ActionRunState.none)
                {
                    break;   
                }
            }

            if (actionRunState == ActionRunState.finish || actionRunState == ActionRunState.condiSuccess)
            {
                m_loopCount++;
                // Example: with loopCount 3, after the third full pass m_loopCount is 3 and the
                // method returns with the state still finish, so the container ends. With
                // loopCount 0 it never returns here.
                if (loopCount > 0 && m_loopCount >= loopCount)
                {
                    return;
                }
                // Sets the state back to running and restarts every child for the next pass.
                actionRunState = ActionRunState.runtime;
                for (int i = 0; i < m_actionCount; i++)
                {
                    m_actionNodes[i].BeginAction(actionEntity);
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
