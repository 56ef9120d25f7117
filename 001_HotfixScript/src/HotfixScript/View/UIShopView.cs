/*
 * Runs the shop window from four sub-panels held in uICompBases. Indexes 0 to 2 are exclusive tabs
 * selected by Button1 to Button3, and the ClickState images mark the selection. Index 3,
 * xunbaoView, is toggled by Button4 on top of whichever tab is open. Showing the window always
 * opens tab 0, and destroying it calls Destroy on every sub-panel.
 */
using DataConfig;
using HotfixScript.PropertyData;
using UIFramework;

namespace HotfixScript.View
{
    class UIShopView : UIBaseView
    {
        UICompBase[] uICompBases;
        /// <summary>
        /// Holds Image1..Image3; the selected tab's image is hidden and the other two are shown.
        /// </summary>
        AComponent ClickState;
        /// <summary>
        /// Whether panel 3 is open; any tab switch closes it and resets this to false.
        /// </summary>
        private bool isOpenXunbaoState;

        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button1", OnClickMenu1);
            uiACom.SetButtonClickEvent("Button2", OnClickMenu2);
            uiACom.SetButtonClickEvent("Button3", OnClickMenu3);
            uiACom.SetButtonClickEvent("Button4", OnClickMenu4);

            ClickState = uiACom.GetComp<AComponent>("ClickState");
            ClickState.InitComponent();

            uICompBases = new UICompBase[4];
            uICompBases[0] = new BaoxiangView(uiACom.GetComp<AComponent>("BaoxiangView"));
            uICompBases[1] = new SoulView(uiACom.GetComp<AComponent>("SoulView"));
            uICompBases[2] = new FuncView(uiACom.GetComp<AComponent>("FuncView"));
            uICompBases[3] = new xunbaoView(uiACom.GetComp<AComponent>("xunbaoView"));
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
            // Every show starts on the first tab, whichever tab was open before.
            OnClickMenu1();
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
            // Toggles panel 3 without touching the current tab, so both can be visible together.
            if (!isOpenXunbaoState)
            {
                uICompBases[3].Show();
            }
            else
            {
                uICompBases[3].Close();
            }
            isOpenXunbaoState = !isOpenXunbaoState;
        }
        private void ChangeMenuType(int index)
        {
            // Closes panel 3 first so the next Button4 press opens it again.
            uICompBases[3].Close();
            isOpenXunbaoState = false;

            for (int i = 0; i < uICompBases.Length; i++)
            {
                // Only the three tabs have highlight images; the guard keeps index 3 out. Example:
                // index 1 hides Image2, shows Image1 and Image3, shows panel 1 and closes 0, 2 and
                // 3.
                if(i<3)
                ClickState.GetComp<ImageCus>("Image" + (i + 1)).gameObject.SetActive(!(i == index));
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
    }
}
