/*
 * Runs the tutorial guides. On init it reads the ids of finished guides from player data, then
 * loads the guide config JSON. It creates one event listener for each guide not yet done. When a
 * guide's event fires, the listener marks the guide done, writes the finished list back to player
 * data, unsubscribes itself and opens the guide UI with that guide as currConfig. OnDestroy
 * unsubscribes every listener that has not fired.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    public class GuideComp : EntityObject
    {
        private List<int> guideIds;

        public static GuideComp Instance;
        private Dictionary<int, EventListen> guideEventConfigDic;


        protected override void OnInit()
        {
            GuideComp.Instance = this;
            this.guideIds = new List<int>();
            // Finished ids must be gathered before the config is read, so completed guides get no
            // listener.
            if(PlayerDatas.Instance.playerPro.guideLogValues!=null)
            {
                for (int i = 0; i < PlayerDatas.Instance.playerPro.guideLogValues.Length; i++)
                {
                    int id = PlayerDatas.Instance.playerPro.guideLogValues[i];
                    this.guideIds.Add(id);
                }
            }          

            this.guideEventConfigDic = new Dictionary<int, EventListen>();
            var str = AssetComp.Instance.LoadText("FilePack/Config/GuideConfig/guideConfig");
            // An empty or missing config file means no guides are set up.
            if (!string.IsNullOrEmpty(str))
            {
                GuideSaveConfigSerial saveConfigSerial = JsonUtility.FromJson<GuideSaveConfigSerial>(str);
                for (int i = 0; i < saveConfigSerial.guideConfigs.Count; i++)
                {
                    GuideConfigSerial config = saveConfigSerial.guideConfigs[i];
                    // int.Parse throws if a config id isn't numeric.
                    int id = int.Parse(config.id);
                    // The second check keeps only the first entry when the config repeats an id.
                    if (!guideIds.Contains(id) && !guideEventConfigDic.ContainsKey(id))
                    {
                        guideEventConfigDic.Add(id, new EventListen(config));
                    }
                }
            }
        }

        public void AddGuideId(int id)
        {

            if (this.guideEventConfigDic.ContainsKey(id))
            {
                // Dropping the listener from the dictionary stops OnDestroy from unsubscribing it
                // a second time.
                this.guideEventConfigDic.Remove(id);
            }
            this.guideIds.Add(id);
            // Replaces the player's array with a fresh copy, so the saved list always matches
            // guideIds.
            PlayerDatas.Instance.playerPro.guideLogValues = this.guideIds.ToArray();
        }

        protected override void OnDestroy()
        {
            foreach (var item in guideEventConfigDic.Values)
            {
                item.RemoveEvent();
            }
            Instance = null;
        }


        /// <summary>
        /// Set by a firing listener just before the guide view opens, so the view can read which
        /// guide to show.
        /// </summary>
        public GuideConfigSerial currConfig;
        private class EventListen
        {
            public EventListen(GuideConfigSerial configSerial)
            {
                this.guideConfigSerial = configSerial;
                EventSystem.Instance.AddEvent(guideConfigSerial.eventId, OnEvent);
            }

            public void RemoveEvent()
            {
                EventSystem.Instance.RemoveEvent(guideConfigSerial.eventId, OnEvent);
            }

            private void OnEvent()
            {
                GuideComp.Instance.currConfig = guideConfigSerial;
                GuideComp.Instance.AddGuideId(int.Parse(guideConfigSerial.id));
                // The listener removes itself, so each guide fires once per session even if its
                // event repeats.
                EventSystem.Instance.RemoveEvent(guideConfigSerial.eventId, OnEvent);
                UIManager.OpenView(UIConfigDefine.UIGuideView);
            }

            private GuideConfigSerial guideConfigSerial;
        }
    }
}
