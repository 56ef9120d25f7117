/*
 * Drives the second summon sub-panel, where six buttons each launch a summon through PlayerDatas
 * with a fixed SummonerType and count. The N buttons use the diamond types and the S buttons the
 * gold types, each in counts of 1, 10 and 100. The panel keeps no state beyond its component, and
 * Show and Close only toggle that component's GameObject. Whatever a summon costs or grants is
 * handled inside LaunchSummoner.
 */
using HotfixScript.PropertyData;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    class Zhaohuan_hunshi
    {
        AComponent uiAcom;
        public Zhaohuan_hunshi(AComponent aComponent)
        {
            uiAcom = aComponent;
            // The child component is initialised before any button events are attached to it.
            uiAcom.InitComponent();

            // Button name suffixes match the count passed: N1 and S1 summon once, N10 and S10 ten
            // times, N100 and S100 a hundred times.
            uiAcom.SetButtonClickEvent("ButtonN1", OnClickZhaohuan1);
            uiAcom.SetButtonClickEvent("ButtonN10", OnClickZhaohuan10);
            uiAcom.SetButtonClickEvent("ButtonN100", OnClickZhaohuan100);
            uiAcom.SetButtonClickEvent("ButtonS1", OnClickZhaohuan1_G);
            uiAcom.SetButtonClickEvent("ButtonS10", OnClickZhaohuan10_G);
            uiAcom.SetButtonClickEvent("ButtonS100", OnClickZhaohuan100_G);
        }
        public void Show()
        {
            uiAcom.gameObject.SetActive(true);
        }

        public void Close()
        {
            uiAcom.gameObject.SetActive(false);
        }


        void RefshUI()
        {
        }

        private void OnClickZhaohuan1()
        {
            PlayerDatas.Instance.LaunchSummoner(SummonerType.OneDiamondType, 1);
        }

        private void OnClickZhaohuan10()
        {
            PlayerDatas.Instance.LaunchSummoner(SummonerType.TenDiamondType, 10);
        }

        private void OnClickZhaohuan100()
        {
            PlayerDatas.Instance.LaunchSummoner(SummonerType.ThousandDiamondType, 100);
        }

        private void OnClickZhaohuan1_G()
        {
            PlayerDatas.Instance.LaunchSummoner(SummonerType.OneGoldType, 1);
            RefshUI();
        }

        private void OnClickZhaohuan10_G()
        {
            PlayerDatas.Instance.LaunchSummoner(SummonerType.TenGoldType, 10);
            RefshUI();
        }

        private void OnClickZhaohuan100_G()
        {
            PlayerDatas.Instance.LaunchSummoner(SummonerType.ThousandGoldType, 100);
            RefshUI();
        }
    }
}
