/*
 * Handles account login, registration and real-name verification for a web account service, then
 * sets up local player data. The view runs in two modes through state: login, or registration with
 * a second password field. The register and login buttons switch between these modes before
 * sending anything. Every request posts form fields to a URL built from game config and handles
 * replies in callbacks. A server error code goes to PopupErrorCode, and success goes to
 * LoginHandle. LoginHandle chooses the next step from account_type: finish login, refuse, or show
 * the verification panel. PlatformDataComp carries the session and login fields between these
 * calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIFramework;
using System;
using System.Collections.Generic;
using LitJson;
using System.Text;
using HttpRequest;
using DataConfig;
using HotfixScript.PropertyData;
using TMPro;

namespace HotfixScript.View
{

    internal class UILoginView : UIBaseView
    {
        private TMP_InputField inputFieldUser;
        private TMP_InputField inputFieldPassw;
        private TMP_InputField inputFieldPassw2;

        private TMP_InputField InputField_authName;
        private TMP_InputField InputField_authId;
        private TMP_InputField InputField_nick;

        /// <summary>
        /// Taken from the server reply in LoginHandle. Only 2 completes login; 1 is refused;
        /// anything else asks for real-name verification.
        /// </summary>
        private int account_type = 0;
        /// <summary>
        /// 0 is login mode and 1 is registration mode, where the confirm-password field is visible
        /// and the login button shows a return label.
        /// </summary>
        private int state = 0;
        /// <summary>
        /// Blocks repeated login posts while one is in flight. A timer or the response clears it.
        /// </summary>
        private bool isLockState = false;
        string userId = "";
        string session = "";
        protected override void OnLoad()
        {
            inputFieldUser = uiACom.GetComp<TMP_InputField>("InputField_user");
            inputFieldPassw = uiACom.GetComp<TMP_InputField>("InputField_passw");
            inputFieldPassw2 = uiACom.GetComp<TMP_InputField>("InputField_passw2");

            InputField_authName = uiACom.GetComp<TMP_InputField>("InputField_authName");
            InputField_authId = uiACom.GetComp<TMP_InputField>("InputField_authId");
            InputField_nick = uiACom.GetComp<TMP_InputField>("InputField_nick");

            // Starts in login mode, so the confirm-password field stays hidden until ButtonReg
            // switches modes.
            uiACom.GetGameObject("InputField_passw2").SetActive(false);

            uiACom.SetButtonClickEvent("ButtonStart", ButtonLogin);
            uiACom.SetButtonClickEvent("ButtonReg", ButtonReg);

            uiACom.SetButtonClickEvent("ButtonAuth", OnAuthenticationSumbit);
            state = 0;
        }


        protected override void OnShow()
        {
            // Pre-fills the fields with the credentials LoginHandle stored after the last
            // successful login, or empty strings.
            inputFieldUser.text = PlayerPrefs.GetString("user", "");
            inputFieldPassw.text = PlayerPrefs.GetString("passw", "");

        }


        /// <summary>
        /// In registration mode this button works as "back": it hides the confirm field, restores
        /// the label and returns state to 0 without sending anything.
        /// </summary>
        private void ButtonLogin()
        {
            if (state == 0)
            {
                if (string.IsNullOrEmpty(inputFieldUser.text) || string.IsNullOrEmpty(inputFieldPassw.text))
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "请输入账号密码");
                    return;
                }

                OnClickLogin(inputFieldUser.text, inputFieldPassw.text);
            }
            else
            {
                uiACom.GetGameObject("InputField_passw2").SetActive(false);
                uiACom.GetComp<UITextMeshProCus>("TextLogin").text = "登录";
                state = 0;
            }
        }

        /// <summary>
        /// The first press only enters registration mode. A press while in that mode checks that
        /// both fields are filled and the passwords match before registering.
        /// </summary>
        private void ButtonReg()
        {
            if (state == 0)
            {
                state = 1;
                uiACom.GetGameObject("InputField_passw2").SetActive(true);
                uiACom.GetComp<UITextMeshProCus>("TextLogin").text = "返回";
            }
            else
            {
                if (string.IsNullOrEmpty(inputFieldUser.text) || string.IsNullOrEmpty(inputFieldPassw.text))
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "请输入账号密码");
                    return;
                }


                if (!inputFieldPassw.text.Equals(inputFieldPassw2.text))
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "两次密码不一致");
                    return;
                }

                OnClickReg(inputFieldUser.text, inputFieldPassw.text);
            }
        }



        private void OnClickLogin(string user, string passw)
        {
            if (isLockState)
            {
                return;
            }
            // Both lengths must be 6 to 12 characters inclusive. A 5-character user such as
            // "abc12" is rejected before any request, and the user is checked before the password.
            if (user.Length < 6 || user.Length > 12)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "账号请输入6至12位字符");
                return;
            }
            else if (passw.Length < 6 || passw.Length > 12)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "密码请输入6至12位字符");
                return;
            }

            string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.userLoginServerId);
            string gameId = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId);
            // Stored on PlatformDataComp rather than in a local variable, so the encrypted login
            // fields remain available outside this view. The user and password go through
            // JsEncrypt and are never posted as plain text.
            PlatformDataComp.Instance.loginDic = new Dictionary<string, string>()
            {
                { "user",ExCommonStatic.JsEncrypt( user)},
                { "passw", ExCommonStatic.JsEncrypt(passw)},
                { "source", "app"},
                { "handle", "12345645"},
                { "gameId", gameId}
            };

            // The lock lasts until the timer registered with 3 fires or a completed response
            // arrives, whichever comes first.
            isLockState = true;
            GameView.Instance.AddTimerEvent(3, ()=> {
                isLockState = false;
            });

            Http.Post(url, PlatformDataComp.Instance.loginDic, delegate (HttpResult result)
            {
                // Callbacks without isDone are ignored. For a completed request, a non-empty error
                // string means a transport failure, and a JSON "error" key means a server-side
                // rejection.
                if (result.isDone)
                {
                    isLockState = false;
                    if (string.IsNullOrEmpty(result.error))
                    {
                        JsonData jsonData = JsonMapper.ToObject<JsonData>(result.text);
                        if (jsonData.ContainsKey("error"))
                        {
                            string error = (string)jsonData["error"];
                            PopupErrorCode(error);
                        }
                        else
                        {
                            LoginHandle(jsonData);
                        }

                    }
                    else
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                    }

                }
            });
        }

        /// <summary>
        /// Applies the same 6–12 length rule as login but has no isLockState guard. The raw user
        /// name is also sent as "nick" next to the encrypted copy.
        /// </summary>
        private void OnClickReg(string user, string passw)
        {
            if (user.Length < 6 || user.Length > 12)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "账号请输入6至12位字符");
                return;
            }
            else if (passw.Length < 6 || passw.Length > 12)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "密码请输入6至12位字符");
                return;
            }

            string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.userRegServerId);
            string gameId = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId);
            Http.Post(url, new Dictionary<string, string>()
            {
                { "nick", user},
                { "user",ExCommonStatic.JsEncrypt( user)},
                { "passw", ExCommonStatic.JsEncrypt(passw)},
                { "source", "app"},
                { "handle", "12345645"},
                { "gameId", gameId}
            }, delegate (HttpResult result)
            {
                if (result.isDone)
                {
                    if (string.IsNullOrEmpty(result.error))
                    {
                        JsonData jsonData = JsonMapper.ToObject<JsonData>(result.text);
                        if (jsonData.ContainsKey("error"))
                        {
                            string error = (string)jsonData["error"];
                            PopupErrorCode(error);
                        }
                        else
                        {
                            // A successful registration reply goes through the same LoginHandle
                            // path as a login.
                            LoginHandle(jsonData);
                        }
                    }
                    else
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                    }

                }
            });
        }

        /// <summary>
        /// Sends name and ID, both encrypted, together with the session saved by LoginHandle, so
        /// this only works after a login reply has set PlatformDataComp.session.
        /// </summary>
        private void OnAuthenticationSumbit()
        {
            string name = InputField_authName.text;
            string id = InputField_authId.text;

            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(id))
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "请输入完整信息");
                return;
            }
            
            string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.userAuthId);
            Http.Post(url, new Dictionary<string, string>() {
                { "session", PlatformDataComp.Instance.session},
                { "name",ExCommonStatic.JsEncrypt( name)},
                { "idcard", ExCommonStatic.JsEncrypt(id)}
            }, delegate (HttpResult result)
            {
                if (result.isDone)
                {
                    if (string.IsNullOrEmpty(result.error))
                    {
                        JsonData jsonData = JsonMapper.ToObject<JsonData>(result.text);
                        if (jsonData.ContainsKey("error"))
                        {
                            string error = (string)jsonData["error"];
                            // Code "212" only reports invalid details. Any other error is treated
                            // as an expired session and returns the view to plain login mode with
                            // state 0.
                            if (error == "212")
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "实名信息填写非法");
                            }
                            else
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "账号登录过期");
                                uiACom.GetGameObject("authentication").SetActive(false);
                                uiACom.GetGameObject("verlayout").SetActive(true);
                                uiACom.GetGameObject("InputField_passw2").SetActive(false);
                                uiACom.GetComp<UITextMeshProCus>("TextLogin").text = "登录";
                                state = 0;
                            }
                        }
                        else
                        {
                            LoginHandle(jsonData);
                        }
                    }
                    else
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                    }

                }
            });
        }


        /// <summary>
        /// Reads id, session, nick and date from the reply. It then acts by account_type: 2 sets up
        /// player data and finishes login, 1 shows a refusal, and any other value or a missing key
        /// shows the verification panel.
        /// </summary>
        public void LoginHandle(JsonData jsonData)
        {
            this.userId = (string)jsonData["id"];
            this.session = (string)jsonData["session"];
            var nick = (string)jsonData["nick"];

            // The server's date string becomes the shared server time, and the session is shared
            // before account_type is checked, so the verification step can use it.
            PlatformDataComp.Instance.serverTime = DateTime.Parse((string)jsonData["date"]);
            PlatformDataComp.Instance.session = session;
            if (jsonData.ContainsKey("account_type"))
            {
                account_type = (int)jsonData["account_type"];
                if (account_type == 2)
                {
                    PlatformDataComp.Instance.userId = userId;
                    PlatformDataComp.Instance.account_type = account_type;
                    PlatformDataComp.Instance.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;

                    // The credentials are saved only when login fully succeeds, so OnShow
                    // pre-fills last working values.
                    PlayerPrefs.SetString("user", inputFieldUser.text);
                    PlayerPrefs.SetString("passw", inputFieldPassw.text);

                    string gameId = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId);
                    // The save file name combines user id, game id and device id, then appends
                    // PlayerDatas.currDataVersion, so a new data version reads a different file.
                    PlatformDataComp.Instance.fileName = PlatformDataComp.Instance.GetSaveDataFileName(userId, gameId, SystemInfo.deviceUniqueIdentifier) + PlayerDatas.currDataVersion;

                    PlayerDatas.Instance = new PlayerDatas(Application.persistentDataPath, PlatformDataComp.Instance.fileName);
                    // Data saved under another device id is replaced with a fresh PlayerDatas. The
                    // loaded savePath is kept so later saves still go to this account's file.
                    if(PlayerDatas.Instance.playerPro.deviceId != PlatformDataComp.Instance.deviceUniqueIdentifier)
                    {
                        var savePath = PlayerDatas.Instance.savePath;
                        PlayerDatas.Instance = new PlayerDatas();
                        PlayerDatas.Instance.savePath = savePath;
                    }

                    // The server nick is applied only when the save has none, so an existing nick
                    // is kept.
                    if (string.IsNullOrEmpty(PlayerDatas.Instance.playerPro.nick))
                    {
                        PlayerDatas.Instance.playerPro.nick = nick;
                    }


                    PlayerDatas.Instance.settingPro.dataClearVersion = PlayerDatas.currDataVersion;
                    // The update-notes view opens once per announcement id. When the stored value
                    // already equals 1, nothing opens.
                    int currShowGonggaoID = 1;
                    if (PlayerPrefs.GetInt("gonggaoId") != currShowGonggaoID)
                    {
                        PlayerPrefs.SetInt("gonggaoId", currShowGonggaoID);
                        UIManager.OpenView(UIConfigDefine.UIUpdateDescView);
                    }


                    // The view closes before LoginSuccess is raised.
                    Close();
                    EventSystem.Instance.CallEvent(EventIdDefine.LoginSuccess);
                }
                else if (account_type == 1)
                {
                    // No player data is created, and the view stays open.
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "未成年人不能进行游戏，谢谢");
                }
                else
                {
                    // Swaps the login controls for the real-name verification panel.
                    // OnAuthenticationSumbit handles that panel.
                    uiACom.GetGameObject("authentication").SetActive(true);
                    uiACom.GetGameObject("verlayout").SetActive(false);
                }
            }
            else
            {
                uiACom.GetGameObject("authentication").SetActive(true);
                uiACom.GetGameObject("verlayout").SetActive(false);
            }

        }

        /// <summary>
        /// 弹出错误信息
        /// </summary>
        /// <param name="errorCode"></param>
        private void PopupErrorCode(string errorCode)
        {
            // Codes 208, 210 and 211 have their own messages. Any other code, including an empty
            // one, falls to the generic data-error message.
            switch (errorCode)
            {
                case "208":
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "还没有登录");
                    break;
                case "210"://账号密码错误
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "用户不存在或密码错误");
                    break;
                case "211":
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "用户已存在");
                    break;
                default:
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "数据错误");
                    break;
            }
        }
    }
}
