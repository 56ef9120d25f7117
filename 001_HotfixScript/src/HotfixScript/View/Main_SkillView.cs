/*
 * Shows the player's battle-bag skills in a recycling scroll list under a three-tab sub-menu,
 * where each row's button upgrades the skill and clicking the row's background equips it. OnShow
 * gathers the skills into a dictionary keyed by tab, ChangeSubMenu copies that tab's list into
 * skillPros, and RefshScrollView sorts it and passes its count to the ScrollViewLoop. The loop
 * calls CreateHandle when it makes a row and DataHandle when it binds a row to a data index.
 * scrollItemDic links each row GameObject to its wrapper so the click handlers can read the row's
 * current index. A skill-upgrade event re-sorts and recounts the list, and OnDestroy removes that
 * subscription.
 */
using System;
using System.Collections.Generic;
using DataConfig;
using HotfixScript.PropertyData;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace HotfixScript.View
{
    class Main_SkillView : UICompBase
    {
        ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Maps each pooled row GameObject to its wrapper; it is filled in CreateHandle and read by
        /// DataHandle and both click handlers, so those only work for rows created through the
        /// loop.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;

        /// <summary>
        /// Skill lists keyed by sub-menu number, rebuilt on every OnShow; only key 1 is ever filled
        /// here, so tabs 2 and 3 get an empty list.
        /// </summary>
        Dictionary<int, List<SkillPro>> skillProDic;
        /// <summary>
        /// The list currently shown; it stays null until the first ChangeSubMenu, which is why the
        /// refresh and sort methods check it.
        /// </summary>
        List<SkillPro> skillPros;
        int skillType;

        public Main_SkillView(AComponent aComponent) : base(aComponent)
        {
            // Passes 3 to the base registration, matching the three OnClickSubMenu overrides
            // below.
            RegsisMenuButton(3);

            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            // CreateHandle and DataHandle are passed as the loop's row-creation and row-binding
            // callbacks.
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
            // Any skill upgrade re-sorts the list and resets the count so the rows redraw with the
            // new data; the int argument is ignored.
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SkillUpLevelEvent, RefshScrollView);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SkillUpLevelEvent, RefshScrollView);
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent<int>(EventIdDefine.ShowBattleHelpDesc, HelpDescIdDefine.help2);

            // Rebuilt from the bag each time the view is shown; skills whose configId is missing
            // from SkillConfigCategory are skipped.
            skillProDic = new Dictionary<int, List<SkillPro>>();
            for (int i = 0; i < PlayerDatas.Instance.battleBag.skills.Length; i++)
            {
                SkillPro skill = PlayerDatas.Instance.battleBag.skills[i];
                if (SkillConfigCategory.Instance.Contain(skill.configId))
                {
                    if (!skillProDic.ContainsKey(1))
                    {
                        skillProDic.Add(1, new List<SkillPro>());
                    }
                    skillProDic[1].Add(skill);
                    
                }
            }
            // Opens tab 1 by default, which also performs the first refresh.
            OnClickSubMenu1(null);
        }




        //创建物品
        void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollItem = new ScrollLoopItemEx(dataIndex, go);
            // The closures capture the row GameObject, not an index, so a recycled row acts on
            // whatever dataIndex DataHandle last stored for it.
            scrollItem.SetButtonClickEvent("Button", ()=>
            {
                ItemClickUpLevel(go);
            });
            scrollItem.SetPointerExHandle<PointerClickHandler>("ImageBg", (eventData) =>
            {
                ItemClickEquipSkill(go);
            });
            scrollItemDic[go] = scrollItem;
        }

        void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollItem = scrollItemDic[go];
            // Stores the index so the click handlers resolve the skill this row currently
            // displays.
            scrollItem.dataIndex = dataIndex;
            SkillPro data = skillPros[dataIndex];
            SkillConfig skillConfig = SkillConfigCategory.Instance.Get(data.configId);
            scrollItem.GetComp<UITextMeshProCus>("TextName").text = skillConfig.name;
            scrollItem.GetComp<UITextMeshProCus>("TextDesc").text = skillConfig.desc;

            int itemCount = 0;
            // Stock is looked up using the nextLvCost of the skill's source config, not its
            // current config, with 2 as the first argument; a missing item shows a count of 0.
            ItemPro playerSkillEXP = PlayerDatas.Instance.GetBattleBagItemByConfigId(2, SkillConfigCategory.Instance.Get(data.sourceConfigId).nextLvCost);
            if (playerSkillEXP != null)
            {
                itemCount = playerSkillEXP.count;
            }
            scrollItem.GetComp<UITextMeshProCus>("Text_Cost").text = "拥有:"+ itemCount;
            // A nextLevelId of 0 or below marks the last level, so the button shows the max-level
            // label instead of the upgrade label.
            if (skillConfig.nextLevelId>0)
            {
                scrollItem.GetComp<UITextMeshProCus>("Text_ButtonDesc").text = "升级";
            }
            else
            {
                scrollItem.GetComp<UITextMeshProCus>("Text_ButtonDesc").text = "<color=green>已满级</color>";
            }

            scrollItem.GetComp<ImageCus>("Image_icon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", skillConfig.icon);
            // The equipped marker shows only on the row whose skill Id matches the player's
            // equipSkillId.
            scrollItem.GetGameObject("TextEquip").SetActive(data.Id == PlayerDatas.Instance.playerPro.equipSkillId);
        }


        void ItemClickUpLevel(GameObject go)
        {
            ScrollLoopItemEx scrollItem = scrollItemDic[go];
            // Upgrades by the skill's sourceConfigId rather than its current configId.
            PlayerDatas.Instance.SkillUpLevel(skillPros[scrollItem.dataIndex].sourceConfigId);
        }


        void ItemClickEquipSkill(GameObject go)
        {
            ScrollLoopItemEx scrollItem = scrollItemDic[go];
            PlayerDatas.Instance.EquipSkill(skillPros[scrollItem.dataIndex].Id);
            // Refreshes at once so the newly equipped skill sorts to the top and the marker moves
            // to it.
            RefshScrollView();
        }


        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            ChangeSubMenu(1);
        }

        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            ChangeSubMenu(2);
        }
        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
            ChangeSubMenu(3);
        }

        void ChangeSubMenu(int skillType)
        {
            this.skillType = skillType;
            // An unknown tab gets a fresh empty list, so the view shows zero rows instead of
            // keeping the previous tab's rows.
            if (skillProDic.ContainsKey(skillType))
            {
                skillPros = skillProDic[skillType];
            }
            else
            {
                skillPros = new List<SkillPro>();
            }

            RefshScrollView();
        }

        /// <summary>
        /// Event-handler form; configId is unused, and the body matches the parameterless overload.
        /// </summary>
        void RefshScrollView(int configId)
        {
            if (skillPros==null)
            {
                return;
            }
            SortSkill();
            scrollViewLoop.SetCount(skillPros.Count);
        }

        void RefshScrollView()
        {
            if (skillPros == null)
            {
                return;
            }
            SortSkill();
            scrollViewLoop.SetCount(skillPros.Count);
        }

        void SortSkill()
        {
            if (skillPros == null)
            {
                return;
            }
            skillPros.Sort(Sort);
        }

        /// <summary>
        /// Gives the equipped skill a weight of 1000 and every other skill 0, then compares b
        /// against a so the heavier skill sorts first. For example, if a is equipped and b is not,
        /// 0.CompareTo(1000) is -1 and a goes first. Other skills compare equal, so List.Sort,
        /// which is not stable, decides their order.
        /// </summary>
        int Sort(SkillPro a, SkillPro b)
        {
            int aEquip = 0;
            int bEquip = 0;
            if (a.Id == PlayerDatas.Instance.playerPro.equipSkillId)
            {
                aEquip += 1000;
            }
            if (b.Id == PlayerDatas.Instance.playerPro.equipSkillId)
            {
                bEquip += 1000;
            }

            return bEquip.CompareTo(aEquip);
        }
    }
}
