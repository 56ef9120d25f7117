/*
 * Named integer ids for the UI views, so callers refer to a view by constant instead of a bare
 * number.
 */
namespace HotfixScript
{
    public class UIConfigDefine
    {
        public const int UIBattleView = 1;
        public const int UIMainPlayerView = 2;
        public const int UISummonerView = 3;
        public const int UIWarehouseView = 4;
        public const int UIShopView = 5;
        public const int UISystemView = 6;
        public const int UIFormatView = 7;
        public const int UIThreeSelectView = 8;
        public const int UIComfigCanelView = 9;
        public const int UILoginView = 10;
        /// <summary>
        /// The ids jump from 10 to 20 and then to 100, so a new view needs a number checked against
        /// every existing one rather than the last one plus one.
        /// </summary>
        public const int UIPopupTextView = 20;
        public const int UISettingView = 21;
        public const int UILineBaoxiangView = 22;
        public const int UIGuideView = 23;
        public const int UIUpdateDescView = 24;
        public const int UIPopupHurtView = 25;
        public const int UIHurtLogView = 26;
        public const int UIFadeInOutView = 100;
    }
}
