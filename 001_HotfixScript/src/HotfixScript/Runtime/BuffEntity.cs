/*
 * Applies one battle buff as a stacking modifier whose layer count lives in a saved BuffPro.
 * InitBuff either restores a saved buff and reapplies all of its layers, or creates or re-stacks a
 * buff and applies one layer. OnUpdate counts the remaining lifetime down and keeps BuffPro in
 * step, and OnDestroy reverses every applied layer and removes the saved record. Effects go
 * through BattleRuntime.Instance, so the battle must exist throughout the buff's lifetime.
 */
using DataConfig;
using HotfixScript.PropertyData;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 加成效果，战斗buff,作为常驻效果,区分主角召唤师(同天赋)
    /// </summary>
    class BuffEntity : EntityObject
    {
        public BuffEffectType effectType = BuffEffectType.property;
        private BuffConfig buffConfig;
        private DictionaryClass<int, PropertyValue> properValueDic;
        public float lifeTime;
        private BuffPro buffPro;
        /// <summary>
        /// Reads and writes the saved BuffPro, so InitBuff must have set buffPro before the first
        /// use.
        /// </summary>
        public int currLayer
        {
            get { return buffPro.currLayer; }
            set { buffPro.currLayer = value; }
        }

        /// <summary>
        /// The first call loads the config and the BuffPro; later calls on the same entity are
        /// re-applications. Id above zero restores saved BuffPro Id, while Id 0 adds a new BuffPro
        /// or stacks one more layer.
        /// </summary>
        public void InitBuff(int buffId, int Id)
        {
            if (buffConfig == null)
            {
                buffConfig = BuffConfigCategory.Instance.Get(buffId);
                effectType = (BuffEffectType)buffConfig.buffEffectType;
                if (effectType == BuffEffectType.property)
                {
                    properValueDic = ProxyConfigData.ParseProperty(buffConfig.property);
                }
                if(Id>0)
                {
                    buffPro = PlayerDatas.Instance.GetBuff(Id);
                    // The saved remaining time is in milliseconds; lifeTime is in seconds.
                    lifeTime = buffPro.lifeMilliTime*0.001f;
                }
                else
                {
                    buffPro = PlayerDatas.Instance.AddBuff(buffId);
                }
            }
            else
            {
                // At maxLayer a re-application only extends the lifetime by the config's lifeTime
                // and adds no further effect.
                if (currLayer >= buffConfig.maxLayer)
                {
                    lifeTime += buffConfig.lifeTime;
                    return;
                }
            }
            // Each new application adds a layer and resets the timer to the full lifetime, so a
            // re-stack does not keep the remaining time.
            if(Id==0)
            {
                currLayer++;
                lifeTime = buffConfig.lifeTime;
            }


            if (effectType == BuffEffectType.property)
            {
                if (properValueDic != null)
                {
                    // A restored buff applies its saved number of layers, for example three layers
                    // gives three applications, while a new layer applies once. effectTarget 1
                    // targets both the player and the summoners, 2 the player only, and any other
                    // value the summoners only.
                    for (int i = 0; i < (Id > 0 ? currLayer : 1); i++)
                    {
                        if (buffConfig.effectTarget == 1)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, true);
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, true);
                        }
                        else if (buffConfig.effectTarget == 2)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, true);
                        }
                        else
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, true);
                        }
                    }
                }
            }
            else if (effectType == BuffEffectType.bossClamp)
            {
                // If the property text is not an integer, TryParse yields 0 and nothing changes.
                int.TryParse(buffConfig.property, out int bossClampSubIndex);
                BattleRuntime.Instance.bossClampSubIndex += bossClampSubIndex;
            }else if(effectType==BuffEffectType.autoAttack)
            {
                BattleRuntime.Instance.isAutoAttack = true;
            }
            // A lifetime of -1 marks a permanent buff, which is never enabled and so never ticks
            // or expires.
            if(lifeTime > -1)
            {
                enabled = true;
            }
            UseBuffType();
        }
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // Written before the decrement, so the saved value lags by one frame.
            buffPro.lifeMilliTime = (int)(lifeTime * 1000f);
            if (lifeTime > 0)
            {
                lifeTime -= deltaTime;
            }
            else if(buffConfig.lifeTime == -1)
            {
                enabled = false;
            }
            else
            {
                Destroy();
            }
        }

        private void UseBuffType()
        {
            
        }

        protected override void OnDestroy()
        {
            if (effectType == BuffEffectType.property)
            {
                if (properValueDic != null)
                {
                    // Removes currLayer copies, which matches the layers added across InitBuff
                    // calls.
                    for (int i = 0; i < currLayer; i++)
                    {
                        if (buffConfig.effectTarget == 1)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, false);
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, false);
                        }
                        else if (buffConfig.effectTarget == 2)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, false);
                        }
                        else
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, false);
                        }
                    }
                }
            }else if (effectType == BuffEffectType.bossClamp)
            {
                int.TryParse(buffConfig.property, out int bossClampSubIndex);
                BattleRuntime.Instance.bossClampSubIndex -= bossClampSubIndex;
            }
            else if (effectType == BuffEffectType.autoAttack)
            {
                BattleRuntime.Instance.isAutoAttack = false;
            }

            // Drops the saved record and tells the battle to remove the buff by its config id.
            PlayerDatas.Instance.RemoveBuff(buffPro.Id);
            BattleRuntime.Instance.RemoveBuff(buffConfig.Id);
        }
    }
}
