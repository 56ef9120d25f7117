/*
 * Delivers one delayed hit from a pooled entity. Init stores the attack and, when effects are
 * enabled in settings, asks the view to fly a bullet to the target over hurtTime. OnUpdate applies
 * the damage once hurtTime has passed, and only if the target is still alive, then destroys the
 * entity so it goes back to HurtEntityPool.
 */
using DataConfig;
using HotfixScript.PropertyData;
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 伤害实体
    /// </summary>
    class HurtEntity : EntityObject
    {
        private float time;
        private float hurtTime;
        private NumberSuperValue attackValue;
        private MonsterCombat target;
        private int attackHurtType;
        private bool isHit;
        private int Id;
        public void Init(int Id,int bulletId,float hurtTime, NumberSuperValue attack, Vector2 pos, MonsterCombat target, int attackHurtType, bool isHit)
        {
            // Pooled instances are reused, so the timer must be reset on each Init.
            time = 0f;
            this.Id = Id;
            this.hurtTime = hurtTime;
            this.attackValue = attack;
            this.target = target;
            this.attackHurtType = attackHurtType;
            this.isHit = isHit;
            if(PlayerDatas.Instance.settingPro.isOpenEffect)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.CreateBullet,bulletId, hurtTime, pos, target.position);
            }
            enabled = true;
        }
        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            time += deltaTime;
            // Example: with hurtTime 0.3 and 0.25-second frames, the time reaches 0.5 on the
            // second frame and the hit lands then.
            if (time > hurtTime)
            {
                time = 0f;
                if (target.isDie == false)
                {
                    BattleRuntime.Instance.levelRuntime.AddHurt(Id, attackValue, target, attackHurtType, isHit);
                }
                Destroy();
            }
        }
        protected override void OnDestroy()
        {
            // Hands the instance back to the pool for reuse.
            HurtEntityPool.Instance.Release(this);
        }
    }
}
