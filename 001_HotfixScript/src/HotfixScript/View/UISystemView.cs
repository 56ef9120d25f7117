/*
 * Runs the system menu: two settings toggles, links to the update notes and the save/load view,
 * and cd-key redemption. Each toggle flips its settingPro flag and sets its check image to match,
 * and OnShow syncs the images from the flags each time the view opens. Redemption sends the key
 * and user id to a server. On a 200 state it parses the returned award string and grants each
 * entry through PlayerDatas.
 */
using System;
using UIFramework;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;
using HotfixScript.PropertyData;
using HttpRequest;
using LitJson;

namespace HotfixScript.View
{
    class UISystemView : UIBaseView
    {
        protected override void OnLoad()
        {
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", (eventData) =>
            {
                Close();
            });
            uiACom.SetButtonClickEvent("Button1", OnSoundEffect);
            uiACom.SetButtonClickEvent("Button2", OnSoundVolume);
            uiACom.SetButtonClickEvent("Button3", OnSettingView);
            uiACom.SetButtonClickEvent("Button0", OnOpenGongGao);
            uiACom.SetButtonClickEvent("ButtonCDkey", OnButtonCDkey);

        }
        protected override void OnShow()
        {
            // The images mirror the stored flags, so the menu is correct even if the flags changed
            // since it was last shown.
            uiACom.GetGameObject("ImageToggle1").SetActive(PlayerDatas.Instance.settingPro.isOpenEffect);
            uiACom.GetGameObject("ImageToggle2").SetActive(PlayerDatas.Instance.settingPro.isOpenPopupHurt);
        }
        private void OnOpenGongGao()
        {
            UIManager.OpenView(UIConfigDefine.UIUpdateDescView);
        }
        /// <summary>
        /// Flips isOpenEffect and shows ImageToggle1 exactly when the flag is now true;
        /// OnSoundVolume does the same for isOpenPopupHurt and ImageToggle2.
        /// </summary>
        void OnSoundEffect()
        {
            if (PlayerDatas.Instance.settingPro.isOpenEffect)
            {
                PlayerDatas.Instance.settingPro.isOpenEffect = false;
                uiACom.GetGameObject("ImageToggle1").SetActive(false);
            }
            else
            {
                PlayerDatas.Instance.settingPro.isOpenEffect = true;
                uiACom.GetGameObject("ImageToggle1").SetActive(true);
            }
        }
        void OnSoundVolume()
        {
            if (PlayerDatas.Instance.settingPro.isOpenPopupHurt)
            {
                PlayerDatas.Instance.settingPro.isOpenPopupHurt = false;
                uiACom.GetGameObject("ImageToggle2").SetActive(false);
            }
            else
            {
                PlayerDatas.Instance.settingPro.isOpenPopupHurt = true;
                uiACom.GetGameObject("ImageToggle2").SetActive(true);
            }
        }
        void OnSettingView()
        {
            // In a test version the setting view stays closed and a popup is shown; otherwise this
            // menu closes before the setting view opens.
            if (GameView.Instance.isTestVersion)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "测试版本无法使用此功能");
                return;
            }
            Close();
            UIManager.OpenView(UIConfigDefine.UISettingView);
        }

        void OnButtonCDkey()
        {
            // Empty input sends no request.
            string cdkey = uiACom.GetComp<TMP_InputField>("InputField").text;
            if (string.IsNullOrEmpty(cdkey)) return;
            // The key and user id go into the query string as typed, and the callback acts only
            // once isDone is set.
            Http.Get("http://203.0.113.10:3490/gamecdkey/key/usecdkey?userId=" + PlatformDataComp.Instance.userId + "&cdkey=" + cdkey, (result) =>
            {
                if (result.isDone)
                {
                    if (string.IsNullOrEmpty(result.error))
                    {
                        var res = JsonMapper.ToObject<JsonData>(result.text);
                        if (res.ContainsKey("state"))
                        {
                            int state = (int)res["state"];
                            // Only state 200 grants awards. States 201 to 204 each show their own
                            // message, and any other state shows a data error.
                            if (state == 200)
                            {
                                string awardstr = (string)res["award"];
                                if (string.IsNullOrEmpty(awardstr))
                                {
                                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "数据错误");
                                    return;
                                }
                                // Award entries are separated by line breaks or commas, with empty
                                // ones dropped; for example "1_1_500\r\n2_105_3" yields "1_1_500"
                                // and "2_105_3".
                                string[] awards= awardstr.Replace("\r\n",",").Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                                for (int i = 0; i < awards.Length; i++)
                                {
                                    if (!string.IsNullOrEmpty(awards[i]))
                                    {
                                        // Each entry is type_id_amount with an optional fourth
                                        // field, and entries with fewer than three parts are
                                        // skipped. The type and id, and all amounts except the
                                        // NumberSuperValue ones, are read through
                                        // ProxyConfigData.GetRandomRangeValue and cast to int.
                                        string[] awardsVules = awards[i].Split('_');
                                        
                                        if (awardsVules != null && awardsVules.Length >= 3)
                                        {
                                            int awardType =(int)ProxyConfigData.GetRandomRangeValue(awardsVules[0]);
                                            int awardid =(int) ProxyConfigData.GetRandomRangeValue(awardsVules[1]); ;
                                            // Type 1 is currency. Id 1 adds a NumberSuperValue
                                            // built from the third field to Gold, id 2 passes the
                                            // third field as an int to AddMoney, and any other id
                                            // sends the NumberSuperValue to AddSoul.
                                            if (awardType == 1)
                                            {
                                                //money1，Sliver_money2
                                                NumberSuperValue numValue = new NumberSuperValue(awardsVules[2]);
                                                if (awardid == 1)
                                                {
                                                    PlayerDatas.Instance.Gold += numValue;
                                                }
                                                else if (awardid == 2)
                                                {
                                                    PlayerDatas.Instance.AddMoney((int)ProxyConfigData.GetRandomRangeValue(awardsVules[2]));
                                                }
                                                else
                                                {
                                                    PlayerDatas.Instance.AddSoul(numValue);
                                                }
                                            }
                                            else if (awardType == 2)
                                            {
                                                // Type 2 calls AddEquip once per unit with a second
                                                // argument of 0, so an amount of 3 makes three
                                                // separate calls.
                                                int num = (int)ProxyConfigData.GetRandomRangeValue(awardsVules[2]);
                                                for (int j = 0; j < num; j++)
                                                {
                                                    PlayerDatas.Instance.AddEquip(awardid, 0);
                                                }
                                            }
                                            else if (awardType == 3)
                                            {
                                                int num = (int)ProxyConfigData.GetRandomRangeValue(awardsVules[2]);
                                                // Type 3 adds amount units of the id to the battle
                                                // bag, always with a first argument of 1.
                                                PlayerDatas.Instance.AddToBattleBag(1, awardid, num);
                                            }
                                            else if (awardType == 4)
                                            {
                                                // Type 4 adds a summoned unit, with the third field
                                                // as level and the optional fourth as star; with
                                                // only three fields the star is 0.
                                                int lv = (int)ProxyConfigData.GetRandomRangeValue(awardsVules[2]);
                                                int Star = 0;
                                                if (awardsVules.Length >= 4)
                                                {
                                                    Star = (int)ProxyConfigData.GetRandomRangeValue(awardsVules[3]);
                                                }
                                                PlayerDatas.Instance.AddSummonerd(awardid, lv, Star);
                                            }
                                        }
                                    }
                                }

                                // Shown after the loop even when no entry matched a known type.
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "<color=green>兑换成功</color>");
                            }
                            else if (state == 201)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这个cdkey已经过期了");
                            }
                            else if (state == 202)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这个cdkey使用次数已用完");
                            }
                            else if (state == 203)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "已经使用过了");
                            }
                            else if (state == 204)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "已经使用或不存在这个cdkey");
                            }
                            else
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "数据错误");
                            }

                            // A reply without a state key ends silently, and only request errors
                            // reach the network popup.
                            return;
                        }
                        return;
                    }
                    else
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                    }
                }
            });
        }
    }
}
