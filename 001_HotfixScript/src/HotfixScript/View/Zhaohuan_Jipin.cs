/*
 * Drives the sacrifice-summon sub-panel. A looping scroll list shows one row per
 * SacrificeSummonerConfig entry, with a race name and the player's summoned count for that race,
 * and a one/ten toggle sets how many to summon when a row is clicked. ScrollViewLoop calls
 * CreateHandle when it creates an item object and DataHandle to bind an object to a data index.
 * scrollItemDic maps those recycled objects to their wrappers so a click can be traced back to a
 * config.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class Zhaohuan_Jipin
    {
        AComponent uiAcom;

        ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Keyed by the item GameObject; filled in CreateHandle and read in DataHandle and
        /// ItemClick.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;

        List<SacrificeSummonerConfig> configList;

        ImageCus image_bt1;
        ImageCus image_bt10;

        /// <summary>
        /// Set by the two toggle handlers; ItemClick summons 10 when true and 1 otherwise.
        /// </summary>
        bool isTen;

        /// <summary>
        /// Comma-separated race names from the raceTypeNameId config; DataHandle indexes it by
        /// config Id minus one, so Id 1 reads the first name.
        /// </summary>
        string[] rectDescNames;

        public Zhaohuan_Jipin(AComponent aComponent)
        {
            uiAcom = aComponent;
            uiAcom.InitComponent();
            uiAcom.SetButtonClickEvent("Button1", OnClick_1);
            uiAcom.SetButtonClickEvent("Button10", OnClick_10);

            image_bt1 = uiAcom.GetGameObject("Button1").GetComponent<ImageCus>();
            image_bt10 = uiAcom.GetGameObject("Button10").GetComponent<ImageCus>();

            // Snapshot of the config values taken once at construction; dataIndex values index
            // into this list, and its order follows the dictionary's enumeration.
            configList = new List<SacrificeSummonerConfig>(SacrificeSummonerConfigCategory.Instance.GetAll().Values);
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiAcom.GetComp<ScrollRectCus>("Scroll View"), uiAcom.GetGameObject("Item"),
                CreateHandle, DataHandle);

            rectDescNames = GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');
        }

        public void Show()
        {
            uiAcom.gameObject.SetActive(true);
            // Each show resets the toggle to single summon before the list is filled.
            OnClick_1();
            scrollViewLoop.SetCount(configList.Count);
        }

        public void Close()
        {
            uiAcom.gameObject.SetActive(false);
        }


        private void OnClick_1()
        {
            image_bt1.color = Color.green;
            image_bt10.color = Color.white;
            isTen = false;
        }

        private void OnClick_10()
        {
            image_bt1.color = Color.white;
            image_bt10.color = Color.green;
            isTen = true;
        }

        void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItem = new ScrollLoopItemEx(dataIndex, go);
            scrollLoopItem.SetPointerExHandle<PointerClickHandler>("Button", ItemClick);
            scrollItemDic[go] = scrollLoopItem;
        }

        void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItem = scrollItemDic[go];
            // An object can be rebound to a different row, so the stored index is refreshed on
            // every bind; ItemClick reads it to find the config.
            scrollLoopItem.dataIndex = dataIndex;

            SacrificeSummonerConfig sacrificeSummonerConfig = configList[dataIndex];
            scrollLoopItem.GetComp<UITextMeshProCus>("TextDesc").text = rectDescNames[sacrificeSummonerConfig.Id - 1].ToString();
            int num = PlayerDatas.Instance.GetSummonedNumByRaceType((RaceType)(sacrificeSummonerConfig.Id));
            // A count below costNum is shown in red; with costNum 5 and 3 summoned the text
            // becomes 3 wrapped in a red color tag.
            if (num < sacrificeSummonerConfig.costNum)
            {
                scrollLoopItem.GetComp<UITextMeshProCus>("Text_Num").text = "<color=red>" + num.ToString() + "</color>";
            }
            else
                scrollLoopItem.GetComp<UITextMeshProCus>("Text_Num").text = num.ToString();
        }

        void ItemClick(PointerEventData pointerEventData)
        {
            // pointerPress is the object holding the pressed button; its parent is looked up as
            // the item root registered by CreateHandle, and a parentless object is ignored.
            GameObject clickGo = pointerEventData.pointerPress;
            if (clickGo.transform.parent == null)
            {
                return;
            }
            clickGo = clickGo.transform.parent.gameObject;

            if (scrollItemDic.ContainsKey(clickGo))
            {
                ScrollLoopItemEx scrollLoop = scrollItemDic[clickGo];
                // The config Id is cast to RaceType, the same mapping DataHandle uses for the
                // displayed count.
                PlayerDatas.Instance.LaunchSummoner((RaceType)(configList[scrollLoop.dataIndex].Id), isTen ? 10 : 1);
                // SetCount is called again with the unchanged count after summoning, the same call
                // Show uses to fill the list.
                scrollViewLoop.SetCount(configList.Count);
            }
        }
    }
}
