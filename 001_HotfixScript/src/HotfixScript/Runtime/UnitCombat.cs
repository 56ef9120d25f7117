/*
 * Base combat unit that positions itself from its formation slot. Changing the formation id looks
 * up the slot's configured position, adapts it through ExCommonStatic and raises
 * UnitChangeFormation. Setting the id it already has does nothing.
 */
namespace HotfixScript.Runtime
{
    using DataConfig;
    using System;
    using UnityEngine;

    class UnitCombat : EntityTransform
    {
        public int currFormationId;

        public void SetFormationId(int configId)
        {
            if(this.currFormationId == configId)
            {
                return;
            }
            this.currFormationId = configId;
            RefshPosition();
        }

        public virtual void RefshPosition()
        {
            FormatConfig formatConfig = FormatConfigCategory.Instance.Get(this.currFormationId);
            float x = 0;
            float y = 0;

            // The position string is split on commas into x and y. A part that fails to parse
            // leaves that axis at 0, so "1.5,abc" gives (1.5, 0).
            string[] arry = formatConfig.position.Split(',');
            float.TryParse(arry[0], out x);
            float.TryParse(arry[1], out y);

            this.position = ExCommonStatic.GetFormationAdaptaPos(new Vector2(x,y));

            EventSystem.Instance.CallEvent(EventIdDefine.UnitChangeFormation, objectId, currFormationId);
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            
        }
    }
}
