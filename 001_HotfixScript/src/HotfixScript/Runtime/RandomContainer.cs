/*
 * Picks a random number of distinct children each time it begins and runs only those, either one
 * after another or all at once, depending on isParallel. OnBeginAction draws the count and the
 * indices through the entity's Random method and stores the indices in m_indexList. OnUpdate then
 * walks that list instead of the full child array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
namespace HotfixScript.Runtime
{
    [NodeDescAttr("随机容器",ActionNodeFieldType.Container)]
    public class RandomContainer :ActionNode
    {
        [NodeDescAttr("随机数量Min",ActionNodeFieldType.Int)]
        public int randomMin;
        [NodeDescAttr("随机数量Max",ActionNodeFieldType.Int)]
        public int randomMax;
        [NodeDescAttr("是否并行",ActionNodeFieldType.Bool)]
        public bool isParallel;
        
        private ActionNode[] m_actionNodes;
        private int m_forIndex;
        private int m_actionCount;
        private ActionRunState m_currState = ActionRunState.runtime;

        private List<int> m_indexList;
        protected override void OnPushAction(JsonData jsonData)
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

        protected override void OnBeginAction(IActionEntity actionEntity)
        {
            // Later in this method m_actionCount is shrunk to the number picked, so it is reset
            // from the array length before each new draw.
            m_actionCount = m_actionNodes.Length;
            if (m_actionCount == 0)
            {
                actionRunState = ActionRunState.finish;
                return;
            }
            
            List<int> temp = new List<int>();
            for (int i = 0; i < m_actionCount; i++)
            {
                temp.Add(i);
            }

            // The count is drawn from the entity's Random, called with randomMin and randomMax +
            // 1.
            int randomCount = actionEntity.Random(randomMin, randomMax + 1);
            m_indexList = new List<int>(randomCount);
            // Draws without repeats, because each picked index is removed from temp. Example: with
            // three children and a count of 2, temp starts as [0,1,2]; a draw of 1 adds 1 and
            // leaves [0,2]; a draw of 0 then adds 0, giving [1,0]. A count above the child count
            // stops once temp is empty.
            while (temp.Count > 0 && m_indexList.Count < randomCount)
            {
                // The result indexes temp, so Random must return a value from 0 up to temp.Count -
                // 1.
                int randIndex = actionEntity.Random(0,temp.Count);
                m_indexList.Add(temp[randIndex]);
                temp.RemoveAt(randIndex);
            }

            m_actionCount = m_indexList.Count;
            for (int i = 0; i < m_actionCount; i++)
            {
                m_actionNodes[m_indexList[i]].BeginAction(actionEntity);
            }
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // In parallel mode the container is finished unless a picked child is still running or
            // in state none.
            if (isParallel)
            {
                actionRunState = ActionRunState.finish;
                for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)
                {
                    m_currState = m_actionNodes[m_indexList[m_forIndex]].Update(milliDeltaTime,deltaTime);
                    if (m_currState == ActionRunState.runtime || m_currState == ActionRunState.none)
                    {
                        actionRunState = ActionRunState.runtime;  
                    }
                }

                return;
            }

            // In sequential mode it stops at the first picked child that is still running, and the
            // container takes the state of the last child updated (finished when none was picked).
            actionRunState = ActionRunState.finish;
            for (m_forIndex = 0; m_forIndex < m_actionCount; m_forIndex++)  
            {
                actionRunState = m_actionNodes[m_indexList[m_forIndex]].Update(milliDeltaTime,deltaTime);
                if (actionRunState == ActionRunState.runtime || actionRunState == ActionRunState.none)
                {
                    break;   
                }
            }
        }

        protected override void OnDestroy()
        {
            for (m_forIndex = 0; m_forIndex < m_actionNodes.Length; m_forIndex++)
            {
                m_actionNodes[m_forIndex].Destroy();
            }
        }
    }
}
