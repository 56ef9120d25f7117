/*
 * Offers three summoned units for the first id in PlayerDatas.ThreeDrops and reports the player's
 * pick. The candidate pool comes from that id's ThreeSelectOneConfig, or from every summoned
 * config when it lists none or does not exist. Three picks are drawn from a seed stored in
 * battlePro, so reopening shows the same cards. Selecting a card starts a move animation, clears
 * the seed, raises ThreeCardSelect and reruns OnShow, which shows the next set or closes when
 * ThreeDrops is empty.
 */
using ABundle;
using DataConfig;
using System;
using System.Collections.Generic;
using UIFramework;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using HotfixScript.PropertyData;

namespace HotfixScript.View
{
    class UIThreeSelectView : UIBaseView
    {
        int[] selectIds;
        int threeId;

        /// <summary>
        /// One loaded animator controller per card slot; a replaced one is unloaded, and all are
        /// released in OnDestroy.
        /// </summary>
        private AssetObject[] assetObjects;
        private System.Random random;
        protected override void OnLoad()
        {
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", (pointer) =>
            {
                Close();
            });
            uiACom.SetPointerExHandle<PointerClickHandler>("select1", OnSelect1);
            uiACom.SetPointerExHandle<PointerClickHandler>("select2", OnSelect2);
            uiACom.SetPointerExHandle<PointerClickHandler>("select3", OnSelect3);
            assetObjects = new AssetObject[3];
        }
        protected override void OnDestroy()
        {
            for (int i = 0; i < assetObjects.Length; i++)
            {
                if (assetObjects[i] != null) assetObjects[i].UnLoad();
            }
            assetObjects = null;
        }
        protected override void OnShow()
        {
            // Once clearWaitTime exceeds 400 it is reset, and unused assets are unloaded with a
            // forced collection.
            if (GameView.Instance.clearWaitTime > 400)
            {
                GameView.Instance.clearWaitTime = 0;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            if (PlayerDatas.Instance.ThreeDrops != null && PlayerDatas.Instance.ThreeDrops.Length > 0)
            {
                threeId = PlayerDatas.Instance.ThreeDrops[0];
                List<int> allIds = null;
                selectIds = new int[3];
                if (ThreeSelectOneConfigCategory.Instance.Contain(threeId))
                {
                    ThreeSelectOneConfig threeSelectOne = ThreeSelectOneConfigCategory.Instance.Get(threeId);
                    if (threeSelectOne.summonerIds == null || threeSelectOne.summonerIds.Length == 0) allIds = new List<int>(SummonedConfigCategory.Instance.GetAll().Keys);
                    else allIds = new List<int>(threeSelectOne.summonerIds);
                }
                else {
                    allIds = new List<int>(SummonedConfigCategory.Instance.GetAll().Keys);
                }
                // A pool of fewer than three is padded with id 0, and a 0 slot is then left
                // unchanged unless the summoned config contains id 0.
                if(allIds.Count < 3)
                {
                    for (int i = allIds.Count; i < 3; i++)
                    {
                        allIds.Add(0);
                    }
                }
                // Exactly three candidates are used in order, with no randomness.
                if (allIds.Count == 3)
                {
                    selectIds = allIds.ToArray();
                }
                else
                {
                    // UnityEngine.Random.Range with ints excludes the upper bound, so the seed is
                    // 10 to 99998 and never 0; 0 therefore marks that no seed has been drawn yet.
                    if (PlayerDatas.Instance.battlePro.threeEndSeed == 0)
                    {
                        PlayerDatas.Instance.battlePro.threeEndSeed = UnityEngine.Random.Range(10, 99999);
                    }
                    random = new System.Random(PlayerDatas.Instance.battlePro.threeEndSeed);
                    for (int i = 0; i < 3; i++)
                    {
                        // Picks are drawn with replacement, so the same id can fill more than one
                        // slot.
                        int index = random.Next(0, allIds.Count);
                        selectIds[i] = allIds[index];
                    }
                }
                for (int i = 0; i < 3; i++)
                {
                    int id = selectIds[i];
                    if (SummonedConfigCategory.Instance.Contain(id))
                    {
                        SummonedConfig config = SummonedConfigCategory.Instance.Get(id);
                        if (ImageAnimaConfigCategory.Instance.Contain(config.animaAssetId))
                        {
                            ImageAnimaConfig configAn = ImageAnimaConfigCategory.Instance.Get(config.animaAssetId);
                            var animator = uiACom.GetComp<Animator>("role_control" + (i + 1).ToString());
                            if (assetObjects[i] != null) assetObjects[i].UnLoad();
                            assetObjects[i] = AssetComp.Instance.LoadAsset(configAn.animaAsset, typeof(RuntimeAnimatorController));
                            if (assetObjects[i] != null)
                            {
                                animator.runtimeAnimatorController = assetObjects[i].asset as RuntimeAnimatorController;
                                animator.speed = 0.5f;
                            }
                            // The sprite sorts 50 above the view's currLayer, and this is set
                            // whether or not the controller loaded.
                            animator.gameObject.GetComponent<SpriteRenderer>().sortingOrder = currLayer + 50;
                        }
                        string descName = ExCommonStatic.GetQualityColorName(config.name, config.quality);
                        descName += "\n\n" + config.fettersDesc;
                        uiACom.GetComp<UITextMeshProCus>("Text_desc" + (i + 1).ToString()).text = descName;
                    }

                }
            }
            else
            {
                Close();
            }
        }
        void OnSelect1(PointerEventData pointer)
        {
            SelectCard(0);
        }
        void OnSelect2(PointerEventData pointer)
        {
            SelectCard(1);
        }
        void OnSelect3(PointerEventData pointer)
        {
            SelectCard(2);
        }
        void SelectCard(int index)
        {
            var entity = GameView.Instance.AddEntityObject<ThreeItemAnimaEntity>();
            entity.Init(uiACom.GetComp<Animator>("role_controlMove"), selectIds[index], uiACom.GetGameObject("select" + (index + 1).ToString()).transform.localPosition);
            // Clearing the seed makes the next OnShow draw a fresh set.
            PlayerDatas.Instance.battlePro.threeEndSeed = 0;
            EventSystem.Instance.CallEvent(EventIdDefine.ThreeCardSelect, threeId, selectIds[index]);
            // OnShow re-reads ThreeDrops, so whatever the ThreeCardSelect handlers leave there
            // decides between the next set and a close.
            OnShow();
        }
    }
}
