/*
 * Drives the battle screen's top and bottom bars. OnLoad wires the named buttons and caches the
 * slider, text and button-image components from uiACom, and OnShow reads them to refresh the enemy
 * HP bar, the level labels and the soul count, and to select the first tab. The four bottom
 * buttons act as tabs: each handler closes whichever of the other three panel views is non-null,
 * then tints its own button through ShowSelectButtonColor. The index each handler passes must
 * match the order buttonImages was filled in. A click on the attack area is forwarded to the main
 * role in BattleRuntime. OnShow relies on OnLoad having run first, since it writes into the cached
 * components.
 */
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ABundle;
using TMPro;
using HotfixScript.PropertyData;
using HttpRequest;
using UnityEngine.EventSystems;

namespace HotfixScript.View
{
    public class UIBattleViewUsed : UIBaseView
    {
        AComponent view_0;
        Slider sliderHP;
        UITextMeshProCus text_HP;
        UITextMeshProCus text_boss_Tisp;
        UITextMeshProCus text_Level;
        UITextMeshProCus text_LevelInfo;
        UITextMeshProCus text_gold;
        UITextMeshProCus text_soul;
        UIMainPlayerView zhaohuanshiView;

        UISummonerView beastView;
        UIWarehouseView bagView;
        UISystemView systemView;


        protected override void OnLoad()
        {
            // A pointer click handler, not a button event, routes taps on the object named attack
            // to OnAttack.
            uiACom.SetPointerExHandle<PointerClickHandler>("attack", OnAttack);

            uiACom.SetButtonClickEvent("Button_1", OnClickMenuPlayer);
            uiACom.SetButtonClickEvent("Button_2", OnClickBeast);
            uiACom.SetButtonClickEvent("Button_3", OnClickBag);
            uiACom.SetButtonClickEvent("Button_4", OnClickSystem);

            // Slots 0 to 3 follow Button_1 to Button_4, and the tab handlers pass these same
            // indices to ShowSelectButtonColor.
            buttonImages[0] = uiACom.GetGameObject("Button_1").GetComponent<ImageCus>();
            buttonImages[1] = uiACom.GetGameObject("Button_2").GetComponent<ImageCus>();
            buttonImages[2] = uiACom.GetGameObject("Button_3").GetComponent<ImageCus>();
            buttonImages[3] = uiACom.GetGameObject("Button_4").GetComponent<ImageCus>();
            uiACom.SetButtonClickEvent("Button_Close", OnClickClose);

            uiACom.SetButtonClickEvent("Button_UpLevel", Button_UpLevel);


            view_0 = uiACom.GetComp<AComponent>("view_0");
            view_0.InitComponent();
            uiACom.SetButtonClickEvent("Button_Set", OnSystemSetting);

            sliderHP = uiACom.GetComp<Slider>("Slider_HP");
            text_HP = uiACom.GetComp<UITextMeshProCus>("text_hp");
            text_boss_Tisp = uiACom.GetComp<UITextMeshProCus>("Text_BOSS_Tisp");
            uiACom.SetButtonClickEvent("Button_Shop", OnClickShop);
            text_Level = uiACom.GetComp<UITextMeshProCus>("Text_Level");
			text_LevelInfo = uiACom.GetComp<UITextMeshProCus>("Text_LevelInfo");
            text_gold = uiACom.GetComp<UITextMeshProCus>("Text_gold");
            text_soul = uiACom.GetComp<UITextMeshProCus>("Text_soul");
        }
        /// <summary>
        /// The array is created with the instance, before OnLoad runs, so OnLoad can fill its four
        /// slots.
        /// </summary>
        ImageCus[] buttonImages = new ImageCus[4];


        protected override void OnDestroy()
        {

        }

        protected override void OnShow()
        {
            // The HP and level labels are refreshed first; the first tab is then selected, which
            // tints Button_1 green and closes any other open panel; the currency labels come last.
            OnUpdateTopHPSlider();
            OnRolePropertyChange();
            OnClickMenuPlayer();
            OnSoulChange();
            OnUpdateGold();
        }

       

        /// <summary>
        /// Tints the button at index green and all others white; an index outside 0 to 3 leaves
        /// every button white.
        /// </summary>
        private void ShowSelectButtonColor(int index)
        {
            for (int i = 0; i < buttonImages.Length; i++)
            {
                if (i == index)
                {

                    buttonImages[i].color = Color.green;
                }
                else
                {
                    buttonImages[i].color = Color.white;
                }
            }
        }


        /// <summary>
        /// Shows the raw SoulMoney value with no number formatting.
        /// </summary>
        void OnSoulChange()
        {
            (text_soul).text = PlayerDatas.Instance.SoulMoney.ToString();
        }

        private void OnAttack(PointerEventData eventData)
        {
            BattleRuntime.Instance.mainRole.Attack();
        }

        /// <summary>
        /// Player tab: closes the summoner, warehouse and system panels when they exist and leaves
        /// zhaohuanshiView as it is.
        /// </summary>
        private void OnClickMenuPlayer()
        {
            if (beastView != null)
            {
                beastView.Close();
            }
            
            if(bagView != null)
            {
                bagView.Close();
            }
            if (systemView != null)
            {
                systemView.Close();
            }

            ShowSelectButtonColor(0);
        }

        /// <summary>
        /// Summoner tab: the same pattern, leaving beastView untouched and selecting index 1.
        /// </summary>
        private void OnClickBeast()
        {
            if (zhaohuanshiView != null)
            {
                zhaohuanshiView.Close();
            }
            if (bagView != null)
            {
                bagView.Close();
            }

            if (systemView != null)
            {
                systemView.Close();
            }

            ShowSelectButtonColor(1);
        }

        /// <summary>
        /// Warehouse tab: leaves bagView untouched and selects index 2.
        /// </summary>
        private void OnClickBag()
        {
            if (zhaohuanshiView != null)
            {
                zhaohuanshiView.Close();
            }
            if (beastView != null)
            {
                beastView.Close();
            }

            if (systemView != null)
            {
                systemView.Close();
            }

            ShowSelectButtonColor(2);
        }


        /// <summary>
        /// System tab: leaves systemView untouched and selects index 3.
        /// </summary>
        private void OnClickSystem()
        {
            if (zhaohuanshiView != null)
            {
                zhaohuanshiView.Close();
            }
            if (beastView != null)
            {
                beastView.Close();
            }
            if (bagView != null)
            {
                bagView.Close();
            }
            ShowSelectButtonColor(3);
        }

        private void OnClickClose()
        {

        }


        private void OnSystemSetting()
        {

        }

        private void OnClickShop()
        {
        }

        private void Button_UpLevel()
        {

        }

        private void OnRolePropertyChange()
        {
            
        }

        /// <summary>
        /// The slider value comes from NumberSuperValue's % operator applied to the current and
        /// maximum HP of the level runtime, and the text shows the current HP alone.
        /// </summary>
        private void OnUpdateTopHPSlider()
        {
            LevelRuntime runtime = BattleRuntime.Instance.levelRuntime;
            NumberSuperValue hp = runtime.currHp;
            NumberSuperValue maxHP = runtime.maxHp;
            sliderHP.value = hp % maxHP;
            text_HP.text = hp.ToString();
            // The label follows the monster type: boss, the jingying type, and any other type
            // falls through to the common label.
            if(runtime.monsterType == MonsterType.boss)
            {
                text_LevelInfo.text = "BOSS";
            }else if (runtime.monsterType == MonsterType.jingying)
            {
                text_LevelInfo.text = "精英怪";
            }
            else
            {
                text_LevelInfo.text = "小怪";
            }
            // Shows the 1-based position inside a cycle of level_hp_NumberUnit_split levels. With
            // a split of 10, level 1 gives 1/10, level 10 gives 10/10, and level 11 wraps back to
            // 1/10.
            text_boss_Tisp.text = ((runtime.currLevelId - 1) % runtime.level_hp_NumberUnit_split + 1).ToString() + "/" + runtime.level_hp_NumberUnit_split.ToString();
            text_Level.text = string.Format("第{0}关", runtime.currLevelId);
		}

        private void OnUpdateGold()
        {
        }
    }
}
