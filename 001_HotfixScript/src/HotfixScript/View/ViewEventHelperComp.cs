/*
 * Attached to GameView by its Start. OnInit keeps the owning entity cast to GameView and
 * subscribes OnGameAssetReadyFinish to GameAssetReadyFinish; OnDestroy removes that same
 * subscription.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DataConfig;
using UIFramework;
using ABundle;
using HotfixScript.PropertyData;
using HUnityFrame;
using HotfixScript.Runtime;
namespace HotfixScript.View
{
    class ViewEventHelperComp : EntityObject
    {
        private GameView gameView;
        protected override void OnInit()
        {
            // The `as` cast leaves gameView null if the owner is not a GameView.
            gameView = Entity as GameView;
            EventSystem.Instance.AddEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
        }
        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
        }
        private void OnGameAssetReadyFinish()
        {

        }
    }
}
