/*
 * Object pool for TextPopup. On demand it instantiates the prefab given to Init under the given
 * parent and links each new popup back to this pool. Popups are activated on Get and deactivated
 * on release. Init must be called before the first Get, because OnCreate uses pre and parent.
 */
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    class TextPopupPool : ObjectPool<TextPopup>
    {
        GameObject pre;
        Transform parent;
        public TextPopupPool() : base(0)
        {

        }
        public void Init(GameObject go, Transform parent)
        {
            pre = go;
            this.parent = parent;
        }
        protected override TextPopup OnCreate()
        {
            GameObject go = GameObject.Instantiate(pre);
            go.transform.SetParent(parent);
            // SetParent keeps world scale by default, so local scale is reset to one after
            // parenting.
            go.transform.localScale = Vector3.one;

            // The back link lets the popup return itself to this pool when its timer fires.
            var ex = new TextPopup() { textPopupPool = this };
            ex.Init(go);
            return ex;
        }
        public override TextPopup Get()
        {
            var ex = base.Get();
            ex.go.SetActive(true);
            return ex;
        }
        protected override void OnRelease(TextPopup textPopup)
        {
            textPopup.go.SetActive(false);
        }
        protected override void OnDestroy()
        {

        }
    }
}
