/*
 * Main battle HUD. OnLoad caches widgets, builds the buff list and the summoner and monster
 * popups, wires the buttons and subscribes to battle events, and OnDestroy removes those same
 * subscriptions and destroys the buff view. OnShow sets the formation origin and then calls the
 * refresh handlers so the HUD matches PlayerDatas before any event arrives. OnUpdate runs every
 * frame to ease the trailing HP bar, count down skill cooldowns and the level timer, and tick the
 * buff list. Five bottom buttons map by index to menuViewIds and mainMenuIcons; the last one opens
 * the system view without changing the selection.
 */
using System.Collections.Generic;
using HotfixScript.Runtime;
using HotfixScript.PropertyData;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using DataConfig;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Vector3 = UnityEngine.Vector3;
using Mathf = UnityEngine.Mathf;

namespace HotfixScript.View
{
    class UIBattleView : UIBaseView
    {
        private ImageCus imageHp;
        /// <summary>
        /// Lags behind imageHp: it snaps up when HP rises and eases down in OnUpdate when HP falls.
        /// </summary>
        private ImageCus ImageHp_effect;
        private UITextMeshProCus textHp;
        private UITextMeshProCus textMoney;
        private UITextMeshProCus text_LevelDesc;//关卡描述
        private UITextMeshProCus text_BattleLevel;//当前第几关卡
        private UITextMeshProCus Text_bossLevel;//当前第几关卡
        private UITextMeshProCus TextThree;//当前空的队列的符文数量
        private UITextMeshProCus TextHelpDesc;//帮助描述
        /// <summary>
        /// View ids indexed like Button1 to Button5 and mainMenuIcons; the last entry is the system
        /// view.
        /// </summary>
        private int[] menuViewIds;
        /// <summary>
        /// Index of the menu view currently open, or -1 before any menu has been selected.
        /// </summary>
        private int currMenuIndex = -1;
        private ScrollViewLoop scrollViewLoop;
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        /// <summary>
        /// Cooldowns still being displayed; OnUpdate removes each unit once its end time has
        /// passed.
        /// </summary>
        private List<SkillCDUnit> skillCDUnits;
        private Battle_BuffView battle_BuffView;
        private UITextMeshProCus levelTextCD;
        private SummonerWinView summonerWinView;
        private MonsterInfoWin monsterInfoWin;
        private ImageCus[] mainMenuIcons;
        /// <summary>
        /// Label objects for deployed units, keyed by unit id, created and destroyed by
        /// RefshTextFormation.
        /// </summary>
        private Dictionary<uint, GameObject> formationTextIdGoDic;
        protected override void OnLoad()
        {
            uiACom.SetPointerExHandle<PointerClickHandler>("attack", OnAttack);
            levelTextCD = uiACom.GetComp<UITextMeshProCus>("TextCD");
            uiACom.SetButtonClickEvent("Button1", OnClickMenu1);
            uiACom.SetButtonClickEvent("Button2", OnClickMenu2);
            uiACom.SetButtonClickEvent("Button3", OnClickMenu3);
            uiACom.SetButtonClickEvent("Button4", OnClickMenu4);
            uiACom.SetButtonClickEvent("Button5", OnClickMenu5);
            uiACom.SetButtonClickEvent("button_hurtLog", OnButton_hurtLog);
            mainMenuIcons = new ImageCus[5];
            for (int i = 0; i < mainMenuIcons.Length; i++)
            {
                // Each menu button is expected to have a child named Image that holds its icon.
                mainMenuIcons[i] = uiACom.GetGameObject("Button" + (i + 1)).transform.Find("Image").GetComponent<ImageCus>();
            }
            uiACom.SetButtonClickEvent("button_three", OnButtonThree);
            uiACom.SetButtonClickEvent("button_formation", OnButtonFormation);
            // The formation button and its hint text start hidden.
            uiACom.GetGameObject("button_formation").gameObject.SetActive(false);
            imageHp = uiACom.GetComp<ImageCus>("ImageHp");
            ImageHp_effect = uiACom.GetComp<ImageCus>("ImageHp_effect");
            textHp = uiACom.GetComp<UITextMeshProCus>("TextHp");
            textMoney = uiACom.GetComp<UITextMeshProCus>("Text_Money");
            text_LevelDesc = uiACom.GetComp<UITextMeshProCus>("Text_LevelDesc");
            Text_bossLevel = uiACom.GetComp<UITextMeshProCus>("Text_Level");
            uiACom.SetButtonClickEvent("ButtonBOSS", OnImageBoss);
            TextThree = uiACom.GetComp<UITextMeshProCus>("TextThree");
            text_BattleLevel = uiACom.GetComp<UITextMeshProCus>("Text_PlayerLevel");
            battle_BuffView = new Battle_BuffView(uiACom.GetComp<AComponent>("ScrollViewBuff"));
            TextHelpDesc = uiACom.GetComp<UITextMeshProCus>("TextHelpDesc");
            uiACom.GetGameObject("Text_formation").SetActive(false);
            uiACom.SetButtonClickEvent("ButtonBuff", OnButtonBuff);
            summonerWinView = new SummonerWinView(uiACom.GetComp<AComponent>("SummonerWin"));
            // The popups are built once and stay closed until a selection event shows them.
            summonerWinView.Close();
            monsterInfoWin = new MonsterInfoWin(uiACom.GetComp<AComponent>("MonsterWin"));
            monsterInfoWin.Close();
            menuViewIds = new int[] { UIConfigDefine.UIMainPlayerView,UIConfigDefine.UISummonerView, UIConfigDefine.UIShopView, UIConfigDefine.UIWarehouseView, UIConfigDefine.UISystemView };

            EventSystem.Instance.AddEvent(EventIdDefine.LevelHpChange, OnLevelHpChange);
            EventSystem.Instance.AddEvent(EventIdDefine.GoldUpdate, OnMoneyChange);
            EventSystem.Instance.AddEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
            EventSystem.Instance.AddEvent(EventIdDefine.ThreeCardChange, OnThreeCardChange);
            EventSystem.Instance.AddEvent(EventIdDefine.PlayerUpLevel, OnPlayerUpLevel);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SkillUpLevelEvent, SkillCreate);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SkillCDSetEvent, OnSkillCDSetEvent);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.ShowBattleHelpDesc, OnShowBattleHelpDesc);
            EventSystem.Instance.AddEvent(EventIdDefine.RedPointUpdate, OnRedPointUpdate);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.BattleSelectFormationBeastInfo, BattleSelectFormationBeastInfo);
            EventSystem.Instance.AddEvent<NumberSuperValue,int>(EventIdDefine.BattleSelectMonsterInfo, BattleSelectMonsterInfo);
            EventSystem.Instance.AddEvent<uint,int, bool>(EventIdDefine.RefshTextFormation, RefshTextFormation);
            formationTextIdGoDic = new Dictionary<uint, GameObject>();

            skillCDUnits = new List<SkillCDUnit>();
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            // Skill list rows are wrapped in CreateHandle and bound in DataHandle.
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"), CreateHandle, DataHandle);

            uiACom.GetComp<UITextMeshProCus>("TextBtBuff").text = "BUFF";

            // Turns on OnUpdate.
            enabled = true;

            UIManager.OpenView(UIConfigDefine.UILineBaoxiangView);
            UIManager.OpenView(UIConfigDefine.UIPopupHurtView);
            // The label is set to BUFF first; if the skill list is active at this point, this
            // toggle hides it, shows the buff list and relabels the button.
            OnButtonBuff();
        }
        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.LevelHpChange, OnLevelHpChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.GoldUpdate, OnMoneyChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.ThreeCardChange, OnThreeCardChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.PlayerUpLevel, OnPlayerUpLevel);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SkillUpLevelEvent, SkillCreate);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SkillCDSetEvent, OnSkillCDSetEvent);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.ShowBattleHelpDesc, OnShowBattleHelpDesc);
            EventSystem.Instance.RemoveEvent(EventIdDefine.RedPointUpdate, OnRedPointUpdate);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.BattleSelectFormationBeastInfo, BattleSelectFormationBeastInfo);
            EventSystem.Instance.RemoveEvent<NumberSuperValue, int>(EventIdDefine.BattleSelectMonsterInfo, BattleSelectMonsterInfo);
            EventSystem.Instance.RemoveEvent<uint, int, bool>(EventIdDefine.RefshTextFormation, RefshTextFormation);
            battle_BuffView.Destroy();
        }
        protected override void OnUpdate()
        {
            if(ImageHp_effect.fillAmount != imageHp.fillAmount)
            {
                // Eases at 0.6 of the bar per second, so a drop from 1.0 to 0.4 is caught up in
                // one second.
                ImageHp_effect.fillAmount = Mathf.MoveTowards(ImageHp_effect.fillAmount, imageHp.fillAmount,Time.deltaTime*0.6f);
            }
            // Walks backwards so RemoveAt does not shift an entry that has not been visited yet.
            for (int i = skillCDUnits.Count - 1; i > -1; i--)
            {
                if (skillCDUnits[i].CDTime > PlayerDatas.Instance.playerPro.gameTime)//技能还在CD冷却中
                {
                    // CDTime and gameTime are in milliseconds and CD is in seconds; e.g. CD 10
                    // with 4000 ms left gives a ratio of 0.4, a 40% filled overlay and the text
                    // 4s.
                    float cdRatio = (float)(skillCDUnits[i].CDTime - PlayerDatas.Instance.playerPro.gameTime) * 0.001f / skillCDUnits[i].CD;
                    skillCDUnits[i].imageCD.fillAmount = cdRatio;
                    skillCDUnits[i].TextCD.text = ((int)(skillCDUnits[i].CD * cdRatio)).ToString() + "s";
                }
                else
                {
                    skillCDUnits[i].imageCD.fillAmount = 0;
                    skillCDUnits[i].TextCD.text = "";
                    skillCDUnits.RemoveAt(i);
                }
            }

            if (PlayerDatas.Instance.battlePro.levelLifeTime > PlayerDatas.Instance.gameMilliTime)
            {
                // Remaining level time in seconds with one decimal, e.g. 12345 ms left shows
                // 12.3s; the label is cleared once the time runs out.
                levelTextCD.text = ((float)(PlayerDatas.Instance.battlePro.levelLifeTime - PlayerDatas.Instance.gameMilliTime) * 0.001f).ToString("f1") + "s";
            }
            else
            {
                levelTextCD.text = "";
            }
            if (battle_BuffView != null)
            {
                // Drives the buff list's one-second refresh.
                battle_BuffView.Update();
            }
        }

        protected override void OnShow()
        {
            //轮盘的锚点转换
            Vector3 v = uiACom.GetGameObject("AnchorsFormation").transform.position;
            // Converts the anchor from the UI camera's world space to screen space, and then into
            // the battle scene's world space; z is zeroed before the second conversion.
            v = UIManager.Instance.viewCamera.WorldToScreenPoint(v);
            v.z = 0;
            v = SceneManagerComp.Instance.ScreenToWorldPoint(v);
            // Assigned before GameAssetReadyFinish is raised, so listeners of that event see the
            // current origin.
            ExCommonStatic.formationOrigin = v;
            EventSystem.Instance.CallEvent(EventIdDefine.GameAssetReadyFinish);
            // Opens the first menu view; ChangeMenuType ignores this when that menu is already
            // selected.
            OnClickMenu1();
            OnLevelHpChange();
            OnMoneyChange();
            OnBattleLevelChange();
            OnPlayerUpLevel();
            OnThreeCardChange();
            SkillCreate(0);
            OnRedPointUpdate();
        }

        /// <summary>
        /// 部署中卡牌的格子数量显示刷新
        /// </summary>
        private void RefshTextFormation(uint Id, int configId, bool isAdd)
        {
            if (isAdd)//添加
            {
                // An id that already has a label is ignored, so repeated add events create only
                // one label.
                if (!formationTextIdGoDic.ContainsKey(Id))
                {
                    GameObject textGo = GameObject.Instantiate(uiACom.GetGameObject("TextFormationId"));
                    textGo.transform.SetParent(uiACom.rectTrans);
                    textGo.transform.localScale = Vector3.one;
                    FormatConfig config = FormatConfigCategory.Instance.Get(configId);
                    float posx = 0;
                    float posy = 0;
                    // position is read as "x,y"; a part that fails to parse leaves that coordinate
                    // at 0.
                    string[] strs = config.position.Split(',');
                    float.TryParse(strs[0], out posx);
                    float.TryParse(strs[1], out posy);
                    // The config position is adapted, projected to the screen with the main
                    // camera, then turned into the UI camera's world space so the label sits over
                    // the unit.
                    HotfixScript.Runtime.Vector2 v = ExCommonStatic.GetFormationAdaptaPos(new HotfixScript.Runtime.Vector2(posx,posy));
                    Vector3 newTargetPosv = new Vector3(v.x,v.y,0);
                    Vector3 v2 = Camera.main.WorldToScreenPoint(newTargetPosv);
                    v2.z = 0;
                    textGo.transform.position = UIManager.Instance.viewCamera.ScreenToWorldPoint(v2);
                    // Zeroes the local z that the world-space placement can leave under the
                    // canvas.
                    textGo.transform.localPosition = new Vector3(textGo.transform.localPosition.x, textGo.transform.localPosition.y, 0);
                    // The label shows the config id.
                    textGo.GetComponent<UITextMeshProCus>().text = configId.ToString();
                    formationTextIdGoDic.Add(Id, textGo);
                }
            }
            else//移除
            {
                // Removing an unknown id does nothing.
                if (formationTextIdGoDic.ContainsKey(Id))
                {
                    GameObject.Destroy(formationTextIdGoDic[Id]);
                    formationTextIdGoDic.Remove(Id);
                }
            }
        }
        private void OnLevelHpChange()
        {
            textHp.text = PlayerDatas.Instance.LevelHp.ToString();
            if (BattleRuntime.Instance != null)
            {
                imageHp.fillAmount = BattleRuntime.Instance.levelRuntime.currHp % BattleRuntime.Instance.levelRuntime.maxHp;
                // The trailing bar only lags on losses; on a gain it jumps up with the main bar.
                if (imageHp.fillAmount > ImageHp_effect.fillAmount)
                {
                    ImageHp_effect.fillAmount = imageHp.fillAmount;
                }
            }
            // Re-enables updates so the trailing bar can ease toward the new value.
            enabled = true;
        }
        private void OnMoneyChange()
        {
            textMoney.text = PlayerDatas.Instance.Gold.ToString();
        }

        private void OnBattleLevelChange()
        {
            text_BattleLevel.text = PlayerDatas.Instance.battlePro.levelBossNum.ToString();
            // Shows boss progress as index/max, e.g. 2/5.
            Text_bossLevel.text = PlayerDatas.Instance.battlePro.bossClampIndex.ToString() + "/" + BattleRuntime.Instance.levelRuntime.GetBossMaxClamp().ToString();
            if (PlayerDatas.Instance.battlePro.isBossLevel)
            {
                uiACom.GetGameObject("ImageBoss").SetActive(false);
                uiACom.GetGameObject("ButtonBOSS").SetActive(true);
                // Once the level time has passed, the button offers the boss challenge; while the
                // time is still running it shows the guard label.
                if (PlayerDatas.Instance.battlePro.levelLifeTime < PlayerDatas.Instance.playerPro.gameTime)
                {
                    uiACom.GetComp<UITextMeshProCus>("TextBtBOSS").text = "挑战\nBOSS";
                }
                else
                {
                    uiACom.GetComp<UITextMeshProCus>("TextBtBOSS").text = "守关\nBOSS";
                }
            }
            else
            {
                uiACom.GetGameObject("ButtonBOSS").SetActive(false);
                uiACom.GetGameObject("ImageBoss").SetActive(true);
            }
        }
        private void OnImageBoss()
        {
            if (PlayerDatas.Instance.battlePro.isBossLevel)
            {
                // Acts only on a boss level whose time has run out: the flag is cleared, the boss
                // index steps back by one and the level moves on to its next monsters.
                if (PlayerDatas.Instance.battlePro.levelLifeTime < PlayerDatas.Instance.playerPro.gameTime)
                {
                    PlayerDatas.Instance.battlePro.isBossLevel = false;
                    PlayerDatas.Instance.battlePro.bossClampIndex--;
                    BattleRuntime.Instance.levelRuntime.NextLevelMonster();
                }
            }
        }
        private void OnThreeCardChange()
        {
            TextThree.text = "剩余召唤：";
            if (PlayerDatas.Instance.ThreeDrops != null)
            {
                // At or above the cap, the whole label is replaced by a yellow limit message;
                // otherwise the count is appended, e.g. cap 5 with 3 pending shows the prefix
                // followed by 3.
                if (PlayerDatas.Instance.ThreeDrops.Length >= PlayerDatas.Instance.threeSelectMaxNum)
                {
                    TextThree.text = "<color=#FEFF00>已达上限："+PlayerDatas.Instance.threeSelectMaxNum+"</color>";
                }
                else
                {
                    TextThree.text += PlayerDatas.Instance.ThreeDrops.Length;
                }
            }
            else
            {
                // A null array counts as zero pending summons.
                TextThree.text += "0";
            }
        }


        private void OnPlayerUpLevel()//玩家升级
        {

        }

        private void OnSkillCDSetEvent(int Id)
        {
        }

        private void OnShowBattleHelpDesc(int helpId)
        {
            // Cleared first so that an id without a config leaves the label empty.
            TextHelpDesc.text = "";
            if (HelpDescConfigCategory.Instance.Contain(helpId))
            {
                TextHelpDesc.text = HelpDescConfigCategory.Instance.Get(helpId).text;
            }
        }

        private void OnAttack(PointerEventData eventData)
        {
            EventSystem.Instance.CallEvent(EventIdDefine.ClickAttack);
        }
        private void OnClickMenu1()
        {
            ChangeMenuType(0);
        }
        private void OnClickMenu2()
        {
            ChangeMenuType(1);
        }
        private void OnClickMenu3()
        {
            ChangeMenuType(2);
        }
        private void OnClickMenu4()
        {
            ChangeMenuType(3);
        }

        private void OnClickMenu5()
        {
            ChangeMenuType(4);
        }
        private void OnButtonThree()
        {
            // The select view opens only while at least one pending drop exists.
            if (PlayerDatas.Instance.ThreeDrops != null && PlayerDatas.Instance.ThreeDrops.Length != 0)
            {
                UIManager.OpenView(UIConfigDefine.UIThreeSelectView);
            }
        }

        private void OnButtonFormation()
        {
            // The button only raises the open or close event and toggles the hint; the edit state
            // itself is read from BattleRuntime.
            if (BattleRuntime.Instance.isFormationEditState)
            {
                uiACom.GetGameObject("Text_formation").SetActive(false);
                EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);
            }
            else
            {
                uiACom.GetGameObject("Text_formation").SetActive(true);
                EventSystem.Instance.CallEvent(EventIdDefine.OpenFormationEdit);
            }
        }

        private void OnButton_hurtLog()
        {
            UIManager.OpenView(UIConfigDefine.UIHurtLogView);
        }
        /// <summary>
        /// 选中中间菜单(除了商店)
        /// </summary>
        /// <param name="index"></param>
        private void ChangeMenuType(int index)
        {
            // The last button opens the system view on top, without changing the highlight or
            // closing the current menu view.
            if (index == menuViewIds.Length - 1)
            {
                UIManager.OpenView(UIConfigDefine.UISystemView);
            }
            else
            {
                // Selecting the current menu again does nothing.
                if (currMenuIndex == index)
                    return;
                for (int i = 0; i < mainMenuIcons.Length; i++)
                {
                    if (i == index)
                    {
                        mainMenuIcons[i].color = Color.white;
                    }
                    else
                    {
                        // Unselected icons are drawn at half alpha.
                        mainMenuIcons[i].color = new Color(1, 1, 1, 0.5f);
                    }
                }
                // The previous view is closed before the new one opens, so only one menu view
                // stays open; e.g. going from index 1 to 2 closes the summoner view and opens the
                // shop view.
                if (currMenuIndex > -1)
                {
                    UIManager.CloseView(menuViewIds[currMenuIndex]);
                }
                UIManager.OpenView(menuViewIds[index]);
                currMenuIndex = index;
            }
        }
        /// <summary>
        /// 增加技能
        /// </summary>
        public void SkillCreate(int id)
        {
            var list = PlayerDatas.Instance.battleBag.skills;
        }


        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx sLItem = new ScrollLoopItemEx(dataIndex, go);
            sLItem.SetButtonClickEvent("Button", () => { ItemClick(go); });
            scrollItemDic[go] = sLItem;
            OnSkillCDSetEvent(PlayerDatas.Instance.battleBag.skills[dataIndex].Id);
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx sLItem = scrollItemDic[go];
            // ItemClick reads this index to find which skill the row shows.
            sLItem.dataIndex = dataIndex;
            SkillPro playerSkill = PlayerDatas.Instance.battleBag.skills[dataIndex];
            SkillConfig skillConfig = SkillConfigCategory.Instance.Get(playerSkill.configId);
            sLItem.GetComp<ImageCus>("Image_icon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", skillConfig.icon);
        }

        private void ItemClick(GameObject go)
        {
            ScrollLoopItemEx sLItem = scrollItemDic[go];
            // Raises SkillUseEvent with the skill's config id, not its instance Id.
            EventSystem.Instance.CallEvent(EventIdDefine.SkillUseEvent, PlayerDatas.Instance.battleBag.skills[sLItem.dataIndex].configId);
        }
        public override void CallEvent(string key, object obj)
        {
            // Only this key is handled, and it just raises CloseFormationEdit; obj is ignored.
            if ("SetFormationEditActive" == key)//进入部署模式
            {
                EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);
            }
        }
        public override void CallEvent(int key)
        {
            // Key 1 shows every deployed-unit label; any other key hides them all.
            foreach (var item in formationTextIdGoDic)
            {
                item.Value.SetActive(key == 1);
            }
        }

        private void OnRedPointUpdate()
        {
            // The red dot follows the barrack upgrade red-point check.
            uiACom.GetGameObject("ImageRedPoint").SetActive(PlayerDatas.Instance.IsCheckRedPoint(RedPointType.barrackCanUpLv));
        }

        private void BattleSelectFormationBeastInfo(int summonerId)
        {
            var summonerPro = PlayerDatas.Instance.GetSummoned(summonerId);
            // The popup is shown before it is filled.
            summonerWinView.Show();
            summonerWinView.SetSummoner(summonerPro);
        }
        private void BattleSelectMonsterInfo(NumberSuperValue hp, int monsterId)
        {
            monsterInfoWin.Show();
            monsterInfoWin.SetMonster(hp, monsterId);
        }
        private void OnButtonBuff()
        {
            var skillScrollView = uiACom.GetGameObject("Scroll View");
            // The skill list's active state decides which way to switch; the button text names the
            // list it will switch to next.
            if (skillScrollView.activeInHierarchy)
            {
                skillScrollView.SetActive(false);
                battle_BuffView.Show();
                
                uiACom.GetComp<UITextMeshProCus>("TextBtBuff").text = "技能";
            }
            else
            {
                skillScrollView.SetActive(true);
                battle_BuffView.Close();
                uiACom.GetComp<UITextMeshProCus>("TextBtBuff").text = "BUFF";
            }

        }

        private class SkillCDUnit
        {
            /// <summary>
            /// Cooldown length in seconds.
            /// </summary>
            public ulong CD;
            /// <summary>
            /// Absolute end time in milliseconds, on the playerPro.gameTime clock.
            /// </summary>
            public ulong CDTime;
            public ImageCus imageCD;
            public UITextMeshProCus TextCD;
        }
    }
}
