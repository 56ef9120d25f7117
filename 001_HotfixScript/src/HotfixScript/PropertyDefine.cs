/*
 * Integer property ids banded by hundreds: 101 to 108 for attack and hit values, 201 to 208 for
 * gold, soul, boss time and cost ratios, and 301 to 303 for level jumping and boss count.
 */
namespace HotfixScript
{
    public class PropertyDefine
    {
        public const int physicsAddRatio = 101;
        public const int magicAddRatio = 102;
        public const int nearAddRatio = 103;
        public const int farAddRatio = 104;
        public const int attackAddRatio = 105;
        public const int attackSpeed = 106;
        public const int hitRatio = 107;
        public const int hitValueRatio = 108;
        public const int dropGoldAddRatio = 201;
        public const int reLifeNumGoldAddRatio = 202;
        public const int historyHighLevelIdGoldAddRatio = 203;
        public const int reLifeNumSoulGetAddRatio = 204;
        public const int battleBossTimeAddRatio = 205;
        public const int baowuUpLevelCostRatio = 206;
        public const int levelMonsterHPCostRatio = 207;
        public const int levelBossHPCostRatio = 208;
        /// <summary>
        /// A new id in a band takes the next number in that band; 109, 209 and 304 are the next
        /// free ones.
        /// </summary>
        public const int jumpCurrLevelRatio = 301;
        public const int jumpLevelNum = 302;
        public const int costBossMonsterNum = 303;
    }
}
