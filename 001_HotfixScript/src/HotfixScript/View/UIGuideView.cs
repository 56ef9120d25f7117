/*
 * Runs a step-by-step tutorial overlay from the guide config held by GuideComp. Each step can show
 * a mask, an arrow, a dialog, and a highlighted target element found by name inside another open
 * view. When a target is found, the step attaches a Canvas, a GraphicRaycaster and optionally a
 * click handler to it, and may reparent it onto the top canvas. OnDestroy serves both as the
 * view's teardown and as the per-step undo, so ShowConfig calls it before applying each new step.
 * OnUpdate hides the overlay while the bound target is missing or inactive.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIFramework;
using DataConfig;

namespace HotfixScript.View
{

    internal class UIGuideView : UIBaseView
    {
        private RectTransform Arrow;
        private ImageCus ImageMask;
        private RectTransform ImageDlalog;

        /// <summary>
        /// The dialog's anchored position captured at load time. Steps with a zero popupOffset snap
        /// back to this position.
        /// </summary>
        private Vector3 initDlalogPos = Vector3.zero;

        private GuideConfigSerial guideConfigSerial;
        private GuideStepInfo currStepInfo;
        /// <summary>
        /// Index of the next step to show. NextStep post-increments it.
        /// </summary>
        private int index;

        private PointerClickHandler clickHandler;
        private Canvas currCanvas;
        private GraphicRaycaster graphicRaycaster;
        private GameObject currGo;
        private Transform goParent;
        private int goSiblingIndex;
        /// <summary>
        /// Set only when the current step found a target object. It turns on the visibility
        /// tracking in OnUpdate.
        /// </summary>
        private bool isNeedGoComp = false;
        private Vector3 goPos = Vector3.zero;
        /// <summary>
        /// Both the mask and the dialog advance the guide when clicked. The "Top" canvas overrides
        /// sorting at order 9999 on this view's layer.
        /// </summary>
        protected override void OnLoad()
        {
            ImageDlalog = uiACom.GetComp<RectTransform>("ImageDlalog");
            Arrow = uiACom.GetComp<RectTransform>("Arrow");
            ImageMask = uiACom.GetComp<ImageCus>("ImageMask");
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnMaskClick);
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageDlalog", OnMaskClick);

            initDlalogPos = ImageDlalog.anchoredPosition3D;

            var canvas = uiACom.GetComp<Canvas>("Top");
            canvas.overrideSorting = true;
            canvas.sortingLayerName = UILayerDefine.GetLayerName(property.layer);
            canvas.sortingOrder = 9999;
        }

        /// <summary>
        /// Undoes the previous step: puts a reparented target back at its saved parent, local
        /// position and sibling index, then destroys the Canvas, GraphicRaycaster and click handler
        /// held for that step. The fields are nulled so a second call does nothing.
        /// </summary>
        protected override void OnDestroy()
        {
            if (currGo != null)
            {
                if (goParent != null)
                {
                    currGo.transform.SetParent(goParent);
                    currGo.transform.localPosition = goPos;
                    currGo.transform.SetSiblingIndex(goSiblingIndex);
                }
                goParent = null;
                currGo = null;
            }
            if (clickHandler != null)
            {
                UnityEngine.Object.Destroy(clickHandler);
                clickHandler = null;
            }

            if (graphicRaycaster != null)
            {
                UnityEngine.Object.Destroy(graphicRaycaster);
                graphicRaycaster = null;
            }

            if (currCanvas != null)
            {
                UnityEngine.Object.Destroy(currCanvas);
                currCanvas = null;
            }
        }

        protected override void OnShow()
        {
            // The sequence is read from GuideComp at show time, and NextStep immediately displays
            // the step at the current index.
            guideConfigSerial = GuideComp.Instance.currConfig;
            enabled = true;
            NextStep();
        }

        private void OnMaskClick(PointerEventData eventData)
        {
            // When a step points an arrow and requires a click on the target, clicks on the mask
            // or dialog are ignored. Only OnBindClick can advance in that case.
            if (currStepInfo.isArrow && currStepInfo.isClickEvent)
            {
                return;
            }

            NextStep();
        }

        private void OnBindClick(PointerEventData eventData)
        {
            NextStep();
        }

        /// <summary>
        /// With three steps, calls show steps 0, 1 and 2 while index moves 0→1→2→3. The fourth call
        /// finds index equal to Count and closes the view.
        /// </summary>
        private void NextStep()
        {
            if (index < guideConfigSerial.guideStepInfos.Count)
            {
                ShowConfig(guideConfigSerial.guideStepInfos[index++]);
            }
            else
            {
                Close();
            }
        }

        private void ShowConfig(GuideStepInfo  guideStepInfo)
        {
            // Clears the previous step's target binding before the new step's flags are applied.
            OnDestroy();
            isNeedGoComp = false;
            currStepInfo = guideStepInfo;
            ImageMask.gameObject.SetActive(guideStepInfo.isUseMask);
            Arrow.gameObject.SetActive(guideStepInfo.isArrow);
            ImageDlalog.gameObject.SetActive(guideStepInfo.popupDialog);
            // The mask only blocks clicks to the UI underneath when the step sets
            // isLockOtherClick. Otherwise it stays visible but lets clicks through.
            ImageMask.raycastTarget = guideStepInfo.isLockOtherClick;

            Arrow.localEulerAngles = Vector3.forward * guideStepInfo.arrowAngle;
            uiACom.GetGameObject("ImageArrowTextBg").SetActive(!string.IsNullOrEmpty(guideStepInfo.arrowDesc));
            uiACom.GetComp<UITextMeshProCus>("TextArrow").text = guideStepInfo.arrowDesc;
            uiACom.GetGameObject("ImageArrowTextBg").transform.localPosition = new Vector3(guideStepInfo.arrowTextOffset.x, guideStepInfo.arrowTextOffset.y, 0); 

            // A zero offset means "use the default", so a step cannot place the dialog exactly at
            // the anchored origin.
            if (guideStepInfo.popupOffset == Vector2.zero)
            {
                ImageDlalog.anchoredPosition3D = initDlalogPos;
            }
            else
            {
                ImageDlalog.anchoredPosition = guideStepInfo.popupOffset;
            }
            uiACom.GetComp<UITextMeshProCus>("TextDesc").text = guideStepInfo.dialogDesc;

            if (!string.IsNullOrEmpty(guideStepInfo.acomResAsset))
            {
                var uiConfigs = UIConfigCategory.Instance.GetAll();
                foreach (var kv in uiConfigs)
                {
                    // The target view is found by matching the step's acomResAsset against
                    // UIConfig className. The loop stops at the first match whether or not the
                    // target is found.
                    if (kv.Value.className == guideStepInfo.acomResAsset)
                    {
                        var uiBaseView = UIManager.GetView(kv.Key);
                        if (uiBaseView != null && uiBaseView.uiACom != null)
                        {
                            //不建议真通过字符串取组件
                            var bindComponent = uiBaseView.uiACom.GetGameObject(guideStepInfo.targetComName);
                            if (bindComponent != null)
                            {
                                currGo = bindComponent;
                                isNeedGoComp = true;
                                // Reparenting happens only for masked steps where this guide sits
                                // on the top canvas and the target's view does not. Without it,
                                // the target would stay on a canvas rendered by a different camera
                                // and could not be lifted over the mask.
                                if (guideStepInfo.isUseMask 
                                    && uiACom.trans.parent == UIManager.Instance.topCanvas.transform 
                                    && uiBaseView.uiACom.trans.parent != UIManager.Instance.topCanvas.transform)
                                {
                                    goSiblingIndex = bindComponent.transform.GetSiblingIndex();
                                    goParent = bindComponent.transform.parent;
                                    goPos = bindComponent.transform.localPosition;
                                    // The position is converted from world space to screen space
                                    // with the view camera, then back to world space with the top
                                    // camera, so the element stays at the same spot on screen
                                    // after moving canvases. The z value is then zeroed in local
                                    // space.
                                    var screenPos = UIManager.Instance.viewCamera.WorldToScreenPoint(bindComponent.transform.position);
                                    bindComponent.transform.SetParent(UIManager.Instance.topCanvas.transform);
                                    bindComponent.transform.position = UIManager.Instance.topCamera.ScreenToWorldPoint(screenPos);
                                    bindComponent.transform.localPosition = new Vector3(bindComponent.transform.localPosition.x, bindComponent.transform.localPosition.y, 0);
                                }
                                // Reuses an existing Canvas if one is present, otherwise adds one.
                                // A nested override-sorting canvas needs its own GraphicRaycaster
                                // to receive pointer events.
                                currCanvas = bindComponent.GetMissOrAddComponent<Canvas>();

                                graphicRaycaster = bindComponent.GetMissOrAddComponent<GraphicRaycaster>();

                                currCanvas.overrideSorting = true;
                                currCanvas.sortingLayerName = UILayerDefine.GetLayerName(property.layer);
                                // Sorted at currLayer + 50 on this view's sorting layer, giving
                                // the target a draw order independent of its original canvas.
                                currCanvas.sortingOrder = currLayer + 50;
                                if (guideStepInfo.isClickEvent)
                                {
                                    clickHandler = bindComponent.AddComponent<PointerClickHandler>();
                                    clickHandler.SetEvent(OnBindClick);
                                }
                                Arrow.position = bindComponent.transform.position;
                                // The arrow is first placed at the target's world position, then
                                // shifted by arrowOffset in local space with z forced to 0.
                                Arrow.localPosition = new Vector3(Arrow.localPosition.x + guideStepInfo.arrowOffset.x, Arrow.localPosition.y + guideStepInfo.arrowOffset.y, 0);
                                return;
                            }
                            // Falls through to here when the view is open but has no object with
                            // targetComName. The step then shows without a bound target.
                            break;
                        }
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Toggles only on state changes. The overlay is hidden while the bound target is destroyed
        /// or inactive and shown again once it becomes active.
        /// </summary>
        protected override void OnUpdate()
        {
            if (isNeedGoComp)
            {
                if (currGo == null || !currGo.activeInHierarchy)
                {
                    if (uiACom.gameObject.activeInHierarchy)
                    {
                        uiACom.gameObject.SetActive(false);
                    }
                }
                else if (!uiACom.gameObject.activeInHierarchy)
                {

                    uiACom.gameObject.SetActive(true);
                }
            }
        }
    }
}
