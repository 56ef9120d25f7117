/*
 * Runs the soul shop panel, whose up to eight slots mirror PlayerDatas.soulShopAdPro.soulItems;
 * slots past the end of that array are hidden. A self-rearming timer (TimerCD) shows the countdown
 * to the next refresh and, once it is due, asks PlayerDatas to regenerate the items and redraws.
 * The refresh button opens a confirm dialog and, on yes, pays diamonds for an immediate refresh.
 * Clicking a slot records its index and opens SoulShopSummonerWin with ItemBack as the buy
 * callback; ItemBack charges the price, marks the slot bought and grants the summoned unit. The
 * money label also redraws on each SoulGoldUpdate event.
 */
using DataConfig;
using HotfixScript.PropertyData;
using UIFramework;

namespace HotfixScript.View
{
    class SoulView : UICompBase
    {
        /// <summary>
        /// Written by OnItemButton and read later by ItemBack, which links a slot click to the
        /// purchase that follows.
        /// </summary>
        private int currSelectIndex;
        /// <summary>
        /// The pending timer; setting isClose on it stops the one-second chain started by TimerCD.
        /// </summary>
        private TimerEvent timerEvent;
        /// <summary>
        /// Diamond price of a forced refresh. int.TryParse leaves it at 0 when the config text is
        /// not an integer.
        /// </summary>
        private int forceRefshZhuanshi;
        private SoulShopSummonerWin soulShopSummonerWin;
        private DuiHuanView duiHuanView;

        public SoulView(AComponent aComponent) : base(aComponent)
        {
            // The eight slots Item_1..Item_8 are fixed; the same 8 bounds the hiding loop in
            // RefshData.
            for (int i = 0; i < 8; i++)
            {
                uiACom.GetComp<AComponent>("Item_" + (i + 1)).InitComponent();
            }
            // Slot names are one-based while the indexes passed on are zero-based positions in
            // soulItems.
            uiACom.GetComp<AComponent>("Item_1").SetButtonClickEvent("Button",()=> { OnItemButton(0); });
            uiACom.GetComp<AComponent>("Item_2").SetButtonClickEvent("Button", () => { OnItemButton(1); });
            uiACom.GetComp<AComponent>("Item_3").SetButtonClickEvent("Button", () => { OnItemButton(2); });
            uiACom.GetComp<AComponent>("Item_4").SetButtonClickEvent("Button", () => { OnItemButton(3); });
            uiACom.GetComp<AComponent>("Item_5").SetButtonClickEvent("Button", () => { OnItemButton(4); });
            uiACom.GetComp<AComponent>("Item_6").SetButtonClickEvent("Button", () => { OnItemButton(5); });
            uiACom.GetComp<AComponent>("Item_7").SetButtonClickEvent("Button", () => { OnItemButton(6); });
            uiACom.GetComp<AComponent>("Item_8").SetButtonClickEvent("Button", () => { OnItemButton(7); });
            uiACom.SetButtonClickEvent("Button", OnButton);

            // The popup is created once and starts closed; OnItemButton reuses it for every slot.
            soulShopSummonerWin= new SoulShopSummonerWin(uiACom.GetComp<AComponent>("SummonerWin"));
            soulShopSummonerWin.Close();

            int.TryParse(ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.soulShopForceRefshMoney), out forceRefshZhuanshi);
            duiHuanView = new DuiHuanView(uiACom.GetComp<AComponent>("DuiHuanView"));
            EventSystem.Instance.AddEvent(EventIdDefine.SoulGoldUpdate, new Event(RefshMoney));
        }
        protected override void OnDestroy()
        {
            // Stops the timer chain so TimerCD no longer fires once this panel is destroyed.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
            EventSystem.Instance.RemoveEvent(EventIdDefine.SoulGoldUpdate, new Event(RefshMoney));
        }
        protected override void OnShow()
        {
            // The slots are drawn first, then the timer starts; TimerCD redraws again if the
            // refresh is already due.
            duiHuanView.Show();
            RefshData();
            TimerCD();
        }
        protected override void OnClose()
        {
            base.OnClose();
            duiHuanView.Close();
        }
        private void RefshData()
        {
            RefshMoney();
            // Slot i+1 shows soulItems[i].
            for (int i = 0; i < PlayerDatas.Instance.soulShopAdPro.soulItems.Length; i++)
            {
                SoulShopAdItem soulShopAdItem = PlayerDatas.Instance.soulShopAdPro.soulItems[i];
                AComponent uiCom = uiACom.GetComp<AComponent>("Item_" + (i + 1));
                // Reactivated because an earlier draw with fewer items may have hidden this slot.
                uiCom.gameObject.SetActive(true);
                uiCom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", soulShopAdItem.starLevel.ToString());

                // When either config is missing, the icon keeps whatever sprite the slot showed
                // before.
                if (SummonedConfigCategory.Instance.Contain(soulShopAdItem.summonerId))
                {
                    int animaAssetId = SummonedConfigCategory.Instance.Get(soulShopAdItem.summonerId).animaAssetId;
                    if (ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
                    {
                        uiCom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaAssetId).headIcon);
                    }
                }
                ShopAdSoulConfig shopAdSoulConfig = ShopAdSoulConfigCategory.Instance.Get(soulShopAdItem.configId);
                uiCom.GetComp<UITextMeshProCus>("TextZhuanshi").text = shopAdSoulConfig.money.ToString();
                // The bought marker follows isBuy on each redraw.
                uiCom.GetGameObject("ImageBuy_1").SetActive(soulShopAdItem.isBuy);

            }
            // Hides the unused slots: with 5 items, Item_6 through Item_8 are hidden.
            for (int i = PlayerDatas.Instance.soulShopAdPro.soulItems.Length; i < 8; i++)
            {
                uiACom.GetComp<AComponent>("Item_" + (i + 1)).gameObject.SetActive(false);
            }
        }
        private void RefshMoney()
        {
            uiACom.GetComp<UITextMeshProCus>("Textzhuanshi").text = PlayerDatas.Instance.playerPro.money.ToString();
        }
        private void TimerCD()
        {
            // Closes the previous timer first, so repeated calls leave only one chain running.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            // Example: with nextRefshTime 1000 and totalSeco 940, the label shows the text for 60
            // seconds.
            if (PlayerDatas.Instance.soulShopAdPro.nextRefshTime > PlayerDatas.Instance.playerPro.totalSeco)
            {
                uiACom.GetComp<UITextMeshProCus>("TextNextRefshTime").text = "下次刷新时间：\n" + ExCommonStatic.GetTimeDescBySeco(PlayerDatas.Instance.soulShopAdPro.nextRefshTime - PlayerDatas.Instance.playerPro.totalSeco);
            }
            else
            {
                // When the refresh is due, the items are regenerated and redrawn; the countdown
                // label is not rewritten in this tick.
                PlayerDatas.Instance.RefshSoulShopAdItems();
                RefshData();
            }
            // Both branches reach here, so the method re-arms itself through GameView's timer with
            // an interval argument of 1 for as long as it runs.
            timerEvent = GameView.Instance.AddTimerEvent(1, TimerCD);
        }
        private void OnButton()
        {
            UIManager.OpenView(UIConfigDefine.UIComfigCanelView).CallEvent(string.Format("立即刷新需要消耗{0}钻石，确定吗？", forceRefshZhuanshi),0);
            // The dialog's answer arrives as an event; ForceRefsh removes this listener again on
            // its first call.
            EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, ForceRefsh);
        }
        private void ForceRefsh(bool isOk)
        {
            // Unsubscribing first means one dialog answer triggers one refresh, and a later dialog
            // opened elsewhere does not reach this handler.
            EventSystem.Instance.RemoveEvent<bool>(EventIdDefine.ComfigCanelClickEvent, ForceRefsh);
            if (isOk)
            {
                // Money is checked before anything is deducted, so a failed check leaves both the
                // balance and the items unchanged.
                if (PlayerDatas.Instance.playerPro.money < forceRefshZhuanshi)
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "钻石不足");
                    return;
                }
                // A negative amount to AddMoney is how diamonds are spent here.
                PlayerDatas.Instance.AddMoney(-forceRefshZhuanshi);
                PlayerDatas.Instance.RefshSoulShopAdItems();
                RefshData();
            }
        }
        private void OnItemButton(int index)
        {
            currSelectIndex = index;
            // The window is shown before SetSummoner fills it and sets ItemBack as its buy
            // callback.
            soulShopSummonerWin.Show();
            SoulShopAdItem soulShopAdItem= PlayerDatas.Instance.soulShopAdPro.soulItems[currSelectIndex];
            var shopAdSoulConfig = ShopAdSoulConfigCategory.Instance.Get(soulShopAdItem.configId);

            soulShopSummonerWin.SetSummoner(soulShopAdItem.summonerId, soulShopAdItem.starLevel, shopAdSoulConfig.money, ItemBack);
        }
        private void ItemBack()
        {
            // The popup closes first, so it is already hidden on every early return below.
            soulShopSummonerWin.Close();
            // An already bought slot closes the popup without charging.
            if (PlayerDatas.Instance.soulShopAdPro.soulItems[currSelectIndex].isBuy) return;
            // The price is read again from the slot's shop config rather than from the value shown
            // in the popup.
            var shopAdSoulConfig = ShopAdSoulConfigCategory.Instance.Get(PlayerDatas.Instance.soulShopAdPro.soulItems[currSelectIndex].configId);

            // Purchase rule: stop with a popup when money is below the price; otherwise deduct,
            // flag the slot, grant one unit at the slot's star level and redraw.
            if (PlayerDatas.Instance.playerPro.money < shopAdSoulConfig.money)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "钻石不足");
                return;

            }
            PlayerDatas.Instance.AddMoney(-shopAdSoulConfig.money);

            SoulShopAdItem soulShopAdItem = PlayerDatas.Instance.soulShopAdPro.soulItems[currSelectIndex];
            soulShopAdItem.isBuy = true;
            PlayerDatas.Instance.AddSummonerd(soulShopAdItem.summonerId, 1, soulShopAdItem.starLevel);
            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "购买成功");
            RefshData();
        }
    }
}
