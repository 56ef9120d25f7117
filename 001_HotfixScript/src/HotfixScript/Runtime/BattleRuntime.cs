/*
 * Holds the battle scene's state and rebuilds its child entities from the saved player data in
 * PlayerDatas. On init it publishes itself as the static Instance, adds the buff component, level
 * runtime and player unit, subscribes to UI events, then builds treasures, equipment and formation
 * summoners. The child entities it creates call back through Instance to add or remove property
 * modifiers, and every modifier passes through the buff component. Formation edits arrive as
 * events and either preview a change by hiding one unit or commit it and rebuild the summoner map.
 * Each update advances the saved game clock.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 战斗场景实体逻辑
    /// </summary>
    class BattleRuntime : EntityObject
    {
        /// <summary>
        /// 物理伤害系数
        /// </summary>
        public float physisAddRatio;
        /// <summary>
        /// 魔法伤害系数
        /// </summary>
        public float magicAddRatio;
        /// <summary>
        /// 伤害系数,优先级大于魔法与物理
        /// </summary>
        public float hurtAddRatio;
        public float goldAddRatio;
        public float soulAddRatio;
        public float materialAddRatio;
        public float materialAddNum = 0;
        /// <summary>
        /// BOSS挑战冷却减免,挑战失败后增加
        /// </summary>
        private int _bossClampSubNum = 0;
        /// <summary>
        /// Combines a stored part with the player's costBossMonsterNum property truncated to int,
        /// and the setter subtracts that property again, so reading back a written value returns it
        /// while the property is unchanged. Example: property 3, stored 2, get gives 5; "+= 4" sets
        /// 9 and stores 6. Buff and fetter entities adjust it only through += and -=, which
        /// therefore change the stored part alone.
        /// </summary>
        public int bossClampSubIndex
        {
            get
            {
               return _bossClampSubNum + (int)GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.costBossMonsterNum).ToFloat();
            }
            set
            {
                _bossClampSubNum = value - (int)GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.costBossMonsterNum).ToFloat();
            }
        }
        /// <summary>
        /// 关卡管理
        /// </summary>
        public LevelRuntime levelRuntime;
        /// <summary>
        /// 玩家数据
        /// </summary>
        public PlayerCombat mainRole;
        /// <summary>
        /// 守卫者
        /// </summary>
        private Dictionary<int, SummonerCombat> formationSummonerDic;
        /// <summary>
        /// 羁绊
        /// </summary>
        private Dictionary<int, FetterEntity> fetterEntityDic;
        /// <summary>
        /// 宝物
        /// </summary>
        private Dictionary<int,TreasureEntity> treasureEntityDic;
        /// <summary>
        /// 装备,战斗使用的装备
        /// </summary>
        private Dictionary<int, EquipEntity> equipEntityDic;
        /// <summary>
        /// 记录mainSpecial技能攻击所有守护者 攻击力
        /// </summary>
        public DictionaryClass<int, NumberSuperValue> attackHurtLogDic;
        /// <summary>
        /// 是否是编辑守卫者
        /// </summary>
        public bool isFormationEditState;
        /// <summary>
        /// 临时存放，用来判定在上阵界面改变上阵顺序，守护者未改变
        /// </summary>
        private int editTempFormationId = 0;
        /// <summary>
        /// Every property query and modifier in this class is forwarded here, so it must exist
        /// before any child entity that applies properties is created.
        /// </summary>
        private BattleBuffComp battleBuffComp;
        /// <summary>
        /// Set in OnInit and cleared in OnDestroy; buff, fetter, equip and hurt entities reach the
        /// battle only through this reference.
        /// </summary>
        public static BattleRuntime Instance = null;
        protected override void OnInit()
        {
            // Assigned first because the entities created below call BattleRuntime.Instance during
            // their own initialisation.
            Instance = this;

            fetterEntityDic = new Dictionary<int, FetterEntity>();
            treasureEntityDic = new Dictionary<int, TreasureEntity>();
            equipEntityDic = new Dictionary<int, EquipEntity>();
            attackHurtLogDic = new DictionaryClass<int, NumberSuperValue>();

            //多段计时
            gameTime = PlayerDatas.Instance.playerPro.gameTime;
            // Turns on OnUpdate so the game clock and timers run.
            enabled = true;

            // Created before the level, units and item entities so that restored buffs and later
            // property modifiers have a place to be recorded.
            battleBuffComp = AddEntityObject<BattleBuffComp>();
            battleBuffComp.CheckSaveDataBuff(); //读档的buff

            // monsterPos is a field initializer, so it already holds its value when passed here.
            levelRuntime = AddEntityObject<LevelRuntime>();
            levelRuntime.Init( monsterPos);
            formationSummonerDic = new Dictionary<int, SummonerCombat>();
            // The player unit must exist before RefshFormationSummoner, which sets its formation
            // id and recalculates its properties.
            mainRole = AddEntityObject<PlayerCombat>();
            mainRole.InitConfig(PlayerDatas.Instance.PlayerFormationId);
            // Each subscription here has a matching RemoveEvent in OnDestroy with the same type
            // arguments and handler.
            EventSystem.Instance.AddEvent<int, int>(EventIdDefine.ThreeCardSelect, OnThreeCardSelect);
            EventSystem.Instance.AddEvent(EventIdDefine.OpenFormationEdit, OnOpenFormationEdit);
            EventSystem.Instance.AddEvent(EventIdDefine.CloseFormationEdit, OnCloseFormationEdit);
            EventSystem.Instance.AddEvent<int, int, bool>(EventIdDefine.SetUnitCambatFormation, OnSetUnitCambatFormation);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SkillUseEvent, OnUseSkill);
            EventSystem.Instance.AddEvent<int, bool>(EventIdDefine.SetUnitActiveByFormation, OnSetUnitActiveByFormation);

            // Equipment and treasures are applied before the summoners are built, so the first
            // CalcProperty pass in RefshFormationSummoner already sees their modifiers.
            RefshTreasure();
            RefshEquip();
            RefshFormationSummoner();
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent<int, int>(EventIdDefine.ThreeCardSelect, OnThreeCardSelect);
            EventSystem.Instance.RemoveEvent(EventIdDefine.OpenFormationEdit, OnOpenFormationEdit);
            EventSystem.Instance.RemoveEvent(EventIdDefine.CloseFormationEdit, OnCloseFormationEdit);
            EventSystem.Instance.RemoveEvent<int, int, bool>(EventIdDefine.SetUnitCambatFormation, OnSetUnitCambatFormation);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SkillUseEvent, OnUseSkill);
            EventSystem.Instance.RemoveEvent<int, bool>(EventIdDefine.SetUnitActiveByFormation, OnSetUnitActiveByFormation);
            // The base teardown runs while Instance still points here; Instance is cleared only
            // afterwards.
            base.OnDestroy();

            Instance = null;
        }
        public ulong gameTime;
        public bool isAutoAttack = false;
        private float timeSeco = 0f;
        /// <summary>
        /// gameTime counts milliseconds and is written back to playerPro on every frame so the
        /// saved value stays current.
        /// </summary>
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            gameTime += (ulong)milliDeltaTime;
            PlayerDatas.Instance.playerPro.gameTime = gameTime;

            // The check comes before adding deltaTime and the counter is reset to zero, so the
            // call happens roughly once per second and any fraction beyond one second is dropped.
            if (timeSeco >= 1f)
            {
                timeSeco = 0f;
                PlayerDatas.Instance.TimerPaiqianTask();
            }
            timeSeco += deltaTime;

            // BackUpLostLevel is called on every frame on which the level's deadline in battlePro
            // is earlier than the clock.
            if (PlayerDatas.Instance.battlePro.levelLifeTime < gameTime)
            {
                levelRuntime.BackUpLostLevel();
            }

        }
        /// <summary>
        /// 刷新守护者信息
        /// </summary>
        public void RefshFormationSummoner()
        {
            // Rebuilding the formation also resets the per-summoner attack log that
            // AddAttackHurtLog accumulates into.
            attackHurtLogDic = new DictionaryClass<int, NumberSuperValue>();
            List<int> removeFormationIdlist = new List<int>();
            List<SummonerCombat> summonerCombatlist = new List<SummonerCombat>();
            // Compares each existing unit with the saved slot it is keyed by. Example: slot 1 held
            // summoner 7 and the player moved 7 to slot 3; slot 1 now reports another id, so key 1
            // is queued for removal and, as summoner 7 is found in slot 3, the same entity is
            // re-keyed to 3 instead of being destroyed. A summoner no longer in any slot is
            // destroyed.
            foreach (var item in formationSummonerDic)
            {
                if (PlayerDatas.Instance.GetFormationDataPro(item.Key).summonerId != item.Value.summonedPro.Id) //上阵序列没守护者
                {
                    removeFormationIdlist.Add(item.Key);
                    FormationDataPro formationDataPro = PlayerDatas.Instance.GetFormationDataBySummonerId(item.Value.summonedPro.Id);
                    if (formationDataPro == null)
                    {
                        item.Value.Destroy();
                    }
                    else
                    {
                        item.Value.SetFormationId(formationDataPro.configId);
                        summonerCombatlist.Add(item.Value);
                    }
                }
            }
            // Removals and re-inserts are deferred until after the foreach because a Dictionary
            // cannot be changed while it is being enumerated.
            for (int i = 0; i < removeFormationIdlist.Count; i++)
            {
                formationSummonerDic.Remove(removeFormationIdlist[i]);
            }
            for (int i = 0; i < summonerCombatlist.Count; i++)
            {
                formationSummonerDic.Add(summonerCombatlist[i].currFormationId, summonerCombatlist[i]);
            }
            // Any saved slot that has a summoner id above zero but no entity yet gets a new unit;
            // empty slots are skipped.
            for (int i = 0; i < PlayerDatas.Instance.battlePro.formations.Length; i++)
            {
                var formation = PlayerDatas.Instance.battlePro.formations[i];
                if (!formationSummonerDic.ContainsKey(formation.configId))
                {
                    if (formation.summonerId > 0)
                    {
                        //该位置添加守护者
                        AddOrChangeSummonerCombat(formation.summonerId, formation.configId);
                    }
                }
            }
            mainRole.SetFormationId(PlayerDatas.Instance.PlayerFormationId);

            // All summoner properties are recalculated, then fetters are refreshed, then the
            // player unit is recalculated; this is the order the calls run in.
            foreach (var item in formationSummonerDic)
            {
                item.Value.CalcProperty();
            }
            RefshFetters();
            mainRole.CalcProperty();

            // Raised with no arguments after every rebuild.
            EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation);
        }
        /// <summary>
        /// 刷新羁绊
        /// </summary>
        private void RefshFetters()
        {
            // Fetter configs with groupId of zero or less are ignored. A fetter becomes active
            // when the formation's count for its group reaches config.count, and is destroyed when
            // the count falls below it; an already active fetter is left as it is, so its
            // modifiers are not applied twice.
            foreach (var item in FettersConfigCategory.Instance.GetAll())
            {
                FettersConfig fettersConfig = item.Value;
                if (fettersConfig.groupId > 0)
                {
                    if (PlayerDatas.Instance.GetFormationFettersNum(fettersConfig.groupId) >= fettersConfig.count)
                    {
                        if (!fetterEntityDic.ContainsKey(item.Key))
                        {
                            fetterEntityDic.Add(item.Key, AddEntityObject<FetterEntity>());
                            fetterEntityDic[item.Key].InitConfig(item.Value);
                        }
                    }
                    else
                    {
                        if (fetterEntityDic.ContainsKey(item.Key))
                        {
                            fetterEntityDic[item.Key].Destroy();
                            fetterEntityDic.Remove(item.Key);
                        }
                    }
                }
            }
        }

        public void RefshTreasure()
        {
            // A null treasure array leaves the existing treasure entities in place. Otherwise all
            // of them are destroyed and rebuilt from the bag; configIds missing from
            // TreasureConfigCategory are skipped, and a repeated configId keeps only its first
            // entry.
            var treasures = PlayerDatas.Instance.treasureBag.treasures;
            if (treasures != null)
            {
                foreach (var item in treasureEntityDic)
                {
                    item.Value.Destroy();
                }
                treasureEntityDic.Clear();
                for (int i = 0; i < treasures.Length; i++)
                {
                    TreasurePro treasurePro = treasures[i];
                    if (TreasureConfigCategory.Instance.Contain(treasurePro.configId)&& !treasureEntityDic.ContainsKey(treasurePro.configId))
                    {
                        treasureEntityDic.Add(treasurePro.configId, AddEntityObject<TreasureEntity>());
                        treasureEntityDic[treasurePro.configId].InitConfig(treasurePro);
                    }
                }
            }
            // Raised whether or not the bag was null.
            EventSystem.Instance.CallEvent(EventIdDefine.BattleLevelChange);
        }
        public void RefshEquip()
        {
            // Same rebuild pattern as treasures, keyed by equip Id. Each entry is looked up again
            // in PlayerDatas, and ids that no longer resolve are skipped. Destroying an
            // EquipEntity removes the modifiers it had added, so the full rebuild does not leave
            // them counted twice.
            var useEquips = PlayerDatas.Instance.battleBag.useEquips;
            if (useEquips != null)
            {
                foreach (var item in equipEntityDic)
                {
                    item.Value.Destroy();
                }
                equipEntityDic.Clear();
                for (int i = 0; i < useEquips.Length; i++)
                {
                    EquipPro equip = PlayerDatas.Instance.GetEquipPro(useEquips[i].Id);
                    if (equip != null)
                    {
                        if (!equipEntityDic.ContainsKey(equip.Id))
                        {
                            equipEntityDic.Add(equip.Id, AddEntityObject<EquipEntity>());
                            equipEntityDic[equip.Id].InitConfig(equip);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing if the summoner id is unknown. The slot must not already be in the map,
        /// because Dictionary.Add throws on a duplicate key; RefshFormationSummoner calls this only
        /// for slots missing from the map.
        /// </summary>
        public void AddOrChangeSummonerCombat(int Id, int formationConfigId)
        {
            SummonedPro summonedPro = PlayerDatas.Instance.GetSummoned(Id);
            if (summonedPro == null)
            {
                return;
            }
            SummonerCombat summonerCombat = AddEntityObject<SummonerCombat>();
            summonerCombat.InitConfig(summonedPro, formationConfigId);
            formationSummonerDic.Add(formationConfigId, summonerCombat);
            EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActive, summonerCombat.objectId, true);
        }
        /// <summary>
        /// Grants one copy of the chosen summoner, removes that three-card drop from the player
        /// data and announces the new summoner.
        /// </summary>
        private void OnThreeCardSelect(int threeId, int summonerId)
        {
            PlayerDatas.Instance.AddSummonerd(summonerId, 1, 0);
            PlayerDatas.Instance.RemoveThreeDrop(threeId);
            EventSystem.Instance.CallEvent(EventIdDefine.SummonerAddChange, summonerId);
        }
        private void OnOpenFormationEdit()
        {
            isFormationEditState = true;
        }
        private void OnCloseFormationEdit()
        {
            isFormationEditState = false;
        }

        /// <summary>
        /// A preview hides the unit that sits in the target slot, and the next call of this handler
        /// shows it again. Example: dragging a summoner that is not in any slot over slot 2 with
        /// isOver false hides slot 2's unit and sets editTempFormationId to 2. Releasing it with
        /// isOver true shows that unit again, then saves the assignment and rebuilds.
        /// </summary>
        private void OnSetUnitCambatFormation(int summonerId, int formationId, bool isOver)
        {
            // The player's own temporary summoner id controls the player unit instead: it is
            // hidden when the formation id is 0 and shown for any other slot.
            if (summonerId == PlayerDatas.Instance.playerPro.playerTempSummonerId)
            {
                if (formationId == 0)
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActive, mainRole.objectId, false);
                }
                else
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActive, mainRole.objectId, true);
                }
            }
            // Shows the unit hidden by the previous preview before handling the new request, so at
            // most one unit stays hidden.
            if(editTempFormationId > 0)
            {
                if (formationSummonerDic.ContainsKey(editTempFormationId))
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActive, formationSummonerDic[editTempFormationId].objectId, true);
                }
                editTempFormationId = 0;
            }

            // Only a summoner that is not yet in a slot can be previewed; a drop with isOver true,
            // or a move of a summoner already in a slot, is saved at once.
            if (!isOver && PlayerDatas.Instance.GetFormationDataBySummonerId(summonerId) == null) //临时改变上阵状态
            {
                if(formationSummonerDic.ContainsKey(formationId))
                {
                    editTempFormationId = formationId;
                    EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActive, formationSummonerDic[formationId].objectId, false);
                }

            }
            else
            {
                PlayerDatas.Instance.SetSummonerToFormation(summonerId, formationId);
                RefshFormationSummoner();
            }
        }

        /// <summary>
        /// Offsets shared by the slot tables below; they shift positions right, left and down so
        /// the rows sit on a slant.
        /// </summary>
        private static float obliqueRight = 1f;
        private static float obliqueLeft = 0.5f;
        private static float obliqueDownUp = -0.5f;
        private Vector2 mainPos = new Vector2(-2.9f + obliqueRight - obliqueLeft, 2.16f + obliqueDownUp);
        /// <summary>
        /// The near and far tables have six entries each, the plane table four and the other table
        /// three, all indexed by GetPos with a 1-based slot.
        /// </summary>
        private Vector2[] nearPos = new Vector2[] {
            new Vector2(-1.8f+obliqueRight,3.87f+obliqueDownUp*2),
            new Vector2(-1.8f+obliqueRight-obliqueLeft,2.16f+obliqueDownUp), 
            new Vector2(-1.8f+obliqueRight-obliqueLeft*2,0.45f),
            new Vector2(-2.9f+obliqueRight,3.87f+obliqueDownUp*2),
            new Vector2(-2.9f+obliqueRight-obliqueLeft*2,0.45f),
            new Vector2(-2.9f+obliqueRight-obliqueLeft,2.16f+obliqueDownUp)
            };
        private Vector2[] farPos = new Vector2[] {
            new Vector2(-4f+obliqueRight,3.87f+obliqueDownUp*2),
            new Vector2(-4f+obliqueRight-obliqueLeft,2.16f+obliqueDownUp), 
            new Vector2(-4f+obliqueRight-obliqueLeft*2,0.45f),
            new Vector2(-5.1f+obliqueRight,3.87f+obliqueDownUp*2),
            new Vector2(-5.1f+obliqueRight-obliqueLeft,2.16f+obliqueDownUp),
            new Vector2(-5.1f+obliqueRight-obliqueLeft*2,0.45f)
            };
        private Vector2[] planePos = new Vector2[] {
            new Vector2(-1.8f+obliqueRight,6.32f+obliqueDownUp*2), 
            new Vector2(-2.9f+obliqueRight-obliqueLeft*0.5f,6.32f+obliqueDownUp*2),
            new Vector2(-4f+obliqueRight-obliqueLeft,6.32f+obliqueDownUp*2),
            new Vector2(-5.1f+obliqueRight-obliqueLeft*1.5f,6.32f+obliqueDownUp*2)
            };
        private Vector2[] otherPos = new Vector2[] {
            new Vector2(4.5f,-0.3f),
            new Vector2(2.75f,-0.3f),
            new Vector2(0.96f,-0.3f)
            };
        /// <summary>
        /// Passed to LevelRuntime.Init during OnInit.
        /// </summary>
        public Vector2 monsterPos = new Vector2(3.17f, 3.5f);
        /// <summary>
        /// 通过站位获得坐标
        /// </summary>
        /// <param name="formationType"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private Vector2 GetPos(FormationType formationType, int pos)
        {
            // pos is 1-based, so slot 1 maps to index 0; a pos of 0 or one beyond the table's
            // length throws IndexOutOfRangeException. Any formation type other than near, far or
            // plane uses the otherPos table.
            if (formationType == FormationType.near)
            {
                return nearPos[pos - 1];
            }
            else if (formationType == FormationType.far)
            {
                return farPos[pos - 1];
            }
            else if (formationType == FormationType.plane)
            {
                return planePos[pos - 1];
            }
            else
            {
                return otherPos[pos - 1];
            }

        }

        /// <summary>
        /// 获得最高攻击力
        /// </summary>
        /// <returns></returns>
        public NumberSuperValue GetSummonerMaxAttack()
        {
            // Scans the SummonerCombat children returned by GetEntityObjectList; it starts from
            // zero, so with no summoners the result is zero.
            NumberSuperValue maxValue = new NumberSuperValue(0f);
            List<SummonerCombat> summoners = GetEntityObjectList<SummonerCombat>();
            for (int i = 0; i < summoners.Count; i++)
            {
                if (summoners[i].attackValue > maxValue)
                {
                    maxValue = summoners[i].attackValue;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// 获得最大攻速
        /// </summary>
        /// <returns></returns>
        public float GetSummonerMaxAttackSpeed()
        {
            // Same scan for attack speed; it returns 0 when there are no summoners.
            float maxValue = 0;
            List<SummonerCombat> summoners = GetEntityObjectList<SummonerCombat>();
            for (int i = 0; i < summoners.Count; i++)
            {
                if (summoners[i].attackSpeed > maxValue)
                {
                    maxValue = summoners[i].attackSpeed;
                }
            }
            return maxValue;
        }
        /// <summary>
        /// 总秒伤
        /// </summary>
        /// <returns></returns>
        public NumberSuperValue GetSummonerSecoHurt()
        {
            // Adds up the per-second damage of every summoner child and skips those whose value
            // equals NumberSuperValue.Zero.
            NumberSuperValue sumValue = new NumberSuperValue(0f);
            List<SummonerCombat> summoners = GetEntityObjectList<SummonerCombat>();
            for (int i = 0; i < summoners.Count; i++)
            {
                if (summoners[i].secoHurtValue != NumberSuperValue.Zero)
                {
                    sumValue += summoners[i].secoHurtValue;
                }
            }
            return sumValue;
        }

        /// <summary>
        /// Reads the combined value for a player or summoner property from the buff component.
        /// </summary>
        public NumberSuperValue GetPropertyUnitValue(PropertyUnitType unitType,int propertyId)
        {
            return battleBuffComp.GetPropertyUnitValue(unitType, propertyId);
        }

        /// <summary>
        /// PropertyChange is raised once for each call, so a modifier aimed at both player and
        /// summoners raises it twice.
        /// </summary>
        public void AddCalcPropertyUnitValue(PropertyUnitType unitType, DictionaryClass<int, PropertyValue> addProperty, bool add)
        {
            battleBuffComp.AddCalcPropertyUnitValue(unitType, addProperty, add);
            EventSystem.Instance.CallEvent(EventIdDefine.PropertyChange);
        }

        public int Random(int a,int b)
        {
            return GameRuntime.Instance.Random(a, b);
        }
        public float Random(float a, float b)
        {
            return GameRuntime.Instance.Random(a, b);
        }

        /// <summary>
        /// The gold bonus is the sum of three player properties from the buff component.
        /// </summary>
        public NumberSuperValue GetAllGoldAddRatio()
        {
            return (
            GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.dropGoldAddRatio) +//增益属性
            GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.reLifeNumGoldAddRatio)+ //宝物加成
            GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.historyHighLevelIdGoldAddRatio)//debuff减益
            );
        }

        public NumberSuperValue GetSummonedAllHitRatio()
        {
            return GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.hitRatio);
        }
        public NumberSuperValue GetSummonedAllHitValueRatio()
        {
            return GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.hitValueRatio);
        }
        public NumberSuperValue GetSummonedAllAttackSpeedRatio()
        {
            return GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.attackSpeed);
        }
        public void OnUseSkill(int configId)
        {
        }

        /// <summary>
        /// Shows or hides the unit whose slot holds the given summoner; summoners that are not in
        /// any slot, or slots without a unit, are ignored.
        /// </summary>
        private void OnSetUnitActiveByFormation(int summonerId, bool isActive)
        {
            FormationDataPro formationDataPro = PlayerDatas.Instance.GetFormationDataBySummonerId(summonerId);
            if (formationDataPro != null&& formationSummonerDic.ContainsKey(formationDataPro.configId))
            {
                EventSystem.Instance.CallEvent(EventIdDefine.SetUnitActive, formationSummonerDic[formationDataPro.configId].objectId, isActive);
            }
        }
        /// <summary>
        /// Returns null for a slot that has no unit.
        /// </summary>
        public SummonerCombat GetSummonerCombat(int formationId)
        {
            if (formationSummonerDic.ContainsKey(formationId))
            {
                return formationSummonerDic[formationId];
            }
            return null;
        }
        public void AddBuff(int buffId)
        {
            battleBuffComp.AddBuff(buffId, 0);
        }
        public void RemoveBuff(int buffId)
        {
            battleBuffComp.RemoveBuff(buffId);
        }

        /// <summary>
        /// Accumulates attack per id until RefshFormationSummoner replaces the log with a new one.
        /// </summary>
        public void AddAttackHurtLog(int id, NumberSuperValue attack)
        {
            if (!attackHurtLogDic.ContainsKey(id))
            {
                attackHurtLogDic.Add(id, attack);
            }
            else
            {
                attackHurtLogDic[id] += attack;
            }
        }
    }
}
