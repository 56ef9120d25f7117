/*
 * Backs two kinds of battle visuals: runtime unit sprites and formation markers. Unit views take a
 * pooled Animator from GameRoleViewPool and give it back on destroy. Formation views instantiate
 * the shared marker prefab and destroy that copy on destroy. Formation views announce their
 * formation through RefshTextFormation, and announce it again with id 0 when destroyed. The update
 * runs only while a move or a scale pulse is in progress and turns itself off when either
 * finishes. Positions from config strings pass through GetFormationAdaptaPos.
 */
using ABundle;
using DataConfig;
using HotfixScript.Runtime;
using HotfixScript.PropertyData;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace HotfixScript.View
{
    public class UnitView:EntityObject
    {
        protected override void OnInit()
        {
            // Loads the marker prefab into the static animaFormatObj shared by every instance;
            // InitFormatView instantiates copies from it.
            animaFormatObj = AssetComp.Instance.LoadAsset(formatRes, typeof(GameObject));
        }

        public void InitSummonerView(int summonerId, Vector3 pos,float scale)
        {
            SummonedPro summonedPro = PlayerDatas.Instance.GetSummoned(summonerId);
            if(summonedPro ==null) { return;}
            if (!SummonedConfigCategory.Instance.Contain(summonedPro.configId)) { return; }
            SummonedConfig summonedConfig = SummonedConfigCategory.Instance.Get(summonedPro.configId);
            this.InitUnitView(summonedConfig.animaAssetId, pos, scale, 1);
        }

        public void InitUnitView(int animaAssetId,Vector3 pos, float scale,int dir)
        {
            // An unknown animation id leaves the view empty, with isRole false and no GameObject.
            if(!ImageAnimaConfigCategory.Instance.Contain(animaAssetId)) { return; }
            this.isRole = true;
            this.animator = GameRoleViewPool.Instance.Get(animaAssetId);
            go = this.animator.gameObject;
            this.trans = go.transform;
            trans.position = new Vector3(pos.x, pos.y, pos.z);
            // Negative x mirrors the sprite: dir 1 with scale 2 gives x = -2, and dir -1 gives x =
            // 2.
            trans.localScale = new Vector3(-dir*scale, scale, scale);
        }

        private Vector3 targetPos = Vector3.zero;
        private Vector3 scaleSource = Vector3.zero;

        public void InitFormatView(int configId) {

            FormatConfig formatConfig = FormatConfigCategory.Instance.Get(configId);
            go = GameObject.Instantiate(animaFormatObj.asset) as GameObject;
            go.SetActive(true);
            this.trans = go.transform;
            float x = 0f;
            float y = 0f;
            // The config position is an "x,y" string; a part that fails to parse stays 0.
            string[] positionParts = formatConfig.position.Split(',');
            float.TryParse(positionParts[0], out x);
            float.TryParse(positionParts[1], out y);

            Runtime.Vector2 realPos = ExCommonStatic.GetFormationAdaptaPos(new Runtime.Vector2(x, y));

            // Markers sit at z = 5.
            this.trans.position = new Vector3(realPos.x, realPos.y, 5);
            this.isFormation = true;
            EventSystem.Instance.CallEvent<uint, int, bool>(EventIdDefine.RefshTextFormation, objectId, configId, true);
        }

        public void ChangeStarAnimaAsset(int starLevel)
        {
            // Only reacts to a new star level on a view that has an animator.
            if (currStarLevel == starLevel || animator == null) { return; }
            currStarLevel = starLevel;
            if (this.assetObject != null)
            {
                this.assetObject.UnLoad();
            }         
            animator.runtimeAnimatorController = this.assetObject.asset as RuntimeAnimatorController;
            animator.speed = 0.5f;//动画速度改为0.5             
        }

        protected override void OnDestroy()
        {

            if (assetObject != null)
            {
                this.assetObject.UnLoad();
            }
            this.assetObject = null;
            if(this.isRole)
                GameRoleViewPool.Instance.Release(this.animator);
            else if (go != null)
            {
                UnityEngine.Object.Destroy(go);
            }
            this.go = null;
            this.trans = null;
            this.animator = null;
            if (isFormation)
            {
                EventSystem.Instance.CallEvent<uint, int, bool>(EventIdDefine.RefshTextFormation, objectId, 0, true);
            }

            
        }

        public void PlayAnima(string animaName)
        {
            if (string.IsNullOrEmpty(animaName)) { return; }
            if(animator!=null)
                animator.Play(animaName,0);
        }

        public void ChangeFormation(int formationId)
        {
            FormatConfig formatConfig = FormatConfigCategory.Instance.Get(formationId);
            float x = 0f;
            float y = 0f;
            string[] positionParts = formatConfig.position.Split(',');
            float.TryParse(positionParts[0], out x);
            float.TryParse(positionParts[1], out y);

            Runtime.Vector2 realPos = ExCommonStatic.GetFormationAdaptaPos(new Runtime.Vector2(x, y));

            // Keeps the current depth and only moves in x and y; the update then glides there.
            this.targetPos = new Vector3(realPos.x, realPos.y,trans.position.z);
            this.enabled = true;
        }
        /// <summary>
        /// 进入编辑模式不需要自动放大，由上层控制
        /// </summary>
        public void BigToSmallShow()
        {
            // The original scale is recorded only when no pulse is running, so repeated calls
            // restart from it instead of doubling again; e.g. (1,1,1) jumps to (2,2,2).
            if(this.trans!=null)
            {
                if (this.isBigSmallState)
                {
                    trans.localScale = scaleSource;
                }
                else
                {
                    this.scaleSource = trans.localScale;
                }
                trans.localScale *= 2f;//放大两倍
                this.isBigSmallState = true;
                this.enabled = true;
            }
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if(this.isBigSmallState)
            {
                // Shrinks back at 10 units per second of scale-vector length; from (2,2,2) to
                // (1,1,1) is about 1.73, roughly 0.17 s.
                trans.localScale = Vector3.MoveTowards(trans.localScale , scaleSource, deltaTime * 10);
                // Snaps to the exact original once within 0.1, since MoveTowards may stop just
                // short.
                if((trans.localScale - scaleSource).sqrMagnitude < 0.01f)
                {
                    trans.localScale = scaleSource;
                    this.isBigSmallState = false;
                    this.enabled = false;
                }
            }
            else
            {
                // Moves at 10 world units per second toward the target set by ChangeFormation.
                trans.position = Vector3.MoveTowards(trans.position, targetPos, deltaTime * 10);
                if ((trans.position - targetPos).sqrMagnitude < 0.01f)
                {
                    this.enabled = false;
                }
            }
        }

        public void SetPosition(Vector3 pos)
        {
            trans.position = pos;
        }

        public void SetActive(bool isActive)
        {
            if (go != null)
                go.SetActive(isActive);
        }

        public Vector3 position
        {
            get {
                return trans.position;
            }
            set {
                trans.position = value;
            }
        }

        private static string formatRes = "DirPack/Prefabs/FormatEffect/format";

        private  static  AssetObject animaFormatObj = null;

        private GameObject go;
        private Transform trans;
        private Animator animator;
        private AssetObject assetObject;
        private int currStarLevel;
        private bool isBigSmallState;
        private bool isFormation;
        private bool isRole;

    }
}
