/*
 * Drives the main screen: three buttons switch between tabbed sub-views, a fourth toggles a
 * separate sub-view against the "ImageJuanzhou" panel, and an offline-gold popup offers a normal
 * claim or an ad-backed claim. OnLoad wires the buttons and builds the four sub-views into a fixed
 * array whose index is the menu number. OnShow opens index 0 and then checks for offline gold.
 * ChangeMenuType shows one sub-view, closes the rest and updates the ClickState images, and
 * OnDestroy destroys every sub-view.
 */
using DataConfig;
using HotfixScript.PropertyData;
using TMPro;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;

namespace HotfixScript.View
{
    /// <summary>
    /// 主界面
    /// </summary>
    class UIMainPlayerView : UIBaseView
    {
        /// <summary>
        /// Indexed by menu number: 0 to 2 are the tabs chosen by ChangeMenuType, and 3 is the view
        /// toggled by Button4.
        /// </summary>
        UICompBase[] uICompBases;
        AComponent ClickState;


        protected override void OnLoad()
        {
            //人物属性按钮
            uiACom.SetButtonClickEvent("Button1", OnClickPro);

            //技能按钮
            uiACom.SetButtonClickEvent("Button2", OnClickSkill);

            //装备按钮
            uiACom.SetButtonClickEvent("Button3", OnClickEquip);

            //重生系统按钮
            uiACom.SetButtonClickEvent("Button4", OnClickReLife);

            uiACom.SetButtonClickEvent("ButtonOfflineOK", OnButtonOfflineOK);
            uiACom.SetButtonClickEvent("ButtonOfflineAD", OnButtonOfflineAD);

            ClickState = uiACom.GetComp<AComponent>("ClickState");
            // Initialized before the sub-views are built, because index 3 receives its GameObject.
            ClickState.InitComponent();
            uICompBases = new UICompBase[4];
            uICompBases[0] = new Main_PropertyView(uiACom.GetComp<AComponent>("propertyView"));
            uICompBases[1] = new Main_SkillView(uiACom.GetComp<AComponent>("skillView"));
            uICompBases[2] = new Main_EquipView(uiACom.GetComp<AComponent>("EquipView"));
            uICompBases[3] = new Main_RefshLifeView(uiACom.GetComp<AComponent>("reLifeView"), ClickState.gameObject);
        }

        protected override void OnDestroy()
        {
            for (int i = 0; i < uICompBases.Length; i++)
            {
                uICompBases[i].Destroy();
            }
            uICompBases = null;
        }

        protected override void OnShow()
        {
            OnClickPro();
            PopupOfflineGold();
        }
   
        void OnClickPro()
        {
            ChangeMenuType(0);
        }

        void OnClickSkill()
        {
            ChangeMenuType(1);
        }

        void OnClickEquip()
        {
            ChangeMenuType(2);
        }

        void OnClickReLife()
        {
            var menuObj = uiACom.GetGameObject("ImageJuanzhou");
            // The panel and sub-view 3 are shown alternately: hiding the panel shows sub-view 3,
            // and showing the panel closes it.
            if (menuObj.activeInHierarchy)
            {
                menuObj.SetActive(false);
                uICompBases[3].Show();
            }
            else
            {
                menuObj.SetActive(true);
                uICompBases[3].Close();
            }
        }

        void ChangeMenuType(int index)
        {
            var menuObj = uiACom.GetGameObject("ImageJuanzhou");
            // Selecting any tab restores the panel in case Button4 hid it; the loop also closes
            // sub-view 3.
            if (!menuObj.activeInHierarchy)
            {
                menuObj.SetActive(true);
            }
            for (int i = 0; i < uICompBases.Length; i++)
            {
                // Only images 1 to 3 are touched, so sub-view 3 has no image; the selected tab's
                // image is hidden, so index 1 hides Image2 and shows Image1 and Image3.
                if (i<3)
                {
                    ClickState.GetComp<ImageCus>("Image" + (i + 1)).gameObject.SetActive(i != index);
                }
                if (i == index)
                {
                    uICompBases[i].Show();
                }
                else
                {
                    uICompBases[i].Close();
                }
            }
        }

        void PopupOfflineGold()
        {
            // Offline gold is held as a string, and an empty value means there is nothing to
            // claim, so the popup stays hidden.
            if (string.IsNullOrEmpty(PlayerDatas.Instance.playerPro.offlineGold))
            {
                return;
            }
            uiACom.GetGameObject("ImageOfflineGold").SetActive(true);
            // The string amount is wrapped in NumberSuperValue to format it for display.
            uiACom.GetComp<UITextMeshProCus>("TextOfflineGold").text = new NumberSuperValue(PlayerDatas.Instance.playerPro.offlineGold).ToString();
            uiACom.GetComp<UITextMeshProCus>("TextOfflie").text = "离线" + GetTimeDesc(PlayerDatas.Instance.offlineTotalTime) + "获得：";
        }

        /// <summary>
        /// Picks a unit from a count of seconds: 3600 and up gives hours with two decimals, 60 to
        /// 3599 gives minutes, and anything lower gives whole seconds; for example, 5400 gives 1.50
        /// hours and 90 gives 1.50 minutes.
        /// </summary>
        string GetTimeDesc(int number)
        {
            if (number>=60)
            {
                if (number>=3600)
                {
                    return (number / 3600f).ToString("f2") + "小时";
                }
                return (number / 60f).ToString("f2") + "分钟";
            }
            return number.ToString() + "秒";
        }
        void OnButtonOfflineOK()
        {
            // Claims with argument 1, hides the popup and raises GoldUpdate so gold displays
            // refresh; the ad path does the same with argument 3.
            PlayerDatas.Instance.LingquOfflineGold(1);
            uiACom.GetGameObject("ImageOfflineGold").SetActive(false);
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
        }

        void OnButtonOfflineAD()
        {
            // The slot id comes from the zhuanshengSlotId game config entry; the claim happens
            // only in AdSlotSuccessBack.
            PanleAdapterComp.Instance.LoadRewardAd(GameConfigCategory.Instance.GetGameConfigStrEx(GameConfigType.zhuanshengSlotId), AdSlotSuccessBack);
        }

        void AdSlotSuccessBack()
        {
            PlayerDatas.Instance.LingquOfflineGold(3);
            uiACom.GetGameObject("ImageOfflineGold").SetActive(false);
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
        }
    }


}
