/*
 * Applies a treasure's two parsed effect lists to the battle property totals while the entity
 * lives. InitConfig loads the config, parses both effect strings and adds them, and OnDestroy
 * subtracts the same dictionaries. The config's effectTarget selects the receiver: 1 means both
 * player and summoners, 2 means the player only, and any other value means summoners only.
 */
namespace HotfixScript.Runtime
{
    using DataConfig;
    using HotfixScript.PropertyData;

    /// <summary>
    /// 装备属性效果
    /// </summary>
    class TreasureEntity : EntityObject
    {
        private DictionaryClass<int, PropertyValue> properValueDic1;
        private DictionaryClass<int, PropertyValue> properValueDic2;

        private TreasureConfig treasureConfig;

        protected override void OnInit()
        {
        }

        public void InitConfig(TreasurePro treasurePro)
        {
            this.treasureConfig = TreasureConfigCategory.Instance.Get(treasurePro.configId);

            // Both parsed dictionaries are kept as fields so OnDestroy can pass the identical
            // values back with isAdd false.
            properValueDic1 = ProxyConfigData.ParseProperty(treasurePro.effectData1);

            properValueDic2 = ProxyConfigData.ParseProperty(treasurePro.effectData2);

            UseProperty(properValueDic1,true);
            UseProperty(properValueDic2,true);
        }

        private void UseProperty(DictionaryClass<int, PropertyValue> properValueDic,bool isAdd)
        {
            // Adding and removing both skip when BattleRuntime is absent, so the totals balance
            // only if it exists both at init and at destroy. Null or empty dictionaries are
            // skipped as well.
            if (BattleRuntime.Instance == null)
            {
                return;
            }
            if (properValueDic != null && properValueDic.Count > 0)
            {
                if (treasureConfig.effectTarget == 1)
                {
                    BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, isAdd);
                    BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, isAdd);
                }
                else if (treasureConfig.effectTarget == 2)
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
            UseProperty(properValueDic1,false);
            UseProperty(properValueDic2,false);
        }
    }
}
