/*
 * A floating combat-text layer. On load it builds a pool of popups from the PopupItem template and
 * subscribes OnPopupTextHurt to PopupTextHurt. Each damage event turns a world position into a
 * local point in this view, adds jitter, colours the number by hurt type and hit flag, and
 * alternates between two popup names. A separate queue shows plain messages one at a time every
 * half second, keeping at most ten waiting. OnDestroy closes the pending timer, unsubscribes and
 * destroys the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine.UI;
using ABundle;
using TMPro;
using UnityEngine.EventSystems;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;

namespace HotfixScript.View
{
    class UIPopupHurtView : UIBaseView
    {
        List<string> textPopupList;
        TimerEvent timerEvent;
        TextPopupPool textPopupPool;
        protected override void OnLoad()
        {
            textPopupList = new List<string>();
            textPopupPool = new TextPopupPool();
            textPopupPool.Init(uiACom.GetGameObject("PopupItem"), uiACom.trans);
            EventSystem.Instance.AddEvent<NumberSuperValue,float,float,int,bool>(EventIdDefine.PopupTextHurt, OnPopupTextHurt);
        }
        /// <summary>
        /// Flips between 1 and -1 after each damage popup so consecutive popups use text_popup and
        /// text_popup2 in turn.
        /// </summary>
        int popupSide = 1;
        protected override void OnShow()
        {
        }

        private void OnPopupTextHurt(NumberSuperValue value,float x,float y,int attackHurtType,bool isHit)
        {
            Vector3 pos = new Vector3(x,y,0);
            // The world point goes to screen space through the scene, then to this view's local
            // space through the UI camera.
            pos  = SceneManagerComp.Instance.WorldToScreenPoint(pos);
            if(RectTransformUtility.ScreenPointToLocalPointInRectangle(uiACom.rectTrans, pos, UIManager.Instance.viewCamera
                , out Vector2 localPoint))
            {
                // The offsets apply only when the conversion succeeds: 20 units down, then -10 to
                // 9 horizontally and -50 to 49 vertically.
                localPoint.y -= 20;
                localPoint.x += UnityEngine.Random.Range(-10, 10);
                localPoint.y += UnityEngine.Random.Range(-50, 50);
            }
            string text = value.ToString();
            // Type 1 and type 2 each get their own colour, and any other type stays plain; a hit
            // then wraps the result in red at size 65 as the outer tag.
            if(attackHurtType == 1)
            {
                text = "<color=#FFC900>" + text + "</color>";
            }else if(attackHurtType == 2)
            {
                text = "<color=#00EEFF>" + text + "</color>";
            }
            if (isHit)
            {
                text = "<color=red><size=65>" + text + "</size></color>";
            }
            TextPopup textPopup = textPopupPool.Get().SetText(text, popupSide == 1 ? "text_popup" : "text_popup2");
            textPopup.go.transform.localPosition = new Vector3(localPoint.x, localPoint.y, 0);
            popupSide = -popupSide;
        }

        void OnPopupText(string text)
        {
            // Once the list holds more than ten, the oldest waiting message is dropped.
            textPopupList.Add("<color=red><size=38>" + text + "</size></color>");
            if(textPopupList.Count > 10)
            {
                textPopupList.RemoveAt(0);
            }
            // A null timer means no drain is running, so the first message starts one right away.
            if (timerEvent == null)
            {
                TimerPopupText();
            }
        }

        void OnPopupTypeText(int type, string text)
        {
            if (type == 0)
            {
                TextPopup textPopup = textPopupPool.Get().SetText("<size=40>" + text + "</size>","text_popup3");
                // Type 0 is placed at a fixed spot, and other types show nothing.
                textPopup.go.transform.localPosition = new Vector3(404, 125, 0);
            }
        }

        /// <summary>
        /// Shows the oldest message at the centre and calls itself again after 0.5 seconds until
        /// the queue is empty, then clears timerEvent so the next message starts a fresh drain.
        /// </summary>
        void TimerPopupText()
        {
            if(timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            if (textPopupList.Count > 0)
            {
                TextPopup textPopup = textPopupPool.Get().SetText(textPopupList[0],"text_popup3");
                textPopup.go.transform.localPosition = Vector3.zero;
                textPopupList.RemoveAt(0);
                timerEvent = GameView.Instance.AddTimerEvent(0.5f, TimerPopupText);
            }
            else
            {
                timerEvent = null;
            }
        }
        protected override void OnDestroy()
        {
            if(timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
            EventSystem.Instance.RemoveEvent<NumberSuperValue, float, float, int, bool>(EventIdDefine.PopupTextHurt, OnPopupTextHurt);
            textPopupPool.Destroy();
        }
    }
}
