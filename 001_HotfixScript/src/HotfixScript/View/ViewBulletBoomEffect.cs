/*
 * Plays a one-second impact effect at a bullet's target. Init takes the effect from GameObjectPool
 * and shrinks it to half size for Delay-type bullets. It then asks GameView's timer to destroy
 * this object after 1 second, and OnDestroy returns the effect to the pool.
 */
using UnityEngine;

namespace HotfixScript.View
{
    class ViewBulletBoomEffect:EntityObject
    {

        public void Init(string resAsset,Vector3 pos, BulletFlyType bulletFlyType)
        {
            if (GameView.Instance != null)
            {
                this.goBoom = GameObjectPool.Instance.Get(resAsset);
                this.goBoom.transform.position = pos;
                if (bulletFlyType==BulletFlyType.Delay)
                {
                    goBoom.transform.localScale = Vector3.one*0.5f;
                }
                // The timer owns the lifetime; nothing else ends the effect early.
                GameView.Instance.AddTimerEvent(1, Destroy);                
                return;
            }
            // Without a GameView there is no timer to end the effect, so it is dropped at once.
            this.Destroy();
        }

        protected override void OnDestroy()
        {
            if(this.goBoom!=null)
            { 
                GameObjectPool.Instance.Release(goBoom);
            }

            this.goBoom = null;
        }

        private GameObject goBoom;
    }
}
