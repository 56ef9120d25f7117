/*
 * A full-screen fade overlay driven by events. FadeToBlack snaps the image to opaque black and
 * blocks raycasts. FadeToClear turns on per-frame updates that ease the colour toward clear and
 * hide the object once it is nearly transparent, raising OnFadeToClear. OnLoad announces
 * FadeViewInitFinish, then starts from black and begins a fade to clear.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

namespace HotfixScript.View
{
    class UIFadeInOutView : UIBaseView
    {
        RawImageCus imageCus;
        Color clearColor = Color.clear;
        float speed = 2;
        protected override void OnLoad()
        {
            imageCus = uiACom.GetComp<RawImageCus>("RawImage");

            EventSystem.Instance.AddEvent(EventIdDefine.FadeToBlack, ToBlack);
            EventSystem.Instance.AddEvent(EventIdDefine.FadeToClear, ToClear);
            // Updates stay off until ToClear switches them on.
            enabled = false;
            EventSystem.Instance.CallEvent(EventIdDefine.FadeViewInitFinish);
            imageCus.color = Color.black;
            ToClear();
        }

        void ToBlack()
        {
            uiACom.gameObject.SetActive(true);
            imageCus.color = Color.black;
            imageCus.raycastTarget = true;
            EventSystem.Instance.CallEvent(EventIdDefine.OnFadeToBlack);
        }
        void ToClear()
        {
            uiACom.gameObject.SetActive(true);
            enabled = true;
        }

        protected override void OnDestroy()
        {
            
            EventSystem.Instance.RemoveEvent(EventIdDefine.FadeToBlack, ToBlack);
            EventSystem.Instance.RemoveEvent(EventIdDefine.FadeToClear , ToClear);
        }

        protected override void OnUpdate()
        {
            // Each frame the colour moves deltaTime*2 of the remaining distance, so alpha decays
            // roughly exponentially: at 60 fps it loses about 3.3% per frame and drops below 0.01
            // after about 2.3 seconds.
            imageCus.color = Color.Lerp(imageCus.color, clearColor, Time.deltaTime * speed);
            // Input is released once the overlay is half transparent, well before the fade ends.
            if(imageCus.color.a < 0.5f && imageCus.raycastTarget)
            {
                imageCus.raycastTarget = false;
            }
            if(imageCus.color.a < 0.01f)
            {
                enabled = false;
                EventSystem.Instance.CallEvent(EventIdDefine.OnFadeToClear);
                uiACom.gameObject.SetActive(false);
            }
            

        }

    }
}
