/*
 * Animates a summoned unit's picture flying toward a fixed point while shrinking away. Init places
 * and scales the supplied Animator, picks the target point from which view is open, loads its
 * animation controller and enables updates. Each OnUpdate moves the object toward the target and
 * shrinks it, and destroys the entity once its scale reaches zero. OnDestroy releases the loaded
 * controller asset and hides the object instead of destroying it.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using DataConfig;
using HotfixScript.Runtime;
using ABundle;
using UIFramework;

namespace HotfixScript.View
{
    internal class ThreeItemAnimaEntity : EntityObject
    {
        /// <summary>
        /// Movement speed in local units per second; the shrink rate is one fifth of it.
        /// </summary>
        private float speed = 1200;
        private AssetObject assetObject;
        private Transform goTrans;
        readonly private Vector3 mainSummonerPos = new Vector3(-195, -850, 0);
        readonly private Vector3 mainBerrackPos = new Vector3(-490,-520,0);//兵营主体位置
        private Vector3 currTargetPos = Vector3.zero;
        /// <summary>
        /// 设置基础弾道信息
        /// </summary>
        public void Init(Animator animator, int summonConfigId,Vector3 pos)
        {
            goTrans = animator.transform;
            goTrans.localPosition = pos;

            // A starting scale of 195 with a shrink rate of 1200 × 0.2 = 240 per second means the
            // object vanishes after about 0.8 s.
            animator.transform.localScale = Vector3.one * (195);
            animator.gameObject.SetActive(true);

            // The target is chosen once here; opening or closing views during the flight does not
            // redirect it.
            if (UIManager.GetView(UIConfigDefine.UISummonerView) != null)//在兵营界面
            {
                currTargetPos = mainBerrackPos;
            }
            else//在召唤师界面
            {
                currTargetPos = mainSummonerPos;
            }
            

            #region 动画控制器
            if (SummonedConfigCategory.Instance.Contain(summonConfigId))
            {
                SummonedConfig levelConfig = SummonedConfigCategory.Instance.Get(summonConfigId);
                //动画
                if (ImageAnimaConfigCategory.Instance.Contain(levelConfig.animaAssetId))
                {
                    ImageAnimaConfig imageAnimaConfig = ImageAnimaConfigCategory.Instance.Get(levelConfig.animaAssetId);
                    // Releases a controller from an earlier Init so a reused entity does not keep
                    // two assets loaded.
                    if (assetObject != null)
                    {
                        assetObject.UnLoad();
                    }
                    assetObject = AssetComp.Instance.LoadAsset(imageAnimaConfig.animaAsset, typeof(RuntimeAnimatorController));
                    animator.runtimeAnimatorController = assetObject.asset as RuntimeAnimatorController;
                    animator.speed = 0.5f;
                }
            }           
            #endregion

            // Enabling the entity is what makes OnUpdate run.
            enabled = true;
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if (goTrans != null)
            {
                goTrans.localScale = Vector3.MoveTowards(goTrans.localScale, Vector3.zero, deltaTime * speed*0.2f);
                goTrans.localPosition = Vector3.MoveTowards(goTrans.localPosition, currTargetPos, speed * deltaTime);
                // MoveTowards stops exactly at zero, so this is reached once the scale is fully
                // shrunk, even if the target position is not reached yet.
                if(goTrans.localScale.x<= 0)
                {
                    Destroy();
                }
            }
        }
        protected override void OnDestroy()
        {
            if (assetObject != null)
            {
                assetObject.UnLoad();
                assetObject = null;
            }
            if (goTrans != null)
            {
                // The object is hidden, not destroyed, so the GameObject that owns the Animator
                // stays with the caller.
                goTrans.gameObject.SetActive(false);
            }
        }
    }
}
