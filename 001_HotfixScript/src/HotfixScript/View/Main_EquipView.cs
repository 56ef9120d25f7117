/*
 * Lists the player's battle-bag equipment by equip type in a recycling scroll list, and opens a
 * detail window where one item can be sold, have its word properties rerolled, be levelled up or
 * have its lock toggled. RestAllEquip rebuilds equipDic from PlayerDatas and reselects the current
 * tab; ChangeSubMenu then points equipPros at that type's list, and RefshScrollView sorts it and
 * resizes the scroll view. ScrollViewLoop calls CreateHandle once for each pooled row object and
 * DataHandle each time a row is bound to an index. Row buttons and the detail window find their
 * item through equipPros and the row's stored dataIndex. The detail-window handlers share
 * currSelectEquipPro, which ItemClickDesc sets.
 */
using System;
using System.Collections.Generic;
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace HotfixScript.View {
    internal class Main_EquipView : UICompBase {
        private ScrollViewLoop scrollViewLoop;

        /// <summary>
        /// Maps each pooled row GameObject to its wrapper. CreateHandle fills it, DataHandle and
        /// the row click handlers read it, and no entry is ever removed.
        /// </summary>
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;

        /// <summary>
        /// The list currently displayed. It is the same List instance held in equipDic for the
        /// selected type, or a new empty list, so sorting it also reorders the list stored in
        /// equipDic.
        /// </summary>
        private List<EquipPro> equipPros;

        /// <summary>
        /// Keyed by equipConfig.equipType. RestAllEquip replaces it on every rebuild; it is first
        /// assigned there, and ChangeSubMenu reads it.
        /// </summary>
        private Dictionary<int, List<EquipPro>> equipDic;

        /// <summary>
        /// The item shown in the detail window. ItemClickDesc sets it, and the sell, reroll,
        /// level-up and lock handlers act on it.
        /// </summary>
        private EquipPro currSelectEquipPro;

        private AComponent SummonerWin;

        private EquipOneKeySellWin equipOneKeySellWin;

        /// <summary>
        /// The selected tab, from 1 to 4. RestAllEquip uses it to return to the same tab after a
        /// rebuild; any value other than 1, 2 or 3 goes to tab 4.
        /// </summary>
        private int equipType = 1;

        public Main_EquipView(AComponent aComponent) : base(aComponent) {
            // The argument 4 matches the four OnClickSubMenu overrides below.
            this.RegsisMenuButton(4);
            equipOneKeySellWin = new EquipOneKeySellWin(uiACom.GetComp<AComponent>("EquipOneKeySellWin"));
            uiACom.SetButtonClickEvent("ButtonOnKeySell", OnButtonOnKeySell);
            uiACom.SetButtonClickEvent("ButtonOnKeyUpStar", OnButtonOnKeyUpStar);
            //scrollview
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            // The "Item" object is the row template; CreateHandle and DataHandle are the scroll
            // view's create and bind callbacks.
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
                uiACom.GetGameObject("Item"), this.CreateHandle, this.DataHandle);
            SummonerWin = uiACom.GetComp<AComponent>("SummonerWin");
            SummonerWin.InitComponent();
            SummonerWin.SetPointerExHandle<PointerClickHandler>("ImageMask", OnWinMask);
            SummonerWin.SetButtonClickEvent("ButtonSell", OnButtonSell);
            SummonerWin.SetButtonClickEvent("ButtonXilian", OnButtonXilian);
            SummonerWin.SetButtonClickEvent("ButtonUpLevel", OnButtonUpLevel);
            SummonerWin.SetButtonClickEvent("ButtonLock", OnButtonLock);
            // An added item rebuilds the whole grouping. A change in which item is in use only
            // re-sorts, because in-use items sort first and show TextAlready instead of the use
            // button.
            EventSystem.Instance.AddEvent(EventIdDefine.EquipAddEvent, RestAllEquip);
            EventSystem.Instance.AddEvent(EventIdDefine.EquipUseChange, RefshScrollView);
        }

        /// <summary>
        /// Hides the detail window so it is not still open the next time the view is shown.
        /// </summary>
        protected override void OnClose() {
            SummonerWin.gameObject.SetActive(false);
        }

        /// <summary>
        /// Removes the same two listeners the constructor added, so a destroyed view no longer
        /// receives equipment events.
        /// </summary>
        protected override void OnDestroy() {
            SummonerWin.gameObject.SetActive(false);
            EventSystem.Instance.RemoveEvent(EventIdDefine.EquipAddEvent, RestAllEquip);
            EventSystem.Instance.RemoveEvent(EventIdDefine.EquipUseChange, RefshScrollView);
        }

        protected override void OnShow() {
            EventSystem.Instance.CallEvent(EventIdDefine.ShowBattleHelpDesc, HelpDescIdDefine.help3);
            // Rebuilds from PlayerDatas on every show, so changes made while the view was hidden
            // appear.
            RestAllEquip();
        }

        /// <summary>
        /// Items whose configId is missing from EquipConfigCategory are skipped and appear under no
        /// tab. Because they are still counted in the bag-count text, that count can be higher than
        /// the number of listed items.
        /// </summary>
        private void RestAllEquip() {
            equipDic = new Dictionary<int, List<EquipPro>>();
            for (var index = 0; index < PlayerDatas.Instance.battleBag.equips.Length; index++) {
                var equipPro = PlayerDatas.Instance.battleBag.equips[index];
                if (EquipConfigCategory.Instance.Contain(equipPro.configId)) {
                    var equipConfig = EquipConfigCategory.Instance.Get(equipPro.configId);
                    if (!equipDic.ContainsKey(equipConfig.equipType)) {
                        equipDic.Add(equipConfig.equipType, new List<EquipPro>());
                    }

                    equipDic[equipConfig.equipType].Add(equipPro);
                }
            }

            //根据类型进行菜单状态修改
            if (equipType == 1) {
                OnClickSubMenu1(null);
            }
            else if (equipType == 2) {
                OnClickSubMenu2(null);
            }
            else if (equipType == 3) {
                OnClickSubMenu3(null);
            }
            else {
                OnClickSubMenu4(null);
            }

            uiACom.GetComp<UITextMeshProCus>("TextBagNum").text =
                "装备数：" + PlayerDatas.Instance.battleBag.equips.Length +
                "/" + PlayerDatas.Instance.battleBag.equipMaxNum;
        }

        public void OnButtonOnKeySell()
        {
            equipOneKeySellWin.Show();
        }

        private void OnButtonOnKeyUpStar() {
            PlayerDatas.Instance.OnKeyEquipUpStar();
        }
        
        /// <summary>
        /// The click lambdas capture the row object, not the index. Each click looks up the row's
        /// current dataIndex, so a recycled row that has been rebound acts on its new item.
        /// </summary>
        private void CreateHandle(int dataIndex, GameObject go) {
            var scrollLoopItem = new ScrollLoopItemEx(dataIndex, go);
            scrollLoopItem.SetButtonClickEvent("ButtonUpLevel", () => { this.ItemClickEquip(go); });
            scrollLoopItem.SetButtonClickEvent("ButtonDesc", () => { this.ItemClickDesc(go); });
            scrollLoopItem.SetButtonClickEvent("ButtonSuo", () => { this.ItemClickLock(go); });
            scrollItemDic[go] = scrollLoopItem;
        }

        /// <summary>
        /// Stores the new index on the row, then fills in the lock icon, the coloured name with its
        /// level, the description, the star and icon sprites, and the in-use state. An item in use
        /// hides ButtonUpLevel and shows TextAlready instead.
        /// </summary>
        private void DataHandle(int dataIndex, GameObject go) {
            var scrollLoopItem = scrollItemDic[go];
            scrollLoopItem.dataIndex = dataIndex;
            var equipPro = equipPros[dataIndex];
            var equipConfig = EquipConfigCategory.Instance.Get(equipPro.configId);
            scrollLoopItem.GetGameObject("ImageSuo").SetActive(equipPro.isLock);
            scrollLoopItem.GetComp<UITextMeshProCus>("TextName").text =
                equipConfig.name.GetEquipQualityColorName(equipConfig.quality) + " Lv." + equipPro.level;
            var descstr = string.IsNullOrEmpty(equipConfig.desc) ? "" : equipConfig.desc + "\n";
            // The break at i == 2 limits the row to three word lines; with five words only indices
            // 0, 1 and 2 appear. ShowWinInfo lists them all.
            for (int i = 0; i < equipPro.resultData.wordDatas.Length; i++) {
                var wordData = equipPro.resultData.wordDatas[i];
                var equipWordConfig = EquipWordConfigCategory.Instance.Get(wordData.wordType);
                descstr = descstr + equipWordConfig.desc + "  +" + wordData.numberDec + "%\n";
                if (i == 2) {
                    break;
                }
            }

            // The star sprite is looked up by name, which is starLevel converted to a string.
            scrollLoopItem.GetComp<ImageScrollCus>("Image_Star").sprite =
                AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", equipPro.starLevel.ToString());

            scrollLoopItem.GetComp<UITextMeshProCus>("TextDesc").text = descstr;
            scrollLoopItem.GetComp<ImageCus>("Image_icon").sprite =
                AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", equipConfig.icon);

            var isSelect = PlayerDatas.Instance.IsAtUseEquip(equipPro.Id);
            scrollLoopItem.GetGameObject("TextAlready").SetActive(isSelect);
            scrollLoopItem.GetGameObject("ButtonUpLevel").SetActive(!isSelect);
        }

        /// <summary>
        /// Uses the item's configured equipType, not the selected tab. ButtonUpLevel is only
        /// visible for items not in use.
        /// </summary>
        private void ItemClickEquip(GameObject go) {
            //使用装备
            var scrollLoopItem = scrollItemDic[go];
            var equipPro = equipPros[scrollLoopItem.dataIndex];
            var equipConfig = EquipConfigCategory.Instance.Get(equipPro.configId);
            //使用装备
            PlayerDatas.Instance.UseEquip(equipConfig.equipType, equipPro);
        }

        private void ItemClickDesc(GameObject go) {
            SummonerWin.gameObject.SetActive(true);
            var scrollLoopItem = scrollItemDic[go];
            var equipPro = equipPros[scrollLoopItem.dataIndex];
            currSelectEquipPro = equipPro;
            // Opens the window, records the item and fills it in. Later button handlers rely on
            // currSelectEquipPro being set here first.
            ShowWinInfo();
        }

        /// <summary>
        /// Clicks on items in use are ignored without a message. A toggle re-sorts, because the
        /// lock state changes the sort score.
        /// </summary>
        private void ItemClickLock(GameObject go) {
            var scrollLoopItem = scrollItemDic[go];
            var equipPro = equipPros[scrollLoopItem.dataIndex];
            var isSelect = PlayerDatas.Instance.IsAtUseEquip(equipPro.Id);
            if (!isSelect) {
                equipPro.isLock = !equipPro.isLock;
                RefshScrollView();
            }
        }

        /// <summary>
        /// Redraws the whole detail window for currSelectEquipPro. The reroll cost turns red when
        /// money is below restCost, and the sell button is hidden for an item in use.
        /// </summary>
        private void ShowWinInfo() {
            var equipConfig = EquipConfigCategory.Instance.Get(currSelectEquipPro.configId);
            if (PlayerDatas.Instance.playerPro.money < equipConfig.restCost) {
                SummonerWin.GetComp<UITextMeshProCus>("TextXilianMoney").text =
                    "<" + "color=" + "red" + ">" + equipConfig.restCost + "</color>";
            }
            else {
                SummonerWin.GetComp<UITextMeshProCus>("TextXilianMoney").text = equipConfig.restCost + "";
            }

            SummonerWin.GetGameObject("ButtonSell")
                .SetActive(!PlayerDatas.Instance.IsAtUseEquip(currSelectEquipPro.Id));
            SummonerWin.GetComp<UITextMeshProCus>("TextName").text =
                equipConfig.name.GetEquipQualityColorName(equipConfig.quality) + " Lv." + currSelectEquipPro.level;
            var descstr = string.IsNullOrEmpty(equipConfig.desc) ? "" : equipConfig.desc + "\n";
            for (int i = 0; i < currSelectEquipPro.resultData.wordDatas.Length; i++) {
                var wordData = currSelectEquipPro.resultData.wordDatas[i];
                var equipWordConfig = EquipWordConfigCategory.Instance.Get(wordData.wordType);
                descstr = descstr + equipWordConfig.desc + "  +" + wordData.numberDec + "%\n";
            }

            SummonerWin.GetComp<UITextMeshProCus>("TextDesc").text = descstr;
            SummonerWin.GetComp<UITextMeshProCus>("TextQuatity").text =
                equipConfig.quality.GetEquipQualityDesc().GetEquipQualityColorName(equipConfig.quality);
            SummonerWin.GetComp<ImageCus>("ImageIcon").sprite =
                AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", equipConfig.icon);
            SummonerWin.GetComp<UITextMeshProCus>("TextMoney").text =
                equipConfig.quality.GetEquipSellQualityMoney().ToString();
            // If the level-up cost is empty, it is set to the first equipUpLevels entry. The cost
            // is stored on the item, so OnButtonUpLevel can read it later.
            if (string.IsNullOrEmpty(currSelectEquipPro.currUpLevelCost)) {
                currSelectEquipPro.currUpLevelCost = new NumberSuperValue(PlayerDatas.Instance.equipUpLevels[0]).ToNumberString();
            }

            SummonerWin.GetComp<UITextMeshProCus>("TextLevelMoney").text =
                ((int)new NumberSuperValue(currSelectEquipPro.currUpLevelCost).ToFloat()) + "";
            // The button label shows the action a click will take: unlock when the item is locked,
            // lock otherwise.
            SummonerWin.GetComp<UITextMeshProCus>("TextLock").text = currSelectEquipPro.isLock ? "解锁" : "锁定";
        }

        /// <summary>
        /// Each tab override runs the base handler first and then ChangeSubMenu with its tab
        /// number, 1 to 4.
        /// </summary>
        protected override void OnClickSubMenu1(PointerEventData pointerClick) {
            base.OnClickSubMenu1(pointerClick);
            ChangeSubMenu(1);
        }

        protected override void OnClickSubMenu2(PointerEventData pointerClick) {
            base.OnClickSubMenu2(pointerClick);
            ChangeSubMenu(2);
        }

        protected override void OnClickSubMenu3(PointerEventData pointerClick) {
            base.OnClickSubMenu3(pointerClick);
            ChangeSubMenu(3);
        }

        protected override void OnClickSubMenu4(PointerEventData pointerClick) {
            base.OnClickSubMenu4(pointerClick);
            ChangeSubMenu(4);
        }

        /// <summary>
        /// A type with no items gets a new empty list, so the scroll view shows zero rows.
        /// </summary>
        private void ChangeSubMenu(int equipType) {
            this.equipType = equipType;
            if (equipDic.ContainsKey(equipType)) {
                equipPros = equipDic[equipType];
            }
            else {
                equipPros = new List<EquipPro>();
            }

            RefshScrollView();
        }

        /// <summary>
        /// Sorts in place before SetCount, so the rows are redrawn in sorted order.
        /// </summary>
        private void RefshScrollView() {
            equipPros.Sort(Sort);
            scrollViewLoop.SetCount(equipPros.Count);
        }

        /// <summary>
        /// Each item gets a score of 100000 if in use, plus 90000 if locked, plus quality * 1000,
        /// and higher scores sort first. For example, an in-use item of quality 2 scores 102000, a
        /// locked unused item of quality 5 scores 95000, and an unlocked item of quality 4 scores
        /// 4000. Equal scores fall back to ascending configId.
        /// </summary>
        private int Sort(EquipPro a, EquipPro b) {
            var aValue = 0;
            var bValue = 0;
            var equipConfigA = EquipConfigCategory.Instance.Get(a.configId);
            var equipConfigB = EquipConfigCategory.Instance.Get(b.configId);
            if (PlayerDatas.Instance.IsAtUseEquip(a.Id)) {
                aValue = 100000;
            }

            if (PlayerDatas.Instance.IsAtUseEquip(b.Id)) {
                bValue = 100000;
            }

            if (a.isLock) {
                aValue += 90000;
            }

            if (b.isLock) {
                bValue += 90000;
            }

            aValue += equipConfigA.quality * 1000;
            bValue += equipConfigB.quality * 1000;
            if (aValue == bValue) {
                return a.configId.CompareTo(b.configId);
            }

            // The operands are reversed so the order is descending by score.
            return bValue.CompareTo(aValue);
        }

        private void OnWinMask(PointerEventData eventData) {
            SummonerWin.gameObject.SetActive(false);
        }

        private void OnButtonSell() {
            // Locked items cannot be sold and show a popup message instead. Items in use never
            // reach this point, because ShowWinInfo hides the sell button for them.
            if (currSelectEquipPro.isLock) {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "被锁住无法卖出");
                return;
            }
            //出售
            PlayerDatas.Instance.SellEquip(currSelectEquipPro.Id);
            SummonerWin.gameObject.SetActive(false);
        }

        /// <summary>
        /// Checks money against restCost, deducts it through AddMoney with a negative amount, then
        /// rerolls the word properties. The window, the battle equipment (only when the item is in
        /// use) and the list order are then refreshed in that order.
        /// </summary>
        private void OnButtonXilian() {
            var equipConfig = EquipConfigCategory.Instance.Get(currSelectEquipPro.configId);
            if (PlayerDatas.Instance.playerPro.money < equipConfig.restCost) {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "钻石不足");
                return;
            }

            PlayerDatas.Instance.AddMoney(-equipConfig.restCost);

            PlayerDatas.Instance.RandomEquipWordProperty(currSelectEquipPro.configId, currSelectEquipPro);
            ShowWinInfo();
            if (PlayerDatas.Instance.IsAtUseEquip(currSelectEquipPro.Id)) {
                BattleRuntime.Instance.RefshEquip();
            }

            RefshScrollView();
        }

        /// <summary>
        /// The check uses the stored cost truncated to int. Any deduction is left to UpLevelEquip,
        /// after which the view refreshes the same way as after a reroll.
        /// </summary>
        private void OnButtonUpLevel() {
            var costnum = new NumberSuperValue(currSelectEquipPro.currUpLevelCost);
            if (PlayerDatas.Instance.playerPro.money < (int)costnum.ToFloat()) {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "钻石不足");
                return;
            }

            PlayerDatas.Instance.UpLevelEquip(currSelectEquipPro);
            ShowWinInfo();
            if (PlayerDatas.Instance.IsAtUseEquip(currSelectEquipPro.Id)) {
                BattleRuntime.Instance.RefshEquip();
            }

            RefshScrollView();
        }

        /// <summary>
        /// Works like the row lock button, but always redraws the window so the lock label stays
        /// correct even when an item in use is left unchanged.
        /// </summary>
        private void OnButtonLock() {
            var isSelect = PlayerDatas.Instance.IsAtUseEquip(currSelectEquipPro.Id);
            if (!isSelect) {
                currSelectEquipPro.isLock = !currSelectEquipPro.isLock;
                RefshScrollView();
            }

            ShowWinInfo();
        }
    }
}
