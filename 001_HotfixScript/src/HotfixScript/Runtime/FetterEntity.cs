/*
 * Applies an active fetter's bonus on init and reverses it on destroy. BattleRuntime.RefshFetters
 * creates a FetterEntity when a fetter group reaches its required count and destroys it when the
 * count drops. InitConfig must run before OnDestroy, which reads the stored config.
 */
using DataConfig;
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 羁绊实体
    /// </summary>
    class FetterEntity : EntityObject
    {
        DictionaryClass<int, PropertyValue> properValueDic;
        FettersConfig fettersConfig;
        protected override void OnInit()
        {
        }
        
        public void InitConfig(FettersConfig fettersConfig)
        {
            this.fettersConfig = fettersConfig;
            // Only property and bossClamp effects are handled; any other effect type adds nothing
            // and removes nothing.
            BuffEffectType effectType = (BuffEffectType)fettersConfig.buffEffectType;
            switch (effectType)
            {
                case BuffEffectType.property:
                    properValueDic = ProxyConfigData.ParseProperty(fettersConfig.property);
                    if (properValueDic != null)
                    {
                        // effectTarget 1 targets both player and summoners, 2 the player only, and
                        // any other value the summoners only.
                        if (fettersConfig.effectTarget == 1)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, true);
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, true);
                        }
                        else if (fettersConfig.effectTarget == 2)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, true);
                        }
                        else
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, true);
                        }
                    }
                    break;
                case BuffEffectType.bossClamp:
                    // Non-numeric property text parses to 0, leaving the value unchanged.
                    int.TryParse(fettersConfig.property, out int bossClampSubIndex);
                    BattleRuntime.Instance.bossClampSubIndex += bossClampSubIndex;
                    break;
            }

        }

        protected override void OnDestroy()
        {
            // Uses the same config and parsed values as InitConfig, so the same amounts are
            // subtracted.
            BuffEffectType effectType = (BuffEffectType)fettersConfig.buffEffectType;
            switch (effectType)
            {
                case BuffEffectType.property:
                    if (properValueDic != null)
                    {
                        if (fettersConfig.effectTarget == 1)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, false);
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, false);
                        }
                        else if (fettersConfig.effectTarget == 2)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, false);
                        }
                        else
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, false);
                        }
                    }
                    break;
                case BuffEffectType.bossClamp:
                    int.TryParse(fettersConfig.property, out int bossClampSubIndex);
                    BattleRuntime.Instance.bossClampSubIndex -= bossClampSubIndex;
                    break;
            }

        }
    }
}
