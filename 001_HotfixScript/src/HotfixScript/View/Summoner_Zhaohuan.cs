/*
 * Hosts two summon sub-panels built from the child components jipinSummoner and hunshiSummoner.
 * Button1 and Button2 switch between them, so only one is visible at a time. Each time the panel
 * is shown, it raises the help-description event with help8 and falls back to the first sub-panel.
 */
using HotfixScript.PropertyData;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class Summoner_Zhaohuan : UICompBase
    {
        Zhaohuan_Jipin zhaohuan_Jipin;
        Zhaohuan_hunshi zhaohuan_Hunshi;
        public Summoner_Zhaohuan(AComponent aComponent) : base(aComponent)
        {
            zhaohuan_Jipin = new Zhaohuan_Jipin(uiACom.GetComp<AComponent>("jipinSummoner"));
            zhaohuan_Hunshi = new Zhaohuan_hunshi(uiACom.GetComp<AComponent>("hunshiSummoner"));


            //summon
            uiACom.SetButtonClickEvent("Button1", OnClickJipin);
            uiACom.SetButtonClickEvent("Button2", OnClickHunshi);
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.ShowBattleHelpDesc, HelpDescIdDefine.help8);

            // Reopening the panel always lands on the jipin sub-panel, whichever one was picked
            // last.
            OnClickJipin();
        }

        protected override void OnClose()
        {
           
        }

        private void OnClickJipin()
        {
            zhaohuan_Jipin.Show();
            zhaohuan_Hunshi.Close();
        }

        private void OnClickHunshi()
        {
            zhaohuan_Jipin.Close();
            zhaohuan_Hunshi.Show();
        }
    }    
}
