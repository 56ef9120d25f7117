/*
 * Integer ids for game events, grouped by range: scene changes at 10001, the main run from 1
 * upward, screen fades at 20000 and a guide event at 100001. Because they are const, each value is
 * compiled into the code that uses it. Renumbering one therefore means rebuilding every assembly
 * that refers to it.
 */
namespace HotfixScript
{
    public class EventIdDefine
    {
        /// <summary>
        /// Scene events sit in their own 10000 block, away from the sequential ids, so growing the
        /// main run never collides with them.
        /// </summary>
        public const int SceneChange = 10001;
        public const int SceneChangeFinish = 10002;
        public const int GameAssetReadyFinish = 1;
        public const int LevelHpChange = 2;
        public const int GoldUpdate = 3;
        public const int CreateUnitView = 4;
        public const int RemoveUnitView = 5;
        public const int PlayUnitAnima = 6;
        public const int CreateBullet = 7;
        public const int PopupText = 8;
        public const int PopupTextHurt = 9;
        public const int ClickAttack = 10;
        public const int FormatUnLock = 11;
        public const int FormatUpLevel = 12;
        public const int SoulGoldUpdate = 13;
        public const int RolePropertyChange = 14;
        public const int BattleLevelChange = 15;
        public const int BattleBagChange = 16;
        public const int ThreeCardChange = 17;
        public const int ThreeCardSelect = 18;
        public const int SummonerAddChange = 19;
        public const int SummonerRemoveChange = 20;
        public const int UnitChangeFormation = 21;
        public const int OpenFormationEdit = 22;
        public const int CloseFormationEdit = 23;
        public const int DragUnitChangeFormation = 24;
        public const int DragUnitChangeFormationEnd = 25;
        public const int SetUnitCambatFormation = 26;
        public const int SetUnitActive = 27;
        public const int SummonerUpLevel = 28;
        public const int PlayerUpLevel = 29;
        public const int SummonerStarLevel = 30;
        public const int OneKeyUpStarEvent = 31;
        public const int GetNewEquip = 32;
        public const int GameQuit = 33;
        public const int SkillUpLevelEvent = 34;
        public const int SkillUseEvent = 35;
        public const int SkillCDSetEvent = 36;
        public const int BuffChangeEvent = 37;
        public const int ReLifeZeroEvent = 38;
        public const int PropertyChange = 39;
        public const int ShowBattleHelpDesc = 40;
        public const int SetUnitActiveByFormation = 41;
        public const int ComfigCanelClickEvent = 42;
        public const int RedPointUpdate = 43;
        /// <summary>
        /// The fade block runs from 20000 to 20004; it is declared in the middle of the list, but
        /// its values stay clear of the sequential ids.
        /// </summary>
        public const int FadeViewInitFinish = 20000;
        public const int FadeToBlack = 20001;
        public const int FadeToClear = 20002;
        public const int OnFadeToBlack = 20003;
        public const int OnFadeToClear = 20004;
        /// <summary>
        /// The sequential ids resume here at 44, right after RedPointUpdate at 43, and run to 56,
        /// so the next free id in the main run is 57.
        /// </summary>
        public const int ClickLogin = 44;
        public const int ClickReg = 45;
        public const int NeedAuthentication = 46;
        public const int AuthenticationSumbit = 47;
        public const int AuthenticationUnderage = 48;
        public const int BattleSelectFormationBeastInfo = 49;
        public const int LoginSuccess = 50;
        public const int BattleSelectMonsterInfo = 51;
        public const int EquipAddEvent = 52;
        public const int EquipUseChange = 53;
        public const int RefSummonerBarracks = 54;
        public const int RefshTextFormation = 55;
        public const int UpdateUnitPostion = 56;
        /// <summary>
        /// The guide event uses a 100000 block of its own.
        /// </summary>
        public const int GuideEnterHome = 100001;
    }
}
