/*
 * Runs a wave-based battle loop in which a shared level HP pool is split across a random group of
 * monsters, and clearing the pool pays out gold and drops and then advances the level.
 * LevelRuntime keeps level progress, the HP pool and gold in PlayerDatas so they persist, and
 * turns a level into a timed boss level once a counter of cleared normal levels reaches a
 * threshold. PlayerCombat works out its attack stats from player properties and, whenever its
 * cooldown is over, creates HurtEntity objects aimed at monsters that LevelRuntime picks at
 * random. PropertyUnitComp merges flat and percentage property contributions into one value per
 * property id. LevelRuntime needs OnInit and then Init(pos) before any damage is applied, and its
 * changes reach the views only through EventSystem events.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DataConfig;
using HUnityFrame;
using HotfixScript.PropertyData;
namespace HotfixScript.Runtime
{
    /// <summary>
    /// 关卡系统
    /// </summary>
    internal class LevelRuntime : EntityObject
    {


        /// <summary>
        /// 当前关卡id
        /// </summary>
        public int currLevelId
        {
            get
            {
                // The level id lives in PlayerDatas, so it persists across sessions; Init reads it
                // to decide between a fresh start and a resume.
                return PlayerDatas.Instance.CurrLevelId;
            }
            set
            {
                // Every assignment raises BattleLevelChange, including the currLevelId++ in
                // NextLevelMonster and the fallback in BackUpLostLevel.
                PlayerDatas.Instance.CurrLevelId = value;
                EventSystem.Instance.CallEvent(EventIdDefine.BattleLevelChange);
            }
        }
        /// <summary>
        /// 玩家当前金币
        /// </summary>
        public NumberSuperValue Gold
        {
            get
            {
                return PlayerDatas.Instance.Gold;
            }
            set
            {
                // Compound updates such as Gold += x read through the getter and write through
                // this setter, so each one raises GoldUpdate.
                PlayerDatas.Instance.Gold = value;
                EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
            }
        }
        /// <summary>
        /// 本关卡最大血量it
        /// </summary>
        public NumberSuperValue maxHp;
        /// <summary>
        /// 当前关卡血量Value
        /// </summary>
        public NumberSuperValue currHp
        {
            get
            {
                // The remaining pool that all living monsters share. Each hit reduces it, and the
                // level is cleared when it reaches zero or the last monster dies.
                return PlayerDatas.Instance.LevelHp;
            }
            set
            {
                PlayerDatas.Instance.LevelHp = value;
            }
        }
        /// <summary>
        /// boss的关卡总血量
        /// </summary>
        public NumberSuperValue maxBossHp
        {
            get
            {
                // The boss HP of the current tier, used as the base for every level. It is scaled
                // up once per boss tier in NextLevelMonster, and normal levels take a random
                // percentage of it.
                return PlayerDatas.Instance.LevelMaxHp;
            }
            set
            {
                PlayerDatas.Instance.LevelMaxHp = value;
            }
        }
        /// <summary>
        /// 当前累计金币
        /// </summary>
        public NumberSuperValue addLevelGold;
        /// <summary>
        /// boss的累计金币
        /// </summary>
        public NumberSuperValue addLevelBossGold
        {
            get
            {
                // The boss gold of the current tier, persisted and scaled together with maxBossHp.
                return PlayerDatas.Instance.LevelAddGold;
            }
            set
            {
                PlayerDatas.Instance.LevelAddGold = value;
            }
        }
        /// <summary>
        /// 关卡怪物扣除血量的单位为10的次方
        /// </summary>
        public int level_hp_NumberUnit_split = 10;
        /// <summary>
        /// 怪物类型
        /// </summary>
        public MonsterType monsterType;
        /// <summary>
        /// 当前存在的本关卡怪物
        /// </summary>
        List<MonsterCombat> monsterCombatList;
        /// <summary>
        /// 怪物出生点
        /// </summary>
        Vector2 monsterCreatePos;
        /// <summary>
        /// Every level drop config. CalcLevelOverResult filters them on each boss clear by their
        /// clampLevel range.
        /// </summary>
        List<LevelDropConfig> levelDropConfigs;
        /// <summary>
        /// 可获得装备
        /// </summary>
        List<EquipConfig> equipDropConfigs;
        /// <summary>
        /// 可获得消耗品
        /// </summary>
        List<ConsumablesConfig> consumablesDropConfigs;
        /// <summary>
        /// 可获得随从物
        /// </summary>
        List<SummonedConfig> summonedConfigs;
        /// <summary>
        /// 关卡怪物随机种
        /// </summary>
        List<int> monsterKeys;
        /// <summary>
        /// boss关卡持续时间
        /// </summary>
        int levelLifeTime;
        /// <summary>
        /// 怪物属性比斜
        /// </summary>
        float[] monsterHpRatios;
        /// <summary>
        /// A percentage range for normal-level gold, read from a config string of the form
        /// "min,max", in the same way as monsterHpRatios.
        /// </summary>
        float[] monsterGoldRatios;
        /// <summary>
        /// 波次中愤怒boss出现阈值
        /// </summary>
        int bossCreateThreshold;

        protected override void OnInit()
        {
            // Snapshots of the config tables taken once at startup; CalcDropType and
            // CreateLevelMonster pick random entries from them by index.
            equipDropConfigs = new List<EquipConfig>(EquipConfigCategory.Instance.GetAll().Values);
            consumablesDropConfigs = new List<ConsumablesConfig>(ConsumablesConfigCategory.Instance.GetAll().Values);
            summonedConfigs = new List<SummonedConfig>(SummonedConfigCategory.Instance.GetAll().Values);
            // Monster ids are picked from these keys at random, so every configured monster can
            // appear in any level.
            monsterKeys = new List<int>(MonsterConfigCategory.Instance.GetAll().Keys);
        }
        public void Init(Vector2 pos)
        {
            // Init must run before AddHurt, GetRandomMonsterByCount or CreateLevelMonster, because
            // it creates monsterCombatList and reads every config value they depend on.
            monsterCreatePos = ExCommonStatic.GetFormationAdaptaPos(pos);
            monsterCombatList = new List<MonsterCombat>();
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.bossCreateThreshold).pamas, out bossCreateThreshold);
            // A missing or unparsable threshold leaves 0, and the code falls back to 8 normal
            // levels per boss cycle.
            if (bossCreateThreshold == 0)
            {
                bossCreateThreshold = 8;
            }
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.levelLifeTime).pamas, out levelLifeTime);
            monsterHpRatios = new float[2];
            // The ratio config must hold at least two comma-separated values; with fewer, indexing
            // [1] throws IndexOutOfRangeException. A value that fails to parse stays 0.
            string[] singleHpValues = GameConfigCategory.Instance.Get(GameConfigType.monsterHPRatio).pamas.Split(',');
            float.TryParse(singleHpValues[0], out monsterHpRatios[0]);
            float.TryParse(singleHpValues[1], out monsterHpRatios[1]);
            monsterGoldRatios = new float[2];
            string[] singleGoldValues = GameConfigCategory.Instance.Get(GameConfigType.monsterGoldRatio).pamas.Split(',');
            float.TryParse(singleGoldValues[0], out monsterGoldRatios[0]);
            float.TryParse(singleGoldValues[1], out monsterGoldRatios[1]);
            levelDropConfigs = new List<LevelDropConfig>(LevelDropConfigCategory.Instance.GetAll().Values);
            // Id 0 means a fresh save: base HP and gold come from config, and NextLevelMonster
            // then advances to level 1 and spawns its monsters.
            if (currLevelId == 0)
            {
                int maxHpValue = 0;
                int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.initLevelHp).pamas, out maxHpValue);
                int addGold = 0;
                int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.initLevelGold).pamas, out addGold);
                maxBossHp = new NumberSuperValue(maxHpValue);
                addLevelBossGold = new NumberSuperValue(addGold);
                addLevelGold = new NumberSuperValue(addGold);
                maxHp = new NumberSuperValue(maxHpValue);
                NextLevelMonster();
            }
            else
            {
                // Resume path: maxHp and addLevelGold are rebuilt from the persisted boss values.
                // A normal level rolls a new random ratio, so its maxHp can differ from the value
                // before saving.
                if (PlayerDatas.Instance.battlePro.isBossLevel)
                {
                    maxHp = maxBossHp.Clone();
                    addLevelGold = addLevelBossGold.Clone();
                }
                else
                {

                    maxHp = maxBossHp.CalcMaxValueRatio(BattleRuntime.Instance.Random(monsterHpRatios[0], monsterHpRatios[1]) * (0.01f));

                    addLevelGold = addLevelBossGold.CalcMaxValueRatio(BattleRuntime.Instance.Random(monsterGoldRatios[0], monsterGoldRatios[1]) * (0.01f));
                }
                // false keeps the persisted currHp, so a resumed level continues with the pool it
                // had instead of a full one.
                CreateLevelMonster(false);
            }
        }

        /// <summary>
        /// Drops back from a boss level to the level before it, but only when the stored previous
        /// id is at least 1 and the current id is exactly one past it.
        /// </summary>
        public void BackUpLostLevel()
        {
            if (!PlayerDatas.Instance.battlePro.isBossLevel)
            {
                return;
            }
            if (PlayerDatas.Instance.upLostLevelPro.levelId < 1)
            {
                return;
            }
            if (currLevelId - 1== PlayerDatas.Instance.upLostLevelPro.levelId)
            {
                // isBossLevel is left true, so the following clear takes the retry branch of
                // NextLevelMonster, which rebuilds the boss at this same level.
                EventSystem.Instance.CallEvent<string>(EventIdDefine.PopupText, "挑战失败");
                currLevelId = PlayerDatas.Instance.upLostLevelPro.levelId;
                maxHp = maxBossHp.Clone();
                CreateLevelMonster(true);
            }
        }
        /// <summary>
        /// 下一关
        /// </summary>
        public void NextLevelMonster()
        {
            // Resets every attacker's damage log entry to a new zero value at the start of each
            // level.
            for (int i = 0; i < BattleRuntime.Instance.attackHurtLogDic.Count; i++)
            {
                BattleRuntime.Instance.attackHurtLogDic[BattleRuntime.Instance.attackHurtLogDic.GetKeyAt(i)] = new NumberSuperValue();
            }
            if (PlayerDatas.Instance.battlePro.isBossLevel)
            {
                // The current id equals the stored previous id only after a BackUpLostLevel
                // fallback. Clearing in that state rebuilds the boss at full HP without advancing.
                if (currLevelId == PlayerDatas.Instance.upLostLevelPro.levelId)
                {
                    maxHp = maxBossHp.Clone();
                    CreateLevelMonster(true);
                    return;
                }
                else
                {
                    // The boss was beaten, so the boss cycle resets: normal mode, counter back to
                    // zero, timer cleared.
                    PlayerDatas.Instance.battlePro.isBossLevel = false;
                    PlayerDatas.Instance.battlePro.bossClampIndex = 0;
                    PlayerDatas.Instance.battlePro.levelLifeTime = 0;
                    // The jump chance is a percentage compared with a roll from Random(0, 100).
                    // For example, a jumpCurrLevelRatio of 25 jumps when the roll is below 25.
                    float rp = BattleRuntime.Instance.Random(0, 100);
                    NumberSuperValue rv = BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.jumpCurrLevelRatio);
                    if (rp < rv.ToFloat())
                    {
                        rv = BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.jumpLevelNum);
                        int levelCount = (int)rv.ToFloat();

                        // Scales the tier levelCount + 1 times. For jumpLevelNum 2 this runs three
                        // times, raising levelBossNum by 3 and paying gold for the two skipped
                        // tiers (i > 0).
                        for (int i = 0; i < levelCount+1; i++)
                        {
                            PlayerDatas.Instance.battlePro.levelBossNum++;
                            maxBossHp = ExCommonStatic.GetRatioNumberSuperValue(RatioEnumType.levelHpRatio, maxBossHp, PlayerDatas.Instance.battlePro.levelBossNum);
                            addLevelBossGold = ExCommonStatic.GetRatioNumberSuperValue(RatioEnumType.goldDropRatio, addLevelBossGold, PlayerDatas.Instance.battlePro.levelBossNum);
                            if (i > 0)
                            {
                                addLevelGold = addLevelBossGold.Clone();
                                // isBossLevel was already set to false above, so these payouts
                                // give only bonus-adjusted gold and no item drops.
                                CalcLevelOverResult();
                            }
    
                        }
                    }
                    else
                    {
                        PlayerDatas.Instance.battlePro.levelBossNum++;
                        maxBossHp = ExCommonStatic.GetRatioNumberSuperValue(RatioEnumType.levelHpRatio, maxBossHp, PlayerDatas.Instance.battlePro.levelBossNum);
                        addLevelBossGold = ExCommonStatic.GetRatioNumberSuperValue(RatioEnumType.goldDropRatio, addLevelBossGold, PlayerDatas.Instance.battlePro.levelBossNum);
                    }
                    // Keeps the highest boss tier ever reached; GetProperty-based gold bonuses can
                    // read it through historyHighLevelIdGoldAddRatio.
                    if(PlayerDatas.Instance.battlePro.levelBossNum > PlayerDatas.Instance.dataLogPro.historyHighLevelId)
                    {
                        PlayerDatas.Instance.dataLogPro.historyHighLevelId = PlayerDatas.Instance.battlePro.levelBossNum;
                    }
                    if(PlayerDatas.Instance.AddThreeDrop(0, true))
                    {
                        EventSystem.Instance.CallEvent<string>(EventIdDefine.PopupText, "获得三选一卡");
                        EventSystem.Instance.CallEvent<int, string>(EventIdDefine.PopupText, 0, "+1");
                    }
               
                }
            }
            // The id being left is stored as the fallback target for BackUpLostLevel before the id
            // moves on.
            PlayerDatas.Instance.upLostLevelPro.levelId = currLevelId;
            currLevelId++;
            if (!PlayerDatas.Instance.battlePro.isBossLevel)
            {
                PlayerDatas.Instance.battlePro.bossClampIndex++;
                // Each normal level cleared adds one. With a threshold of 8 and bossClampSubIndex
                // 0, the eighth increment marks the level just entered as a boss level.
                if (PlayerDatas.Instance.battlePro.bossClampIndex >= (bossCreateThreshold + BattleRuntime.Instance.bossClampSubIndex))
                {
                    PlayerDatas.Instance.battlePro.isBossLevel = true;

                }
            }
            if (PlayerDatas.Instance.battlePro.isBossLevel)
            {
                // levelLifeTime is multiplied by 1000 to match the millisecond game clock. For
                // example, 30 with a 50 percent battleBossTimeAddRatio gives 30000 × 1.5 = 45000,
                // and the deadline is gameMilliTime + 45000.
                ulong boosTime = (ulong)levelLifeTime * 1000ul;
                float boosTimeValue = boosTime;
                NumberSuperValue rv = BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player,PropertyDefine.battleBossTimeAddRatio);
                boosTime = (ulong)(boosTimeValue * (1+rv.ToFloat()*0.01f));
                PlayerDatas.Instance.battlePro.levelLifeTime = PlayerDatas.Instance.gameMilliTime + boosTime;
                maxHp = maxBossHp.Clone();
                addLevelGold = addLevelBossGold.Clone();
            }
            else
                    {
                // A normal level gets a random percentage of the boss values. For example, ratios
                // "20,40" with a roll of 30 give 30 percent of maxBossHp.
                maxHp = maxBossHp.CalcMaxValueRatio(BattleRuntime.Instance.Random(monsterHpRatios[0], monsterHpRatios[1]) * (0.01f));
                addLevelGold = addLevelBossGold.CalcMaxValueRatio(BattleRuntime.Instance.Random(monsterGoldRatios[0], monsterGoldRatios[1]) * (0.01f));
            }
            CreateLevelMonster(true);
        }
        /// <summary>
        /// 创建统一怪物血量
        /// </summary>
        void CreateLevelMonster(bool isUpdateCurrHP = true)
        {
            // Any remaining monsters are destroyed first, so the list holds only the new group.
            for (int i = 0; i < monsterCombatList.Count; i++)
            {
                monsterCombatList[i].Destroy();
            }
            monsterCombatList.Clear();
            if (PlayerDatas.Instance.battlePro.isBossLevel)
            {
                // The cost ratio is a percentage taken off maxHp. For example, 1000 HP with a
                // ratio of 20 leaves 800.
                maxHp -= maxHp * BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.levelBossHPCostRatio) * 0.01f;
            }
            else
            {
                maxHp -= maxHp * BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.levelMonsterHPCostRatio) * 0.01f;
            }
            //静态属性 每次杀出所有怪物，并重整血量
            if (isUpdateCurrHP)
            {
                currHp = maxHp.Clone();
            }
            // The group size is random. The pool is split evenly, so 900 HP across 3 monsters
            // gives 300 each, and the sum of monster HP matches currHp.
            int monsterCount = BattleRuntime.Instance.Random(1, 9);
            NumberSuperValue monsterHp = currHp.CalcMaxValueRatio(1.0f / monsterCount);
            float charCreateX = -1f;
            float charCreateY = 0f;
            for (int i = 0; i < monsterCount; i++)
            {
                int monsterId = monsterKeys[GameRuntime.Instance.Random(0, monsterKeys.Count)];
                MonsterCombat monsterCombat = AddEntityObject<MonsterCombat>();
                // Spawn offsets run from left to right with shrinking steps and alternating
                // height. The first four positions are (-1,0), (-1,1.2), (-0.2,-1.2) and
                // (0.4,1.2), each added to monsterCreatePos.
                Vector2 monsterAddPos = new Vector2(monsterCreatePos.x + charCreateX, monsterCreatePos.y + charCreateY);
                if (i > 0)
                {
                    charCreateX += 1 - i / 5f;
                    charCreateY = -charCreateY;
                }
                // The first monster sits on the baseline; setting Y after it starts the
                // alternation at 1.2.
                if (i == 0)
                {
                    charCreateY = 1.2f;
                }
                monsterCombat.InitConfig(monsterId, monsterAddPos.x, monsterAddPos.y, monsterHp);
                monsterCombatList.Add(monsterCombat);
            }
            EventSystem.Instance.CallEvent(EventIdDefine.LevelHpChange);
            EventSystem.Instance.CallEvent(EventIdDefine.BattleLevelChange);
        }
        /// <summary>
        /// Returns a random subset of at most count living monsters. The same list instance is
        /// cleared and refilled on each call, so a caller must use the result before calling again.
        /// </summary>
        public List<MonsterCombat> GetRandomMonsterByCount(int count)
        {
            getMonsterlist.Clear();
            for (int i = 0; i < monsterCombatList.Count; i++)
            {
                getMonsterlist.Add(monsterCombatList[i]);
            }
            if (monsterCombatList.Count > count)
            {
                // Removes the surplus at random. For example, 5 monsters and count 2 remove 3
                // random entries.
                count = monsterCombatList.Count - count;
                for (int i = 0; i < count; i++)
                {
                    getMonsterlist.RemoveAt(GameRuntime.Instance.Random(0, getMonsterlist.Count));
                }
            }
            return getMonsterlist;
        }
        List<MonsterCombat> getMonsterlist = new List<MonsterCombat>();
        public int GetBossMaxClamp()
        {
            // The number of normal levels needed for a boss, as used by NextLevelMonster's
            // threshold check.
            return bossCreateThreshold + BattleRuntime.Instance.bossClampSubIndex;
        }
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {

        }


        /// <summary>
        /// Destroys the monsters this runtime spawned; monsterCombatList must already exist, which
        /// Init guarantees.
        /// </summary>
        protected override void OnDestroy()
        {
            for (int i = 0; i < monsterCombatList.Count; i++)
            {
                monsterCombatList[i].Destroy();
            }
        }

        /// <summary>
        /// 造成伤害
        /// </summary>
        /// <param name="attack"></param>
        public void AddHurt(int Id, NumberSuperValue attack, MonsterCombat target, int attackHurtType, bool isHit)
        {
            // A dead target is skipped entirely, so hits in flight at the moment a monster dies
            // add no damage log, popup or HP change.
            if (target.isDie)
            {
                return;
            }
            BattleRuntime.Instance.AddAttackHurtLog(Id, attack);
            if(PlayerDatas.Instance.settingPro.isOpenPopupHurt)
            {
                EventSystem.Instance.CallEvent<NumberSuperValue, float, float, int, bool>(EventIdDefine.PopupTextHurt, attack, target.position.x, target.position.y, attackHurtType, isHit);
            }
            // A hit kills the target when it meets the target's remaining HP, or when the shared
            // pool or the monster list is already empty.
            if (attack >= target.currHp || currHp <= NumberSuperValue.Zero || monsterCombatList.Count == 0)
            {
                target.isDie = true;
                target.Destroy();
                for (int i = 0; i < monsterCombatList.Count; i++)
                {
                    // The target is matched by objectId, and only the first match is removed.
                    if (monsterCombatList[i].objectId == target.objectId)
                    {
                        monsterCombatList.RemoveAt(i);
                        break;
                    }
                }
                // The level is cleared when no monsters are left, or when the dead monster held at
                // least as much HP as the pool has left.
                if (monsterCombatList.Count == 0 || target.currHp >= currHp)
                {
                    currHp = new NumberSuperValue(0f);
                    for (int i = 0; i < monsterCombatList.Count; i++)
                    {
                        monsterCombatList[i].Destroy();
                    }
                    monsterCombatList.Clear();
                    // Rewards are computed before NextLevelMonster changes the tier, so they use
                    // the values of the level just cleared.
                    CalcLevelOverResult();
                    NextLevelMonster();
                }
                else
                {
                    // Only the target's remaining HP comes off the pool, not the overkill. For
                    // example, a pool of 900, a target with 300 left and a hit of 500 leave 600.
                    currHp -= target.currHp;
                }
            }
            else
            {
                target.currHp -= attack;
                // A hit that does not kill takes the same amount from the target and from the
                // shared pool, keeping their totals in step.
                currHp -= attack;
            }
            EventSystem.Instance.CallEvent(EventIdDefine.LevelHpChange);
        }

        /// <summary>
        /// 每次怪物死亡的时候添加1点掉落，每次通关添加500点掉落通过玩家，装备，项链等加成
        /// </summary>
        public void AddCurrLevelGold()
        {
            // Adds the level's base gold with no bonus ratios, unlike CalcLevelOverResult.
            Gold += addLevelGold;
        }
        /// <summary>
        /// 计算结算掉落 金币，材料，装备，消耗品，必要时可添加随从
        /// </summary>
        void CalcLevelOverResult()
        {
            // The three gold bonuses are percentages that are added together. For example, 100
            // gold with bonuses 10, 20 and 5 gives 100 + 100 × 35 × 0.01 = 135.
            NumberSuperValue gold = addLevelGold;
            NumberSuperValue bossDropRatio = BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.historyHighLevelIdGoldAddRatio);
            bossDropRatio += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.dropGoldAddRatio);
            bossDropRatio += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.reLifeNumGoldAddRatio);
            gold += gold * bossDropRatio * 0.01f;
            Gold += gold;

            // Item drops are given only for boss levels that are cleared before the boss deadline.
            if (!PlayerDatas.Instance.battlePro.isBossLevel)
            {
                return;
            }
            if (PlayerDatas.Instance.battlePro.levelLifeTime < PlayerDatas.Instance.playerPro.gameTime)
            {
                return;
            }
            //处理额外掉落信息
            List<LevelDropConfig> dropConfigs = new List<LevelDropConfig>();
            for (int i = 0; i < levelDropConfigs.Count; i++)
            {
                // clampLevel must have the form "min~max", and both bounds are inclusive; a string
                // without '~' makes levelClamps[1] throw IndexOutOfRangeException.
                string[] levelClamps = levelDropConfigs[i].clampLevel.Split('~');
                int minClampLevel;
                int.TryParse(levelClamps[0], out minClampLevel);
                int maxClampLevel;
                int.TryParse(levelClamps[1], out maxClampLevel);
                if (PlayerDatas.Instance.battlePro.levelBossNum >= minClampLevel
                    && PlayerDatas.Instance.battlePro.levelBossNum <= maxClampLevel)
                {
                    dropConfigs.Add(levelDropConfigs[i]);
                }
            }
            if (dropConfigs.Count == 0)
            {
                return;
            }
            for (int i = 0; i < dropConfigs.Count; i++)
            {
                if (dropConfigs[i].dropValue == null || dropConfigs[i].dropValue.Length == 0)
                {
                    continue;
                }
                // levelDeno holds the weights for dropValue. An index that is out of range or
                // negative gives nothing for that config.
                int idnex = RandomHelper.RandomByWeight(dropConfigs[i].levelDeno);
                if (idnex > -1 && idnex < dropConfigs[i].dropValue.Length)
                {
                    CalcDropType(dropConfigs[i].dropType, dropConfigs[i].dropValue[idnex]);
                }
            }
        }

        void CalcDropType(int dropType, int dropValue)
        {
            // A drop value of 0 means no drop.
            if (dropValue == 0)
            {
                return;
            }
            if (dropType == DropType.Consumables)
            {
                // The drop value only selects how the item is picked: a ThreeSelectOne id with
                // summonerIds picks one of those ids, and anything else picks a random consumable.
                if (ThreeSelectOneConfigCategory.Instance.Contain(dropValue))
                {
                    ThreeSelectOneConfig threeSelectOneConfig = ThreeSelectOneConfigCategory.Instance.Get(dropValue);
                    if (threeSelectOneConfig.summonerIds != null && threeSelectOneConfig.summonerIds.Length != 0)
                    {
                        dropValue = threeSelectOneConfig.summonerIds[BattleRuntime.Instance.Random(0, threeSelectOneConfig.summonerIds.Length)];
                    }
                    else
                    {
                        dropValue = consumablesDropConfigs[BattleRuntime.Instance.Random(0, consumablesDropConfigs.Count)].Id;
                    }
                }
                else
                {
                    dropValue = consumablesDropConfigs[BattleRuntime.Instance.Random(0, consumablesDropConfigs.Count)].Id;
                }
                PlayerDatas.Instance.AddToBattleBag(ItemType.Consumables, dropValue, 1);
                // The popup names the item when it exists in the consumables table, and otherwise
                // shows a generic +1 message.
                if (ConsumablesConfigCategory.Instance.Contain(dropValue))
                {
                    ConsumablesConfig consumablesConfig = ConsumablesConfigCategory.Instance.Get(dropValue);
                    EventSystem.Instance.CallEvent<string>(EventIdDefine.PopupText, "获得消耗品：" + consumablesConfig.name);
                }
                else
                {
                    EventSystem.Instance.CallEvent<string>(EventIdDefine.PopupText, "获得消耗品*1");
                }
            }
            else if (dropType == DropType.Equip)
            {
                // Same selection as for consumables, but it falls back to a random equipment
                // config; other drop types are ignored.
                if (ThreeSelectOneConfigCategory.Instance.Contain(dropValue))
                {
                    ThreeSelectOneConfig threeSelectOneConfig = ThreeSelectOneConfigCategory.Instance.Get(dropValue);
                    if (threeSelectOneConfig.summonerIds != null && threeSelectOneConfig.summonerIds.Length != 0)
                    {
                        dropValue = threeSelectOneConfig.summonerIds[BattleRuntime.Instance.Random(0, threeSelectOneConfig.summonerIds.Length)];
                    }
                    else
                    {
                        dropValue = equipDropConfigs[BattleRuntime.Instance.Random(0, equipDropConfigs.Count)].Id;
                    }
                }
                else
                {
                    dropValue = equipDropConfigs[BattleRuntime.Instance.Random(0, equipDropConfigs.Count)].Id;
                }
                PlayerDatas.Instance.AddEquip(dropValue, 0);
                // The equipment popup is shown only for ids found in the equipment table, with its
                // name coloured by quality.
                if (EquipConfigCategory.Instance.Contain(dropValue))
                {
                    EquipConfig equipConfig = EquipConfigCategory.Instance.Get(dropValue);
                    EventSystem.Instance.CallEvent<string>(EventIdDefine.PopupText, "获得装备：" + ExCommonStatic.GetEquipQualityColorName(equipConfig.name, equipConfig.quality));
                }
            }
        }

        /// <summary>
        /// 通过点击坐标询问周围是否有怪物，有则弹出怪物信息,角色根据目标进行修改
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void IsCalcClickToMonsterPopupInfo(float x, float y)
        {
            // Shows info for the first monster within 0.5 units of the tap; when monsters overlap,
            // the earliest in the list wins. The null check covers taps that arrive before Init.
            Vector2 p = new Vector2(x, y);
            if (monsterCombatList != null)
            {
                for (int i = 0; i < monsterCombatList.Count; i++)
                {
                    if ((p - monsterCombatList[i].position).magnitude < 0.5f)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.BattleSelectMonsterInfo, monsterCombatList[i].currHp, monsterCombatList[i].monsterConfig.Id);
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 战斗怪物组件
    /// </summary>
    internal class MonsterCombat : UnitCombat
    {
        /// <summary>
        /// Set on InitConfig and cleared on death, so AddHurt can ignore hits on a monster that has
        /// already been destroyed.
        /// </summary>
        public bool isDie;
        public NumberSuperValue currHp;
        public MonsterConfig monsterConfig;
        /// <summary>
        /// hp is this monster's share of the level pool as computed by CreateLevelMonster.
        /// </summary>
        public void InitConfig(int id, float x, float y, NumberSuperValue hp)
        {
            isDie = false;
            monsterConfig = MonsterConfigCategory.Instance.Get(id);
            currHp = hp;
            CreateView(x, y);
        }
        public void CreateView(float x, float y)
        {
            position = new Vector2(x, y);
            // z is given the y value, so the view's depth follows its vertical position.
            EventSystem.Instance.CallEvent(EventIdDefine.CreateUnitView, objectId, monsterConfig.animaAssetId, new Vector3(x, y, y), monsterConfig.scale,-1);
        }

        protected override void OnDestroy()
        {
            // Marking the monster dead here covers every destroy path, including level resets that
            // never go through AddHurt.
            isDie = true;
            EventSystem.Instance.CallEvent(EventIdDefine.RemoveUnitView, objectId);
        }
    }
    /// <summary>
    /// 战斗角色组件
    /// </summary>
    internal class PlayerCombat : UnitCombat
    {
        /// <summary>
        /// 玩家角色
        /// </summary>
        PlayerConfig playerConfig;
        public int configId
        {
            get
            {
                return playerConfig.Id;
            }
        }
        public int level
        {
            get
            {
                return PlayerDatas.Instance.battlePro.playerLevel;
            }
        }
        /// <summary>
        /// 当前角色总攻击力可使用的攻击力
        /// </summary>
        public NumberSuperValue currTatolAttack;
        /// <summary>
        /// 攻击力
        /// </summary>
        public NumberSuperValue attackValue;
        /// <summary>
        /// 攻击速度
        /// </summary>
        public float attackSpeed
        {
            get
            {
                return (playerConfig.attackSpeed) * (1f + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.attackSpeed).ToFloat() * 0.01f);
            }
        }
        /// <summary>
        /// 暴击伤害增幅 暴击大幅提升攻击
        /// </summary>
        public NumberSuperValue hitHurtRatio;
        /// <summary>
        /// 会心一击概率
        /// </summary>
        public NumberSuperValue hitRatio;
        /// <summary>
        /// 攻击间隔等于攻击速度取倒数
        /// </summary>
        float attackInterval;
        /// <summary>
        /// 攻击CD时间
        /// </summary>
        float attackCDTime;
        /// <summary>
        /// 玩家攻击的技能
        /// </summary>
        SkillConfig skillConfig;
        /// <summary>
        /// 武器冲击波
        /// </summary>
        WeaponEntity weaponEntity;
        /// <summary>
        /// Each event added here is removed in OnDestroy with the same handler, so both lists must
        /// change together.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            weaponEntity = AddEntityObject<WeaponEntity>();
            EventSystem.Instance.AddEvent(EventIdDefine.PropertyChange, CalcProperty);
            EventSystem.Instance.AddEvent(EventIdDefine.SkillUseEvent, CalcProperty);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.FormatUpLevel, OnFormatUpLevel);
            EventSystem.Instance.AddEvent(EventIdDefine.ClickAttack, Attack);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventSystem.Instance.RemoveEvent(EventIdDefine.PropertyChange, CalcProperty);
            EventSystem.Instance.RemoveEvent(EventIdDefine.SkillUseEvent, CalcProperty);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.FormatUpLevel, OnFormatUpLevel);
            EventSystem.Instance.RemoveEvent(EventIdDefine.ClickAttack, Attack);
            EventSystem.Instance.CallEvent(EventIdDefine.RemoveUnitView, objectId);
        }
        public void InitConfig(int formationId)
        {



            // playerConfig must be loaded before CreateView and CalcProperty, and SetFormationId
            // must come before CalcProperty because the attack value is read per formation.
            playerConfig = PlayerConfigCategory.Instance.Get(PlayerDatas.Instance.playerPro.heroId);
            SetFormationId(formationId);
            CreateView(position.x, position.y);
            CalcProperty();
            enabled = true;
        }
        void OnFormatUpLevel(int configId)
        {
            // Only an upgrade to this unit's own formation triggers a recalculation.
            if (currFormationId == configId)
            {
                CalcProperty();
            }
        }
        public void CalcProperty()
        {
            // Interval in seconds, with a floor of 0.1. For example, base speed 2 with a 50
            // percent bonus gives 3, so 1/3 s; speed 20 would give 0.05, which is raised to 0.1. A
            // speed of 0 gives float infinity.
            attackInterval = 1.0f / Mathf.Abs(this.attackSpeed);
            if (attackInterval < 0.1f)
            {
                attackInterval = 0.1f;
            }
            attackValue = PlayerDatas.Instance.GetFormationAttackNumber(currFormationId);

            hitRatio = BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.hitRatio);
            hitHurtRatio = BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.hitValueRatio);
            NumberSuperValue maxHitRatio = new NumberSuperValue(100f);
            // Crit chance above 100 percent is turned into extra crit damage at 3 to 1. For
            // example, a chance of 120 with damage 50 gives 50 + 20 × 3 = 110, stored as 1.1.
            if (hitRatio > maxHitRatio)
            {
                hitHurtRatio += (hitRatio - maxHitRatio) * 3f;
            }
            hitHurtRatio *= 0.01f;
            SkillPro pro = PlayerDatas.Instance.GetSkillPro(PlayerDatas.Instance.playerPro.equipSkillId);
            // skillConfig changes only when the equipped skill resolves to a known config;
            // otherwise the previous skill stays.
            if (pro != null)
            {
                if (SkillConfigCategory.Instance.Contain(pro.configId))
                {
                    skillConfig = SkillConfigCategory.Instance.Get(pro.configId);
                }
            }
            if (skillConfig != null)
            {
                weaponEntity.Init(skillConfig.Id);
            }
        }
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            base.OnUpdate(milliDeltaTime, deltaTime);
            // The cooldown is counted in seconds with deltaTime; no attack is made on the frame it
            // runs out.
            if (attackCDTime > 0)
            {
                attackCDTime -= deltaTime;
                return;
            }
            if (BattleRuntime.Instance.isAutoAttack)
            {
                Attack();
            }

        }

        /// <summary>
        /// 攻击
        /// </summary>
        public void Attack()
        {

            // Called both by auto-attack and by the ClickAttack event, so the cooldown check stops
            // clicks from bypassing the interval.
            if (attackCDTime > 0)
            {
                return;
            }
            if (skillConfig == null)
            {
                return;
            }
            int bulletId = skillConfig.bulletId;
            attackCDTime = attackInterval;
            // The shared list from GetRandomMonsterByCount is used right away in the loop below,
            // before anything else can refill it.
            List<MonsterCombat> monsters = BattleRuntime.Instance.levelRuntime.GetRandomMonsterByCount(skillConfig.attackCount);
            NumberSuperValue attackNumber = attackValue.Clone();
            NumberSuperValue attackRatioAdd = new NumberSuperValue();
            if (skillConfig.nearOrfarType == 1)
            {
                attackRatioAdd += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.nearAddRatio);
            }
            else if (skillConfig.nearOrfarType == 2)
            {
                attackRatioAdd += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.farAddRatio);
            }
            if (skillConfig.attackType == 1)
            {
                attackRatioAdd += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio);
            }
            else if (skillConfig.attackType == 2)
            {
                attackRatioAdd += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.magicAddRatio);
            }
            attackRatioAdd += BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.attackAddRatio);
            // Percentage bonuses are added together before being applied. For example, 1000 attack
            // with 30 + 20 percent gives 1500, and a skill attackRatio of 120 then makes
            // currTatolAttack 1800.
            attackNumber += attackNumber * attackRatioAdd * 0.01f;
            this.currTatolAttack = attackNumber * new NumberSuperValue(skillConfig.attackRatio) * 0.01f;
            for (int i = 0; i < monsters.Count; i++)
            {
                HurtEntity hurtEntity = HurtEntityPool.Instance.Get(bulletId);
                AddEntityObject(hurtEntity);
                MonsterConfig monsterConfig = monsters[i].monsterConfig;

                NumberSuperValue currEntityAttack = currTatolAttack.Clone();
                // When hitRatio.eRight is 2 or more the hit always crits; otherwise a roll from 0
                // to 100 is compared with the crit percentage.
                bool isHit = hitRatio.eRight >= 2 || (GameRuntime.Instance.Random(0, 100) < hitRatio.ToFloat());
                if (isHit)
                {
                    // A crit adds attack × hitHurtRatio. For example, a ratio of 1.1 turns 1800
                    // into 3780.
                    currEntityAttack += currEntityAttack * hitHurtRatio;
                }
                if (skillConfig.attackType == 1)
                {
                    if (monsterConfig.phyDEF > 0)
                    {
                        // Each matching defence percentage scales the damage. For example, phyDEF
                        // 20 and nearDEF 10 leave 0.8 × 0.9 = 72 percent.
                        currEntityAttack = currEntityAttack.CalcMaxValueRatio(1.0f - monsterConfig.phyDEF * 0.01f);
                    }
                }
                else if (skillConfig.attackType == 2)
                {

                    if (monsterConfig.magicDEF > 0)
                    {
                        currEntityAttack = currEntityAttack.CalcMaxValueRatio(1.0f - monsterConfig.magicDEF * 0.01f);
                    }
                }
                if (skillConfig.nearOrfarType == 1)
                {
                    if (monsterConfig.nearDEF > 0)
                    {
                        currEntityAttack = currEntityAttack.CalcMaxValueRatio(1.0f - monsterConfig.nearDEF * 0.01f);
                    }
                }
                else if (skillConfig.nearOrfarType == 2)
                {

                    if (monsterConfig.farDEF > 0)
                    {
                        currEntityAttack = currEntityAttack.CalcMaxValueRatio(1.0f - monsterConfig.farDEF * 0.01f);
                    }
                }
                // A crit is passed as HurtType.None, with isHit set; otherwise the skill's
                // attackType is used as the hurt type.
                hurtEntity.Init(1, bulletId, skillConfig.hurtTime, currEntityAttack, position,monsters[i],isHit?HurtType.None:skillConfig.attackType, isHit);
            }
            // The attack animation plays on both the player and the weapon, whether or not any
            // monsters were targeted.
            EventSystem.Instance.CallEvent(EventIdDefine.PlayUnitAnima, objectId, skillConfig.animaName);
            EventSystem.Instance.CallEvent(EventIdDefine.PlayUnitAnima, weaponEntity.objectId, skillConfig.animaName);
        }
        /// <summary>
        /// 更新角色锚点
        /// </summary>
        public void CreateView(float x, float y)
        {
            EventSystem.Instance.CallEvent(EventIdDefine.CreateUnitView, objectId, playerConfig.animaAssetId, new Vector3(x, y, 0), 1.5f,1);
            // The weapon view is moved to the player's anchor so the two stay together.
            weaponEntity.UpdatePostion(x, y);
        }

        public override void RefshPosition()
        {
            base.RefshPosition();
            Vector2 p = position;
            // Keeps the weapon aligned whenever the base class updates the position.
            weaponEntity.UpdatePostion(p.x, p.y);
        }
    }

    /// <summary>
    /// 属性效果基类
    /// </summary>
    internal class PropertyUnitComp : EntityObject
    {
        /// <summary>
        /// 统一属性
        /// </summary>
        public DictionaryClass<int, NumberSuperValue> propertyDic;
        /// <summary>
        /// 被动技能的属性效果
        /// </summary>
        public DictionaryClass<int, PropertyValue> propertyValueDic;
        /// <summary>
        /// 配置技能的属性效果
        /// </summary>
        public DictionaryClass<int, List<PropertyValue>> propertyValueLogTypeDic;
        protected override void OnInit()
        {
            propertyDic = new DictionaryClass<int, NumberSuperValue>();
            propertyValueDic = new DictionaryClass<int, PropertyValue>();
            propertyValueLogTypeDic = new DictionaryClass<int, List<PropertyValue>>();
        }
        /// <summary>
        /// 缓存属性值
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        public NumberSuperValue GetProperty(int propertyId)
        {
            // The result is value × (1 + per/100). For example, base 50 plus a passive of 10 with
            // 20 percent gives 60 + 60 × 20 × 0.01 = 72.
            NumberSuperValue value = new NumberSuperValue();
            NumberSuperValue per = new NumberSuperValue();
            if (propertyDic.ContainsKey(propertyId))
            {
                value = propertyDic[propertyId];
            }
            if (propertyValueDic.ContainsKey(propertyId))
            {
                value += propertyValueDic[propertyId].value;
                per += propertyValueDic[propertyId].valuePer;
            }
            if (propertyValueLogTypeDic.ContainsKey(propertyId))
            {
                for (int i = 0; i < propertyValueLogTypeDic[propertyId].Count; i++)
                {
                    PropertyValue pv = propertyValueLogTypeDic[propertyId][i];
                    // Each log-typed entry is multiplied by its current log value. For example, 5
                    // per unit with a log value of 4 adds 20.
                    value += (pv.value * PlayerDatas.Instance.GetLogDataValue((GetLogValueType)pv.logType));
                    per += (pv.valuePer * PlayerDatas.Instance.GetLogDataValue((GetLogValueType)pv.logType));
                }
            }
            return value * per * 0.01f + value;
        }
        /// <summary>
        /// 添加属性计算
        /// </summary>
        public void AddCalcProperty(DictionaryClass<int, PropertyValue> addProperty, bool add)
        {
            // Applies or reverts a set of contributions. To undo an earlier add, call again with
            // add set to false and the same entries.
            for (int i = 0; i < addProperty.Count; i++)
            {
                int proType = addProperty.GetKeyAt(i);
                PropertyValue pv = addProperty.GetValueAt(i);
                // Entries with a log type are kept individually so they can be rescaled; removal
                // deletes the first equal entry and drops the list once it is empty.
                if (pv.logType != 0)
                {
                    if (add)
                    {
						if (!propertyValueLogTypeDic.ContainsKey(proType))
						{
							propertyValueLogTypeDic[proType] = new List<PropertyValue>() { pv };
						}
						else
						{
							propertyValueLogTypeDic[proType].Add(pv);
						}
                    }
                    else
                    {
                        if (propertyValueLogTypeDic.ContainsKey(proType))
                        {
                            for (int j = 0; j < propertyValueLogTypeDic[proType].Count; j++)
                            {
                                if (propertyValueLogTypeDic[proType][j] == pv)
                                {
                                    propertyValueLogTypeDic[proType].RemoveAt(j);
                                    break;
                                }
                            }
                            if (propertyValueLogTypeDic[proType].Count == 0)
                            {
                                propertyValueLogTypeDic.Remove(proType);
                            }
                        }
                    }

                }
                else
                {
                    // Other entries are folded into one PropertyValue. Subtracting from a property
                    // that has no entry is ignored, and the first add stores pv itself.
                    if (!propertyValueDic.ContainsKey(proType))
                    {
                        if (add)
                        {
                            propertyValueDic[proType] = pv;
                        }
                    }
                    else
                    {
                        if (add)
                        {
                            propertyValueDic[proType] += pv;
                        }
                        else
                        {
                            propertyValueDic[proType] -= pv;
                        }
                    }
                }
            }
        }
    }
}
