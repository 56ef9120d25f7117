/*
 * Attached to the game runtime entity, this component adds a PlatformDataComp and then grows the
 * runtime in response to global events: it adds a SaveDataComp once login succeeds and a
 * BattleRuntime once game assets are ready. Handlers are registered in OnInit and removed again in
 * OnDestroy.
 */
namespace HotfixScript.Runtime
{
    class EventHelperComp : EntityObject
    {
        private GameRuntime gameRuntime;

        protected override void OnInit()
        {
            gameRuntime = Entity as GameRuntime;
            Entity.AddEntityObject<PlatformDataComp>();

            EventSystem.Instance.AddEvent(EventIdDefine.GameAssetReadyFinish,OnGameAssetReadyFinish);
            EventSystem.Instance.AddEvent(EventIdDefine.LoginSuccess, OnLoginSuccess);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
            EventSystem.Instance.RemoveEvent(EventIdDefine.LoginSuccess, OnLoginSuccess);
        }

        private void OnLoginSuccess()
        {
            gameRuntime.AddEntityObject<SaveDataComp>();
        }

        private void OnGameAssetReadyFinish()
        {
            gameRuntime.AddEntityObject<BattleRuntime>();
        }
    }
}
