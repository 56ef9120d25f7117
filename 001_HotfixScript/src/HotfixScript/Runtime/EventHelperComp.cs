namespace HotfixScript.Runtime
{
    class EventHelperComp : EntityObject
    {
        private GameRuntime gameRuntime;

        protected override void OnInit()
        {
            gameRuntime = Entity as GameRuntime;
            Entity.AddEntityObject<PlatformDataComp>();

            EventSystem.Instance.AddEvent((int)EventIdDefine.GameAssetReadyFinish,OnGameAssetReadyFinish);
            EventSystem.Instance.AddEvent((int)EventIdDefine.LoginSuccess, OnLoginSuccess);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent((int)EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
            EventSystem.Instance.RemoveEvent((int)EventIdDefine.LoginSuccess, OnLoginSuccess);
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
