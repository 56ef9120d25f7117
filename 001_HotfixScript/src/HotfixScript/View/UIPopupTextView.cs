/*
 * Shows floating popup texts on a UI layer, taking each text object from a TextPopupPool built
 * from the "PopupItem" template. Plain PopupText strings are queued, capped at ten, and shown one
 * every half second by a timer that reschedules itself. Typed texts of type 0 appear at once at a
 * fixed position. OnPopupTextHurt maps a world position to local UI coordinates, adds random
 * jitter, colours the value by damage type and alternates between two popup styles. OnDestroy
 * stops the timer, removes both handlers and destroys the pool.
 */
using System;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

namespace HotfixScript.View
{
    /// <summary>
    /// 弹出文字主界面
    /// </summary>
    class UIPopupTextView : UIBaseView
    {
        List<string> textPopupList;
        TimerEvent timerEvent;
        TextPopupPool textPopupPool;

        protected override void OnLoad()
        {
            textPopupList = new List<string>();
            textPopupPool = new TextPopupPool();
            textPopupPool.Init(uiACom.GetGameObject("PopupItem"), uiACom.trans);

            EventSystem.Instance.AddEvent<string>(EventIdDefine.PopupText, OnPopupText);
            EventSystem.Instance.AddEvent<int,string>(EventIdDefine.PopupText, OnPopupTypeText);
        }

        protected override void OnShow()
        {
            
        }
        
        void OnPopupTextHurt(NumberSuperValue value, float x,float y,int attackHurtType, bool isHit)
        {
            Vector3 worldPos = new Vector3(x,y,0);
            worldPos = SceneManagerComp.Instance.WorldToScreenPoint(worldPos);

            // If the conversion fails, mScreenPoint is left at zero and the jitter is skipped, so
            // the popup lands at the local origin.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(uiACom.rectTrans, worldPos, UIManager.Instance.viewCamera, out Vector2 mScreenPoint))
            {
                mScreenPoint.y += -20;
                // Integer Random.Range excludes its maximum, so x shifts by -10 to 9 and y ends up
                // -70 to 29 after the fixed -20.
                mScreenPoint.x += UnityEngine.Random.Range(-10, 10);
                mScreenPoint.y += UnityEngine.Random.Range(-50, 50);
            }


            string valueStr = value.ToString();

            // Types 1 and 2 get their own colours, and any other type keeps the default colour;
            // hits are then enlarged to size 50.
            if (attackHurtType==1)
            {
                valueStr = "<color=#FFC900>"+ valueStr + "</color>";
            }
            else if (attackHurtType == 2)
            {
                valueStr = "<color=#00EEFF>" + valueStr + "</color>";
            }
            if (isHit)
            {
                valueStr = "<size=50>" + valueStr + "</size>";
            }
            var textPopup = textPopupPool.Get().SetText(valueStr, popupSide == 1 ? "text_popup" : "text_popup2");
            textPopup.go.transform.localPosition = new Vector3(mScreenPoint.x, mScreenPoint.y, 0);
            // Flips between 1 and -1 so consecutive hurt popups alternate styles.
            popupSide = -popupSide;
        }


        int popupSide = 1;


        void OnPopupText(string text)
        {
            textPopupList.Add("<color=red><size=38>" + text+"</size></color>");
            // Keeps at most ten pending texts by dropping the oldest.
            if (textPopupList.Count>10)
            {
                textPopupList.RemoveAt(0);
            }
            // Starts the chain only when no timer is running; a running chain picks up the new
            // text on its next tick.
            if (timerEvent==null)
            {
                TimerPopupText();
            }
        }

        void OnPopupTypeText(int type,string text)
        {
            if (type==0)
            {
                var textPopup = textPopupPool.Get().SetText("<size=40>" + text+"</size>", "text_popup3");
                textPopup.go.transform.localPosition = new Vector3(404, 125, 0);
            }
        }

        void TimerPopupText()
        {

            if (timerEvent!=null)
            {
                // Marks the previous timer closed before scheduling another, so only one chain
                // runs.
                timerEvent.isClose = true;
            }
            if (textPopupList.Count>0)
            {
                var textPopup = textPopupPool.Get().SetText(textPopupList[0], "text_popup3");
                textPopup.go.transform.localPosition =Vector3.zero;
                textPopupList.RemoveAt(0);
                
                // Reschedules itself every 0.5 seconds while texts remain; each tick shows one
                // item, and the tick that finds the list empty clears timerEvent.
                timerEvent =GameView.Instance.AddTimerEvent(0.5f, this.TimerPopupText);
            }
            else
            {
                timerEvent = null;
            }
        }

        protected override void OnDestroy()
        {
            if (timerEvent!=null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
            EventSystem.Instance.RemoveEvent<string>(EventIdDefine.PopupText, OnPopupText);
            EventSystem.Instance.RemoveEvent<int, string>(EventIdDefine.PopupText, OnPopupTypeText);
            textPopupPool.Destroy();
        }

    }
}
