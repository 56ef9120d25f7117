/*
 * A base for sub-panels that wrap an AComponent, which is initialised in the constructor. Show and
 * Close switch the game object on and off and then call the OnShow and OnClose hooks, while
 * Destroy only calls OnDestroy. RegsisMenuButton sets up a row of menu buttons whose clicks move
 * the chosen button to the end of the sibling order, so it is drawn on top.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HotfixScript.View
{
    class UICompBase
    {
        protected AComponent uiACom;

        public UICompBase(AComponent aComponent)
        {
            this.uiACom = aComponent;
            uiACom.InitComponent();
        }
        public void Show()
        {
            uiACom.gameObject.SetActive(true);
            OnShow();
        }

        public virtual void Close()
        {
            uiACom.gameObject.SetActive(false);
            OnClose();
        }

        /// <summary>
        /// Neither deactivates nor destroys the game object; it only runs the OnDestroy hook.
        /// </summary>
        public void Destroy()
        {
            OnDestroy();
        }
        protected virtual void OnShow()
        {
            
        }

        protected virtual void OnClose()
        {

        }
        protected virtual void OnDestroy()
        {

        }

        RectTransform[] buttonRects;
        /// <summary>
        /// Expects children named Button1 to ButtonN and ImageMenu1 to ImageMenuN. With a count
        /// above five, the extra rects are stored but only ImageMenu1 to ImageMenu5 get click
        /// handlers.
        /// </summary>
        protected void RegsisMenuButton(int count)
        {
            buttonRects = new RectTransform[count];
            for (int i = 1; i <= count; i++)
            {
                 buttonRects[i - 1] = (uiACom.GetGameObject("Button" + i).transform as RectTransform);
            }
            if (count >= 1)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu1", OnClickSubMenu1);
            }
            if (count >= 2)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu2", OnClickSubMenu2);
            }
            if (count >= 3)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu3", OnClickSubMenu3);
            }
            if (count >= 4)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu4", OnClickSubMenu4);
            }
            if (count >= 5)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu5", OnClickSubMenu5);
            }

        }

        /// <summary>
        /// These are virtual so derived panels can react to a click; an override that does not call
        /// the base skips the reordering.
        /// </summary>
        protected virtual void OnClickSubMenu1(PointerEventData pointerClick)
        {
            ChangeMenuType(0);
        }
        protected virtual void OnClickSubMenu2(PointerEventData pointerClick)
        {
            ChangeMenuType(1);
        }
        protected virtual void OnClickSubMenu3(PointerEventData pointerClick)
        {
            ChangeMenuType(2);
        }
        protected virtual void OnClickSubMenu4(PointerEventData pointerClick)
        {
            ChangeMenuType(3);
        }
        protected virtual void OnClickSubMenu5(PointerEventData pointerClick)
        {
            ChangeMenuType(4);
        }

        /// <summary>
        /// Needs RegsisMenuButton to have filled buttonRects first. Every other button keeps its
        /// relative order at indices 0, 1, and so on, and the chosen one is placed last. With three
        /// buttons and index 1, button 0 gets 0, button 2 gets 1 and button 1 gets 2.
        /// </summary>
        private void ChangeMenuType(int index)
        {
            int siblingIndex = 0;
            for(int i = 0; i < buttonRects.Length; i++)
            {
                if(i != index)
                {
                    buttonRects[i].SetSiblingIndex(siblingIndex++);
                }
            }
            buttonRects[index].SetSiblingIndex(siblingIndex);
        }
    }
}
