/*
 * Lists the player's dispatch tasks with a countdown for each, and lets the player start a new one
 * from a summoner picker. A one-second timer loop in TimerCD re-sizes the task list from
 * paiqianBag. DataHandle fills each row with the summoner's star and icon, plus either a done
 * label or the remaining time. Clicking a task stores its id and opens it in XunbaoInfoView. The
 * Button toggles BarracksView, whose list holds only summoners eligible for dispatch; picking one
 * calls AddPaiqianTask. Opening and closing play scroll animations, and the hide is deferred 0.3
 * seconds.
 */
using DataConfig;
using HotfixScript.PropertyData;
using LitJson;
using System;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class xunbaoView : UICompBase
    {
        ScrollViewLoop scrollViewLoop;
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;

        ScrollViewLoop barracksScrollViewLoop;
        Dictionary<GameObject, ScrollLoopItemEx> barracksScrollItemDic;

        AComponent BarracksView;
        /// <summary>
        /// Snapshot of eligible summoners taken when the picker opens; BarracksDataHandle and
        /// BarracksItemClick index into it, so it must match the count last given to
        /// barracksScrollViewLoop.
        /// </summary>
        List<SummonedPro> summoneds;

        Animator animator;

        /// <summary>
        /// Pending delayed hide scheduled by Close; OnShow cancels it.
        /// </summary>
        TimerEvent timerEvent = null;

        private int currPaiqianId = 0;

        /// <summary>
        /// The repeating one-second refresh timer; each tick replaces it, and only OnDestroy
        /// cancels it.
        /// </summary>
        TimerEvent cdTimerEvent = null;

        XunbaoInfoView xunbaoInfoView;

        public xunbaoView(AComponent aComponent) : base(aComponent)
        {
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(
            uiACom.GetComp<ScrollRectCus>("Scroll View"),
             uiACom.GetGameObject("Item"),
             CreateHandle,
             DataHandle);

            BarracksView = uiACom.GetComp<AComponent>("BarracksView");
            BarracksView.InitComponent();

            xunbaoInfoView = new XunbaoInfoView(this, uiACom.GetComp<AComponent>("xunbaoInfoView"));

            barracksScrollItemDic= new Dictionary<GameObject, ScrollLoopItemEx>();
            barracksScrollViewLoop = new ScrollViewLoop(
                BarracksView.GetComp<ScrollRectCus>("Scroll View"),
                BarracksView.GetGameObject("Item"),
                BarracksCreateHandle,
                BarracksDataHandle);
            uiACom.SetButtonClickEvent("Button", OnButton);

            animator = uiACom.GetComp<Animator>("Image");
            animator.speed = 5;
        }

        private void OnButton()
        {
            // The button toggles the picker; the summoner list is rebuilt only on opening, so it
            // reflects the current formation and task state each time.
            if (BarracksView.gameObject.activeInHierarchy)
            {
                BarracksView.gameObject.SetActive(false);
            }
            else
            {
                BarracksView.gameObject.SetActive(true);

                summoneds = new List<SummonedPro>();

                // A summoner is listed only if its config exists, its star level is above zero, it
                // is in no formation and it is not already on a dispatch task; e.g. a 1-star
                // summoner already dispatched is left out.
                for(int i = 0; i < PlayerDatas.Instance.battlePro.summoneds.Length; i++)
                {
                    var summoned = PlayerDatas.Instance.battlePro.summoneds[i];

                    if(SummonedConfigCategory.Instance.Contain(summoned.configId))
                    {
                        if (summoned.starLevel > 0)
                        {
                            if (PlayerDatas.Instance.GetFormationDataBySummonerId(summoned.Id) == null)
                            {
                                if(PlayerDatas.Instance.IsAtPaiqianTask(summoned.Id) == false)
                                {
                                    summoneds.Add(summoned);
                                }
                            }
                        }
                        
                    }
                }

                barracksScrollViewLoop.SetCount(summoneds.Count);
            }
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx  item = new ScrollLoopItemEx(dataIndex, go);

            item.SetButtonClickEvent("Button", () =>
            {
                ItemClick(go);
            });

            scrollItemDic[go] = item;
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx item  = scrollItemDic[go];
            item.dataIndex = dataIndex;

            // Row index maps straight onto paiqianBag.paiqians, matching the count TimerCD gives
            // the scroll view.
            var paiqianDa = PlayerDatas.Instance.paiqianBag.paiqians[item.dataIndex];

            var summonedPro = PlayerDatas.Instance.GetSummoned(paiqianDa.summonedId);
            // GetSummoned's result is dereferenced directly, so each task's summonedId must
            // resolve to a summoner.
            if(SummonedConfigCategory.Instance.Contain(summonedPro.configId))
            {
                item.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView",summonedPro .starLevel.ToString());

                if(SummonedConfigCategory.Instance.Contain(summonedPro.configId))
                {
                    int animaAssetId = SummonedConfigCategory.Instance.Get(summonedPro.configId).animaAssetId;
                    if(ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
                    {
                        item.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaAssetId).headIcon);
                    }
                    
                }
            }
            

            // Strict less-than: when endTime equals totalSeco the row still shows zero time left,
            // and the done label appears a tick later; e.g. endTime 100 with totalSeco 40 shows 60
            // seconds as formatted by GetTimeDescBySeco.
            if (paiqianDa.endTime < PlayerDatas.Instance.playerPro.totalSeco)
            {
                item.GetComp<UITextMeshProCus>("Text").text = "已完成";
            }
            else
            {
                item.GetComp<UITextMeshProCus>("Text").text = ExCommonStatic.GetTimeDescBySeco(paiqianDa.endTime - PlayerDatas.Instance.playerPro.totalSeco);
            }
            
        }

        void ItemClick(GameObject go)
        {
            var scrollLoopItemEx = scrollItemDic[go];

            // Reads the task at the row's current dataIndex, which DataHandle set on the last
            // bind.
            var paiqianPro = PlayerDatas.Instance.paiqianBag.paiqians[scrollLoopItemEx.dataIndex];

            currPaiqianId = paiqianPro.Id;

            xunbaoInfoView.Init(paiqianPro);
        }

        protected override void OnShow()
        {
            // Cancels a hide still pending from Close, so reopening within 0.3 seconds leaves the
            // view visible.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }

            timerEvent = null;

            // Restarts the opening animation from its first frame on every show.
            animator.Play("JuanzhouToRight", 0, 0);

            // TimerCD flags any running refresh timer closed before scheduling a new one, so
            // calling it here does not stack a second loop.
            TimerCD();
        }

        public override void Close()
        {
            // The closing animation plays only when the animator is active in the hierarchy; the
            // hide is delayed 0.3 seconds in either case.
            if(animator.gameObject.activeInHierarchy)
            {
                animator.Play("JuanzhouToRight1", 0, 0);
            }

            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }

            timerEvent = GameView.Instance.AddTimerEvent(0.3f, () =>
            {
                // Clears the field before hiding, so a later OnShow does not flag an already
                // finished timer.
                timerEvent = null;

                if(uiACom != null)
                {
                    uiACom.gameObject.SetActive(false);
                }
            });

            // The picker is hidden at once, not after the delay.
            BarracksView.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            if (cdTimerEvent != null)
            {
                cdTimerEvent.isClose = true;
            }

            cdTimerEvent = null;

            xunbaoInfoView.Destroy();
            xunbaoInfoView= null;
        }

        public void TimerCD()
        {
            if (cdTimerEvent != null)
            {
                cdTimerEvent.isClose = true;
            }

            if(PlayerDatas.Instance.paiqianBag.paiqians != null)
            {
                // The count is reapplied each tick even when unchanged; a null array leaves the
                // list as it was.
                scrollViewLoop.SetCount(PlayerDatas.Instance.paiqianBag.paiqians.Length);
            }

            // Reschedules itself, giving a refresh every second until OnDestroy flags the timer
            // closed.
            cdTimerEvent = GameView.Instance.AddTimerEvent(1.0f, TimerCD);
        }

        private void BarracksCreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx item = new ScrollLoopItemEx(dataIndex, go);

            item.SetButtonClickEvent("Button", () =>
            {
                BarracksItemClick(go);
            });

            barracksScrollItemDic[go] = item;
        }

        private void BarracksDataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx item = barracksScrollItemDic[go];
            item.dataIndex = dataIndex;

            var summonedPro = summoneds[dataIndex];

            // Unlike DataHandle, the star sprite is set before the config check, so every row in
            // the snapshot gets a star.
            item.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", summonedPro.starLevel.ToString());

            if(SummonedConfigCategory.Instance.Contain(summonedPro.configId))
            {
                int animaAssetId = SummonedConfigCategory.Instance.Get(summonedPro.configId).animaAssetId;
                if(ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
                {
                    item.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaAssetId).headIcon);
                }
            }
        }

        void BarracksItemClick(GameObject go)
        {
            var scrollLoopItemEx = barracksScrollItemDic[go];

            var summonerId = summoneds[scrollLoopItemEx.dataIndex].Id;

            // After the task is added, the picker closes and the task list is resized at once
            // rather than waiting for the next TimerCD tick.
            PlayerDatas.Instance.AddPaiqianTask(summonerId);

            BarracksView.gameObject.SetActive(false);

            if(PlayerDatas.Instance.paiqianBag.paiqians != null)
            {
                scrollViewLoop.SetCount(PlayerDatas.Instance.paiqianBag.paiqians.Length);
            }
        }
    }
}
