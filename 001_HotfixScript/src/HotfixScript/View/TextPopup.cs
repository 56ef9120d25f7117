/*
 * A pooled floating text. Init caches the Animator and UITextMeshProCus found under the instance.
 * SetText sets the text, plays the named animation on layer 0 and schedules the popup's return to
 * its pool through GameView's timer after 2.
 */
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    class TextPopup
    {
        public GameObject go;
        public Animator animator;
        public UITextMeshProCus uiTextProCus;

        public TextPopupPool textPopupPool;
        public TextPopup() { }
        public void Init(GameObject go)
        {
            this.go = go;
            animator = go.GetComponentInChildren<Animator>();
            uiTextProCus = go.GetComponentInChildren<UITextMeshProCus>();
        }
        public TextPopup SetText(string text, string animaName)
        {
            uiTextProCus.text = text;
            animator.Play(animaName, 0);
            // Needs GameView.Instance and textPopupPool to be set; Destroy hands this popup back
            // through Release.
            GameView.Instance.AddTimerEvent(2, Destroy);
            return this;
        }
        private void Destroy()
        {
            textPopupPool.Release(this);
        }
    }
}
