/*
 * Turns one equipment item's rolled words into property modifiers while the item is equipped.
 * InitConfig groups the words first by target and then by property id, summing repeats, and
 * applies each group once; OnDestroy removes the same groups. BattleRuntime.RefshEquip creates and
 * destroys these entities during every rebuild.
 */
using DataConfig;
using HotfixScript.PropertyData;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 装备实体
    /// </summary>
    class EquipEntity : EntityObject
    {
        /// <summary>
        /// Outer key is the word's addTo target, inner key the property config id.
        /// </summary>
        DictionaryClass<int, DictionaryClass<int, PropertyValue>> addToProperValueDic;

        protected override void OnInit()
        {
        }
        
        public void InitConfig( EquipPro equipPro)
        {
            addToProperValueDic = new DictionaryClass<int, DictionaryClass<int, PropertyValue>>();
            // An item with no result data or no words adds nothing, and OnDestroy then loops over
            // an empty map.
            if (equipPro.resultData != null)
            {
                if (equipPro.resultData.wordDatas != null && equipPro.resultData.wordDatas.Length>0)
                {
                    for (int i = 0; i < equipPro.resultData.wordDatas.Length; i++)
                    {
                        ParseWord(equipPro.resultData.wordDatas[i]);
                    }
                    for (int i = 0; i < addToProperValueDic.Count; i++)
                    {
                        int key = addToProperValueDic.GetKeyAt(i);
                        UseProperty(key, addToProperValueDic.GetValueAt(i), true);
                    }
                }
            }
        }
        private void ParseWord(WordData wordData)
        {
            EquipWordConfig equipWordConfig = EquipWordConfigCategory.Instance.Get(wordData.wordType);
            if (!addToProperValueDic.ContainsKey(equipWordConfig.addTo))
            {
                addToProperValueDic[equipWordConfig.addTo] = new DictionaryClass<int, PropertyValue>();
            }
            PropertyValue valueNum = new PropertyValue();
            // A percentage word fills valuePer, any other fills value.
            if (wordData.isPer)
            {
                valueNum.valuePer = new NumberSuperValue(wordData.valueStr);
            }
            else
            {
                valueNum.value = new NumberSuperValue(wordData.valueStr);
            }
            // Words with the same property id and target are summed into one PropertyValue before
            // it is applied.
            if (!addToProperValueDic[equipWordConfig.addTo].ContainsKey(wordData.configId))
            {
                addToProperValueDic[equipWordConfig.addTo].Add(wordData.configId, valueNum);
            }
            else
            {
                addToProperValueDic[equipWordConfig.addTo][wordData.configId] += valueNum;
            }

        }

        private void UseProperty(int addTo, DictionaryClass<int, PropertyValue> properValueDic,bool isAdd)
        {
            // Does nothing while no battle exists. Target 1 applies to both player and summoners,
            // 2 to the player only, and any other value to the summoners only.
            if(BattleRuntime.Instance==null)
            {
                return;
            }
            if (properValueDic != null && properValueDic.Count>0)
            {
                if (addTo == 1)
                {
                    BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, isAdd);
                    BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, isAdd);
                }
                else if (addTo == 2)
                {
                    BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, isAdd);
                }
                else
                {
                    BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, isAdd);
                }
            }
        }

        protected override void OnDestroy()
        {
            // Uses the same grouped values as InitConfig, so removal mirrors what was added.
            for (int i = 0; i < addToProperValueDic.Count; i++)
            {
                int key = addToProperValueDic.GetKeyAt(i);
                UseProperty(key, addToProperValueDic.GetValueAt(i), false);
            }
        }
    }
}
