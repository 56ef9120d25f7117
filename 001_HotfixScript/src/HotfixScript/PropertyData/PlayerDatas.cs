/*
 * Keeps the whole saved game state in property blocks that DateBase stores under fixed ids, and
 * provides the operations that change that state. A constructor loads the blocks from raw bytes,
 * from a base64 text file, or from nothing, and then InitData fills in defaults and repairs the
 * data against the config tables. Large numbers are cached as NumberSuperValue fields, and their
 * setters write each value back as a string into battlePro or playerPro, so the serialized blocks
 * stay current. The methods for formations, summoned units, equipment, skills, buffs, treasures,
 * bag items and dispatch tasks mostly rebuild the block arrays, then raise EventSystem events so
 * the views refresh. The one-key star merges take two steps: a flag is set first, and the matching
 * Delay method later runs the merge through LoomComp and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DataConfig;
using HUnityFrame;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 玩家，关卡，道具，buff，技能数据
    /// </summary>
    public class PlayerDatas : DateBase
    {
        /// <summary>
        /// Shared instance of the player data. ReLifeAllData saves through it and
        /// GetFormationNumByStar looks up units through it, so both expect it to point at the live
        /// object.
        /// </summary>
        public static PlayerDatas Instance;

        public static int currDataVersion = 12;

        //存档路径
        public string savePath = "";

        /// <summary>
        /// 当前关卡Id
        /// </summary>
        public int CurrLevelId
        {
            get
            {
                // Reads straight from the current battlePro each time, so the value follows
                // battlePro when ReLifeAllData replaces that block.
                return battlePro.levelId;
            }
            set
            {
                battlePro.levelId = value;
                // Changing the level can change which red-point hints apply, so every assignment
                // raises RedPointUpdate.
                EventSystem.Instance.CallEvent(EventIdDefine.RedPointUpdate);
            }
        }

        public int PlayerLevel
        {
            get
            {
                // Read-only here; the level lives in battlePro and is reset to 1 by a new save or
                // a rebirth.
                return battlePro.playerLevel;
            }
        }

        /// <summary>
        /// In-memory cache of battlePro.numberGold. InitData and ReLifeAllData rebuild it from the
        /// stored string, and the Gold setter writes it back, so the two always match after an
        /// assignment.
        /// </summary>
        private NumberSuperValue _gold;
        public NumberSuperValue Gold
        {
            get
            {
                return this._gold;
            }
            set
            {
                // Compares the new value with the old one before overwriting it. Only an increase
                // can start the automatic formation upgrades below.
                var isAddGold = value > _gold;
                this._gold = value;
                // Writes the string form into battlePro so that the next Save carries the new
                // amount.
                this.battlePro.numberGold = this._gold.ToNumberString();
                //发条怪钻石升级逻辑
                if (isAddGold && playerPro.formationUpLevelEndTime > playerPro.totalSeco)
                {
                    // Automatic upgrading runs only while formationUpLevelEndTime is still ahead
                    // of the game clock playerPro.totalSeco, and only once some formations exist.
                    if (this.battlePro.formations != null)
                    {
                        // Walks the 16 flags in formationSetLevels from the highest index down;
                        // InitData makes this array 16 long when it is missing. Flag index i maps
                        // to formation config id i + 1, so index 15 upgrades formation 16 first.
                        // FormatUpLevel pays by assigning a smaller Gold, so the setter is entered
                        // again with isAddGold false and the loop does not recurse.
                        for (int i = 15; i > -1; i--)
                        {
                            if (playerPro.formationSetLevels[i] == 1)
                            {
                                // Upgrades one level at a time without popups. A formation that is
                                // not unlocked yet is instead unlocked for gold, if its level
                                // requirement and price are met.
                                FormatUpLevel(i + 1, 1, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cache of battlePro.numberHp. Unlike the maximum HP, CheckNullData does not recompute it
        /// on load.
        /// </summary>
        private NumberSuperValue _levelHp;
        /// <summary>
        /// 关卡Boss血量
        /// </summary>
        public NumberSuperValue LevelHp
        {
            get
            {
                return _levelHp;
            }
            set
            {
                this._levelHp = value;
                // Every assignment copies the string form into battlePro so that the save stays in
                // step with the cache.
                this.battlePro.numberHp = this._levelHp.ToNumberString();
            }
        }

        private NumberSuperValue _levelMaxHp;
        /// <summary>
        /// 关卡Boss最大血量
        /// </summary>
        public NumberSuperValue LevelMaxHp
        {
            get
            {
                return _levelMaxHp;
            }
            set
            {
                this._levelMaxHp = value;
                // Holds the boss maximum HP as a string. CheckNullData overwrites it on every load
                // with a value derived from levelBossNum.
                this.battlePro.numberMaxHp = this._levelMaxHp.ToNumberString();
            }
        }

        private NumberSuperValue _levelAddGold;
        /// <summary>
        /// 关卡完成增加金币
        /// </summary>
        public NumberSuperValue LevelAddGold
        {
            get
            {
                return _levelAddGold;
            }
            set
            {
                this._levelAddGold = value;
                // Holds the per-level gold reward as a string. CalcOfflineLevelData multiplies it
                // for offline income, and CheckNullData recomputes it.
                this.battlePro.numberAddLevelGold = this._levelAddGold.ToNumberString();
            }
        }

        public int[] ThreeDrops
        {
            get
            {
                // Returns the live array, not a copy. AddThreeDrop and RemoveThreeDrop replace it
                // with new arrays, so a reference kept by a caller can become stale.
                return this.battlePro.threeDrops;
            }
        }

        public int PlayerFormationId
        {
            get
            {
                return this.battlePro.playerFormationId;
            }
            set
            {
                // Records which formation holds the player's own summoner. SetSummonerToFormation
                // moves the player by changing this id.
                this.battlePro.playerFormationId = value;
            }
        }

        /// <summary>
        /// Cache of playerPro.numberSoul. It lives in playerPro rather than battlePro, so it
        /// survives the battlePro reset done by ReLifeAllData.
        /// </summary>
        private NumberSuperValue _soul;
        /// <summary>
        /// 魂石，关卡重置获得
        /// </summary>
        public NumberSuperValue SoulMoney
        {
            get
            {
                return this._soul;
            }
            set
            {
                this._soul = value;
                // Mirrors the soul value into playerPro on every assignment; AddSoul and CostSoul
                // both go through this setter.
                this.playerPro.numberSoul = this._soul.ToNumberString();
            }
        }

        public ulong gameMilliTime
        {
            get
            {
                // Exposes the stored playerPro.gameTime unchanged.
                return playerPro.gameTime;
            }
        }

        /// <summary>
        /// 是否延迟一键升星
        /// </summary>
        public bool isDelayKeyUpStar;
        /// <summary>
        /// Set by OnKeyEquipUpStar and cleared only at the end of the second queued step in
        /// DelayUpStarEquip.
        /// </summary>
        public bool isDelayKeyEquipUpStar;

        /// <summary>
        /// Blocks fetched from DateBase by id in InitData. The fields hold references to those
        /// blocks, so a block that is replaced must also be put back into propertyDic, as
        /// ReLifeAllData does for battlePro at id 2.
        /// </summary>
        public SettingPro settingPro;
        public PlayerPro playerPro;
        public BattlePro battlePro;
        public BattleBag battleBag;
        public BuffBag buffBag;
        public UpLostLevelPro upLostLevelPro;
        public TreasureBag treasureBag;
        public ChestAwardPro chestAwardPro;
        public SoulShopAdPro soulShopAdPro;
        public DuihuanAdPro duihuanAdPro;
        public DataLogPro dataLogPro;
        public PaiqianBag paiqianBag;

        /// <summary>
        /// Four numbers read from the equipUpLevel config string. By their use here, [0] is the
        /// starting upgrade cost, [1] multiplies the cost per level, [2] is the starting word
        /// ratio, and [3] multiplies the ratio per level.
        /// </summary>
        public float[] equipUpLevels;

        public float currAttackRatio;
        public float currCostRatio;
        /// <summary>
        /// Whole seconds since the last save, set by CalcOfflineLevelData. It stays 0 when no save
        /// time was stored.
        /// </summary>
        public int offlineTotalTime;
        /// <summary>
        /// Config row chosen by playerPro.heroId, which is 1 for a new save.
        /// </summary>
        public PlayerConfig playerConfig;
        /// <summary>
        /// Cap on the length of the threeDrops array, parsed from config in InitData. A value that
        /// cannot be parsed leaves it at 0.
        /// </summary>
        public int threeSelectMaxNum;

        public PlayerDatas(byte[] bytes)
        {
            // Loads the blocks from the given bytes before InitData reads them. This path leaves
            // savePath empty.
            InitProperty(0, bytes);
            this.InitData();
        }

        public PlayerDatas()
        {
            // With nothing loaded, InitData works on whatever blocks GetProperty returns, and the
            // empty userId sends it down the new-save branch.
            InitData();
        }

        public PlayerDatas(string path,string fileName)
        {
            // The file is named with an .xml extension, but its contents are UTF-8 base64 text,
            // which Save writes in the same form.
            savePath = path + "/" + fileName + ".xml";
            if (File.Exists(savePath))
            {
                var b = File.ReadAllBytes(savePath);

                // Decodes the file as text first, then from base64 to the raw block bytes. An
                // empty file skips loading, and the data starts as a new save.
                var base64 = Encoding.UTF8.GetString(b);

                if (!string.IsNullOrEmpty(base64))
                {
                    b = Convert.FromBase64String(base64);
                    InitProperty(0, b);
                }
            }
            // Runs whether or not a file was found, so defaults and repairs always apply.
            InitData();
        }

        /// <summary>
        /// 初始化数据属性
        /// </summary>
        public void InitData()
        {
            // The numeric ids select blocks in DateBase. ReLifeAllData relies on battlePro being
            // id 2 when it writes the new block back.
            settingPro = GetProperty<SettingPro>(99);
            playerPro = GetProperty<PlayerPro>(1);
            battlePro = GetProperty<BattlePro>(2);
            battleBag = GetProperty<BattleBag>(3);
            buffBag = GetProperty<BuffBag>(4);
            upLostLevelPro = GetProperty<UpLostLevelPro>(5);
            treasureBag = GetProperty<TreasureBag>(6);
            chestAwardPro = GetProperty<ChestAwardPro>(7);
            soulShopAdPro = GetProperty<SoulShopAdPro>(8);
            duihuanAdPro = GetProperty<DuihuanAdPro>(9);
            dataLogPro = GetProperty<DataLogPro>(10);
            paiqianBag = GetProperty<PaiqianBag>(11);

            // Rolls the soul shop when it has no items. This reads playerPro.totalSeco, so it must
            // stay after playerPro is fetched.
            if (soulShopAdPro.soulItems == null || soulShopAdPro.soulItems.Length == 0)
            {
                RefshSoulShopAdItems();
            }

            if (battleBag.useEquips == null || battleBag.useEquips.Length == 0)
            {
                // Creates four equipment slots. UseEquip writes to slot type - 1, so valid slot
                // numbers are 1 to 4.
                battleBag.useEquips = new EquipPro[4];
                for (int i = 0; i < 4; i++)
                {
                    battleBag.useEquips[i] = new EquipPro();
                }
            }
            // Makes sure cds has at least 15 entries. A shorter saved array keeps its values and
            // is padded with zeros, and a longer one is left as it is.
            if (chestAwardPro.cds == null)
            {
                chestAwardPro.cds = new int[15];
            }
            else if(chestAwardPro.cds.Length < 15)
            {
                var temp = new List<int>(chestAwardPro.cds);
                for (int i = temp.Count; i < 15; i++)
                {
                    temp.Add(0);
                }
                chestAwardPro.cds = temp.ToArray();
            }

            // Gives saveDate a fixed default text when none was stored.
            if (string.IsNullOrEmpty(settingPro.saveDate))
            {
                settingPro.saveDate = "2021-5-6 00:00:00";
            }

            // Parsed on every load, so a change in config takes effect at once. A value that
            // cannot be parsed becomes 0.
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.threeSelectMaxNum).pamas, out this.threeSelectMaxNum);
            // An empty userId marks a fresh save. This branch sets every default and creates empty
            // arrays, so later code can index the arrays without null checks.
            if (string.IsNullOrEmpty(playerPro.userId))
            {
                settingPro.isOpenPopupHurt = true;
                settingPro.isOpenEffect = true;
                playerPro.heroId = 1;
                playerPro.userId = PlatformDataComp.Instance.userId;
                playerPro.deviceId = PlatformDataComp.Instance.deviceUniqueIdentifier;
                // Draws from the same counter as every other object id, so it never equals a
                // unit's Id. GetFormationDataBySummonerId treats this id as the player's own
                // formation.
                playerPro.playerTempSummonerId = getNewObjectId();
                battlePro.levelId = 0;
                battlePro.playerLevel = 1;
                battlePro.levelBossNum = 1;
                int playerFormationId;
                int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.initUnlockFormation).pamas, out playerFormationId);
                battlePro.playerFormationId = playerFormationId;
                battlePro.formations = new FormationDataPro[0];
                battlePro.summoneds = new SummonedPro[0];
                battlePro.threeDrops = new int[0];
                battleBag.equips = new EquipPro[0];
                battleBag.items = new ItemPro[0];
                battleBag.skills = new SkillPro[0];
                buffBag.buffPros = new BuffPro[0];
                paiqianBag.paiqians = new PaiqianPro[0];
                // Grants the skill named by every skill-book config. UnLockSkill skips ids that
                // are not in SkillConfig and ids already owned.
                foreach (var item in SkillBookConfigCategory.Instance.GetAll())
                {
                    UnLockSkill(item.Value.skillId);
                }
                // Equips the first unlocked skill, if there is one, so playerPro.equipSkillId
                // refers to a real skill from the start.
                if (battleBag.skills.Length > 0)
                {
                    playerPro.equipSkillId = battleBag.skills[0].Id;
                }
            }

            // Bag capacity comes from config only while it is 0. Once set, it changes only through
            // ReLifeAllData.
            if(battleBag.equipMaxNum == 0)
            {
                int equipMaxNum;
                int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.equipBagMaxBagNum).pamas, out equipMaxNum);
                battleBag.equipMaxNum = equipMaxNum;
            }

            // Fixed sizes used by the code below: 16 formation upgrade flags, 6 auto-sell quality
            // flags, 30 draw-group slots, and 17 auto-placement slots. Old saves with empty arrays
            // get the same sizes.
            if(playerPro.formationSetLevels == null || playerPro.formationSetLevels.Length == 0)
            {
                playerPro.formationSetLevels = new int[16];
            }

            if (playerPro.equipSets == null || playerPro.equipSets.Length == 0)
            {
                playerPro.equipSets = new int[6];
            }

            if (playerPro.choukaSets == null || playerPro.choukaSets.Length == 0)
            {
                playerPro.choukaSets = new int[30];
            }
            if (playerPro.upFormatSets == null || playerPro.upFormatSets.Length == 0)
            {
                // Indexed by formation config id, with index 0 left unused by the lookup methods,
                // so ids 1 to 16 fit.
                playerPro.upFormatSets = new int[17];
            }

            // Rebuilds the number caches from their stored strings. This must happen after the
            // blocks are fetched and before CalcOfflineLevelData and CheckNullData use them.
            this._gold = new NumberSuperValue(this.battlePro.numberGold);
            this._levelHp = new NumberSuperValue(this.battlePro.numberHp);
            this._levelMaxHp = new NumberSuperValue(this.battlePro.numberMaxHp);
            this._levelAddGold = new NumberSuperValue(this.battlePro.numberAddLevelGold);
            this._soul = new NumberSuperValue(this.playerPro.numberSoul);

            // Looks up the hero config, which needs heroId set, either from the save or by the
            // new-save branch.
            this.playerConfig = PlayerConfigCategory.Instance.Get(this.playerPro.heroId);

            // Ensures the player's own formation exists without spending gold. It does nothing if
            // the formation is already there or its config is missing.
            this.UnLockFormation(this.battlePro.playerFormationId, false);

            var numberUnitConfigs = NumberUnitConfigCategory.Instance.GetAll();
            // A static label table shared by every NumberSuperValue, indexed by the unit config
            // key. Count + 1 slots fit keys 1 to Count, and a larger key would index past the end.
            NumberSuperValue.unitDesc = new string[numberUnitConfigs.Count + 1];
            foreach (var item in numberUnitConfigs)
            {
                NumberSuperValue.unitDesc[item.Key] = item.Value.name;
            }

            // Runs before CheckNullData, so offline gold uses the LevelAddGold restored from the
            // save, not the recomputed value.
            CalcOfflineLevelData();

            // Resets the two daily exchange counters when no date is stored or the stored day
            // differs from the server's current day.
            if (string.IsNullOrEmpty(this.duihuanAdPro.dateTime))
            {
                this.duihuanAdPro.duihuanNum1 = 0;
                this.duihuanAdPro.duihuanNum2 = 0;
            }
            else
            {
                // Parses with the current culture and keeps only the date part, so the time of day
                // is ignored in the comparison.
                var day = DateTime.Parse(this.duihuanAdPro.dateTime).Date;

                if (day != PlatformDataComp.Instance.serverTime.Date)
                {
                    this.duihuanAdPro.duihuanNum1 = 0;
                    this.duihuanAdPro.duihuanNum2 = 0;
                }
            }

            // Keeps historyHighLevelId as the highest levelBossNum ever reached. It is never
            // lowered, even after a rebirth.
            if (battlePro.levelBossNum > dataLogPro.historyHighLevelId)
            {
                dataLogPro.historyHighLevelId = battlePro.levelBossNum;
            }

            // The config string needs at least four comma-separated parts, or indexing fails. A
            // part that cannot be parsed leaves its slot at 0.
            equipUpLevels = new float[4];
            var equipUpLevelStrs = GameConfigCategory.Instance.Get(GameConfigType.equipUpLevel).pamas.Split(',');
            float.TryParse(equipUpLevelStrs[0], out equipUpLevels[0]);
            float.TryParse(equipUpLevelStrs[1], out equipUpLevels[1]);
            float.TryParse(equipUpLevelStrs[2], out equipUpLevels[2]);
            float.TryParse(equipUpLevelStrs[3], out equipUpLevels[3]);

            // Called last, because it needs equipUpLevels and the restored battlePro arrays.
            CheckNullData();
        }

        /// <summary>
        /// 检查是否有无效数据
        /// </summary>
        private void CheckNullData()
        {
            int gl_base;
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.initLevelHp).pamas, out gl_base);

            int jb_base;
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.initLevelGold).pamas, out jb_base);

            // Both values restart from the config base on every load. Any stored values are
            // overwritten through the setters, which also rewrites the strings.
            this.LevelMaxHp = new NumberSuperValue(gl_base);
            this.LevelAddGold = new NumberSuperValue(jb_base);

            // Applies the growth ratio once for each level from 2 up to levelBossNum. For example,
            // levelBossNum 3 applies it at levels 2 and 3, and levelBossNum 1 keeps the base
            // values.
            for (int i = 2; i <= battlePro.levelBossNum; i++)
            {
                this.LevelMaxHp = ExCommonStatic.GetRatioNumberSuperValue(RatioEnumType.levelHpRatio, this.LevelMaxHp, i);
                this.LevelAddGold = ExCommonStatic.GetRatioNumberSuperValue(RatioEnumType.goldDropRatio, this.LevelAddGold, i);
            }

            if (battleBag.items != null)
            {
                var use = new List<ItemPro>(battleBag.items);

                // Walks backwards so that RemoveAt does not shift unvisited entries. Only
                // consumables whose config is gone are dropped; other item types are kept.
                for (int i = use.Count - 1; i > -1; i--)
                {
                    if (use[i].type == ItemType.Consumables && !ConsumablesConfigCategory.Instance.Contain(use[i].configId))
                    {
                        use.RemoveAt(i);
                    }
                }

                battleBag.items = use.ToArray();
            }

            if (battleBag.equips != null)
            {
                var temp = new List<EquipPro>(battleBag.equips);
                for (int i = temp.Count - 1; i > -1; i--)
                {
                    var equipProTemp = temp[i];
                    // Equipment whose config id is no longer in EquipConfig is removed from the
                    // bag.
                    if (!EquipConfigCategory.Instance.Contain(equipProTemp.configId))
                    {
                        temp.RemoveAt(i);
                    }
                    else
                    {
                        // Equipment with no computed words gets its result words rebuilt from the
                        // base words.
                        if(equipProTemp.resultData == null || equipProTemp.resultData.wordDatas == null || equipProTemp.resultData.wordDatas.Length == 0)
                        {
                            // Uses the same starting cost and ratio as AddEquip when they are
                            // missing.
                            if (string.IsNullOrEmpty(equipProTemp.currUpLevelRatio))
                            {
                                equipProTemp.currUpLevelCost = new NumberSuperValue(equipUpLevels[0]).ToNumberString();
                                equipProTemp.currUpLevelRatio = new NumberSuperValue(equipUpLevels[2]).ToNumberString();
                            }
                            var wordRatio = new NumberSuperValue(equipProTemp.currUpLevelRatio);
                            if (equipProTemp.wordParseData != null)
                            {
                                equipProTemp.resultData = new WordParseData();
                                equipProTemp.resultData.wordDatas = new WordData[equipProTemp.wordParseData.wordDatas.Length];
                                for (int ii = 0; ii < equipProTemp.wordParseData.wordDatas.Length; ii++)
                                {
                                    var source = equipProTemp.wordParseData.wordDatas[ii];
                                    var numberSuper = new NumberSuperValue(source.valueStr);
                                    // Each result value is base × ratio × (1 + starLevel). For
                                    // example, base 10, ratio 1.2 and star 2 give 10 × 1.2 × 3 =
                                    // 36, the same formula that RandomEquipWordProperty and
                                    // UpLevelEquip use.
                                    numberSuper *= (wordRatio * (1 + equipProTemp.starLevel));
                                    equipProTemp.resultData.wordDatas[ii] = new WordData()
                                    {
                                        configId = source.configId,
                                        isPer = source.isPer,
                                        value = source.value,
                                        wordType = source.wordType,
                                        valueStr = numberSuper.ToNumberString(),
                                        numberDec = numberSuper.ToString(),
                                    };
                                }
                            }
                        }
                    }
                }
                battleBag.equips = temp.ToArray();
            }

            if (treasureBag.treasures != null)
            {
                for (int i = 0; i < treasureBag.treasures.Length; i++)
                {
                    var temp = treasureBag.treasures[i];
                    // Rebuilds every treasure from its current config, so config changes to costs
                    // or effects apply to old saves; only the level is taken from the saved data.
                    var config = TreasureConfigCategory.Instance.Get(temp.configId);
                    var currLevel = temp.level;
                    // Restarts from level 1 and then replays each level-up. For example, saved
                    // level 3, initCost 100 and costUpRatio 2 give a cost of 100, then 200, then
                    // 400.
                    temp.level = 1;
                    temp.currCost = new NumberSuperValue(config.initCost).ToNumberString();
                    temp.effectData1 = ProxyConfigData.ParseWord(config.property1);
                    temp.effectData2 = ProxyConfigData.ParseWord(config.property2);

                    // Runs currLevel − 1 times, and each pass repeats the multipliers that
                    // UpLevelTreasure applies, without charging souls.
                    for (int ii = 1; ii < currLevel; ii++)
                    {
                        temp.level++;
                        var preCost = new NumberSuperValue(temp.currCost);
                        temp.currCost = (preCost * config.costUpRatio).ToNumberString();
                        if (temp.effectData1 != null && temp.effectData1.wordDatas != null)
                        {
                            for (int iii = 0; iii < temp.effectData1.wordDatas.Length; iii++)
                            {
                                var item = temp.effectData1.wordDatas[iii];
                                var numberSuper = new NumberSuperValue(item.valueStr);
                                numberSuper *= config.proUpRatio1;
                                item.valueStr = numberSuper.ToNumberString();
                                item.numberDec = numberSuper.ToString();
                            }
                        }

                        if (temp.effectData2 != null && temp.effectData2.wordDatas != null)
                        {
                            for (int iii = 0; iii < temp.effectData2.wordDatas.Length; iii++)
                            {
                                var item = temp.effectData2.wordDatas[iii];
                                var numberSuper = new NumberSuperValue(item.valueStr);
                                numberSuper *= config.proUpRatio2;
                                item.valueStr = numberSuper.ToNumberString();
                                item.numberDec = numberSuper.ToString();
                            }
                        }
                    }
                }
            }
            // Keeps only units whose config still exists. This runs before the dispatch and
            // formation checks below, which look units up by id.
            if(battlePro.summoneds != null)
            {
                List<SummonedPro> summonedPros = new List<SummonedPro>();
                for (int i = 0; i < battlePro.summoneds.Length; i++)
                {
                    if (SummonedConfigCategory.Instance.Contain(battlePro.summoneds[i].configId))
                    {
                        summonedPros.Add(battlePro.summoneds[i]);
                    }
                }
                battlePro.summoneds = summonedPros.ToArray();
            }

            // Drops dispatch tasks whose unit was removed above or no longer exists.
            if(paiqianBag.paiqians != null)
            {
                List<PaiqianPro> paiqianPros = new List<PaiqianPro>();
                for (int i = 0; i < paiqianBag.paiqians.Length; i++)
                {
                    if (this.GetSummoned(paiqianBag.paiqians[i].summonedId) != null)
                    {
                        paiqianPros.Add(paiqianBag.paiqians[i]);
                    }
                }
                paiqianBag.paiqians = paiqianPros.ToArray();
            }
            
            // Clears a formation slot whose unit is gone. The player's own formation is skipped,
            // since it does not store a unit id.
            if (battlePro.formations != null)
            {
                for (int i = 0; i < battlePro.formations.Length; i++)
                {
                    if(battlePro.formations[i].configId != this.PlayerFormationId)
                    {
                        if (this.GetSummoned(battlePro.formations[i].summonerId) == null)
                        {
                            battlePro.formations[i].summonerId = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算离线时间数据
        /// </summary>
        private void CalcOfflineLevelData()
        {
            // offlineTimeStr is written by Save, so a save that has never been written skips the
            // offline catch-up.
            if (!string.IsNullOrEmpty(this.battlePro.offlineTimeStr))
            {
                // Parsed with the current culture, the same way Save formats it with
                // DateTime.Now.ToString.
                var dt = DateTime.Parse(this.battlePro.offlineTimeStr);
                double totalSeco = (DateTime.Now - dt).TotalSeconds;
                // A clock that went backwards counts as no offline time, not a negative amount.
                if (totalSeco < 0)
                {
                    totalSeco = 0;
                }

                offlineTotalTime = (int)totalSeco;

                // Advances the game clock by the offline seconds, so end times measured against
                // totalSeco (dispatch, auto modes, shop refresh) move forward too.
                this.playerPro.totalSeco += (int)totalSeco;

                if (this.buffBag.buffPros != null)
                {
                    var temp = new List<BuffPro>(this.buffBag.buffPros);
                    for (int i = temp.Count - 1; i > -1; i--)
                    {
                        // Buff lifetimes are in milliseconds. For example, 90 offline seconds
                        // subtract 90000, and a buff at or below 0 is removed. The loop walks
                        // backwards so that removals do not skip entries.
                        temp[i].lifeMilliTime -= (int)(totalSeco * 1000);
                        if (temp[i].lifeMilliTime <= 0)
                        {
                            temp.RemoveAt(i);
                        }
                    }
                    this.buffBag.buffPros = temp.ToArray();
                }

                if (totalSeco >= 600)
                {
                    // One LevelAddGold reward for each full 600 seconds. For example, 1900 seconds
                    // give a count of 3, and the leftover 100 seconds are not carried over.
                    var count = (int)totalSeco / 600;
                    if (count > 0)
                    {
                        var getGold = new NumberSuperValue(0);
                        if (!string.IsNullOrEmpty(playerPro.offlineGold))
                        {
                            getGold = new NumberSuperValue(playerPro.offlineGold);
                        }
                        // Adds to any unclaimed offline gold, which builds up across loads until
                        // LingquOfflineGold pays it out.
                        getGold += LevelAddGold * count;
                        this.playerPro.offlineGold = getGold.ToNumberString();
                    }
                }
            }
            // Runs even without offline time, settling dispatch drops up to the current totalSeco.
            this.TimerPaiqianTask();
        }

        /// <summary>
        /// 领取离线获得金币
        /// </summary>
        public void LingquOfflineGold(int ratio = 1)
        {
            // The pending amount is read and cleared before it is paid, so a second call pays out
            // what has built up since then rather than the same sum again.
            var getGold = new NumberSuperValue(this.playerPro.offlineGold);
            this.playerPro.offlineGold = "";
            // Pays through the Gold setter, so a gain can start the automatic formation upgrades.
            // ratio multiplies the whole payout.
            this.Gold += (getGold * ratio);
        }

        /// <summary>
        /// 返回随机数
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public int Random(int a, int b)
        {
            // Callers index arrays with Random(0, Length), which relies on b being excluded.
            return RandomHelper.random.Next(a, b);
        }

        public float Random(float a, float b)
        {
            // Interpolates from a to b using RandFloat01 as the weight.
            return Runtime.Mathf.Lerp(a, b, RandomHelper.RandFloat01());
        }

        /// <summary>
        /// 获取日志记录
        /// </summary>
        /// <param name="getLogValueType"></param>
        /// <returns></returns>
        public int GetLogDataValue(GetLogValueType getLogValueType)
        {
            if(getLogValueType == GetLogValueType.reLifeNum)
            {
                return dataLogPro.zhuanshengNum;
            }
            else if(getLogValueType == GetLogValueType.historyHighLevelId)
            {
                return dataLogPro.historyHighLevelId;
            }

            // Any other log type returns 0.
            return 0;
        }

        /// <summary>
        /// 保存游戏状态
        /// </summary>
        public void Save()
        {
            // Stamped before serializing so the written bytes carry the save time that
            // CalcOfflineLevelData reads on the next load.
            this.battlePro.offlineTimeStr = DateTime.Now.ToString();
            var bytes = GetAllBytes();

            // Encodes the block bytes as base64 text, the reverse of the path-and-file
            // constructor.
            var base64 = Convert.ToBase64String(bytes);
            bytes = Encoding.UTF8.GetBytes(base64);

            // A write failure is logged and not rethrown, so the caller is not told that the save
            // failed.
            try
            {
                File.WriteAllBytes(savePath, bytes);
            }
            catch (Exception e)
            {
                Log.Error(e.ToString());
            }
        }

        /// <summary>
        /// 生成一个自动增长Id
        /// </summary>
        /// <returns></returns>
        private int getNewObjectId()
        {
            // Pre-increments one counter shared by units, equipment, skills, buffs, items,
            // dispatch tasks and the player summoner, so ids never repeat within a save.
            return ++this.playerPro.baseObjectId;
        }

        /// <summary>
        /// 增加金币
        /// </summary>
        /// <param name="money"></param>
        public void AddMoney(int money)
        {
            // Accepts negative amounts; UpLevelEquip pays by passing -cost. SoulGoldUpdate is
            // raised for every change.
            this.playerPro.money += money;

            EventSystem.Instance.CallEvent(EventIdDefine.SoulGoldUpdate);
        }

        /// <summary>
        /// 增加转世币
        /// </summary>
        /// <param name="value"></param>
        public void AddSoul(NumberSuperValue value)
        {
            // Adds through the SoulMoney setter so that playerPro.numberSoul is updated too.
            this.SoulMoney += value;

            EventSystem.Instance.CallEvent(EventIdDefine.SoulGoldUpdate);
        }

        /// <summary>
        /// 消耗转世币
        /// </summary>
        /// <param name="value"></param>
        public void CostSoul(NumberSuperValue value)
        {
            // Takes nothing and raises no event when the balance is too small, so callers check
            // the cost first.
            if (this.SoulMoney >= value)
            {
                this.SoulMoney -= value;
                EventSystem.Instance.CallEvent(EventIdDefine.SoulGoldUpdate);
            }
        }

        /// <summary>
        /// 轮回重置数据
        /// </summary>
        public void ReLifeAllData(int ratio = 1)
        {
            // The soul reward is computed from the current battlePro, so it must come before that
            // block is replaced below.
            this.SoulMoney += (this.GetSoulCalc() *ratio);

            int l_unLockEquipCount;
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.equipBagMaxBagNum).pamas, out l_unLockEquipCount);

            if (battleBag.equips != null)
            {
                var temp = new List<EquipPro>(battleBag.equips);
                // Equipment past the first l_unLockEquipCount entries, in bag order, is removed.
                // Ids come from the snapshot list, while RemoveEquip shrinks the real array.
                for (int i = l_unLockEquipCount; i < temp.Count; i++)
                {
                    this.RemoveEquip(temp[i].Id, true);
                }
            }
            // Capacity returns to the config value, undoing any expansion.
            battleBag.equipMaxNum = l_unLockEquipCount;

            // A new battle block drops the level, gold, formations, units and three-drops. Skills,
            // equipment, items, treasures and souls live in other blocks and stay.
            this.battlePro = new BattlePro();
            this.battlePro.levelId = 0;
            this.battlePro.playerLevel = 1;
            this.battlePro.levelBossNum = 1;
            int l_playerFormationId;
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.initUnlockFormation).pamas, out l_playerFormationId);
            this.battlePro.playerFormationId = l_playerFormationId;
            this.battlePro.formations = new FormationDataPro[0];
            // The number strings are cleared and the caches below are rebuilt from them, the same
            // way InitData rebuilds them.
            this.battlePro.numberAddLevelGold = "";
            this.battlePro.numberGold = "";
            this.battlePro.numberHp = "";
            this.battlePro.numberMaxHp = "";
            this.battlePro.summoneds = new SummonedPro[0];
            this.battlePro.threeDrops = new int[0];
            this.buffBag.buffPros = new BuffPro[0];
            this._gold = new NumberSuperValue(this.battlePro.numberGold);
            this._levelHp = new NumberSuperValue(this.battlePro.numberHp);
            this._levelMaxHp = new NumberSuperValue(this.battlePro.numberMaxHp);
            this._levelAddGold = new NumberSuperValue(this.battlePro.numberAddLevelGold);
            // Gives back the initial formation without charging gold.
            this.UnLockFormation(this.battlePro.playerFormationId, false);

            // GetProperty returned the old block, so the new one must be stored under id 2, or
            // serialization would keep the old battlePro.
            this.propertyDic[2] = battlePro;

            dataLogPro.zhuanshengNum++;

            // Skills are rebuilt from the skill books when nothing is equipped, no skills exist,
            // or the first skill's config has vanished.
            bool isResetSkill = false;
            if (playerPro.equipSkillId == 0 || battleBag.skills == null || battleBag.skills.Length == 0)
            {
                isResetSkill = true;
            }
            if (!isResetSkill && !SkillConfigCategory.Instance.Contain(battleBag.skills[0].configId))
            {
                isResetSkill = true;
            }
            if (isResetSkill)
            {
                battleBag.skills = new SkillPro[0];
                foreach (var item in SkillBookConfigCategory.Instance.GetAll())
                {
                    UnLockSkill(item.Value.skillId);
                }
            }

            // If the equipped id no longer matches an owned skill, the first skill becomes the
            // equipped one.
            if(GetSkillPro(playerPro.equipSkillId) == null && battleBag.skills.Length > 0)
            {
                playerPro.equipSkillId = battleBag.skills[0].Id;
            }

            // Saves through the static Instance rather than this object.
            Instance.Save();
        }

        /// <summary>
        /// 柱顶计算
        /// </summary>
        public NumberSuperValue GetSoulCalc()
        {
            // Uses the first rebirth config whose inclusive levelRect [min, max] contains
            // levelBossNum. Rows with fewer than two bounds are skipped.
            foreach (KeyValuePair<int, ReLifeConfig> item in ReLifeConfigCategory.Instance.GetAll())
            {
                if (item.Value.levelRect.Length >= 2)
                {
                    if (this.battlePro.levelBossNum >= item.Value.levelRect[0] && this.battlePro.levelBossNum <= item.Value.levelRect[1])
                    {
                        // For example, soulBase 2, levelBossNum 50 and lostClamp 10 give (int)(2 ×
                        // 40) = 80, and addValue 5 then makes 85.
                        var soulCount = (int)(item.Value.soulBase * (this.battlePro.levelBossNum - item.Value.lostClamp));

                        soulCount += item.Value.addValue;

                        //计算之前前任主角的等级
                        int maxLevel = 0;
                        // Finds the highest level among all unlocked formations, which adds a
                        // share through formationRatio.
                        for (int i = 0; i < battlePro.formations.Length; i++)
                        {
                            FormationDataPro formationDataPro = battlePro.formations[i];
                            if (formationDataPro.level > maxLevel)
                            {
                                maxLevel = formationDataPro.level;
                            }
                        }

                        // The base soul count plus the formation part, before any unit bonus.
                        NumberSuperValue currSoul = new NumberSuperValue(soulCount) + new NumberSuperValue(maxLevel / item.Value.formationRatio);
                        int fiveNum, fourNum, threeNum;
                        // Adds each 5-, 4- and 3-star unit's per-star soul value in turn.
                        this.CalcAllSummonedStarNum(out fiveNum, out fourNum, out threeNum);
                        var star5base = currSoul + (new NumberSuperValue(fiveNum * item.Value.fiveStarSummoned));
                        var star4base = star5base + (new NumberSuperValue(fourNum * item.Value.fourStarSummoned));

                        var star3base = star4base + (new NumberSuperValue(threeNum * item.Value.threeStarSummoned));

                        // Applies the player's rebirth soul bonus as a percentage. For example, a
                        // total of 100 with a bonus of 20 gives 100 + 100 × 20 × 0.01 = 120.
                        return star3base + star3base * Runtime.BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.reLifeNumSoulGetAddRatio) * 0.01f;
                    }
                }
            }
            // Returns 0 when no config range contains the current level.
            return new NumberSuperValue(0);
        }

        /// <summary>
        /// 条件5和4星英雄个数
        /// </summary>
        public void CalcAllSummonedStarNum(out int fiveNum, out int fourNum, out int threeNum)
        {
            // Counts only exact star levels 3, 4 and 5; other stars are ignored.
            // battlePro.summoneds must not be null.
            fiveNum = 0;
            fourNum = 0;
            threeNum = 0;
            for (int i = 0; i < this.battlePro.summoneds.Length; i++)
            {
                if (this.battlePro.summoneds[i].starLevel == 5)
                {
                    fiveNum++;
                }

                if (this.battlePro.summoneds[i].starLevel == 4)
                {
                    fourNum++;
                }

                if (this.battlePro.summoneds[i].starLevel == 3)
                {
                    threeNum++;
                }
            }
        }

        public NumberSuperValue GetPreRatioNumber(NumberSuperValue numberSuper, float ratio, int count)
        {
            // Discards the accumulated increment and returns only the final value.
            return this.GetPreRatioNumber(numberSuper, ratio, count, out var get);
        }

        /// <summary>
        /// 返回倍数增加值，count为次数
        /// </summary>
        /// <param name="numberSuper"></param>
        /// <param name="ratio"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public NumberSuperValue GetPreRatioNumber(NumberSuperValue numberSuper, float ratio, int count, out NumberSuperValue addValue)
        {
            // Treats 0 and the 999 marker as a single step. A negative count skips the loop,
            // returning the value unchanged with an increment of 0.
            if (count == 0 || count == 999)
            {
                count = 1;
            }
            // The steps work on the Clone() result.
            var currNumberSuperValue = numberSuper.Clone();
            addValue = new NumberSuperValue(0);
            while (count > 0)
            {
                count--;
                // Each step adds the increment computed from the running value, so growth
                // compounds; addValue sums those increments.
                var maxValue = currNumberSuperValue.CalcMaxValueRatio(ratio);
                currNumberSuperValue += maxValue;
                addValue += maxValue;
            }

            return currNumberSuperValue;
        }

        /// <summary>
        /// 返回倍数增加值，count为次数
        /// </summary>
        /// <param name="numberSuper"></param>
        /// <param name="ratio"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public NumberSuperValue GetPreRatioNumber(RatioEnumType ratioEnumType, NumberSuperValue numberSuper, int currLevel, int count)
        {
            // Same as the five-argument form, returning only the final value.
            return this.GetPreRatioNumber(ratioEnumType, numberSuper, currLevel, count, out var get);
        }

        /// <summary>
        /// 返回倍数增加值，count为次数
        /// </summary>
        /// <param name="numberSuper"></param>
        /// <param name="ratio"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public NumberSuperValue GetPreRatioNumber(RatioEnumType ratioEnumType, NumberSuperValue numberSuper, int currLevel, int count, out NumberSuperValue addValue)
        {
            var currNumberSuperValue = numberSuper.Clone();
            // Count values of 0 or below, and the 999 marker, all mean one step.
            if (count <= 0 || count == 999)
            {
                count = 1;
            }
            addValue = new NumberSuperValue(0);
            while (count > 0)
            {
                count--;
                // Each step asks the ratio table for the value at the next level, starting at
                // currLevel + 1. The result replaces the running value, and addValue sums every
                // new value rather than the differences. For example, level 5 and count 2 use
                // levels 6 and 7, returning v7 with addValue v6 + v7.
                var maxValue = ExCommonStatic.GetRatioNumberSuperValue(ratioEnumType, currNumberSuperValue, ++currLevel);
                addValue += maxValue;
                currNumberSuperValue = maxValue;
            }
            return currNumberSuperValue;
        }

        /// <summary>
        /// 获取阵法formatdata
        /// </summary>
        /// <param name="configId"></param>
        /// <returns></returns>
        public FormationDataPro GetFormationDataPro(int configId)
        {
            // A linear search by config id. It returns null when the formation is not unlocked or
            // no formations exist.
            if (this.battlePro.formations != null)
            {
                for (int i = 0; i < this.battlePro.formations.Length; i++)
                {
                    if (this.battlePro.formations[i].configId == configId)
                    {
                        return this.battlePro.formations[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 得到阵法升级花费
        /// </summary>
        /// <param name="configId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public NumberSuperValue GetFormatUpLevelCostNumber(int configId,int count)
        {
            var data = GetFormationDataPro(configId);
            if(data == null)
            {
                // A locked formation reports its unlock price instead of an upgrade cost.
                return new NumberSuperValue(FormatConfigCategory.Instance.Get(configId).unLockValue);
            }
            NumberSuperValue addValue;
            // The cost is the sum of the values at the next count levels, the same amount
            // FormatUpLevel charges for a fixed count.
            GetPreRatioNumber(RatioEnumType.formationGoldRatio, new NumberSuperValue(data.upLevelCostNumber), data.level, count,out addValue);
            return addValue;
        }

        /// <summary>
        /// 解锁阵型
        /// </summary>
        /// <param name="configId">配置Id</param>
        /// <param name="useGold">是否使用金币解锁</param>
        /// <param name="isTisp">是否提示</param>
        private void UnLockFormation(int configId,bool useGold = true, bool isTisp = true)
        {
            // Does nothing when the formation is already unlocked or its config id is unknown.
            var data = GetFormationDataPro(configId);
            if (data == null)
            {
                if(FormatConfigCategory.Instance.Contain(configId))
                {
                    var formatConfig = FormatConfigCategory.Instance.Get(configId);

                    var costGold =  new NumberSuperValue(formatConfig.unLockValue);

                    // The level requirement and gold check apply only when paying; with useGold
                    // false, unlocking is free and has no level check.
                    if(useGold)
                    {
                        //到达指定关卡才能解锁
                        if (this.battlePro.levelBossNum < formatConfig.unLockLevel)
                        {
                            if (isTisp)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "关卡数不足");
                            }
                            return;
                        }

                        // Popups appear only when isTisp is true, but a failed check always stops
                        // the unlock.
                        if(Gold < costGold)
                        {
                            if (isTisp)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                            }
                            return;
                        }
                    }

                    // A new formation starts at level 1, with attack and upgrade cost taken from
                    // config.
                    data = new FormationDataPro();
                    data.configId = configId;
                    data.level = 1;
                    data.attackNumber = new NumberSuperValue(formatConfig.attackValue).ToNumberString();
                    data.upLevelCostNumber = new NumberSuperValue(formatConfig.upLevelCostValue).ToNumberString();
                    // Gold is charged after the formation is added. Both steps run in the same
                    // call, so a failed check never leaves a half unlock.
                    this.battlePro.formations = BtConvent.AddToArray(this.battlePro.formations, data);
                    if(useGold)
                    {
                        Gold -= costGold;
                    }


                    // FormatUnLock carries the config id, and the red-point update follows because
                    // an unlock changes which hints apply.
                    EventSystem.Instance.CallEvent(EventIdDefine.FormatUnLock, configId);
                    EventSystem.Instance.CallEvent(EventIdDefine.RedPointUpdate);
                }
            }
        }

        /// <summary>
        /// 单个阵型升级
        /// </summary>
        /// <param name="configId"></param>
        public void FormatUpLevel(int configId,int count, bool isTisp = true)
        {
            var data = GetFormationDataPro(configId);
            if (data == null)
            {
                // A locked formation is only unlocked by this call, never upgraded as well,
                // whatever count was asked for.
                UnLockFormation(configId, true, isTisp);
                EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
                return;
            }

            var formt = FormatConfigCategory.Instance.Get(configId);

            if (formt == null)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
                return;
            }

            // costGold holds the stored cost and preAttackValue the stored attack; both are
            // written back at the end only if something was bought.
            NumberSuperValue costGold = new NumberSuperValue(data.upLevelCostNumber);
            NumberSuperValue preAttackValue = new NumberSuperValue(data.attackNumber); ;

            // count 999 means buy as many levels as gold allows, up to 999.
            if (count == 999)
            {
                NumberSuperValue getAddGold,currGold;
                // With one step, the returned value and addValue are the same value, the cost at
                // the next level.
                currGold = GetPreRatioNumber(RatioEnumType.formationGoldRatio, costGold, data.level, 1, out getAddGold);
                if (Gold < getAddGold)
                {
                    if (isTisp)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                    }
                    return;
                }
                count = 0;
                // Each pass pays the next cost, steps attack once, raises the level, and then
                // computes the cost for the following level. The loop stops when gold runs short
                // or after 999 levels.
                while (Gold >= getAddGold && count < 999)
                {
                    Gold -= getAddGold;
                    costGold = currGold;
                    // Attack grows by one formationRaio step from the level before the raise.
                    preAttackValue = GetPreRatioNumber(RatioEnumType.formationRaio, preAttackValue, data.level, 1);
                    data.level += 1;
                    currGold = GetPreRatioNumber(RatioEnumType.formationGoldRatio, costGold, data.level, 1, out getAddGold);
                    count++;
                }
            }
            else
            {
                NumberSuperValue getAddGold;
                // A fixed count is all or nothing: the total cost of count levels must be
                // affordable, or no level is bought.
                var currGold = GetPreRatioNumber(RatioEnumType.formationGoldRatio, costGold, data.level, count, out getAddGold);
                if (Gold >= getAddGold)
                {
                    Gold -= getAddGold;
                    costGold = currGold;
                    // Attack grows by the same number of steps, starting from the old level.
                    preAttackValue = GetPreRatioNumber(RatioEnumType.formationRaio, preAttackValue, data.level, count);
                    data.level += count;
                }
                else
                {
                    if (isTisp)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                    }
                    return;
                }
            }

            // Stores the latest computed cost and attack as strings on the formation data.
            data.upLevelCostNumber = costGold.ToNumberString();
            data.attackNumber = preAttackValue.ToNumberString();

            EventSystem.Instance.CallEvent(EventIdDefine.FormatUpLevel, configId);
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
        }

        /// <summary>
        /// 设置召唤师到阵型中
        /// </summary>
        /// <param name="summonerId"></param>
        /// <param name="formationConfigId"></param>
        public void SetSummonerToFormation(int summonerId, int formationConfigId)
        {
            // Moves a unit, or the player, between formations. Target 0 removes a unit from its
            // formation.
            var formationData = GetFormationDataPro(formationConfigId);
            if (formationData != null)
            {
                // Moving the player: the formation the player leaves takes over the target's unit,
                // the target slot is cleared, and PlayerFormationId points at the target.
                if (summonerId == playerPro.playerTempSummonerId)
                {
                    var preFormationData = GetFormationDataBySummonerId(summonerId);
                    if (preFormationData != null)
                    {
                        // When the target is already the player's formation, this and the next
                        // line leave its slot at 0.
                        preFormationData.summonerId = formationData.summonerId;
                    }
                    formationData.summonerId = 0;
                    this.PlayerFormationId = formationData.configId;
                }
                else
                {
                    // Ids that are neither the player nor an owned unit are ignored, but the
                    // barracks event still fires.
                    if (GetSummoned(summonerId) != null)
                    {
                        var preFormationData = GetFormationDataBySummonerId(summonerId);

                        // Putting a unit into the player's formation requires the unit to be
                        // placed already. The player then takes the unit's old formation, so the
                        // two swap places.
                        if (formationConfigId == this.PlayerFormationId)
                        {
                            if (preFormationData == null)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "召唤师位置不能替换");
                                return;
                            }
                            this.PlayerFormationId = preFormationData.configId;
                            preFormationData.summonerId = 0;
                            preFormationData = null;
                        }

                        // Otherwise the formation the unit leaves gets the target's previous unit,
                        // a swap. An unplaced unit leaves the target's old unit unplaced.
                        if (preFormationData != null)
                        {
                            preFormationData.summonerId = formationData.summonerId;
                        }

                        formationData.summonerId = summonerId;
                    }
                }
            }
            else if (formationConfigId == 0)
            {
                // Target 0 clears the unit's current formation. The player cannot be removed this
                // way.
                if (summonerId != this.playerPro.playerTempSummonerId)
                {
                    var preFormationData = GetFormationDataBySummonerId(summonerId);
                    if (preFormationData != null)
                    {
                        preFormationData.summonerId = 0;
                    }
                }
            }
            // Raised on every path except the rejected move into the player's formation.
            EventSystem.Instance.CallEvent(EventIdDefine.RefSummonerBarracks);
        }

        /// <summary>
        /// 根据召唤师Id获取阵型，没找到返回null
        /// </summary>
        /// <param name="summonerId"></param>
        /// <returns></returns>
        public FormationDataPro GetFormationDataBySummonerId(int summonerId)
        {
            // The player's special id resolves to the player's formation, whose own slot is not
            // used.
            if(summonerId == this.playerPro.playerTempSummonerId)
            {
                return GetFormationDataPro(PlayerFormationId);
            }
            else
            {
                // Returns the first formation holding this unit id, so an id of 0 matches the
                // first formation with an empty slot.
                if (this.battlePro.formations != null)
                {
                    for (int i = 0; i < this.battlePro.formations.Length; i++)
                    {
                        if (this.battlePro.formations[i].summonerId == summonerId)
                        {
                            return this.battlePro.formations[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取没有被设置的阵型Id
        /// </summary>
        /// <returns></returns>
        public int GetNullPosFormationId()
        {
            // Returns the config id of the first empty formation other than the player's, or 0
            // when there is none.
            if (this.battlePro.formations != null)
            {
                for (int i = 0; i < this.battlePro.formations.Length; i++)
                {
                    if(this.battlePro.formations[i].configId != this.PlayerFormationId && this.battlePro.formations[i].summonerId == 0)
                    {
                        return this.battlePro.formations[i].configId;
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// 是否有可以设置的阵型
        /// </summary>
        /// <returns></returns>
        public bool isHaveFormationNull()
        {
            // Uses the same test as GetNullPosFormationId but returns only whether such a
            // formation exists.
            if (this.battlePro.formations != null)
            {
                for (int i = 0; i < this.battlePro.formations.Length; i++)
                {
                    if (this.battlePro.formations[i].summonerId == 0 && this.battlePro.formations[i].configId != this.PlayerFormationId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 检查是否为有效的阵型设置
        ///    true 是有效的
        /// </summary>
        /// <param name="formationConfigId"></param>
        /// <returns></returns>
        public bool CheckCanSetFormation(int summonerId,int formationConfigId)
        {
            // Mirrors the rule in SetSummonerToFormation: moving into the player's formation is
            // valid only for a unit that is already placed.
            if(formationConfigId == this.PlayerFormationId)
            {
                return GetFormationDataBySummonerId(summonerId) != null;
            }
            else
            {
                // Any other target must be an unlocked formation.
                var temp = GetFormationDataPro(formationConfigId);
                if(temp == null)
                {
                    return false;
                }
            }
            return true;
        }

        public NumberSuperValue GetFormationAttackNumber(int formationConfigId)
        {
            // A locked formation reports an attack of 0.
            var temp = GetFormationDataPro(formationConfigId);
            if(temp == null)
                return new NumberSuperValue(0);
            else
                return new NumberSuperValue(temp.attackNumber);
        }

        /// <summary>
        /// 自动前锋阵型上阵更换
        /// </summary>
        /// <returns></returns>
        public List<int[]> CheckAutoUpFormat()
        {
            List<int[]> changeData = new List<int[]>();
            // Runs only while the auto-placement mode's end time is ahead of the game clock;
            // otherwise the list is empty.
            if (playerPro.upFormatSetEndTime > playerPro.totalSeco)
            {
                // Sorts the live unit array by star level, descending, in place, so the first
                // match found below is the highest-star copy.
                Array.Sort(battlePro.summoneds, (SummonedPro a, SummonedPro b) =>
                {
                    return ((a.starLevel) - (b.starLevel)) * -1;
                });
                if (this.battlePro.formations != null)
                {
                    for (int i = 0; i < this.battlePro.formations.Length; i++)
                    {
                        if (this.battlePro.formations[i].summonerId == 0 && battlePro.formations[i].configId != this.PlayerFormationId)
                        {
                            // upFormatSets is indexed by formation config id and holds the unit
                            // config wanted there; 0 means nothing is preset.
                            var configId = playerPro.upFormatSets[battlePro.formations[i].configId];
                            if (configId > 0)
                            {
                                for (int y = 0; y < battlePro.summoneds.Length; y++)
                                {
                                    // Picks the first unplaced unit with the wanted config.
                                    // Placements are only proposed here, as [unit id, formation
                                    // config id] pairs; the caller carries them out.
                                    if (GetFormationDataBySummonerId(battlePro.summoneds[y].Id) == null && configId == battlePro.summoneds[y].configId)
                                    {
                                        changeData.Add(new int[] { battlePro.summoneds[y].Id,battlePro.formations[i].configId });
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // An empty list when the mode is off or nothing fits.
            return changeData;
        }

        /// <summary>
        /// 添加一个召唤师
        /// </summary>
        /// <param name="configId"></param>
        /// <param name="level"></param>
        /// <param name="starLevel"></param>
        public SummonedPro AddSummonerd(int configId, int level, int starLevel = 0)
        {
            // Returns null, adding nothing, when the config id is unknown.
            if (SummonedConfigCategory.Instance.Contain(configId))
            {
                var temp = new SummonedPro();
                temp.configId = configId;
                temp.level = level;
                temp.starLevel = starLevel;
                // Takes a fresh id from the shared counter, and quality is copied from config at
                // creation.
                temp.Id = getNewObjectId();
                var configData = SummonedConfigCategory.Instance.Get(configId);
                temp.quality = configData.quality;
                this.battlePro.summoneds = BtConvent.AddToArray(this.battlePro.summoneds, temp);
                return temp;
            }
            return null;
        }

        /// <summary>
        /// 根据Id移除
        /// </summary>
        /// <param name="Id"></param>
        public bool RemoveSummonerd(int Id)
        {
            // Builds an array one shorter and copies every unit except the matching one into it.
            SummonedPro[] temp = new SummonedPro[this.battlePro.summoneds.Length - 1];
            int index = 0;
            for (int i = 0; i < this.battlePro.summoneds.Length; i++)
            {
                if (this.battlePro.summoneds[i].Id != Id)
                {
                    // A second non-matching unit that does not fit means the id was not found, so
                    // the method returns false and leaves the array as it was.
                    if (index < temp.Length)
                    {
                        temp[index++] = this.battlePro.summoneds[i];
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Returns false when every entry carried the id but there was more than one. A single
            // matching unit leaves an empty array and returns true.
            if (index == 0 && temp.Length != 0)
            {
                return false;
            }
            this.battlePro.summoneds = temp;
            return true;
        }

        /// <summary>
        /// 获取打手
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public SummonedPro GetSummoned(int Id)
        {
            // Linear search by instance id. The array must not be null.
            for (int i = 0; i < this.battlePro.summoneds.Length; i++)
            {
                if (this.battlePro.summoneds[i].Id == Id)
                {
                    return this.battlePro.summoneds[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 升星，需要多一个同星级英雄
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        private bool UpStarSummoner(int Id, bool isTips = true)
        {
            // Merges three units of the same config and star into one of the next star: this unit
            // rises, and two others are consumed.
            var currData = GetSummoned(Id);
            if (currData != null)
            {
                // Stars stop at 5.
                if(currData.starLevel >= 5)
                {
                    if(isTips)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "已经是最高星级");
                    }
                    return false;
                }
                else
                {
                    if (SummonedConfigCategory.Instance.Contain(currData.configId))
                    {
                        List<int> starIds = new List<int>();
                        for (int i = 0; i < this.battlePro.summoneds.Length; i++)
                        {
                            // A consumed copy must be a different unit, not on a dispatch task,
                            // with the same config and star, and not placed in any formation.
                            if (this.battlePro.summoneds[i].Id != Id
                                && !IsAtPaiqianTask(this.battlePro.summoneds[i].Id)
                                && this.battlePro.summoneds[i].configId == currData.configId
                                && this.battlePro.summoneds[i].starLevel == currData.starLevel
                                && GetFormationDataBySummonerId(this.battlePro.summoneds[i].Id) == null)
                            {
                                starIds.Add(this.battlePro.summoneds[i].Id);
                                // The merge happens as soon as the second matching copy is found;
                                // both copies are removed and the target gains a star.
                                if (starIds.Count >= 2)
                                {
                                    currData.starLevel++;
                                    for (int ii = 0; ii < starIds.Count; ii++)
                                    {
                                        this.RemoveSummonerd(starIds[ii]);
                                    }
                                    if (isTips)
                                    {
                                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "晋升成功");
                                        EventSystem.Instance.CallEvent(EventIdDefine.RefSummonerBarracks);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                    // Reached when fewer than two copies qualified, or the config is missing.
                    if (isTips)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "需要另外一个同星级才能晋升");
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 一键升星英雄
        /// </summary>
        public void OneKeyUpStarSummoner()
        {
            // Sets the flag only; the merging itself happens in DelayOneKeyUpStarSummoner.
            if (this.battlePro.summoneds == null)
                return;

            isDelayKeyUpStar = true;
        }

        public void DelayOneKeyUpStarSummoner()
        {
            // The whole merge is queued through LoomComp instead of running inside the caller.
            LoomComp.Instance.QueueOnMainThread(() =>
            {
                // Sorts units by their formation's config id, descending, so placed units come
                // first and upgrade by consuming unplaced copies; unplaced units sort to the end
                // with key 0.
                Array.Sort(this.battlePro.summoneds, (SummonedPro a, SummonedPro b) =>
                {
                    FormationDataPro data = this.GetFormationDataBySummonerId(a.Id);
                    FormationDataPro data2 = this.GetFormationDataBySummonerId(b.Id);
                    int preDataConfigId = 0;
                    if (data != null)
                    {
                        preDataConfigId = data.configId;
                    }
                    int preData2ConfigId = 0;
                    if (data2 != null)
                    {
                        preData2ConfigId = data2.configId;
                    }
                    return (preDataConfigId - preData2ConfigId) * -1;
                });

                // Makes six passes over the array. A merge can make another merge possible, and
                // removals shrink the array during a pass, so later passes catch what earlier ones
                // missed.
                int MaxCount = 6;
                int count = 0;
                while (MaxCount > 0)
                {
                    // Once the index passes the current length, the pass ends and the index
                    // resets.
                    if (count < this.battlePro.summoneds.Length)
                    {
                        var temp = this.battlePro.summoneds[count];
                        if (!IsAtPaiqianTask(temp.Id))
                        {
                            this.UpStarSummoner(temp.Id, false);
                        }
                        count++;
                    }
                    else
                    {
                        MaxCount--;
                        count = 0;
                    }
                }

                // After merging, collects the auto-placement proposals, which also re-sorts units
                // by star.
                var changeData = this.CheckAutoUpFormat();

                // A second queued step clears the flag and raises the refresh events after the
                // merge work.
                LoomComp.Instance.QueueOnMainThread(() =>
                {
                    isDelayKeyUpStar = false;
                    EventSystem.Instance.CallEvent(EventIdDefine.RefSummonerBarracks);
                    EventSystem.Instance.CallEvent(EventIdDefine.OneKeyUpStarEvent);
                    for (int i = 0; i < changeData.Count; i++)
                    {
                        // Each proposal is raised as an event carrying unit id, formation id and
                        // true; the placement itself is left to the event handlers.
                        EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, changeData[i][0], changeData[i][1], true);
                    }
                });
            });
        }

        /// <summary>
        /// 获取已经招唤次数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ZhaohuanPro GetAlreadyZhaohuan(int id)
        {
            return new ZhaohuanPro();
        }

        /// <summary>
        /// 本次招唤累加
        /// </summary>
        /// <param name="id"></param>
        private void AddAlreadyZhaohuanCount(int id)
        {
        }

        public void LaunchSummoner(SummonerType summonerType, int count)
        {
            // The enum value is used directly as the SoulSummonerConfig id.
            LaunchSummoner((int)summonerType, count);
        }

        public void LaunchSummoner(RaceType raceType, int count)
        {
            LaunchSummoner((int)raceType, count);
        }

        /// <summary>
        /// 根据概率召唤，count为召唤次数
        /// </summary>
        /// <param name="id"></param>
        public void LaunchSummoner(int id, int count)
        {
            if (SoulSummonerConfigCategory.Instance.Contain(id))
            {
                var l_config = SoulSummonerConfigCategory.Instance.Get(id);
                if (l_config.costType == 1)
                {
                    if (l_config.costNum < 0)
                    {
                        return;
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Each summon picks uniformly from the config's summonedIds list and adds
                        // a level 1, star 0 unit; unknown ids are skipped by AddSummonerd.
                        var summonedConfigId = l_config.summonedIds[RandomHelper.random.Next(0, l_config.summonedIds.Length)];
                        AddSummonerd(summonedConfigId,1,0);
                    }
                }

                // The popup and change event fire for any known config id.
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "召唤成功");
                EventSystem.Instance.CallEvent(EventIdDefine.SummonerAddChange, 0);
            }
        }

        /// <summary>
        /// 添加珍藏英雄
        /// </summary>
        /// <param name="id"></param>
        public bool AddThreeDrop(int id, bool isTips = true)
        {
            // While the auto-draw mode is active, the given id is ignored and a unit is added
            // directly; the method returns false because threeDrops is not touched.
            if(playerPro.choukaSetEndTime > playerPro.totalSeco)
            {
                // Draws three unit configs uniformly from all configs; the same config can come up
                // more than once.
                List<int> choukaConfigS = new List<int>(SummonedConfigCategory.Instance.GetAll().Keys);
                int[] randomIds = new int[3];
                for(int i = 0;i< 3;i++)
                {
                    int index = Random(0, choukaConfigS.Count);
                    int choukaConfigId = choukaConfigS[index];
                    randomIds[i] = choukaConfigId;
                    if (SummonedConfigCategory.Instance.Contain(choukaConfigId))
                    {
                        var config = SummonedConfigCategory.Instance.Get(choukaConfigId);
                        for(int j = 0;config.groupIds != null && j< config.groupIds.Length;j++)
                        {
                            // The first drawn config belonging to a chosen group in choukaSets is
                            // added at once.
                            if(IsSetChoukaGroup(config.groupIds[j]))
                            {
                                this.AddSummonerd(choukaConfigId, 1, 0);
                                return false;
                            }
                        }
                    }
                }
                // When none of the three matches a chosen group, one of the three is added at
                // random.
                this.AddSummonerd(randomIds[Random(0, randomIds.Length)], 1, 0);
                return false;
            }


            // At or above the cap, nothing is added; the popup shows only at exactly the cap.
            if (this.battlePro.threeDrops != null && this.battlePro.threeDrops.Length >= this.threeSelectMaxNum)
            {
                if(this.battlePro.threeDrops.Length == this.threeSelectMaxNum)
                {
                    if(isTips)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "三选一卡组获得已达上限");
                    }
                }
                return false;
            }
            // Appends the id and announces the change, returning true.
            this.battlePro.threeDrops = BtConvent.AddToArray(this.battlePro.threeDrops, id);
            EventSystem.Instance.CallEvent(EventIdDefine.ThreeCardChange);
            return true;
        }

        /// <summary>
        /// 移除珍藏英雄
        /// </summary>
        /// <param name="id"></param>
        public void RemoveThreeDrop(int id)
        {
            if (this.battlePro.threeDrops != null)
            {
                if (this.battlePro.threeDrops.Length > 1)
                {
                    // Builds an array one shorter and copies all but one entry.
                    var temp = new int[this.battlePro.threeDrops.Length - 1];

                    int index = 0;
                    for (int i = 0; i < this.battlePro.threeDrops.Length; i++)
                    {
                        if (this.battlePro.threeDrops[i] != id)
                        {
                            temp[index++] = this.battlePro.threeDrops[i];
                        }
                        else
                        {
                            // Setting id to 0 after the first match means only that occurrence is
                            // dropped; later equal values are copied.
                            id = 0;
                        }
                    }
                    this.battlePro.threeDrops = temp;
                }
                else
                {
                    // A single-element array is cleared without checking its value.
                    this.battlePro.threeDrops = new int[0];
                }
            }

            EventSystem.Instance.CallEvent(EventIdDefine.ThreeCardChange);
        }

        /// <summary>
        /// 获得一个装备
        /// </summary>
        /// <param name="configId"></param>
        public void AddEquip(int configId, int starLevel = 0)
        {
            // A full bag drops the new equipment silently.
            if (battleBag.equips != null && battleBag.equips.Length >= battleBag.equipMaxNum)
            {
                return;
            }

            // Config id 0 means a random equipment config.
            if(configId == 0)
            {
                List<int> configs = new List<int>(EquipConfigCategory.Instance.GetAll().Keys);
                configId = configs[Random(0, configs.Count)];
            }
            if (!EquipConfigCategory.Instance.Contain(configId))
            {
                return;
            }
            //变卖
            if(playerPro.equipSetEndTime > playerPro.totalSeco)
            {
                // While auto-sell is active, equipment of a flagged quality is sold for money
                // instead of added.
                if(EquipConfigCategory.Instance.Contain(configId))
                {
                    var equipConfig = EquipConfigCategory.Instance.Get(configId);
                    // Quality 0 and quality 1 both use flag slot 0, and quality q uses slot q − 1
                    // otherwise; for example, quality 3 checks equipSets[2].
                    if(equipConfig.quality == 0 && playerPro.equipSets[0] == 1)
                    {
                        var money = ExCommonStatic.GetEquipSellQualityMoney(equipConfig.quality);
                        AddMoney(money);
                        return;
                    }
                    else if(equipConfig.quality - 1 >= 0 && playerPro.equipSets[equipConfig.quality - 1] == 1)
                    {
                        var money = ExCommonStatic.GetEquipSellQualityMoney(equipConfig.quality);
                        AddMoney(money);
                        return;
                    }
                }
            }

            // New equipment starts at level 1 with a fresh id and the given star.
            var temp = new EquipPro();
            temp.Id = getNewObjectId();
            temp.configId = configId;
            temp.starLevel = starLevel;
            temp.level = 1;

            // Starting cost and word ratio come from equipUpLevels[0] and [2].
            temp.currUpLevelCost = new NumberSuperValue(equipUpLevels[0]).ToNumberString();
            temp.currUpLevelRatio = new NumberSuperValue(equipUpLevels[2]).ToNumberString();

            // Rolls the base words and computes the result words before the item enters the bag.
            RandomEquipWordProperty(configId, temp);

            this.battleBag.equips = BtConvent.AddToArray(this.battleBag.equips, temp);
            EventSystem.Instance.CallEvent(EventIdDefine.GetNewEquip, configId);
            EventSystem.Instance.CallEvent(EventIdDefine.EquipAddEvent);
        }

        /// <summary>
        /// 随机词条
        /// </summary>
        public void RandomEquipWordProperty(int configId, EquipPro equipPro)
        {
            // Replaces the item's words completely. This is called when equipment is created and
            // again when its star rises, so both roll new words.
            var temp = new List<WordData>();
            if (EquipConfigCategory.Instance.Contain(configId))
            {
                // Each base word's configId names a ThreeSelectOne row, and its value gives how
                // many draws to make from that row.
                var word = ProxyConfigData.ParseWord(EquipConfigCategory.Instance.Get(configId).groups);
                for (int i = 0; i < word.wordDatas.Length; i++)
                {
                    var singleData = word.wordDatas[i];
                    if (ThreeSelectOneConfigCategory.Instance.Contain(singleData.configId))
                    {
                        var config = ThreeSelectOneConfigCategory.Instance.Get(singleData.configId);
                        // Each draw picks a random id from the row's summonerIds list and, when
                        // that id exists in EquipWordConfig, appends the words parsed from its
                        // pamas.
                        for (int ii = 0; ii < singleData.value; ii++)
                        {
                            var randomId = config.summonerIds[Random(0, config.summonerIds.Length)];
                            if (EquipWordConfigCategory.Instance.Contain(randomId))
                            {
                                var configWord = ProxyConfigData.ParseWord(EquipWordConfigCategory.Instance.Get(randomId).pamas);
                                for (int iii = 0; iii < configWord.wordDatas.Length; iii++)
                                {
                                    // Tags each word with the EquipWord id it came from.
                                    configWord.wordDatas[iii].wordType = randomId;
                                }
                                temp.AddRange(configWord.wordDatas);
                            }
                        }
                    }
                }
            }

            // Stores the base words, which later recomputations in UpLevelEquip and CheckNullData
            // scale from.
            equipPro.wordParseData = new WordParseData() { wordDatas = temp.ToArray() };

            // An empty ratio string falls back to a ratio of 1.
            var wordRatio = new NumberSuperValue(1);
            if(!string.IsNullOrEmpty(equipPro.currUpLevelRatio))
            {
                wordRatio = new NumberSuperValue(equipPro.currUpLevelRatio);
            }
            if (equipPro.wordParseData != null)
            {
                equipPro.resultData = new WordParseData();
                equipPro.resultData.wordDatas = new WordData[equipPro.wordParseData.wordDatas.Length];
                for (int i = 0; i < equipPro.wordParseData.wordDatas.Length; i++)
                {
                    var source = equipPro.wordParseData.wordDatas[i];
                    var numberSuper = new NumberSuperValue(source.valueStr);
                    // Result value = base × ratio × (1 + starLevel), so each star adds one more
                    // copy of the scaled base.
                    numberSuper *= (wordRatio * (1 + equipPro.starLevel));
                    equipPro.resultData.wordDatas[i] = new WordData()
                    {
                        configId = source.configId,
                        isPer = source.isPer,
                        value = source.value,
                        wordType = source.wordType,
                        valueStr = numberSuper.ToNumberString(),
                        numberDec = numberSuper.ToString(),
                    };
                }
            }
        }

        /// <summary>
        /// 升级装备
        /// </summary>
        /// <param name="equipPro"></param>
        public void UpLevelEquip(EquipPro equipPro)
        {
            // The cost is stored as a NumberSuperValue string but paid from the integer money
            // field.
            NumberSuperValue countSuper = new NumberSuperValue(equipPro.currUpLevelCost);
            // Truncated to int for the money comparison.
            var count = (int)countSuper.ToFloat();
            // Without enough money nothing happens and no message is shown.
            if (this.playerPro.money >= count)
            {
                AddMoney(-count);
                equipPro.level++;

                // Cost and ratio grow by equipUpLevels[1] and [3]. For example, cost 100 with a
                // multiplier of 1.5 becomes 150 for the next level.
                equipPro.currUpLevelCost = (countSuper * equipUpLevels[1]).ToNumberString();
                equipPro.currUpLevelRatio = (new NumberSuperValue(equipPro.currUpLevelRatio) * equipUpLevels[3]).ToNumberString();

                // The result words are recomputed with the new ratio; base words and star stay the
                // same.
                var wordRatio = new NumberSuperValue(1);
                if (!string.IsNullOrEmpty(equipPro.currUpLevelRatio))
                {
                    wordRatio = new NumberSuperValue(equipPro.currUpLevelRatio);
                }

                if (equipPro.wordParseData != null)
                {
                    equipPro.resultData = new WordParseData();
                    equipPro.resultData.wordDatas = new WordData[equipPro.wordParseData.wordDatas.Length];
                    for (int i = 0; i < equipPro.wordParseData.wordDatas.Length; i++)
                    {
                        var source = equipPro.wordParseData.wordDatas[i];
                        var numberSuper = new NumberSuperValue(source.valueStr);
                        numberSuper *= (wordRatio * (1 + equipPro.starLevel));
                        equipPro.resultData.wordDatas[i] = new WordData()
                        {
                            configId = source.configId,
                            isPer = source.isPer,
                            value = source.value,
                            wordType = source.wordType,
                            valueStr = numberSuper.ToNumberString(),
                            numberDec = numberSuper.ToString(),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// 使用装备
        /// </summary>
        /// <param name="type">0为新装备，1为替换装备</param>
        /// <param name="equipPro"></param>
        public void UseEquip(int type, EquipPro equipPro)
        {
            if (this.battleBag.useEquips != null)
            {
                // type is a 1-based slot number, so slot index type − 1 of the four. The item put
                // there is locked; the previous occupant is not changed.
                this.battleBag.useEquips[type - 1] = equipPro;
                equipPro.isLock = true;
            }
            // The battle runtime refreshes its equipment effects before the change event.
            Runtime.BattleRuntime.Instance.RefshEquip();

            EventSystem.Instance.CallEvent(EventIdDefine.EquipUseChange);
        }

        /// <summary>
        /// 检查该装备是否已经装备着
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public bool IsAtUseEquip(int Id)
        {
            // Empty slots are skipped; matches are by instance id.
            if (this.battleBag.useEquips != null)
            {
                for (int i = 0; i < this.battleBag.useEquips.Length; i++)
                {
                    if (this.battleBag.useEquips[i] != null && this.battleBag.useEquips[i].Id == Id)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 根据Id装备
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public EquipPro GetEquipPro(int Id)
        {
            if (this.battleBag.equips != null)
            {
                for (int i = 0; i < this.battleBag.equips.Length; i++)
                {
                    if (this.battleBag.equips[i].Id == Id)
                    {
                        return this.battleBag.equips[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 根据Id出售装备
        /// </summary>
        /// <param name="Id"></param>
        public void SellEquip(int Id)
        {
            var data = GetEquipPro(Id);
            if (data != null)
            {
                // Price depends only on quality. The item is removed with the full refresh path of
                // RemoveEquip.
                var money = ExCommonStatic.GetEquipSellQualityMoney(EquipConfigCategory.Instance.Get(data.configId).quality);
                AddMoney(money);
                RemoveEquip(Id);
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "出售成功");
            }
        }

        public void OnKeySellEquip(EquipPro equipPro)
        {
            if (equipPro != null)
            {
                var money = ExCommonStatic.GetEquipSellQualityMoney(EquipConfigCategory.Instance.Get(equipPro.configId).quality);
                AddMoney(money);
                // Uses the one-key removal, which skips the refresh and event; a batch caller
                // raises them once afterwards.
                RemoveEquip(equipPro.Id, true);
            }
        }


        /// <summary>
        /// 根据Id装备
        /// </summary>
        /// <param name="Id"></param>
        public void RemoveEquip(int Id, bool isOneKey = false)
        {
            // The same shrink-by-one removal as RemoveSummonerd. An id that is not present leaves
            // the bag as it was.
            EquipPro[] temp = new EquipPro[this.battleBag.equips.Length - 1];
            int index = 0;
            for (int i = 0; i < this.battleBag.equips.Length; i++)
            {
                if (this.battleBag.equips[i].Id != Id)
                {
                    if (index < temp.Length)
                    {
                        temp[index++] = this.battleBag.equips[i];
                    }
                    else
                    {
                        return;
                    }
                }
            }
            if (index == 0 && temp.Length != 0)
            {
                return;
            }
            this.battleBag.equips = temp;

            // One-key removals stop here, so the runtime refresh and bag event are left to the
            // caller.
            if (isOneKey)
            {
                return;
            }

            // Checked after removal from the bag: useEquips still holds the item, so removing
            // equipped gear refreshes the battle runtime.
            if (IsAtUseEquip(Id))
            {
                Runtime.BattleRuntime.Instance.RefshEquip();
            }
            EventSystem.Instance.CallEvent(EventIdDefine.EquipAddEvent);
        }

        /// <summary>
        /// 一键升星装备
        /// </summary>
        public void OnKeyEquipUpStar()
        {
            if (this.battleBag.equips == null)
                return;

            // Sets the flag only; the merging runs in DelayUpStarEquip.
            isDelayKeyEquipUpStar = true;
        }

        /// <summary>
        ///延迟升级
        /// </summary>
        public void DelayUpStarEquip()
        {
            // The equipment merge is queued through LoomComp.
            LoomComp.Instance.QueueOnMainThread(() => {
                // Equipped items sort first, scoring 10 against 0, so they upgrade by consuming
                // unequipped copies.
                Array.Sort(this.battleBag.equips, (EquipPro a, EquipPro b) =>
                {
                    int aSortValue = 0;
                    if (IsAtUseEquip(a.Id))
                    {
                        aSortValue = 10;
                    }
                    int bSortValue = 0;
                    if (IsAtUseEquip(b.Id))
                    {
                        bSortValue = 10;
                    }
                    return (aSortValue - bSortValue) * -1;
                });
                // Six passes, for the same reason as the unit merge: merges shrink the array and
                // can make further merges possible.
                int MaxCount = 6;
                int count = 0;
                while (MaxCount > 0)
                {
                    if (count < this.battleBag.equips.Length)
                    {
                        var temp = this.battleBag.equips[count];
                        this.UpStarEquip(temp.Id, false);
                        count++;
                    }
                    else
                    {
                        MaxCount--;
                        count = 0;
                    }
                }
                // A second queued step clears the flag and raises the refresh events after the
                // merge.
                LoomComp.Instance.QueueOnMainThread(() =>
                {
                    isDelayKeyEquipUpStar = false;
                    Runtime.BattleRuntime.Instance.RefshEquip();
                    EventSystem.Instance.CallEvent(EventIdDefine.EquipUseChange);
                    EventSystem.Instance.CallEvent(EventIdDefine.EquipAddEvent);
                });
            });
        }

        /// <summary>
        /// 升星，需要多一个同星级装备
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public bool UpStarEquip(int Id, bool isTips = true)
        {
            // Merges three copies of the same config and star into one of the next star; the
            // target may be equipped.
            var currData = GetEquipPro(Id);
            if (currData != null)
            {
                if (currData.starLevel >= 5)
                {
                    if (isTips)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "已经是最高星级");
                    }
                    return false;
                }
                else
                {
                    if (EquipConfigCategory.Instance.Contain(currData.configId))
                    {
                        List<int> starIds = new List<int>();
                        for (int i = 0; i < this.battleBag.equips.Length; i++)
                        {
                            // A consumed copy must be another instance, with the same config and
                            // star, and not equipped.
                            if (this.battleBag.equips[i].Id != Id
                                && this.battleBag.equips[i].configId == currData.configId
                                && this.battleBag.equips[i].starLevel == currData.starLevel
                                && !IsAtUseEquip(this.battleBag.equips[i].Id))
                            {
                                starIds.Add(this.battleBag.equips[i].Id);
                                if (starIds.Count >= 2)
                                {
                                    // The star rises before the words are rolled again, so the new
                                    // words already use the higher star; level, cost and ratio
                                    // stay.
                                    currData.starLevel++;
                                    //提升品级
                                    this.RandomEquipWordProperty(currData.configId, currData);

                                    for (int ii = 0; ii < starIds.Count; ii++)
                                    {
                                        // Removes the copies with the one-key flag, so no per-item
                                        // events fire.
                                        this.RemoveEquip(starIds[ii], true);
                                    }
                                    if (isTips)
                                    {
                                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "晋升成功");
                                        EventSystem.Instance.CallEvent(EventIdDefine.EquipUseChange);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                    if (isTips)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "需要另外一个同星级才能晋升");
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 装备技能
        /// </summary>
        public void EquipSkill(int Id)
        {
            // Stores the id without checking that such a skill is owned.
            this.playerPro.equipSkillId = Id;

            EventSystem.Instance.CallEvent(EventIdDefine.SkillUseEvent);
        }

        /// <summary>
        /// 根据Id获取技能
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public SkillPro GetSkillPro(int Id)
        {
            // Looks up by instance id, as stored in playerPro.equipSkillId.
            if (this.battleBag.skills != null)
            {
                for (int i = 0; i < this.battleBag.skills.Length; i++)
                {
                    if (this.battleBag.skills[i].Id == Id)
                    {
                        return this.battleBag.skills[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 根据配置Id获取技能
        /// </summary>
        /// <param name="configId"></param>
        /// <returns></returns>
        public SkillPro GetSkillProByConfig(int configId)
        {
            if (this.battleBag.skills != null)
            {
                for (int i = 0; i < this.battleBag.skills.Length; i++)
                {
                    if (this.battleBag.skills[i].configId == configId)
                    {
                        return this.battleBag.skills[i];
                    }
                }
            }
            return null;
        }

        public SkillPro GetSkillProBySourceConfig(int sourceConfigId)
        {
            if (this.battleBag.skills != null)
            {
                for (int i = 0; i < this.battleBag.skills.Length; i++)
                {
                    // configId changes as a skill levels up, but sourceConfigId keeps the base id,
                    // so this finds a skill at any level.
                    if (this.battleBag.skills[i].sourceConfigId == sourceConfigId)
                    {
                        return this.battleBag.skills[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 解锁技能
        /// </summary>
        /// <param name="configId"></param>
        private void UnLockSkill(int configId)
        {
            // Skips a config already owned at that exact configId, and ids missing from
            // SkillConfig.
            var data = GetSkillProByConfig(configId);
            if (data == null)
            {
                if (SkillConfigCategory.Instance.Contain(configId))
                {
                    data = new SkillPro();
                    data.Id = getNewObjectId();
                    data.configId = configId;
                    data.sourceConfigId = configId;
                    this.battleBag.skills = BtConvent.AddToArray(this.battleBag.skills, data);

                    EventSystem.Instance.CallEvent(EventIdDefine.SkillUpLevelEvent, configId);
                }
            }
        }

        /// <summary>
        /// Takes the id of a skill's base level and raises that skill one level, using one skill
        /// book.
        /// </summary>
        public void SkillUpLevel(int sourceConfigId)
        {
            if (!SkillConfigCategory.Instance.Contain(sourceConfigId))
            {
                return;
            }
            var config = SkillConfigCategory.Instance.Get(sourceConfigId);
            // The book needed is named by the base level's nextLvCost on every upgrade.
            var item = GetBattleBagItemByConfigId(ItemType.SkillBook, config.nextLvCost);

            // A missing book or a stack of 0 stops the upgrade with a popup.
            if (item == null || item.count == 0)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "缺少技能书");
                return;
            }
            // A skill not owned yet is unlocked by this first book, not levelled.
            var data = GetSkillProBySourceConfig(sourceConfigId);
            if (data == null)
            {
                UnLockSkill(sourceConfigId);
                this.RemoveBattleBagItem(item.Id, 1);
                return;
            }

            config = SkillConfigCategory.Instance.Get(data.configId);
            if(config != null)
            {
                // At the top level, with no next id in config, nothing changes and no book is
                // used.
                if (SkillConfigCategory.Instance.Contain(config.nextLevelId))
                {
                    data.configId = config.nextLevelId;
                    this.RemoveBattleBagItem(item.Id, 1);
                    EventSystem.Instance.CallEvent(EventIdDefine.SkillUpLevelEvent, data.configId);
                }
            }
        }

        /// <summary>
        /// 添加buff效果
        /// </summary>
        /// <param name="configId"></param>
        /// <returns></returns>
        public BuffPro AddBuff(int configId)
        {
            // lifeMilliTime is left for the caller to set; CalcOfflineLevelData counts it down in
            // milliseconds.
            var data = new BuffPro();
            data.Id = getNewObjectId();
            data.configId = configId;
            this.buffBag.buffPros = BtConvent.AddToArray(this.buffBag.buffPros, data);
            EventSystem.Instance.CallEvent(EventIdDefine.BuffChangeEvent);
            return data;
        }

        /// <summary>
        /// 根据buff Id查找上下文
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public BuffPro GetBuff(int Id)
        {
            // Linear search by id. The array must not be null.
            for (int i = 0; i < this.buffBag.buffPros.Length; i++)
            {
                if (this.buffBag.buffPros[i].Id == Id)
                {
                    return this.buffBag.buffPros[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 移除buff
        /// </summary>
        /// <param name="Id">buff Id</param>
        public bool RemoveBuff(int Id)
        {
            // An empty or missing array returns false at once.
            if (this.buffBag.buffPros == null || this.buffBag.buffPros.Length == 0)
            {
                return false;
            }

            // The same shrink-by-one removal: false when the id is not found, true and an event
            // when it is.
            BuffPro[] temp = new BuffPro[this.buffBag.buffPros.Length - 1];
            var index = 0;
            for (int i = 0; i < this.buffBag.buffPros.Length; i++)
            {
                if (this.buffBag.buffPros[i].Id != Id)
                {
                    if (index < temp.Length)
                    {
                        temp[index++] = this.buffBag.buffPros[i];
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            if (index == 0 && temp.Length != 0)
            {
                return false;
            }
            this.buffBag.buffPros = temp;
            EventSystem.Instance.CallEvent(EventIdDefine.BuffChangeEvent);
            return true;
        }

        /// <summary>
        /// 获取阵型中缘分个数
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public int GetFormationFettersNum(int groupId)
        {
            // Counts placed units whose config is in groupId, each config once, so two copies of
            // one unit count as 1.
            int count = 0;
            HashSet<int> configIds = new HashSet<int>();
            for (int i = 0; i < this.battlePro.formations.Length; i++)
            {
                var data = this.battlePro.formations[i];
                if (data.summonerId > 0)
                {
                    var summon = this.GetSummoned(data.summonerId);
                    if (summon != null)
                    {
                        // The HashSet of seen configs is what makes duplicate copies count only
                        // once.
                        if (SummonedConfigCategory.Instance.Contain(summon.configId) && !configIds.Contains(summon.configId))
                        {
                            var config = SummonedConfigCategory.Instance.Get(summon.configId);
                            if (config.groupIds != null)
                            {
                                for (int ii = 0; ii < config.groupIds.Length; ii++)
                                {
                                    if (config.groupIds[ii] == groupId)
                                    {
                                        count++;
                                        configIds.Add(summon.configId);
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 拥有的某种族(羁绊组)召唤师个数
        /// </summary>
        public int GetSummonedNumByRaceType(RaceType raceType)
        {
            // Counts every owned unit in the group, placed or not, and duplicate copies each
            // count.
            int count = 0;
            for (int i = 0; i < this.battlePro.summoneds.Length; i++)
            {
                var summon = this.battlePro.summoneds[i];
                if (SummonedConfigCategory.Instance.Contain(summon.configId))
                {
                    var config = SummonedConfigCategory.Instance.Get(summon.configId);
                    // The enum value is compared with the config's group ids.
                    if (config.groupIds != null && Array.IndexOf(config.groupIds, (int)raceType) >= 0)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 获取阵法中相应英雄缘分个数
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public List<int> GetSummonedFetterIds(int groupId,List<int> gousConfigs)
        {
            // Uses the same distinct-config rule as GetFormationFettersNum, but returns the unit
            // ids.
            List<int> summonerIds = new List<int>();
            List<int> configIds = new List<int>();
            for (int i = 0; i < this.battlePro.formations.Length; i++)
            {
                var data = this.battlePro.formations[i];
                if (data.summonerId > 0)
                {
                    var summon = this.GetSummoned(data.summonerId);
                    if (summon != null)
                    {
                        if (SummonedConfigCategory.Instance.Contain(summon.configId) && !configIds.Contains(summon.configId))
                        {
                            var config = SummonedConfigCategory.Instance.Get(summon.configId);
                            if (config.groupIds != null)
                            {
                                for (int ii = 0; ii < config.groupIds.Length; ii++)
                                {
                                    if (config.groupIds[ii] == groupId)
                                    {
                                        configIds.Add(summon.configId);
                                        summonerIds.Add(summon.Id);
                                        // Appends to the caller's list without clearing it, so
                                        // results build up across calls.
                                        gousConfigs.Add(summon.configId);
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return summonerIds;
        }

        /// <summary>
        /// 获取阵法中的英雄等级大于等于x的个数
        /// </summary>
        /// <param name="star"></param>
        /// <returns></returns>
        public int GetFormationNumByStar(int star)
        {
            int count = 0;
            for (int i = 0; i < this.battlePro.formations.Length; i++)
            {
                var data = this.battlePro.formations[i];
                if (data.summonerId > 0)
                {
                    // Reads units through the static Instance rather than this object, counting
                    // placed units at or above the given star.
                    var summon = Instance.GetSummoned(data.summonerId);
                    if (summon != null)
                    {
                        if (summon.starLevel >= star)
                        {
                            count++;
                        }
                    }
                }
            }
            return count;
        }

        public bool IsCheckRedPoint(RedPointType redPointType)
        {
            // barrackCanUpLv is true when some formation is within reach by level, not yet
            // unlocked, and affordable.
            if(redPointType == RedPointType.barrackCanUpLv)
            {
                foreach (var item in FormatConfigCategory.Instance.GetAll())
                {
                    // Other red-point types always report false.
                    if(battlePro.levelBossNum >= item.Value.unLockLevel)
                    {
                        var mydata = GetFormationDataPro(item.Value.Id);
                        if(mydata == null)
                        {
                            NumberSuperValue costGold = new NumberSuperValue(item.Value.unLockValue);
                            if(Gold >= costGold)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取发掘宝藏花费
        /// </summary>
        /// <returns></returns>
        public NumberSuperValue GetFindTreasureCost()
        {
            // The cost table is keyed by the number of the next find, starting at 1.
            var findCount = treasureBag.findCount + 1;
            if (!TreasureFindCostConfigCategory.Instance.Contain(findCount))
            {
                // Past the end of the table, the last key in GetAll's enumeration order is used.
                var findCounts = new List<int>(TreasureFindCostConfigCategory.Instance.GetAll().Keys);
                findCount = findCounts[findCounts.Count - 1];
            }
            if (TreasureFindCostConfigCategory.Instance.Contain(findCount))
            {
                return new NumberSuperValue(TreasureFindCostConfigCategory.Instance.Get(findCount).costValue);
            }

            // A missing key yields a default NumberSuperValue.
            return new NumberSuperValue();
        }

        public void FindTreasureGM(int id)
        {
            // Adds a level 1 treasure for any config id without cost and without touching
            // findCount.
            var config = TreasureConfigCategory.Instance.Get(id);

            var data = new TreasurePro();
            {
                data.sourceConfigId = config.Id;
                data.configId = config.Id;
                data.level = 1;
                data.currCost = new NumberSuperValue(config.initCost).ToNumberString();
                data.effectData1 = ProxyConfigData.ParseWord(config.property1);
                data.effectData2 = ProxyConfigData.ParseWord(config.property2);
            }
            treasureBag.treasures = BtConvent.AddToArray(treasureBag.treasures, data);

            Runtime.BattleRuntime.Instance.RefshTreasure();
        }

        public void FindTreasure()
        {
            // A find needs the current cost in souls and at least one treasure not yet owned,
            // matched by source config id.
            var costSoul = GetFindTreasureCost();
            if (this.SoulMoney >= costSoul)
            {
                // Only treasures the player does not own yet can be found.
                List<TreasureConfig> treasureConfigs = new List<TreasureConfig>();
                foreach (var item in TreasureConfigCategory.Instance.GetAll())
                {
                    if (GetTreasurePro(item.Key, true) == null)
                    {
                        treasureConfigs.Add(item.Value);
                    }
                }
                if (treasureConfigs.Count > 0)
                {
                    // findCount goes up before paying, so the next find is priced at the next
                    // table entry.
                    this.treasureBag.findCount++;
                    this.CostSoul(costSoul);
                    var config = treasureConfigs[Random(0, treasureConfigs.Count)];
                    var data = new TreasurePro();
                    {
                        data.sourceConfigId = config.Id;
                        data.configId = config.Id;
                        data.level = 1;
                        data.totalCost = costSoul.ToNumberString();
                        data.currCost = new NumberSuperValue(config.initCost).ToNumberString();
                        data.effectData1 = ProxyConfigData.ParseWord(config.property1);
                        data.effectData2 = ProxyConfigData.ParseWord(config.property2);
                    }
                    // New finds go to the front of the list. totalCost starts at the find price so
                    // that upgrades can add to it.
                    treasureBag.treasures = BtConvent.InsetToArray(treasureBag.treasures,0, data);

                    Runtime.BattleRuntime.Instance.RefshTreasure();
                }
                else
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "没有可发掘的宝藏了");
                }

            }
            else
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "魂石不足");
            }
        }

        /// <summary>
        /// 获得宝藏实例
        /// </summary>
        /// <param name="configId"></param>
        /// <returns></returns>
        public TreasurePro GetTreasurePro(int configId, bool isUseSource)
        {
            // isUseSource chooses between matching sourceConfigId and matching the current
            // configId.
            if (treasureBag.treasures != null)
            {
                for (int i = 0; i < treasureBag.treasures.Length; i++)
                {
                    var temp = treasureBag.treasures[i];
                    if (isUseSource)
                    {
                        if (temp.sourceConfigId == configId)
                        {
                            return temp;
                        }
                    }
                    else
                    {
                        if (temp.configId == configId)
                        {
                            return temp;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 宝箱升级
        /// </summary>
        /// <param name="configId"></param>
        /// <returns></returns>
        public bool UpLevelTreasure(int configId)
        {
            // Returns false when the treasure is not found, its config is missing, or souls are
            // short.
            if (treasureBag.treasures != null)
            {
                for (int i = 0; i < treasureBag.treasures.Length; i++)
                {
                    var temp = treasureBag.treasures[i];
                    if (temp.configId == configId)
                    {
                        if (TreasureConfigCategory.Instance.Contain(configId))
                        {
                            var config = TreasureConfigCategory.Instance.Get(configId);

                            NumberSuperValue currNumber = new NumberSuperValue(temp.currCost);
                            // The upgrade bonus is a percentage off the cost. For example, a cost
                            // of 1000 with a bonus of 20 costs 1000 − 200 = 800.
                            currNumber = currNumber - (currNumber * Runtime.BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.baowuUpLevelCostRatio))*0.01f;
                            if (SoulMoney >= currNumber)
                            {
                                this.CostSoul(currNumber);
                                temp.level++;
                                // The next cost grows from the full cost, not the discounted
                                // price.
                                temp.currCost = (new NumberSuperValue(temp.currCost) * config.costUpRatio).ToNumberString();
                                // totalCost adds up the prices actually paid.
                                temp.totalCost = (new NumberSuperValue(temp.totalCost) + currNumber).ToNumberString();
                                if (temp.effectData1 != null && temp.effectData1.wordDatas != null)
                                {
                                    for (int i2 = 0; i2 < temp.effectData1.wordDatas.Length; i2++)
                                    {
                                        var item = temp.effectData1.wordDatas[i2];
                                        var numberSuper = new NumberSuperValue(item.valueStr);
                                        numberSuper *= config.proUpRatio1;
                                        item.valueStr = numberSuper.ToNumberString();
                                        item.numberDec = numberSuper.ToString();
                                    }
                                }
                                if (temp.effectData2 != null && temp.effectData2.wordDatas != null)
                                {
                                    for (int i2 = 0; i2 < temp.effectData2.wordDatas.Length; i2++)
                                    {
                                        var item = temp.effectData2.wordDatas[i2];
                                        var numberSuper = new NumberSuperValue(item.valueStr);
                                        numberSuper *= config.proUpRatio2;
                                        item.valueStr = numberSuper.ToNumberString();
                                        item.numberDec = numberSuper.ToString();
                                    }
                                }
                            }
                            else
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "魂石不足");
                                return false;
                            }

                            Runtime.BattleRuntime.Instance.RefshTreasure();
                            return true;
                        }
                        else
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "失败，配置表未找到Id：" + configId.ToString());
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 移除宝藏，根据configId
        /// </summary>
        /// <param name="configId"></param>
        public void RemoveTreasure(int configId)
        {
            // The same shrink-by-one removal, matched by config id; a missing id returns before
            // anything changes.
            TreasurePro[] temp = new TreasurePro[treasureBag.treasures.Length - 1];
            var index = 0;
            for (int i = 0; i < treasureBag.treasures.Length; i++)
            {
                if (treasureBag.treasures[i].configId != configId)
                {
                    if (index < temp.Length)
                    {
                        temp[index++] = treasureBag.treasures[i];
                    }
                    else
                    {
                        return;
                    }
                }
            }
            if (index == 0 && temp.Length != 0)
            {
                return;
            }
            treasureBag.treasures = temp;

            Runtime.BattleRuntime.Instance.RefshTreasure();

            // A removal steps findCount back, never below 0, so the next find costs one table
            // entry less.
            this.treasureBag.findCount--;
            if(this.treasureBag.findCount < 0)
            {
                this.treasureBag.findCount = 0;
            }
        }

        /// <summary>
        /// 刷新小铺子
        /// </summary>
        public void RefshSoulShopAdItems()
        {
            // Rolls one shop item for each config group and schedules the next automatic refresh.
            int refshMinutes;
            int.TryParse(ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, new int[] { GameConfigType.soulShopAutoRefshCD }), out refshMinutes);

            // The next refresh time is measured on the game clock: refresh minutes × 60 seconds
            // from now.
            this.soulShopAdPro.nextRefshTime = playerPro.totalSeco + refshMinutes * 60;

            List<int> groups = new List<int>();
            // Groups configs by their group field; groups keeps the order in which each group
            // first appears, which fixes the item order.
            Dictionary<int, List<ShopAdSoulConfig>> dic = new Dictionary<int, List<ShopAdSoulConfig>>();
            foreach (var item in ShopAdSoulConfigCategory.Instance.GetAll())
            {
                if (!dic.ContainsKey(item.Value.group))
                {
                    dic.Add(item.Value.group, new List<ShopAdSoulConfig>());
                    groups.Add(item.Value.group);
                }
                dic[item.Value.group].Add(item.Value);
            }
            soulShopAdPro.soulItems = new SoulShopAdItem[groups.Count];
            for (int i = 0; i < groups.Count; i++)
            {
                var temp = dic[groups[i]];
                // Each item picks one random config from its group, then one random unit from that
                // config, using the config's star level.
                var config = temp[Random(0, temp.Count)];
                var data = new SoulShopAdItem();
                data.summonerId = config.summonerIds[Random(0, config.summonerIds.Length)];
                data.starLevel = config.starLv;
                data.configId = config.Id;
                soulShopAdPro.soulItems[i] = data;
            }
        }

        /// <summary>
        /// 添加到战斗背包
        /// </summary>
        /// <param name="type"></param>
        /// <param name="configId"></param>
        /// <param name="count"></param>
        public void AddToBattleBag(int type, int configId, int count)
        {
            // Config id 0 for a consumable means a random consumable.
            if(configId == 0 && type == ItemType.Consumables)
            {
                List<int> configs = new List<int>(ConsumablesConfigCategory.Instance.GetAll().Keys);
                configId = configs[Random(0, configs.Count)];
            }
            // Items stack by type and config id; an existing stack just grows by count.
            var oldItem = GetBattleBagItemByConfigId(type, configId);
            if (oldItem != null)
            {
                oldItem.count += count;
                EventSystem.Instance.CallEvent(EventIdDefine.BattleBagChange);
                return;
            }
            var newItem = new ItemPro();
            newItem.Id = getNewObjectId();
            newItem.type = type;
            newItem.configId = configId;
            newItem.count = count;
            this.battleBag.items = BtConvent.AddToArray(this.battleBag.items, newItem);
            EventSystem.Instance.CallEvent(EventIdDefine.BattleBagChange);
        }

        /// <summary>
        /// 根据Id获取物体
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public ItemPro GetBattleBagItem(int Id)
        {
            // Looks up by instance id.
            if (this.battleBag.items != null)
            {
                for (int i = 0; i < this.battleBag.items.Length; i++)
                {
                    if (this.battleBag.items[i].Id == Id)
                    {
                        return this.battleBag.items[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 根据配置Id获取物体，没有找到返回null
        /// </summary>
        /// <param name="configId"></param>
        /// <returns></returns>
        public ItemPro GetBattleBagItemByConfigId(int type, int configId)
        {
            // Both type and config id must match, because different item types can share config
            // ids.
            if (this.battleBag.items != null)
            {
                for (int i = 0; i < this.battleBag.items.Length; i++)
                {
                    if (this.battleBag.items[i].type == type && this.battleBag.items[i].configId == configId)
                    {
                        return this.battleBag.items[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 移除战斗道具
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="count"></param>
        public void RemoveBattleBagItem(int Id, int count)
        {
            // An unknown id does nothing.
            var item = GetBattleBagItem(Id);
            if (item == null)
            {
                return;
            }
            // Only a larger stack is reduced. A count equal to or smaller than the request removes
            // the whole entry; for example, 3 items with a request of 5 remove all 3.
            if (item.count > count)
            {
                item.count -= count;
                EventSystem.Instance.CallEvent(EventIdDefine.BattleBagChange);
                return;
            }

            // The same shrink-by-one removal used for the other arrays.
            ItemPro[] temp = new ItemPro[this.battleBag.items.Length - 1];
            int index = 0;
            for (int i = 0; i < this.battleBag.items.Length; i++)
            {
                if (this.battleBag.items[i].Id != Id)
                {
                    if (index < temp.Length)
                    {
                        temp[index++] = this.battleBag.items[i];
                    }
                    else
                    {
                        return;
                    }
                }
            }
            if (index == 0 && temp.Length != 0)
            {
                return;
            }
            this.battleBag.items = temp;
            EventSystem.Instance.CallEvent(EventIdDefine.BattleBagChange);
        }

        /// <summary>
        /// 添加派遣任务
        /// </summary>
        public void AddPaiqianTask(int summonedId)
        {
            // Starts a dispatch task for a unit, if the task cap allows.
            int paiqianMax;
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.paiqianMaxNum).pamas, out paiqianMax);
            if (paiqianBag.paiqians != null && paiqianBag.paiqians.Length >= paiqianMax)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "已达到最大派遣数量");
                return;
            }
            var summoned = GetSummoned(summonedId);
            if (summoned != null)
            {
                // Units at star 0, and unknown unit ids, are ignored without a message.
                if (summoned.starLevel > 0)
                {
                    var newPaiqian = new PaiqianPro();
                    newPaiqian.Id = getNewObjectId();
                    newPaiqian.summonedId = summonedId;
                    newPaiqian.startTime = playerPro.totalSeco;
                    int quality = 1;
                    if (SummonedConfigCategory.Instance.Contain(summoned.configId))
                        quality = SummonedConfigCategory.Instance.Get(summoned.configId).quality;
                    // A negative quality from config is treated as 1.
                    if (quality < 0)
                        quality = 1;
                    // The first Xunbao row with matching quality and star sets the end time (hours
                    // × 3600 on the game clock), the drop interval and the drop table. With no
                    // match, the task is still added, with those fields unset.
                    foreach (var item in XunbaoConfigCategory.Instance.GetAll())
                    {
                        if (item.Value.quality == quality && item.Value.star == summoned.starLevel)
                        {
                            newPaiqian.endTime = playerPro.totalSeco + item.Value.hours * 3600;
                            newPaiqian.minInterval = item.Value.minInterval;
                            newPaiqian.xunbaoConfigId = item.Value.Id;
                            break;
                        }
                    }

                    // The start time is the current game clock, from which TimerPaiqianTask
                    // measures intervals.
                    this.paiqianBag.paiqians = BtConvent.AddToArray(this.paiqianBag.paiqians, newPaiqian);
                }
            }
        }

        /// <summary>
        /// Other methods use this check to keep dispatched units from being merged.
        /// </summary>
        public bool IsAtPaiqianTask(int summonedId)
        {
            if (this.paiqianBag.paiqians == null)
            {
                return false;
            }

            for (int i = 0; i < this.paiqianBag.paiqians.Length; i++)
            {
                if (this.paiqianBag.paiqians[i].summonedId == summonedId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 移除领取派遣任务
        /// </summary>
        public void RemovePaiqianTask(int Id)
        {
            // The same shrink-by-one removal by task id; awards still on the task are not paid out
            // here.
            PaiqianPro[] temp = new PaiqianPro[this.paiqianBag.paiqians.Length - 1];
            var index = 0;
            for (int i = 0; i < this.paiqianBag.paiqians.Length; i++)
            {
                if (this.paiqianBag.paiqians[i].Id != Id)
                {
                    if (index < temp.Length)
                    {
                        temp[index++] = this.paiqianBag.paiqians[i];
                    }
                    else
                    {
                        return;
                    }
                }
            }
            if (index == 0 && temp.Length != 0)
            {
                return;
            }
            this.paiqianBag.paiqians = temp;
        }

        /// <summary>
        /// 领取全部派遣奖励
        /// </summary>
        /// <param name="paiqianPro"></param>
        public void OnKeyLingquPaiqianAwards(PaiqianPro paiqianPro)
        {
            // Pays out all awards held by one task.
            if (paiqianPro.awards != null)
            {
                for (int j = 0; j < paiqianPro.awards.Length; j++)
                {
                    var type = paiqianPro.awards[j].type;
                    var configId = paiqianPro.awards[j].configId;
                    // Award type 1 is a skill book, 2 a consumable and 3 equipment; other types
                    // are dropped. Equipment goes through AddEquip, so it may be discarded when
                    // the bag is full or auto-sold.
                    if (type == 1)
                    {
                        AddToBattleBag(ItemType.SkillBook, configId, 1);
                    }
                    else if (type == 2)
                    {
                        AddToBattleBag(ItemType.Consumables, configId, 1);
                    }
                    else if (type == 3)
                    {
                        AddEquip(configId, 0);
                    }
                }
                // Awards are cleared after payout so they cannot be claimed twice.
                paiqianPro.awards = new PaiqianAwardPro[0];
            }
        }

        /// <summary>
        /// 结算派遣收益
        /// </summary>
        public void TimerPaiqianTask()
        {
            // Turns elapsed game time into award drops for every dispatch task.
            if (this.paiqianBag.paiqians != null)
            {
                for (int i = this.paiqianBag.paiqians.Length - 1; i > -1; i--)
                {
                    var temp = this.paiqianBag.paiqians[i];
                    // Time counts up to the current clock, or to the task's end time if that is
                    // earlier.
                    var dtTime = this.playerPro.totalSeco;

                    if (temp.endTime < this.playerPro.totalSeco)
                    {
                        dtTime = temp.endTime;
                    }

                    var spreadTime = dtTime - temp.startTime;
                    // Drops happen only once at least one full interval (minInterval minutes) has
                    // passed.
                    if (spreadTime >= temp.minInterval * 60)
                    {
                        // The start moves to the counted time, so the part of an unfinished
                        // interval is discarded. For example, a 30-minute interval with 4000
                        // seconds elapsed gives 2 drops, and the last 400 seconds are lost.
                        temp.startTime = dtTime;
                        // Whole intervals elapsed; once startTime reaches endTime, no more drops
                        // occur.
                        int dropCount = spreadTime / (temp.minInterval * 60);

                        if (dropCount > 0)
                        {
                            var xunbaoConfig = XunbaoConfigCategory.Instance.Get(temp.xunbaoConfigId);

                            for (int j = 0; j < dropCount; j++)
                            {
                                if (xunbaoConfig.ratios != null)
                                {
                                    // Picks a slot in the config's drop tables by weight; slots
                                    // past the drop-type array are ignored.
                                    var dropTypeIndex = RandomHelper.RandomByWeight(xunbaoConfig.ratios);

                                    if (dropTypeIndex < xunbaoConfig.dropTypes.Length)
                                    {
                                        var dropType = xunbaoConfig.dropTypes[dropTypeIndex];
                                        // Drop type 0 is a blank roll.
                                        if (dropType != 0)
                                        {
                                            var dropValue = xunbaoConfig.dropValue[dropTypeIndex];

                                            // dropValue names a ThreeSelectOne row, and a random
                                            // id from its list becomes the item; without a usable
                                            // row, the value becomes 0.
                                            if (ThreeSelectOneConfigCategory.Instance.Contain(dropValue))
                                            {
                                                var config = ThreeSelectOneConfigCategory.Instance.Get(dropValue);

                                                if (config.summonerIds != null && config.summonerIds.Length > 0)
                                                {
                                                    dropValue = config.summonerIds[this.Random(0, config.summonerIds.Length)];
                                                }
                                                else
                                                {
                                                    dropValue = 0;
                                                }
                                            }
                                            else
                                            {
                                                dropValue = 0;
                                            }

                                            // A value of 0 falls back to a uniformly random item
                                            // of that type: a skill book, a consumable or
                                            // equipment.
                                            if (dropType == 1)
                                            {
                                                if (dropValue == 0)
                                                {
                                                    var skillbookConfigs = new List<SkillBookConfig>(SkillBookConfigCategory.Instance.GetAll().Values);
                                                    dropValue = skillbookConfigs[RandomHelper.RandomNumber(0, skillbookConfigs.Count)].Id;
                                                }
                                            }

                                            else if (dropType == 2)
                                            {
                                                if (dropValue == 0)
                                                {
                                                    var itemProIds = new List<int>(ConsumablesConfigCategory.Instance.GetAll().Keys);
                                                    dropValue = itemProIds[Random(0, itemProIds.Count)];
                                                }
                                            }
                                            else if (dropType == 3)
                                            {
                                                if (dropValue == 0)
                                                {
                                                    var equipProIds = new List<int>(EquipConfigCategory.Instance.GetAll().Keys);
                                                    dropValue = equipProIds[Random(0, equipProIds.Count)];
                                                }
                                            }

                                            // The award is stored on the task until
                                            // OnKeyLingquPaiqianAwards pays it out.
                                            if (dropType != 0 && dropValue != 0)
                                            {
                                                temp.awards = BtConvent.AddToArray(temp.awards, new PaiqianAwardPro { configId = dropValue, type = dropType });
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// A linear search of the 30 group slots.
        /// </summary>
        public bool IsSetChoukaGroup(int groupId)
        {
            for (int i = 0; i < playerPro.choukaSets.Length; i++)
            {
                if (playerPro.choukaSets[i] == groupId)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetChoukaGroupState(int groupId)
        {
            // Toggles a group: an unset group takes the first empty (0) slot, and nothing happens
            // when all slots are full.
            if(IsSetChoukaGroup(groupId) == false)
            {
                for (int i = 0; i < playerPro.choukaSets.Length; i++)
                {
                    if(playerPro.choukaSets[i] == 0)
                    {
                        playerPro.choukaSets[i] = groupId;
                        return;
                    }
                }
            }
            else
            {
                // A set group is cleared from its first slot.
                for (int i = 0; i < playerPro.choukaSets.Length; i++)
                {
                    if (playerPro.choukaSets[i] == groupId)
                    {
                        playerPro.choukaSets[i] = 0;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the formation config id whose preset wants this unit config, searching from
        /// index 1, or −1.
        /// </summary>
        public int GetUpFormatIndexBySumonConfigId(int configId)
        {
            if(playerPro.upFormatSets != null)
            {
                for (int i = 1; i < playerPro.upFormatSets.Length; i++)
                {
                    if (this.playerPro.upFormatSets[i] == configId)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the first formation index with no preset other than the player's own formation,
        /// or −1.
        /// </summary>
        public int GetNullPosPreFormationId()
        {
            if (playerPro.upFormatSets != null)
            {
                for (int i = 1; i < playerPro.upFormatSets.Length; i++)
                {
                    if (this.playerPro.upFormatSets[i] == 0 && i != this.PlayerFormationId)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Writes the preset at the given formation index without a bounds check; the array has 17
        /// slots.
        /// </summary>
        public void SetNullPosPreFormationId(int summonedConfigId,int index)
        {
            if (playerPro.upFormatSets != null)
            {
                playerPro.upFormatSets[index] = summonedConfigId;
            }
        }
    }
}
