/*
 * Handles short taps on the battle field. OnInit turns each formation config position into an
 * adapted world point at z -5, and OnUpdate times how long the left button is held. A release
 * within 0.2 seconds is tested against every slot point within distance 1. A hit on a slot that
 * holds a summoner, or on the player's own slot, raises BattleSelectFormationBeastInfo. Otherwise
 * the level runtime checks the tap against monsters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DataConfig;
using UIFramework;
using ABundle;
using HotfixScript.PropertyData;
using HUnityFrame;

namespace HotfixScript.View
{
    class ViewClickFormationComp : EntityObject
    {
        //兵站坐标缓存
        Dictionary<int, Vector3> posDic;
        protected override void OnInit()
        {
            enabled = true;
            posDic = new Dictionary<int, Vector3>();
            foreach (var kv in FormatConfigCategory.Instance.GetAll())
            {
                // The position string is split as "x,y"; a part that fails to parse stays 0. For
                // example, "1.5,-2" gives (1.5, -2) before adaptation.
                string[] cos = kv.Value.position.Split(',');
                float.TryParse(cos[0], out var xV);
                float.TryParse(cos[1], out var yV);
                var formationPos = ExCommonStatic.GetFormationAdaptaPos(new Runtime.Vector2(xV, yV));
                posDic[kv.Key] = new Vector3(formationPos.x, formationPos.y, -5);
            }
        }
        protected override void OnDestroy()
        {

        }
        float downPress = 0f;
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // Grows every frame and is reset on press, so at release it holds the seconds held.
            downPress += deltaTime;
            if (Input.GetMouseButtonDown(0))
            {
                // While UIThreeSelectView is open the press is ignored and downPress is not reset,
                // so the next release is also dropped unless the last reset was under 0.2 s ago.
                if (UIManager.GetView(UIConfigDefine.UIThreeSelectView) != null)
                { return; }
                downPress = 0f;
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (downPress > 0.2f)
                { return; }
                Vector3 mousePos = SceneManagerComp.Instance.ScreenToWorldPoint(Input.mousePosition);
                mousePos.z = -5;
                //遍历所有阵位 检测命中
                foreach (var kv in posDic)
                {
                    // Both points share z -5, so sqrMagnitude < 1 means a planar distance under 1.
                    if ((kv.Value - mousePos).sqrMagnitude < 1)
                    {
                        FormationDataPro formationDataPro = PlayerDatas.Instance.GetFormationDataPro(kv.Key);
                        if (formationDataPro != null)
                        {
                            if (formationDataPro.summonerId > 0)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.BattleSelectFormationBeastInfo, formationDataPro.summonerId);
                                return;
                            }
                            else if (PlayerDatas.Instance.PlayerFormationId == kv.Key)
                            {
                                // On the player's own empty slot, the summonerId passed here is 0
                                // or less.
                                EventSystem.Instance.CallEvent(EventIdDefine.BattleSelectFormationBeastInfo, formationDataPro.summonerId);
                                return;
                            }
                        }
                    }
                }
                //检测命中怪物
                if (Runtime.BattleRuntime.Instance != null)
                {
                    Runtime.BattleRuntime.Instance.levelRuntime.IsCalcClickToMonsterPopupInfo(mousePos.x, mousePos.y);
                }
            }
        }
    }
}
