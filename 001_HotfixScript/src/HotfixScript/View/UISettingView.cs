/*
 * Lets the player upload the local save to a server and download a server save over it, with a
 * limit of 10 for each direction counted in settingPro. When a saveDate is stored, both buttons
 * first send it to a check endpoint. The reply's date is kept in currServerDate, and a state of
 * 200 resets the save and download counters. Upload and download then go through a confirm/cancel
 * dialog whose bool answer arrives via ComfigCanelClickEvent, and each handler unsubscribes itself
 * on entry. During a transfer the description text is hidden and the slider shows progress, and
 * both swap back when the request finishes.
 */
using System;
using System.Collections.Generic;
using UIFramework;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;
using HotfixScript.PropertyData;
using DataConfig;
using HttpRequest;
using LitJson;

namespace HotfixScript.View
{
    class UISettingView : UIBaseView
    {
        /// <summary>
        /// Label for the last save date; OnShow fills it and a successful upload rewrites it
        /// directly.
        /// </summary>
        private UITextMeshProCus upOnceTimeText;
        private Slider slider;
        private UITextMeshProCus TextSlider;
        /// <summary>
        /// Date from the last check response. Both check callbacks write it, and RequstSaveData
        /// copies it into saveDate before uploading; it stays empty until a check has answered.
        /// </summary>
        private string currServerDate = "";
        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button_saveData", Button_saveData);
            uiACom.SetButtonClickEvent("Button_downData", Button_downData);
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", Hide);
            slider = uiACom.GetComp<Slider>("Slider");
            TextSlider = uiACom.GetComp<UITextMeshProCus>("TextSlider");
            upOnceTimeText = uiACom.GetComp<UITextMeshProCus>("upOnceTimeText");
            // Starts in the idle layout with the description visible and the progress slider
            // hidden; each transfer flips these and flips them back on completion.
            uiACom.GetGameObject("TextDesc").SetActive(true);
            uiACom.GetGameObject("Slider").SetActive(false);
        }
        protected override void OnShow()
        {
            // The fixed date string compared here is shown as a blank date; any other value,
            // including an empty one, is appended to the label as it is.
            if (PlayerDatas.Instance.settingPro.saveDate != "2021-5-6 00:00:00")
            {
                upOnceTimeText.text = "上次存档：" + PlayerDatas.Instance.settingPro.saveDate;
            }
            else
            {
                upOnceTimeText.text = "上次存档：";
            }
        }
        void Hide(PointerEventData eventData)
        {
            Close();
        }
        /// <summary>
        /// With no saveDate stored, the server check is skipped and the confirm dialog opens at
        /// once. Otherwise the dialog opens only after the check answers with a state key and the
        /// save counter is below 10.
        /// </summary>
        void Button_saveData()
        {
            if (!string.IsNullOrEmpty(PlayerDatas.Instance.settingPro.saveDate))
            {
                // The check sends the current saveDate as the date query value; the callback does
                // its work only once isDone is set.
                Http.Get(ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.checkTimeCanUpload), new Dictionary<string, string>() { ["date"] = PlayerDatas.Instance.settingPro.saveDate }, (result) =>
                {
                    if (result.isDone)
                    {
                        if (string.IsNullOrEmpty(result.error))
                        {
                            var res = JsonMapper.ToObject<JsonData>(result.text);
                            if (res.ContainsKey("state"))
                            {
                                int state = (int)res["state"];
                                string serverDate = (string)res["date"];
                                currServerDate = serverDate;
                                // A state of 200 clears both counters before the limit test below,
                                // so a player at saveNum 10 can save again after such a reply.
                                if (state == 200)
                                {
                                    PlayerDatas.Instance.settingPro.saveNum = 0;
                                    PlayerDatas.Instance.settingPro.downNum = 0;
                                    //可以存档
                                }
                                // Example: saveNum 10 with a state other than 200 shows a popup
                                // and stops here without opening the dialog.
                                if (PlayerDatas.Instance.settingPro.saveNum >= 10)
                                {
                                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "本月存档次数已用完");
                                    return;
                                }
                                else
                                {
                                    UIManager.OpenView(UIConfigDefine.UIComfigCanelView, UIConfigDefine.UISettingView).CallEvent("上传将覆盖服务器存档\n是否继续？", 0);
                                    // RequstSaveData removes this subscription on its first call,
                                    // whichever answer the player gives.
                                    EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstSaveData);
                                }
                            }
                            // A parseable reply without a state key ends here silently; the popup
                            // below covers only request errors.
                            return;
                        }
                        else
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                        }
                    }
                });
            }
            else
            {
                //需要用户确定是否将会覆盖服务器上的存档
                UIManager.OpenView(UIConfigDefine.UIComfigCanelView, UIConfigDefine.UISettingView).CallEvent("上传将覆盖服务器存档\n是否继续？", 0);
                EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstSaveData);
            }
        }
        /// <summary>
        /// Runs on the dialog answer; false only unsubscribes.
        /// </summary>
        private void RequstSaveData(bool isOK)
        {
            EventSystem.Instance.RemoveEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstSaveData);
            if (!isOK) return;
            uiACom.GetGameObject("TextDesc").SetActive(false);
            uiACom.GetGameObject("Slider").SetActive(true);
            // The upload URL is the configured upload address with the game id as dir and the user
            // id as fileName.
            string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.upload) + "?dir="
                + ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId) + "&fileName=" + PlatformDataComp.Instance.userId;
            // Adopting the server's date before GetAllBytes means the uploaded bytes carry that
            // date; a blank currServerDate leaves saveDate as it was.
            if (!string.IsNullOrWhiteSpace(currServerDate))
            {
                PlayerDatas.Instance.settingPro.saveDate = currServerDate;
            }

            // Set before serialisation so the upload includes the current local time as
            // offlineTimeStr.
            PlayerDatas.Instance.battlePro.offlineTimeStr = System.DateTime.Now.ToString();
            var datas= PlayerDatas.Instance.GetAllBytes();
            // The payload is Base64 text sent as UTF-8 bytes. RequstDownData reverses exactly
            // these two steps, so a change to the encoding here must be matched there.
            string serString = Convert.ToBase64String(datas);
            datas = System.Text.Encoding.UTF8.GetBytes(serString);
            Http.Post(url, null, datas, (result) =>
            {
            // Progress runs from 0 to 1 and the label truncates, so 0.456 becomes 45%.
            slider.value = result.progress;
            TextSlider.text = ((int)(result.progress * 100)).ToString() + "%";
            if (result.isDone)
            {
                uiACom.GetGameObject("TextDesc").SetActive(true);
                uiACom.GetGameObject("Slider").SetActive(false);
                    if (string.IsNullOrEmpty(result.error))
                    {
                        var res = JsonMapper.ToObject<JsonData>(result.text);
                        if (res.ContainsKey("state"))
                        {
                            // On success the server's date becomes the new saveDate, and saveNum
                            // counts this upload toward the limit of 10.
                            PlayerDatas.Instance.settingPro.saveDate = (string)res["date"];
                            PlayerDatas.Instance.settingPro.saveNum++;
                            upOnceTimeText.text = "上次存档：" + PlayerDatas.Instance.settingPro.saveDate;
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "上传成功");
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


        /// <summary>
        /// Uses the same server check as Button_saveData, but moves on to RequstDownAcc whenever
        /// the request succeeds, whether or not the reply has a state key.
        /// </summary>
        void Button_downData()
        {
            if (!string.IsNullOrEmpty(PlayerDatas.Instance.settingPro.saveDate))
            {
                Http.Get(ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.checkTimeCanUpload), new Dictionary<string, string>() { ["date"] = PlayerDatas.Instance.settingPro.saveDate }, (result) =>
                {
                    if (result.isDone)
                    {
                        if (string.IsNullOrEmpty(result.error))
                        {
                            var res = JsonMapper.ToObject<JsonData>(result.text);
                            if (res.ContainsKey("state"))
                            {
                                int state = (int)res["state"];
                                string serverDate = (string)res["date"];
                                currServerDate = serverDate;
                                if (state == 200)
                                {
                                    PlayerDatas.Instance.settingPro.saveNum = 0;
                                    PlayerDatas.Instance.settingPro.downNum = 0;
                                }
                            }
                            RequstDownAcc();
                            return;
                        }
                        else
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                        }
                    }
                });
            }
            else
            {
                //需要用户确定是否将会覆盖本地存档
                RequstDownAcc();
            }
        }
        /// <summary>
        /// Both branches open a confirm dialog and subscribe RequstDownData. At downNum 10 or more
        /// the dialog only informs, because RequstDownData rejects the download by its own limit
        /// test.
        /// </summary>
        private void RequstDownAcc()
        {
            if (PlayerDatas.Instance.settingPro.downNum >= 10)
            {
                UIManager.OpenView(UIConfigDefine.UIComfigCanelView, UIConfigDefine.UISettingView).CallEvent("每月只能下载10次存档\n次数已经用完", 0);
                EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstDownData);
                return;
            }
            UIManager.OpenView(UIConfigDefine.UIComfigCanelView, UIConfigDefine.UISettingView).CallEvent("下载存档将覆盖本地存档并刷新游戏\n是否继续？", 0);
            EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstDownData);
        }
        private void RequstDownData(bool isOK)
        {
            EventSystem.Instance.RemoveEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstDownData);
            if (!isOK) return;
            // Second limit check, so confirming the exhausted-limit dialog stops here.
            if (PlayerDatas.Instance.settingPro.downNum >= 10) return;
            uiACom.GetGameObject("TextDesc").SetActive(false);
            uiACom.GetGameObject("Slider").SetActive(true);
            // The download URL is the downData address followed by /gameId/userId, the same ids
            // the upload uses.
            string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.downData) +"/" + ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId) + "/" + PlatformDataComp.Instance.userId;

            Http.Get(url, (result) =>
            {
                slider.value = result.progress;
                TextSlider.text = ((int)(result.progress * 100)).ToString() + "%";
                if (result.isDone)
                {
                    uiACom.GetGameObject("TextDesc").SetActive(true);
                    uiACom.GetGameObject("Slider").SetActive(false);
                    // Null bytes mean nothing came back, which is reported as no save found.
                    if (result.bytes != null)
                    {
                        // The local data is written and both counters are kept before Instance is
                        // replaced, because the downloaded save carries its own counters and they
                        // would otherwise win.
                        PlayerDatas.Instance.Save();
                        int downNum = PlayerDatas.Instance.settingPro.downNum;
                        int saveNum = PlayerDatas.Instance.settingPro.saveNum;

                        try
                        {
                            byte[] serObj = result.bytes;
                            // Reverses the upload encoding: UTF-8 text, then Base64, then raw
                            // bytes. A malformed payload throws here or in the constructor and
                            // goes to the catch.
                            serObj = Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(serObj));
                            string path = PlayerDatas.Instance.savePath;
                            PlayerDatas.Instance = new PlayerDatas(serObj);
                            // savePath is carried over from the replaced instance so later Save
                            // calls keep the local path.
                            PlayerDatas.Instance.savePath = path;
                        }
                        catch
                        {
                            // On failure, Instance is rebuilt from Application.persistentDataPath
                            // and the platform file name and the game is refreshed, then a dialog
                            // reports that the online save cannot be used.
                            PlayerDatas.Instance = new PlayerDatas(UnityEngine.Application.persistentDataPath, PlatformDataComp.Instance.fileName);
                            GameView.Instance.ResetRefshAllGame();
                            UIManager.OpenView(UIConfigDefine.UIComfigCanelView, UIConfigDefine.UISettingView).CallEvent("线上存档已经太过老旧无法使用了\n已取消操作，请重新存档", 0);
                            return;
                        }
                        // A save whose dataClearVersion differs from currDataVersion is rejected
                        // the same way as one that could not be decoded.
                        if (PlayerDatas.Instance.settingPro.dataClearVersion != (PlayerDatas.currDataVersion))
                        {
                            PlayerDatas.Instance = new PlayerDatas(UnityEngine.Application.persistentDataPath, PlatformDataComp.Instance.fileName);
                            GameView.Instance.ResetRefshAllGame();
                            UIManager.OpenView(UIConfigDefine.UIComfigCanelView, UIConfigDefine.UISettingView).CallEvent("线上存档已经太过老旧无法使用了\n已取消操作，请重新存档", 0);
                            return;
                        }
                        // The downloaded save takes this device's id, the kept counters are
                        // restored and this download is counted, and only then is the game
                        // refreshed and saved.
                        PlayerDatas.Instance.playerPro.deviceId = PlatformDataComp.Instance.deviceUniqueIdentifier;
                        PlayerDatas.Instance.settingPro.downNum = downNum;
                        PlayerDatas.Instance.settingPro.saveNum = saveNum;
                        PlayerDatas.Instance.settingPro.downNum++;
                        GameView.Instance.ResetRefshAllGame();
                        PlayerDatas.Instance.Save();
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "读取成功");
                    }
                    else
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "未查询到存档信息");
                    }

                }
            });
        }

    }
}
