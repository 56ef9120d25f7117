/*
 * Drives the update screen shown during bundle checks: the constructor loads its prefab from a
 * bundle, falling back to Resources, instantiates it and caches the slider and texts. UpdateInfo
 * shows progress and the version, while PopupComfigCancel opens a dialog whose OK and cancel
 * buttons hide it and pass true or false to the stored callback. Clicking the message text opens
 * any link under the pointer, and Destroy releases the instance, bundle manager and unused assets.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIFramework;
using ABundle;
using TMPro;

public class UIABundleUpdate
{
    private AComponent aCom;


    private Slider m_slider;
    private UITextMeshProCus m_verTextCus;
    private UITextMeshProCus m_msgTextCus;

    BundleManager bundleManager;
    public UIABundleUpdate()
    {
        bundleManager = new BundleManager(null);
        // The manifest is initialized before the prefab lookup below.
        bundleManager.InitManifest();
        UnityEngine.Object obj = null;
        ABundle.AssetObject assetObject = bundleManager.LoadAsset("DirPack/Prefabs/UI", "UIABundleUpdate", typeof(GameObject));
        if (assetObject == null || assetObject.asset == null)
        {
            obj = Resources.Load("UIABundleUpdate");
        }
        else
        {
            obj = assetObject.asset;
        }
        GameObject createGo = GameObject.Instantiate(obj) as GameObject;
        aCom = createGo.GetComponent<AComponent>();
        aCom.InitComponent();

        m_slider = aCom.GetComp<Slider>("Slider");
        m_verTextCus = aCom.GetComp<UITextMeshProCus>("Text");

        m_msgTextCus = aCom.GetComp<UITextMeshProCus>("Text_1");

        aCom.SetButtonClickEvent("Button_ok", Button_ok);
        aCom.SetButtonClickEvent("Button_cancel", Button_cancel);

        // The dialog stays hidden until PopupComfigCancel shows it.
        aCom.GetGameObject("comfigCancel").SetActive(false);

        // Lets the message text receive pointer clicks for the link handler.
        aCom.GetComp<UITextMeshProCus>("Text_message").raycastTarget = true;
        var linkHandler = aCom.GetGameObject("Text_message").AddComponent<PointerClickHandler>();
        linkHandler.SetEvent(OnClickTextToURL);
    }

    void OnClickTextToURL(PointerEventData eventData)
    {

        Vector3 worldPos = new Vector3(eventData.position.x, eventData.position.y, 0);

        // Returns -1 when no link lies under the pointer; the camera is the first one in the UI's
        // children.
        int linkIndex = TMPro.TMP_TextUtilities.FindIntersectingLink(aCom.GetComp<UITextMeshProCus>("Text_message"), worldPos, aCom.gameObject.GetComponentInChildren<Camera>());
        if (linkIndex > -1)
        {
            var link = aCom.GetComp<UITextMeshProCus>("Text_message").textInfo.linkInfo[linkIndex];
            Application.OpenURL(link.GetLinkID());
        }
    }

    public void UpdateInfo(string msg, float process)
    {
        m_msgTextCus.text = msg;
        m_slider.value = process;
        // E.g. version 1 and bundle version 5 display as 1.0.5.
        m_verTextCus.text = ABundleVersion.version + ".0." + ABundleVersion.bundleVersion;
    }


    public void PopupComfigCancel(string msg, Action<bool> ev)
    {
        aCom.GetGameObject("comfigCancel").SetActive(true);
        aCom.GetComp<UITextMeshProCus>("Text_message").text = msg;
        // A later popup replaces any earlier callback.
        this.comfigCancelEv = ev;
    }
    Action<bool> comfigCancelEv;
    void Button_ok()
    {
        aCom.GetGameObject("comfigCancel").SetActive(false);

        if (comfigCancelEv != null)
        {
            this.comfigCancelEv(true);
        }
    }

    void Button_cancel()
    {
        aCom.GetGameObject("comfigCancel").SetActive(false);
        if (comfigCancelEv != null)
        {
            this.comfigCancelEv(false);
        }
    }

    public void Destroy()
    {
        GameObject.Destroy(aCom.gameObject);
        aCom = null;
        bundleManager.Destroy();
        bundleManager = null;
        Resources.UnloadUnusedAssets();
    }
}
