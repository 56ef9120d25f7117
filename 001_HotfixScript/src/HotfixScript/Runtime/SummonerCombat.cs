/*
 * A summoner unit in battle. InitConfig binds its saved data and config, places it on its
 * formation slot, creates its view and computes its combat stats. CalcProperty rebuilds the
 * attack, crit and interval stats whenever buffs or properties change, or when this summoner or
 * its formation levels up. Each update accumulates time, and once the attack interval has elapsed,
 * Attack picks random monsters, applies crit and defence scaling and launches pooled HurtEntity
 * projectiles. Subscriptions are paired in OnInit and OnDestroy, and destruction also asks the
 * view layer to remove the unit.
 */
namespace HotfixScript.Runtime
{
    using DataConfig;
    using HotfixScript.PropertyData;
    using System.Collections.Generic;
    using UnityEngine;

    class SummonerCombat : UnitCombat
    {
        /// <summary>
        /// 召唤兽配置
        /// </summary>
        public SummonedConfig summonedConfig;

        public SummonedPro summonedPro;

        /// <summary>
        /// 大于0的攻击力
        /// 最终加成之前的攻击
        /// </summary>
        public NumberSuperValue attackValue;

        /// <summary>
        /// 秒伤输出
        /// </summary>
        public NumberSuperValue secoHurtValue;

        /// <summary>
        /// 暴击倍数
        /// </summary>
        public NumberSuperValue hitHurtRatio;

        /// <summary>
        /// 暴击几率
        /// </summary>
        public NumberSuperValue hitRatio;

        private float attackInterval;
        private float attackTime;

        public int configId => summonedConfig.Id;

        /// <summary>
        /// 1+ 攻速加成
        /// </summary>
        public float attackSpeed
        {
            get
            {
                // Config speed is scaled by the summed summoner attackSpeed property read as a
                // percent: config 2.0 with property 50 gives 2.0 × 1.5 = 3 attacks per second.
                return summonedConfig.attackSpeed * (1 + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.attackSpeed).ToFloat() * 0.01f);
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            EventSystem.Instance.AddEvent<int>(EventIdDefine.SummonerUpLevel, OnSummonerUpLevel);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.FormatUpLevel, OnFormatUpLevel);
            EventSystem.Instance.AddEvent(EventIdDefine.BuffChangeEvent, CalcProperty);
            EventSystem.Instance.AddEvent(EventIdDefine.PropertyChange, CalcProperty);

        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SummonerUpLevel, OnSummonerUpLevel);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.FormatUpLevel, OnFormatUpLevel);
            EventSystem.Instance.RemoveEvent(EventIdDefine.BuffChangeEvent, CalcProperty);
            EventSystem.Instance.RemoveEvent(EventIdDefine.PropertyChange, CalcProperty);

            // View removal is requested after unsubscribing, using the same object id the view was
            // created under.
            EventSystem.Instance.CallEvent(EventIdDefine.RemoveUnitView, objectId);

        }

        public void InitConfig(SummonedPro combatPro , int formationId)
        {
            this.summonedPro = combatPro;
            // For an unknown config id the method returns before summonedConfig is set, so
            // CalcProperty stays a no-op and the unit is never enabled for updates.
            if (!SummonedConfigCategory.Instance.Contain(this.summonedPro.configId))
            {
                return;
            }
            summonedConfig = SummonedConfigCategory.Instance.Get(this.summonedPro.configId);
            // The formation is set first because it assigns position, which CreateView reads and
            // which CalcProperty's formation attack lookup depends on.
            SetFormationId(formationId);
            CreateView(position.x, position.y);
            CalcProperty();
            enabled = true;
        }

        private void OnSummonerUpLevel(int Id)
        {
            if (this.summonedPro.Id == Id)
            {
                CalcProperty();
            }
        }

        private void OnFormatUpLevel(int configId)
        {
            if (currFormationId == configId)
            {
                CalcProperty();
            }
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // The timer resets to zero rather than subtracting the interval, so time left over
            // beyond the interval is dropped at each attack.
            attackTime += deltaTime;
            if (attackTime >= attackInterval)
            {
                attackTime = 0;
                Attack();
            }
        }

        public void Attack()
        {
            // An attackCount of zero or less means one target. The level may return fewer monsters
            // than requested, and the loop covers only those it returns.
            int count = summonedConfig.attackCount > 0 ? summonedConfig.attackCount : 1;
            List<MonsterCombat> combats = BattleRuntime.Instance.levelRuntime.GetRandomMonsterByCount(count);
            for(int i=0;i<combats.Count;++i)
            {
                NumberSuperValue realHurtValue = attackValue.Clone();
                MonsterConfig target = combats[i].monsterConfig;
                // A crit is automatic when hitRatio's eRight is 2 or more. Otherwise a roll of 0
                // to 99 below hitRatio counts as a crit, so a hitRatio of 25 gives a 25% chance.
                bool isHit = hitRatio.eRight >= 2 || GameRuntime.Instance.Random(0, 100) < hitRatio.ToFloat();
               
                if (isHit)
                {
                    // hitHurtRatio has already been divided by 100 in CalcProperty, so a ratio of
                    // 1.5 adds 150% on top of the base damage.
                    realHurtValue += realHurtValue * hitHurtRatio;
                }
                // Each matching defence passes a factor of 1 − defence × 0.01 to CalcMaxValueRatio
                // (20 defence gives 0.8). The damage-type defence is applied first, then the
                // range-type defence, and a defence of zero or less is skipped.
                if (summonedConfig.attackType == SummonerAttackType.Physical)
                {
                    if (target.phyDEF > 0)
                    {
                        realHurtValue = realHurtValue.CalcMaxValueRatio(1 - target.phyDEF * 0.01f);
                    }
                }
                else if (summonedConfig.attackType == SummonerAttackType.Magic)
                {
                    if (target.magicDEF > 0)
                    {
                        realHurtValue = realHurtValue.CalcMaxValueRatio(1 - target.magicDEF * 0.01f);
                    }
                }
                if (summonedConfig.nearOrfarType == NearOrfarAttackType.Near)
                {
                    if (target.nearDEF > 0)
                    {
                        realHurtValue = realHurtValue.CalcMaxValueRatio(1 - target.nearDEF * 0.01f);
                    }
                }
                else if (summonedConfig.nearOrfarType == NearOrfarAttackType.Far)
                {
                    if (target.farDEF > 0)
                    {
                        realHurtValue = realHurtValue.CalcMaxValueRatio(1 - target.farDEF * 0.01f);
                    }
                }
               
                // The projectile is taken from the pool by bullet effect id and attached as a
                // child of this unit before Init. On a crit the hurt type passed is None;
                // otherwise it is the attack type.
                HurtEntity hurtEntity = HurtEntityPool.Instance.Get(summonedConfig.bulletEffectId);
                AddEntityObject(hurtEntity);
                hurtEntity.Init(summonedPro.Id, summonedConfig.bulletEffectId, summonedConfig.hurtTime, realHurtValue, this.position, combats[i], isHit ? HurtType.None : summonedConfig.attackType, isHit);
            }
            EventSystem.Instance.CallEvent(EventIdDefine.PlayUnitAnima, objectId, "anima_2");

        }

        public void CalcProperty()
        {
            if (summonedConfig == null)
            {
                return;
            }
            // The interval is the reciprocal of attack speed, floored at 0.1 seconds, so speeds
            // above 10 per second attack no faster. A speed of 0 gives an infinite interval and no
            // attacks.
            attackInterval = 1 / Mathf.Abs(attackSpeed);
            if(attackInterval < 0.1f)
            {
                attackInterval = 0.1f;
            }

            attackValue = PlayerDatas.Instance.GetFormationAttackNumber(currFormationId);

            NumberSuperValue addRatio = new NumberSuperValue(0);

            if (summonedConfig.nearOrfarType == NearOrfarAttackType.Near)
            {
                addRatio += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.nearAddRatio);
            }
            else if (summonedConfig.nearOrfarType == NearOrfarAttackType.Far)
            {
                addRatio += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.farAddRatio);
            }

            if (summonedConfig.attackType == SummonerAttackType.Physical)
            {
                addRatio += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.physicsAddRatio);
            }
            else if (summonedConfig.attackType == SummonerAttackType.Magic)
            {
                addRatio += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.magicAddRatio);
            }

            addRatio += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.attackAddRatio);
            // addRatio sums the range, damage-type and general attack bonuses as percentages; for
            // example, a total of 30 turns 1000 into 1300.
            attackValue += attackValue * addRatio * 0.01f;
            // The value is then scaled by the config attackRatio percent and by 1 + star level:
            // ratio 50 at star 2 gives 1300 × 50 × 3 × 0.01 = 1950.
            attackValue = attackValue * new NumberSuperValue(summonedConfig.attackRatio) * (1 + this.summonedPro.starLevel) * 0.01f;

            
            hitRatio = BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.hitRatio);
            hitHurtRatio = BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.hitValueRatio);
            NumberSuperValue maxHitRatio = new NumberSuperValue(100);
            // Crit chance above 100 is converted into crit damage at 3 points per point over. For
            // example, a chance of 120 and damage of 150 give 210, which the next step turns into
            // the fraction 2.1.
            if (hitRatio > maxHitRatio)
            {
                hitHurtRatio += (hitRatio - maxHitRatio) * 3;//每多1%的暴击提升3%暴击伤害
            }
            hitHurtRatio *= 0.01f;

            //计算秒伤
            secoHurtValue = attackValue.CalcMaxValueRatio(1 / (attackInterval + summonedConfig.hurtTime));
        }

        public void CreateView(float x, float y)
        {
            // The view is created at the formation position passed from InitConfig, with z fixed
            // at 0.
            EventSystem.Instance.CallEvent(EventIdDefine.CreateUnitView, objectId, summonedConfig.animaAssetId, new Vector3(x, y, 0),1.5f,1);
        }
    }
}
