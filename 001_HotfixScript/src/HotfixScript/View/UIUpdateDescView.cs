/*
 * Shows a panel whose only button closes it; showing it does no extra setup.
 */
using UIFramework;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HotfixScript.View
{
    class UIUpdateDescView : UIBaseView
    {
        string text = "";
        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button", OnButton);
        }
        protected override void OnShow()
        {
        }
        void OnButton()
        {
            Close();
        }
    }
}
