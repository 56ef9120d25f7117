/*
 * Row ids of the game config table; ExCommonStatic passes equipSellQualityMoney to
 * GameConfigCategory.Instance.Get, and GetGameConfigStrEx takes several of these ids. Gameplay
 * values run from 1 to 20, then come 999, a 1000 block and a 2000 block.
 */
namespace HotfixScript
{
    public class GameConfigType
    {
        public const int initUnlockFormation = 1;
        public const int initLevelHp = 2;
        public const int initLevelGold = 3;
        public const int bossCreateThreshold = 4;
        public const int raceTypeNameId = 5;
        public const int levelLifeTime = 6;
        public const int equipBagMaxBagNum = 7;
        public const int paiqianMaxNum = 8;
        public const int threeSelectMaxNum = 9;
        public const int zhuanshengCondition = 10;
        public const int lineBaoxiangAward = 11;
        public const int soulShopAutoRefshCD = 12;
        public const int soulShopForceRefshMoney = 13;
        public const int duihuanGoldId = 14;
        public const int duihuanZhuanshi = 15;
        public const int zhuanshengSlotId = 16;
        /// <summary>
        /// GetEquipSellQualityMoney reads this row's pamas as a comma list of sell prices keyed by
        /// position, and caches the result after the first read.
        /// </summary>
        public const int equipSellQualityMoney = 17;
        public const int monsterHPRatio = 18;
        public const int monsterGoldRatio = 19;
        public const int equipUpLevel = 20;
        public const int gameId = 999;
        public const int userServerId = 1000;
        public const int userLoginServerId = 1001;
        public const int userRegServerId = 1002;
        public const int userAuthId = 1003;
        public const int downData = 2001;
        public const int upload = 2002;
        public const int checkTimeCanUpload = 2003;
    }
}
