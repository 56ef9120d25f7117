/*
 * Hosts four warehouse panels behind a tab row and keeps exactly one of the first three panels
 * open. Index 0 is the treasure view, 1 the bag, 2 the midian view and 3 the treasure-hunting side
 * panel, which is built with a reference to panel 0. The side panel can only be open beside the
 * treasure tab: choosing tab 0 opens it and any other tab closes it, and isOpenXunbaoState records
 * whether it is open. Showing the window always starts on the midian tab.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
namespace HotfixScript.View
{
    class UIWarehouseView : UIBaseView
    {
        UICompBase[] uICompBases;
        AComponent ClickState;
        bool isOpenXunbaoState;
        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button1", OnClickBaoku);
            uiACom.SetButtonClickEvent("Button2", OnClickBag);
            uiACom.SetButtonClickEvent("Button3", OnClickMidian);
            uiACom.SetButtonClickEvent("Button4", OnClickXunbao);
            ClickState = uiACom.GetComp<AComponent>("ClickState");
            ClickState.InitComponent();

            // Array slots double as tab indices, so ChangeMenuType(i) and the Image1 to Image3
            // highlight objects must keep this order.
            uICompBases = new UICompBase[4];
            uICompBases[2] = new Bag_midianView(uiACom.GetComp<AComponent>("midianView"));
            uICompBases[0] = new Bag_baokuView(uiACom.GetComp<AComponent>("TreasureView"));
            uICompBases[1] = new Bag_mainBagView(uiACom.GetComp<AComponent>("bagView"));
            // Built last, because it needs panel 0 to exist first.
            uICompBases[3] = new Bag_xunbaoView(uICompBases[0] as Bag_baokuView,uiACom.GetComp<AComponent>("xunbaoView"));
          
        }
        protected override void OnDestroy()
        {
            for (int i = 0; i < uICompBases.Length; i++)
            {
                if (uICompBases[i] != null)
                {
                    uICompBases[i].Destroy();
                }
            }
            uICompBases = null;
        }
        /// <summary>
        /// Each show resets to the midian tab and closes the side panel through ChangeMenuType(2).
        /// </summary>
        protected override void OnShow()
        {
            OnClickMidian();
        }
        void OnClickBag() {
            ChangeMenuType(1);
        }

        void OnClickMidian() {
            ChangeMenuType(2);
        }
        void OnClickBaoku() {
            ChangeMenuType(0);
        }
        /// <summary>
        /// Acts as a toggle. Opening the side panel also switches to the treasure tab, and since
        /// the flag is already set, ChangeMenuType does not show it a second time. Closing the side
        /// panel leaves the current tab as it is.
        /// </summary>
        void OnClickXunbao() {
            if (isOpenXunbaoState == false)
            {
                isOpenXunbaoState = true;
                uICompBases[3].Show();                
                ChangeMenuType(0);
            }
            else
                
            {
                isOpenXunbaoState = false;
                uICompBases[3].Close();
            }  
        }
               

        void ChangeMenuType(int index) {
            for (int i = 0; i < uICompBases.Length; i++)
            {
                if (i < 3)
                {
                    // Only the three tabs have highlight images. The image is hidden on the
                    // selected tab: for index 1, Image1 and Image3 stay active and Image2 is
                    // hidden.
                    ClickState.GetComp<ImageCus>("Image" + (i + 1)).gameObject.SetActive(i != index);
                }
                if (uICompBases[i] != null)
                {
                    if (i == index)
                    {
                        uICompBases[i].Show();
                    }
                    else
                    {
                        // With the treasure tab selected, the loop leaves the side panel as it is;
                        // the block below decides whether to open it.
                        if(i == 3 && index == 0)
                        {

                        }
                        else
                        {
                            uICompBases[i].Close();
                        }                        
                    }
                }
            }
            if (index == 0)
            {
                if (isOpenXunbaoState == false)
                {
                    isOpenXunbaoState = true;
                    uICompBases[3].Show();

                }
            }
            else
            {
                // For any tab other than 0, the side panel has already been closed in the loop and
                // is closed again here. Its second Close replaces the pending hide timer.
                uICompBases[3].Close();
                isOpenXunbaoState = false;
            }
        }
        
    }
}
