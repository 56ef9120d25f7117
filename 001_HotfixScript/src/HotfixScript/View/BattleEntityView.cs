/*
 * Shows the battle: it creates, moves, animates and removes views in response to runtime events.
 * unitViewDic maps runtime object ids to unit views, and foramtionDic maps formation config ids to
 * formation marker views. Every handler subscribed in OnInit is unsubscribed in OnDestroy, which
 * then destroys all views and the GameObjectPool. Formation markers are created once
 * GameAssetReadyFinish fires. Bullets are counted in the static effectCurrNum to limit how many
 * exist at once, and the per-frame update drives the object pool.
 */
using ABundle;
using DataConfig;
using HotfixScript.PropertyData;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    public class BattleEntityView:EntityObject
    {

        protected override void OnInit()
        {
            // Created before the subscriptions, because any subscribed event may touch them.
            foramtionDic = new Dictionary<int, UnitView>();
            unitViewDic = new Dictionary<uint, UnitView>();
            this.enabled = true;
            EventSystem.Instance.AddEvent<uint,int, Runtime.Vector3,float,int>(EventIdDefine.CreateUnitView, CreateUnitView);
            EventSystem.Instance.AddEvent<uint>(EventIdDefine.RemoveUnitView, RemoveUnitView);
            EventSystem.Instance.AddEvent<uint,string>(EventIdDefine.PlayUnitAnima, PlayerUnitAnima);
            EventSystem.Instance.AddEvent<int, float, Runtime.Vector2, Runtime.Vector2>(EventIdDefine.CreateBullet, CreateBullet);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.FormatUnLock, FormatUnLock);
            EventSystem.Instance.AddEvent(EventIdDefine.ThreeCardChange, ThreeCardChange);            
            EventSystem.Instance.AddEvent<uint, int>(EventIdDefine.UnitChangeFormation, UnitChangeFormation);
            EventSystem.Instance.AddEvent<uint, bool>(EventIdDefine.SetUnitActive, SetUnitActive);
            EventSystem.Instance.AddEvent(EventIdDefine.OpenFormationEdit, OpenFormationEdit);
            EventSystem.Instance.AddEvent(EventIdDefine.CloseFormationEdit, CloseFormationEdit);

            // Formation views wait for this event, since they need loaded assets and player
            // formation data.
            EventSystem.Instance.AddEvent(EventIdDefine.GameAssetReadyFinish, CreateAllFormation);

            EventSystem.Instance.AddEvent(EventIdDefine.DragUnitChangeFormationEnd, DragUnitChangeFormationEnd);
         
            EventSystem.Instance.AddEvent<uint, Runtime.Vector3>(EventIdDefine.UpdateUnitPostion, UpdateUnitPostion);
            UIManager.OpenView(UIConfigDefine.UIBattleView);
            // Static, so it is reset here, or a count left from a previous battle would carry
            // over.
            effectCurrNum = 0;
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent<uint, int, Runtime.Vector3, float, int>(EventIdDefine.CreateUnitView, CreateUnitView);
            EventSystem.Instance.RemoveEvent<uint>(EventIdDefine.RemoveUnitView, RemoveUnitView);
            EventSystem.Instance.RemoveEvent<uint, string>(EventIdDefine.PlayUnitAnima, PlayerUnitAnima);
            EventSystem.Instance.RemoveEvent<int, float, Runtime.Vector2, Runtime.Vector2>(EventIdDefine.CreateBullet, CreateBullet);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.FormatUnLock, FormatUnLock);
            EventSystem.Instance.RemoveEvent(EventIdDefine.ThreeCardChange, ThreeCardChange);
            EventSystem.Instance.RemoveEvent<uint, int>(EventIdDefine.UnitChangeFormation, UnitChangeFormation);
            EventSystem.Instance.RemoveEvent<uint, bool>(EventIdDefine.SetUnitActive, SetUnitActive);
            EventSystem.Instance.RemoveEvent(EventIdDefine.OpenFormationEdit, OpenFormationEdit);
            EventSystem.Instance.RemoveEvent(EventIdDefine.CloseFormationEdit, CloseFormationEdit);
            EventSystem.Instance.RemoveEvent(EventIdDefine.GameAssetReadyFinish, CreateAllFormation);
            EventSystem.Instance.RemoveEvent(EventIdDefine.DragUnitChangeFormationEnd, DragUnitChangeFormationEnd);

            EventSystem.Instance.RemoveEvent<uint, Runtime.Vector3>(EventIdDefine.UpdateUnitPostion, UpdateUnitPostion);
            // Subscriptions are removed before the views are destroyed, so no late event reaches a
            // view being torn down.
            base.OnDestroy();
            foreach (var item in unitViewDic)
            {
                item.Value.Destroy();
            }
            foreach (var item in foramtionDic)
            {
                item.Value.Destroy();
            }
            // Destroyed last, after every view has had the chance to release its pooled objects.
            GameObjectPool.Instance.Destroy();
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // The component stays enabled so the pool gets a tick every frame.
            GameObjectPool.Instance.Update(deltaTime);
        }

        private void CreateAllFormation() {

            this.AddEntityObject<ViewClickFormationComp>();
            this.AddEntityObject<ViewDragFormationComp>();

            for (int i = 0; i < PlayerDatas.Instance.battlePro.formations.Length; i++)
            {
                // FormatUnLock skips ids it already has, so formations unlocked before this point
                // aren't duplicated.
                FormatUnLock(PlayerDatas.Instance.battlePro.formations[i].configId);
            }
        }

        /// <summary>
        /// An id that already has a view is re-initialized in place instead of getting a second
        /// view; the runtime vector is converted to a Unity vector.
        /// </summary>
        public void CreateUnitView(uint id,int animaAssetId, Runtime.Vector3 pos, float sacle, int dir)
        {
            if (!unitViewDic.ContainsKey(id))
            {
                this.unitViewDic.Add(id, this.AddEntityObject<UnitView>());
            }
            unitViewDic[id].InitUnitView(animaAssetId, new Vector3(pos.x,pos.y,pos.z), sacle, dir);
        }
       

        /// <summary>
        /// Ids with no view are ignored, as in every other handler keyed by unit id.
        /// </summary>
        public void RemoveUnitView(uint id)
        {
            if (this.unitViewDic.ContainsKey(id))
            {
                this.unitViewDic[id].Destroy();
                this.unitViewDic.Remove(id);
            }
        }

        private void PlayerUnitAnima(uint id, string animaName)
        {
            if (this.unitViewDic.ContainsKey(id))
            {
                this.unitViewDic[id].PlayAnima(animaName);
            }
        }

        public void CreateBullet(int bulletId,float time, Runtime.Vector2 pos,Runtime.Vector2 targetPos)
        {
            // effectCurrNum is incremented in BulletView.Init, so at 18 one more bullet is still
            // created, capping live bullets at 19; nothing is created while effects are turned off
            // in settings.
            if (!PlayerDatas.Instance.settingPro.isOpenEffect|| effectCurrNum>18)
                return;
            this.AddEntityObject<BulletView>().Init(bulletId, time, pos.x, pos.y, targetPos.x, targetPos.y);
        }

        private void DragUnitChangeFormationEnd()
        {
            foreach (var item in unitViewDic)
            {
                // Shows every unit view again; formation markers in foramtionDic are left as they
                // are.
                item.Value.SetActive(true);
            }
        }

        private void UpdateUnitPostion(uint id, Runtime.Vector3 pos) {
            if (this.unitViewDic.ContainsKey(id))
            {
                this.unitViewDic[id].position = new Vector3(pos.x, pos.y, pos.z);                    
            }
        }

        private void FormatUnLock(int configId)
        {
            if (!this.foramtionDic.ContainsKey(configId))
            {
                this.foramtionDic.Add(configId, this.AddEntityObject<UnitView>());
                foramtionDic[configId].InitFormatView(configId);
            }
        }
        /// <summary>
        /// 放大显示
        /// </summary>
        public void BigShowwFormation(int configId)
        {
            if(this.foramtionDic.ContainsKey(configId))
            {
                this.foramtionDic[configId].BigToSmallShow();
            }
            Runtime.SummonerCombat summonerCombat = Runtime.BattleRuntime.Instance.GetSummonerCombat(configId);
            if(summonerCombat!=null)
            {
                if (this.unitViewDic.ContainsKey(summonerCombat.objectId))
                {
                    this.unitViewDic[summonerCombat.objectId].BigToSmallShow();
                }
            }
            else
            {
                if (PlayerDatas.Instance.PlayerFormationId == configId)
                    if (this.unitViewDic.ContainsKey(Runtime.BattleRuntime.Instance.mainRole.objectId))
                    {
                        this.unitViewDic[Runtime.BattleRuntime.Instance.mainRole.objectId].BigToSmallShow();
                    }
            }
        }

        private void ThreeCardChange()
        {
           
        }

        private void UnitChangeFormation(uint id,int formationId)
        {
            if (this.unitViewDic.ContainsKey(id))
            {
                this.unitViewDic[id].ChangeFormation(formationId);
            }
        }
          
        public void SetUnitActive(uint id,bool isActive)
        {
            if (this.unitViewDic.ContainsKey(id))
            {
                this.unitViewDic[id].SetActive(isActive);
            }
        }
               
        public void OpenFormationEdit()
        {
         
        }

        public void CloseFormationEdit()
        {
          
        }

        private Dictionary<uint, UnitView> unitViewDic;

        private Dictionary<int, UnitView> foramtionDic;
        /// <summary>
        /// 创建子弹攻击特效记录，限制同时存在的特效数量
        /// </summary>
        public static int effectCurrNum;
        /// <summary>
        /// Not read or written by any code shown here.
        /// </summary>
        private NumberSuperValue usedGOld;



    }
}
