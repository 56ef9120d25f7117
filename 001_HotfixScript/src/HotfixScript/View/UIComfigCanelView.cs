/*
 * A confirm/cancel dialog. CallEvent stores the key as the message text and refreshes it. Each
 * button first closes the view, then raises ComfigCanelClickEvent with true for OK or false for
 * cancel.
 */
using UIFramework;

namespace HotfixScript.View
{
    class UIComfigCanelView : UIBaseView
    {
        string textDesc = "";
        public override void CallEvent(string key, object obj)
        {
            textDesc = key;
            OnShow();
        }


        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("ButtonOK", OnButtonOK);
            uiACom.SetButtonClickEvent("ButtonCanel", OnButtonCanel);
        }

        protected override void OnShow()
        {
            // CallEvent can reach OnShow while uiACom is still null; in that case only textDesc is
            // kept, and it is written out on a later show.
            if(uiACom != null)
            {
                uiACom.GetComp<UITextMeshProCus>("TextDesc").text = textDesc;
            }
        }

        private void OnButtonOK()
        {
            Close();
            EventSystem.Instance.CallEvent(EventIdDefine.ComfigCanelClickEvent,true);
        }
        private void OnButtonCanel()
        {
            Close();
            EventSystem.Instance.CallEvent(EventIdDefine.ComfigCanelClickEvent,false);
        }
    }
}
