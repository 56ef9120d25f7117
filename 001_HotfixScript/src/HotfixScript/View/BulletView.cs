/*
 * Drives one bullet effect from launch to impact. Init reads the bullet's config and starts the
 * update. The first phase counts down delayTime, then takes a pooled effect object and sets a
 * speed so it covers the distance in the given time. A second delay holds it in place, and it then
 * flies to the target and is destroyed on arrival. Delay-type bullets never spawn a flying object;
 * they just wait out their time. Destruction returns the object to the pool, lowers the shared
 * effect count and may spawn an impact effect.
 */
using DataConfig;
using UnityEngine;

namespace HotfixScript.View
{
    class BulletView : EntityObject
    {
        protected override void OnInit()
        {            
        }

        public void Init(int bulletId,float time, float x,float y,float tx,float ty)
        {
            //控制飞行子弹类特效数量
            BattleEntityView.effectCurrNum++;
            // The count is raised before this early exit, so the OnDestroy that follows balances
            // it.
            if (!BulletEffectConfigCategory.Instance.Contain(bulletId))
            {
                this.Destroy(); return;
            }            
            targetPos = new Vector3(tx, ty, 0);
            this.time = time;
            this.x = x;
            this.y = y;
            bulletEffect = BulletEffectConfigCategory.Instance.Get(bulletId);
            bulletFlyType = (BulletFlyType)bulletEffect.bulletFlyType;
            this.enabled = true;
            delayMoveTime = bulletEffect.delayMoveTime;
            delayTime = bulletEffect.delayTime;
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // This branch returns every frame until delayTime is below zero, so movement never
            // starts while the countdown is running.
            if(delayTime>=0)
            {
                this.delayTime -= deltaTime;
                if (this.delayTime <= 0&& bulletFlyType != BulletFlyType.Delay)
                {                   
                    this.go = GameObjectPool.Instance.Get(this.bulletEffect.resAsset);
                    this.trans = this.go.transform;
                    this.trans.position = new Vector3(x, y, 0);
                    // Speed is distance over the remaining flight time minus 0.5 s, floored at 0.1
                    // s; e.g. a distance of 10 with time 1.5 gives 10/1.0 = 10 units per second,
                    // and time 0.4 gives 10/0.1 = 100.
                    this.flySpeed = (this.targetPos - this.trans.position).magnitude;
                    time -= 0.5f;
                    if (time <= 0)
                        time = 0.1f;
                    this.flySpeed /= time;
                }
                return;
            }
            // Object is already placed but held still until this second delay runs out.
            if (delayMoveTime > 0f)
            {
                delayMoveTime -= deltaTime;
                return;
            }
            if (bulletFlyType != BulletFlyType.Delay)
            {
               this.trans.position = Vector3.MoveTowards(this.trans.position, this.targetPos, deltaTime * this.flySpeed);
               this.trans.LookAt(targetPos, Vector3.up);
               // Arrival counts as being within 1 unit (squared distance below 1), since
               // MoveTowards can take several frames to land exactly.
               if ((this.trans.position - this.targetPos).sqrMagnitude < 1)
               {
                    this.Destroy();
               }
           }
           else
           {
                // Delay-type bullets have no object to move; time just runs down until it is
                // negative.
                this.time -= deltaTime;
                if(time<0)
                   this.Destroy();
           }           
        }

        protected override void OnDestroy()
        {
            //回收假设特效数量
            BattleEntityView.effectCurrNum--;
            if (this.go != null)
            {
                GameObjectPool.Instance.Release(this.go);
            }

            this.go = null;
            this.trans = null;
            // bulletEffect is null when Init exited on a missing config, so no impact effect is
            // spawned then.
            if (bulletEffect == null) return;
            //如果有子弹播放结束特效
            if (!string.IsNullOrEmpty(bulletEffect.battResAsset))
            {
                // Added under battleEntityView rather than this bullet, so the impact outlives the
                // bullet.
                GameView.Instance.battleEntityView.AddEntityObject<ViewBulletBoomEffect>().Init(bulletEffect.battResAsset, targetPos, bulletFlyType);
            }
            bulletEffect = null;
        }

        /// <summary>
        /// 子弹攻击类型
        /// </summary>
        private BulletFlyType bulletFlyType ;
        /// <summary>
        /// 子弹数据
        /// </summary>
        private BulletEffectConfig bulletEffect;

        private GameObject go;
        private Transform trans;
        private Vector3 targetPos;
        /// <summary>
        /// 飞行速度
        /// </summary>
        private float flySpeed;
        private float delayTime;

        private float x;
        private float y;
        private float time;
        private float delayMoveTime;
                
    }
}
