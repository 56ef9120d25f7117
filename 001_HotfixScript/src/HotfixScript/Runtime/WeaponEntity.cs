/*
 * Keeps one skill's view in the view layer. Init replaces the view when given a new skill id, and
 * UpdatePostion moves it, always offset half a unit along x from the stored point.
 */
namespace HotfixScript.Runtime
{
    using DataConfig;
    using UnityEngine;

    class WeaponEntity : EntityObject
    {
        SkillConfig skillConfig;
        private float x;
        private float y;

        public void Init(int configId)
        {
            // Re-initialising with the current id does nothing; a different id removes the old
            // view before the new one is created.
            if (this.skillConfig != null && configId == this.skillConfig.Id)
            {
                return;
            }
            if (this.skillConfig != null)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.RemoveUnitView, objectId);
            }
            skillConfig = SkillConfigCategory.Instance.Get(configId);
            EventSystem.Instance.CallEvent(EventIdDefine.CreateUnitView, objectId, skillConfig.animaAssetId, new Vector3(x + 0.5f, y, 0), 1.5f, 1);
            // Re-sends the stored position so the freshly created view also receives a position
            // update event.
            UpdatePostion(x, y);
        }

        public void UpdatePostion(float x, float y)
        {
            this.x = x;
            this.y = y;
            if (skillConfig != null)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.UpdateUnitPostion, objectId, new Vector3(x + 0.5f, y, 0));
            }
        }
    }
}
