/*
 * Hosts the summoner window. Three of its four top buttons switch between the property, formation
 * and barracks sub-views in uICompBases, and the fourth only pops up a text message. The window
 * also shows a red point while a barrack can level up, and it forwards per-frame updates to the
 * barracks view.
 */
using DataConfig;
using HotfixScript.Runtime;
using HotfixScript.PropertyData;
using System.Runtime.CompilerServices;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;
namespace HotfixScript.View
{
    internal class UISummonerView : UIBaseView
    {
        UICompBase[] uICompBases;
        Summoner_Barracks summoner_Barracks;
        AComponent ClickState;
        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button1", OnClickPro);
            uiACom.SetButtonClickEvent("Button2", OnClickFormation);
            uiACom.SetButtonClickEvent("Button3", OnClickBarracks);
            uiACom.SetButtonClickEvent("Button4", OnClickSummoner);
            // The array index equals the tab index passed to ChangeMenuType; the barracks view is
            // also kept in its own field for OnUpdate.
            uICompBases = new UICompBase[3];
            uICompBases[0] = new Summoner_Property(uiACom.GetComp<AComponent>("propertyView"));
            uICompBases[1] = new Summoner_Formation(uiACom.GetComp<AComponent>("FormatView"));
            summoner_Barracks = new Summoner_Barracks(uiACom.GetComp<AComponent>("BarracksView"));
            uICompBases[2] = summoner_Barracks;
            ClickState = uiACom.GetComp<AComponent>("ClickState");
            ClickState.InitComponent();
            EventSystem.Instance.AddEvent(EventIdDefine.RedPointUpdate, OnRedPointUpdate);
            enabled = true;
            // The red point is set once on load and again on each RedPointUpdate event. The window
            // then opens on the property tab.
            OnRedPointUpdate();
            OnClickPro();
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.RedPointUpdate, OnRedPointUpdate);
            for (int i = 0; i < uICompBases.Length; i++)
            {
                uICompBases[i].Destroy();
            }
            uICompBases = null;

        }
        protected override void OnUpdate()
        {
            // Only the barracks view receives per-frame updates.
            summoner_Barracks.Update();
        }
        void OnClickPro()
        {
            ChangeMenuType(0);
        }
        void OnClickFormation()
        {
            ChangeMenuType(1);
        }
        void OnClickBarracks()
        {
            ChangeMenuType(2);
        }
        void OnClickSummoner()
        {
            EventSystem.Instance.CallEvent<string>(EventIdDefine.PopupText, "暂未开放");
        }
        /// <summary>
        /// Shows the chosen sub-view and closes the others. ClickState images Image1 to Image3 are
        /// active for each tab that is not selected and hidden for the selected one.
        /// </summary>
        void ChangeMenuType(int index)
        {
            for (int i = 0; i < uICompBases.Length; i++)
            {
                if (i < 3)
                {
                    ClickState.GetComp<ImageCus>("Image" + (i + 1).ToString()).gameObject.SetActive(i != index);
                }
                if (i == index)
                {
                    uICompBases[i].Show();
                }
                else
                {
                    uICompBases[i].Close();
                }
            }
        }

        /// <summary>
        /// Toggles the red point on the barrack-level-up check.
        /// </summary>
        void OnRedPointUpdate()
        {
            uiACom.GetGameObject("ImageRedPoint").SetActive(PlayerDatas.Instance.IsCheckRedPoint(RedPointType.barrackCanUpLv));
        }
    }
}
