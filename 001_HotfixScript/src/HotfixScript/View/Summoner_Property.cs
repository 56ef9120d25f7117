/*
 * Drives the summoner property tab, which has three sub-panels switched by three sub-menu buttons:
 * a fetter (group bonus) list, battle bonus figures and auxiliary gain figures. The constructor
 * groups fetter configs by groupId and maps each group id to the summoned config ids that belong
 * to it. RefshFettersDesc then combines those two maps with the player's current lineup and builds
 * rows from three pools of cloned templates. The fetter list is built on the first show and
 * rebuilt whenever the formation event fires. Battle figures refresh on the property-change event,
 * and OnDestroy removes both subscriptions.
 */
using DataConfig;
using HotfixScript.Runtime;
using HotfixScript.PropertyData;
using System;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Vector3 = UnityEngine.Vector3;
using Mathf = UnityEngine.Mathf;
namespace HotfixScript.View
{
    class Summoner_Property : UICompBase
    {
        /// <summary>
        /// Three sub-panels under this component; each OnClickSubMenu handler activates one and
        /// hides the other two.
        /// </summary>
        AComponent view_fettersPro;
        AComponent view_battlePro;
        AComponent view_fuzhuPro;

        /// <summary>
        /// Pools reused by RefshFettersDesc: an inactive entry counts as free, so each refresh
        /// deactivates every entry before taking new ones.
        /// </summary>
        List<UITextMeshProCus> textFetterGames; //描述列表;
        List<GameObject> imageItemGames; //描述容器列表;
        List<AComponent> itemGames; //道具列表;
        /// <summary>
        /// Key is FettersConfig.groupId; the list holds every tier config of that group in the
        /// order GetAll enumerates them.
        /// </summary>
        Dictionary<int, List<FettersConfig>> fettersConfigsDic = new Dictionary<int, List<FettersConfig>>();//种类分组列表;
        /// <summary>
        /// Key is a group id, value the Ids of summoned configs whose groupIds contain it; a config
        /// listed under several groups appears in each of their lists.
        /// </summary>
        Dictionary<int, List<int>> summonedsDic = new Dictionary<int, List<int>>();//召唤兽道具种类分组;
        /// <summary>
        /// 种族名称;
        /// </summary>
        string[] rectDescNames;
        /// <summary>
        /// Detail popup opened when a filled summoned slot in the fetter list is clicked.
        /// </summary>
        SummonerWinView summonerWinView;
        public Summoner_Property(AComponent aComponent) : base(aComponent)
        {
            // Three sub-menus, matching the OnClickSubMenu1 to OnClickSubMenu3 overrides below.
            RegsisMenuButton(3); 
            summonerWinView = new SummonerWinView(uiACom.GetComp<AComponent>("SummonerWin"));
            textFetterGames = new List<UITextMeshProCus>();
            imageItemGames = new List<GameObject>();
            itemGames = new List<AComponent>();
            // Comma-separated race names; GetRaceName reads them 1-based, so the first name
            // belongs to race 1.
            rectDescNames = GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');
            view_fettersPro = uiACom.GetComp<AComponent>("view_FettersPro");
            view_battlePro = uiACom.GetComp<AComponent>("view_battlePro");
            view_fuzhuPro = uiACom.GetComp<AComponent>("view_fuzhuPro");
            view_fettersPro.InitComponent();
            view_battlePro.InitComponent();
            view_fuzhuPro.InitComponent();
            //---------------------------------------------------------------初始化分组羁绊列表;
            fettersConfigsDic = new Dictionary<int, List<FettersConfig>>();
            // Each config is appended to its group's list, so a group with tiers 3, 6 and 9 ends
            // up with three entries.
            foreach (var item in FettersConfigCategory.Instance.GetAll())
            {
                if (!fettersConfigsDic.ContainsKey(item.Value.groupId))
                {
                    fettersConfigsDic.Add(item.Value.groupId, new List<FettersConfig>());
                }
                fettersConfigsDic[item.Value.groupId].Add(item.Value);
            }

            //-------------------------------------------------构建召唤兽各自所属道具种类;
            foreach (var item in SummonedConfigCategory.Instance.GetAll())
            {
                // A config whose groupIds is null is skipped by the loop condition.
                for (int i = 0; item.Value.groupIds != null && i < item.Value.groupIds.Length; i++)
                {
                    if (!summonedsDic.ContainsKey(item.Value.groupIds[i]))
                    {
                        summonedsDic.Add(item.Value.groupIds[i], new List<int>());
                    }
                    summonedsDic[item.Value.groupIds[i]].Add(item.Value.Id);
                }
            }
            // PropertyChange updates the battle texts even while another panel is visible;
            // SetUnitCambatFormation rebuilds the fetter list after lineup changes. OnDestroy
            // removes the same method references.
            EventSystem.Instance.AddEvent(EventIdDefine.PropertyChange, RefshBattleProperty);
            EventSystem.Instance.AddEvent(EventIdDefine.SetUnitCambatFormation, RefshFettersDesc);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.PropertyChange, RefshBattleProperty);
            EventSystem.Instance.RemoveEvent(EventIdDefine.SetUnitCambatFormation, RefshFettersDesc);
        }
        /// <summary>
        /// 开启面板方法需要自己实现 默认处理控制自身隐藏显现;
        /// </summary>
        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent<int>(EventIdDefine.ShowBattleHelpDesc, HelpDescIdDefine.help5);
            // The tab always opens on the fetter panel.
            OnClickSubMenu1(null);
            // The fetter list is built only on the first show; after that it stays current through
            // the formation event.
            if (isFrist)
            {
                isFrist = false;
                RefshFettersDesc();
            }
           
        }
        /// <summary>
        /// Refreshes both figure panels together.
        /// </summary>
        private void RefshAllProperty()
        {
            RefshBattleProperty();
            RefshFuZhuProperty();
        }
        /// <summary>
        /// True until the first OnShow has built the fetter list.
        /// </summary>
        bool isFrist = true;
        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            view_fettersPro.gameObject.SetActive(true);
            view_battlePro.gameObject.SetActive(false);
            view_fuzhuPro.gameObject.SetActive(false);
        }
        /// <summary>
        /// Returns the first inactive pooled text, or clones the TextFetters template into Content
        /// when every pooled text is active. A reused text keeps its old sibling position, which is
        /// why RefshFettersDesc reorders all rows at the end.
        /// </summary>
        UITextMeshProCus GetUITextMeshCus()
        {
            UITextMeshProCus uITextMeshProCus;
            for (int i = 0; i < textFetterGames.Count; i++)
            {
                if (!textFetterGames[i].gameObject.activeSelf)
                {
                    textFetterGames[i].gameObject.SetActive(true);
                    return textFetterGames[i];
                }
            }
            var textGame = GameObject.Instantiate(view_fettersPro.GetGameObject("TextFetters"));
            textGame.transform.SetParent(view_fettersPro.GetComp<RectTransform>("Content"));
            textGame.transform.localPosition = Vector3.zero;
            textGame.transform.localScale = Vector3.one;
            textGame.SetActive(true);
            uITextMeshProCus = textGame.GetComponent<UITextMeshProCus>();
            textFetterGames.Add(uITextMeshProCus);
            return uITextMeshProCus;
        }

        /// <summary>
        /// Same pooling as GetUITextMeshCus, for the ImageItem container that holds a group's
        /// summoned slots.
        /// </summary>
        GameObject GetImagesRect()
        {
            GameObject game;
            for (int i = 0; i < imageItemGames.Count; i++)
            {
                if (!imageItemGames[i].activeSelf)
                {
                    imageItemGames[i].SetActive(true);
                    return imageItemGames[i];
                }
            }
            game = GameObject.Instantiate(view_fettersPro.GetGameObject("ImageItem"));
            game.transform.SetParent(view_fettersPro.GetComp<RectTransform>("Content"));
            game.transform.localPosition = Vector3.zero;
            game.transform.localScale = Vector3.one;
            game.SetActive(true);
            imageItemGames.Add(game);
            return game;
        }

        /// <summary>
        /// Pooled summoned slot. Unlike the other pools, a reused slot is reparented to the given
        /// container, because slots can move between groups from one refresh to the next. A new
        /// clone gets InitComponent once, before it joins the pool.
        /// </summary>
        AComponent GetItemAcom(Transform trans)
        {
            AComponent aCom;
            for (int i = 0; i < itemGames.Count; i++)
            {
                if (!itemGames[i].gameObject.activeSelf)
                {
                    itemGames[i].gameObject.SetActive(true);
                    itemGames[i].transform.SetParent(trans);
                    return itemGames[i];
                }
            }
            var gameObject = GameObject.Instantiate(view_fettersPro.GetGameObject("Item"));
            gameObject.transform.SetParent(trans);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            gameObject.SetActive(true);
            aCom = gameObject.GetComponent<AComponent>();
            aCom.InitComponent();
            itemGames.Add(aCom);
            return aCom;
        }
        /// <summary>
        /// Rebuilds the fetter list. Each group becomes a block of a title line, a slot container,
        /// one line per tier and a blank spacer line. Groups with at least one active tier are
        /// placed before the others.
        /// </summary>
        void RefshFettersDesc()
        {
            // Free every pooled object so that the getters below can reuse them.
            for (int i = 0; i < textFetterGames.Count; i++)
            {
                textFetterGames[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < imageItemGames.Count; i++)
            {
                imageItemGames[i].SetActive(false);
            }
            for (int i = 0; i < itemGames.Count; i++)
            {
                itemGames[i].gameObject.SetActive(false);
            }
            // Each entry collects one group's transforms in display order, for the sibling sort at
            // the end.
            List<List<Transform>> isOpens = new List<List<Transform>>();
            List<List<Transform>> noOpens = new List<List<Transform>>();
            foreach (var item in fettersConfigsDic)
            {
                var trans = new List<Transform>();

                UITextMeshProCus uITextMeshProCus = GetUITextMeshCus();
                trans.Add(uITextMeshProCus.transform);
                var imageItemGame = GetImagesRect();
                trans.Add(imageItemGame.transform);
                //-------------------------------记录当前阵容该羁绊一共拥有哪些道具;
                List<int> idsL = new List<int>();
                //-------------------------------记录当前阵容该羁绊的道具三种情况:+正数:已解锁 ;负数:未解锁 0:无道具;
                List<int> nums = new List<int>();
                //--------------------------------记录当前羁绊拥有的道具对应数量3/6/9的形式;
                int maxNum = 0;
                string desc = "";
                bool isFetter = false;

                for (int i = 0; i < item.Value.Count; i++)
                {
                    var fetterConfig = item.Value[i];
                    UITextMeshProCus uITextMeshProCusDesc = GetUITextMeshCus();
                    trans.Add(uITextMeshProCusDesc.transform);
                    //-------------------获取当前阵容道具拥有的数量;
                    var sumomeds = PlayerDatas.Instance.GetSummonedFetterIds(fetterConfig.groupId, idsL);
                    for (int j = 0; j < sumomeds.Count; j++)
                    {
                        //----------------加入到数量列表;
                        if (!nums.Contains(sumomeds[j]))
                        {
                            nums.Add(sumomeds[j]);
                        }
                    }

                    // A tier is active when the returned list holds at least its count. Example:
                    // tiers 3, 6 and 9 with 4 entries returned make tier 3 green and tiers 6 and 9
                    // grey. desc then holds 3, 6 and 9 separated by slashes, isFetter is true and
                    // maxNum ends at 9.
                    if (sumomeds.Count >= fetterConfig.count)
                    {
                        isFetter = true;
                        desc = desc + "<color=#06A223>" + fetterConfig.count.ToString() + "</color>/";
                        uITextMeshProCusDesc.text = "<color=#06A223>"+ fetterConfig.count.ToString()+")"+ fetterConfig.effectDesc + "</color>";
                    }
                    else
                    {
                        desc = desc + "<color=#5C5C5C>" + fetterConfig.count.ToString() + "</color>/";
                        uITextMeshProCusDesc.text = "<color=#5C5C5C>" + fetterConfig.count.ToString() + ")" + fetterConfig.effectDesc + "</color>";
                    }
                    maxNum = Mathf.Max(maxNum, fetterConfig.count);
                }
                //-------------------------------------羁绊还没有激活的通过道具检索到该羁绊为解锁的道具;
                for (int i = 0; i < item.Value.Count; i++)
                {
                    var fetterConfig = item.Value[i];
                    // Adds the group's summoned configs that are not already in idsL as negative
                    // ids, which mark locked slots later on. Every config in item.Value shares one
                    // groupId, so later passes find every id already in idsL and add nothing.
                    if (summonedsDic.ContainsKey(fetterConfig.groupId))
                    {
                        for (int j = 0; j < summonedsDic[fetterConfig.groupId].Count; j++)
                        {
                            if (!idsL.Contains(summonedsDic[fetterConfig.groupId][j]))
                            {
                                idsL.Add(summonedsDic[fetterConfig.groupId][j]);
                                nums.Add(-summonedsDic[fetterConfig.groupId][j]);
                            }
                        }

                    }
                }
                //------------------------------------------删除多余斜杠 ;
                desc = desc.Substring(0, desc.Length - 1);
                //-------------------------------------------不足填补空位;
                for (int i = nums.Count; i < maxNum; i++)
                {
                    nums.Add(0);
                }
                //---------------------------------------------渲染出来;
                for (int i = 0; i < nums.Count; i++)
                {
                    // Every slot, empty ones included, is parented to this group's container.
                    AComponent aCom = GetItemAcom(imageItemGame.transform);
                    if (Mathf.Abs(nums[i]) > 0)
                    {
                        // Negative ids are locked configs and get the gray material. Positive ones
                        // clear it, because a pooled slot may still carry gray from an earlier
                        // refresh.
                        if (nums[i] < 0)
                        {
                            aCom.GetComp<ImageCus>("Image").material = GameView.Instance.UGUIGrayMat;
                            aCom.GetComp<ImageCus>("ImageIcon").material = GameView.Instance.UGUIGrayMat;
                        }
                        else
                        {
                            aCom.GetComp<ImageCus>("ImageIcon").material = null;
                            aCom.GetComp<ImageCus>("Image").material = null;
                        }
                       
                        // Called with the signed value. For a locked slot the config id comes from
                        // the negated value, and the click handler falls back to that id when
                        // summonedPro is null.
                        SummonedPro summonedPro = PlayerDatas.Instance.GetSummoned(nums[i]);
                        var configId = nums[i] < 0 ? -nums[i] : summonedPro.configId;
                        aCom.SetButtonClickEvent("Button", () =>
                        {
                            summonerWinView.Show();
                            if (summonedPro == null)
                            {
                                summonerWinView.SetSummoner(configId);
                            }
                            else
                            {
                                summonerWinView.SetSummoner(summonedPro);
                            }
                            
                        });
                        // The star sprite is looked up by the star level as its name, using 0 when
                        // there is no summoned instance.
                        var starLevel = summonedPro != null ? summonedPro.starLevel : 0;
                        aCom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", starLevel.ToString());
                        aCom.GetComp<ImageCus>("Image_Star").enabled = true;
                        // If the config or its icon entry is missing, star and icon are hidden but
                        // the slot keeps its click handler.
                        if (SummonedConfigCategory.Instance.Contain(configId))
                        {
                            SummonedConfig summonedConfig = SummonedConfigCategory.Instance.Get(configId);

                            int imageBundId = summonedConfig.animaAssetId;
                            if (nums[i] < 0)
                            {
                                aCom.GetComp<UITextMeshProCus>("TextName").text = summonedConfig.name;
                            }
                            else
                            {
                                // Owned summoned names are tinted green; locked ones keep the
                                // default colour.
                                aCom.GetComp<UITextMeshProCus>("TextName").text = "<color=#187B00>" + summonedConfig.name + "</color>";
                            }
                            
                            if (ImageAnimaConfigCategory.Instance.Contain(imageBundId))
                            {
                                aCom.GetComp<ImageCus>("ImageIcon").enabled = true;
                                aCom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(imageBundId).headIcon);
                            }
                            else
                            {
                                aCom.GetComp<ImageCus>("Image_Star").enabled = false;
                                aCom.GetComp<ImageCus>("ImageIcon").enabled = false;
                            }
                            
                        }
                        else
                        {
                            aCom.GetComp<ImageCus>("Image_Star").enabled = false;
                            aCom.GetComp<ImageCus>("ImageIcon").enabled = false;
                        }
                    }
                    else
                    {
                        // Empty slot: the click handler is replaced with a no-op so that a reused
                        // slot does not keep an earlier popup action.
                        aCom.SetButtonClickEvent("Button", () =>
                        {
                            return;
                        });
                        aCom.GetComp<UITextMeshProCus>("TextName").text = "";
                        aCom.GetComp<ImageCus>("Image_Star").enabled = false;
                        aCom.GetComp<ImageCus>("ImageIcon").enabled = false;
                        aCom.GetComp<ImageCus>("Image").material = GameView.Instance.UGUIGrayMat;
                    }
                }
                //-------------------------------------------------添加文字描述;
                if (isFetter)
                {
                    isOpens.Add(trans);
                    uITextMeshProCus.text = "<color=#06A223>" + item.Value[0].name + " (" + desc + ") : </color>";
                }
                else
                {
                    noOpens.Add(trans);
                    uITextMeshProCus.text = "<color=#5C5C5C>" + item.Value[0].name + " (" + desc + ") :</color>";
                }
                // Blank spacer line that closes the block; it is part of trans, so it moves with
                // the group.
                var uITextMeshProCusDescOther = GetUITextMeshCus();
                trans.Add(uITextMeshProCusDescOther.transform);
                uITextMeshProCusDescOther.text = " ";
            }
            //-------------------------------刷新兄弟关系;
            int index = 0;
            // Active groups first, then inactive ones, each keeping its internal order. index
            // counts across both loops, so each block ends up contiguous under Content.
            for (int i = 0; i < isOpens.Count; i++)
            {
                for (int j = 0; j < isOpens[i].Count; j++)
                {
                    isOpens[i][j].SetSiblingIndex(index++);
                }
            }
            for (int i = 0; i < noOpens.Count; i++)
            {
                for (int j = 0; j < noOpens[i].Count; j++)
                {
                    noOpens[i][j].SetSiblingIndex(index++);
                }
            }

        }
        /// <summary>
        /// race is 1-based; 0 or less gives an empty string.
        /// </summary>
        string GetRaceName(int race)
        {
            if (race > 0)
            {
                return rectDescNames[race - 1];
            }
            return "";
        }
        /// <summary>
        /// Appends the star suffix, so 3 becomes "3星"; 0 or less gives an empty string.
        /// </summary>
        string GetStarName(int star)
        {
            if (star > 0)
            {
                return star + "星";
            }
            return "";
        }
        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            // Shows only the battle panel and refreshes it on every switch.
            base.OnClickSubMenu2(pointerClick);
            view_fettersPro.gameObject.SetActive(false);
            view_battlePro.gameObject.SetActive(true);
            view_fuzhuPro.gameObject.SetActive(false);
            RefshBattleProperty();
        }
        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            // Shows only the auxiliary panel and refreshes it on every switch.
            base.OnClickSubMenu3(pointerClick);
            view_fettersPro.gameObject.SetActive(false);
            view_battlePro.gameObject.SetActive(false);
            view_fuzhuPro.gameObject.SetActive(true);
            RefshFuZhuProperty();
        }
        void RefshBattleProperty()
        {
            // These values are read for the summoner unit and shown as they are, with a percent
            // sign. Crit rate, crit damage and attack speed come from separate summoned-wide
            // getters.
            view_battlePro.GetComp<UITextMeshProCus>("Text_1").text = "近战加成：" + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.nearAddRatio).ToString() + "%";
            view_battlePro.GetComp<UITextMeshProCus>("Text_2").text = "远程加成：" + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.farAddRatio).ToString() + "%";
            view_battlePro.GetComp<UITextMeshProCus>("Text_3").text = "物理加成：" + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.physicsAddRatio).ToString() + "%";
            view_battlePro.GetComp<UITextMeshProCus>("Text_4").text = "魔法加成：" + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.magicAddRatio).ToString() + "%";

            view_battlePro.GetComp<UITextMeshProCus>("Text_5").text = "暴击加成：" + BattleRuntime.Instance.GetSummonedAllHitRatio().ToString() + "%";
            view_battlePro.GetComp<UITextMeshProCus>("Text_6").text = "爆伤加成：" + BattleRuntime.Instance.GetSummonedAllHitValueRatio().ToString() + "%";
            view_battlePro.GetComp<UITextMeshProCus>("Text_7").text = "攻速加成：" + BattleRuntime.Instance.GetSummonedAllAttackSpeedRatio().ToString() + "%";
            view_battlePro.GetComp<UITextMeshProCus>("Text_8").text = "攻击加成：" + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.attackAddRatio).ToString() + "%";

        }

        void RefshFuZhuProperty()
        {
            // These ratios are multiplied by 100 before display, so 0.15 shows as 15%. The
            // material count on the last line is shown unscaled.
            view_fuzhuPro.GetComp<UITextMeshProCus>("Text_1").text = "金币获取加成：" + (BattleRuntime.Instance.goldAddRatio * 100f).ToString()+ "%";
            view_fuzhuPro.GetComp<UITextMeshProCus>("Text_2").text = "魂石获取加成：" + (BattleRuntime.Instance.soulAddRatio*100f).ToString() + "%";
            view_fuzhuPro.GetComp<UITextMeshProCus>("Text_3").text = "材料获取概率：" + (BattleRuntime.Instance.materialAddRatio * 100f).ToString() + "%";
            view_fuzhuPro.GetComp<UITextMeshProCus>("Text_4").text = "材料获取数量：" + BattleRuntime.Instance.materialAddNum.ToString();

        }
    }
}
