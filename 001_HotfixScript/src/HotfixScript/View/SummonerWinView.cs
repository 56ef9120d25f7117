/*
 * Fills a summoner detail panel either from a static config id or from an owned summoner record,
 * and closes when the mask image is clicked. The config-id path shows base values: star sprite
 * "0", the config's name, quality and attack speed. The record path scales damage by star level.
 * When the panel has a TextDesc2 field and the summoner sits in a formation, it also shows
 * formation attack totals and the live attack speed from BattleRuntime. A null record instead
 * shows the player's own head icon and the player formation's attack numbers. Both paths build
 * TextDesc from the same lines, using GetNearOrFarDesc and GetAttackDesc for the first one.
 */
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using System;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HotfixScript.View
{
    class SummonerWinView : UICompBase
    {

        private string[] rectDescNames;

        public SummonerWinView(AComponent aComponent) : base(aComponent)
        {
            // Filled by splitting the pamas string of the raceTypeNameId game config on commas.
            rectDescNames = GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');

            // Clicking anywhere on ImageMask closes the panel.
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);       
        }

        public void SetSummoner(int configId)
        {
            var summonedConfig = SummonedConfigCategory.Instance.Get(configId);

            // The config-id view has no owned star level, so it always shows the "0" star sprite.
            uiACom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", "0");

            int animaAssetId = SummonedConfigCategory.Instance.Get(configId).animaAssetId;
            // If the asset id has no animation config entry, the icon is disabled instead of being
            // given a sprite.
            if (ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
            {
                uiACom.GetComp<ImageCus>("ImageIcon").enabled = true;
                uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaAssetId).headIcon);
            }
            else
            {
                uiACom.GetComp<ImageCus>("ImageIcon").enabled = false;
            }

            uiACom.GetComp<UITextMeshProCus>("TextName").text = summonedConfig.name;
            uiACom.GetComp<UITextMeshProCus>("TextRace").text = string.Empty;
            uiACom.GetComp<UITextMeshProCus>("TextQuatity").text = ((QualityType)summonedConfig.quality).ToString();
            var textDesc = uiACom.GetComp<UITextMeshProCus>("TextDesc");

            // TextDesc2 is looked up and null-checked, so the layout may lack it; on this path it
            // is only cleared.
            var textDesc2 = uiACom.GetComp<UITextMeshProCus>("TextDesc2");
            if(textDesc2 != null)
            {
                textDesc2.text = string.Empty;
            }

            NumberSuperValue attackRatio = new NumberSuperValue(summonedConfig.attackRatio);
            // The first line joins the range label, the damage-type label and the raw config ratio
            // as a percent; e.g. nearOrfarType 1 with attackType 2 gives the melee label followed
            // by the magic label.
            textDesc.text = GetNearOrFarDesc(summonedConfig.nearOrfarType) + GetAttackDesc(summonedConfig.attackType) +  "   攻击伤害: " + attackRatio.ToString() + "%";
            textDesc.text += "\n攻击个数：" + summonedConfig.attackCount.ToString();
            // Config attack speed is shown with one decimal, e.g. 2 shows as 2.0/s.
            textDesc.text += "\n攻击速度：" + summonedConfig.attackSpeed.ToString("f1") + "/s";

            // A null or empty fettersDesc shows the "none" text instead of an empty value.
            if(string.IsNullOrEmpty(summonedConfig.fettersDesc))
            {
                textDesc.text += "\n羁绊信息：无";
            }
            else
            {
                textDesc.text += "\n羁绊信息：" + summonedConfig.fettersDesc;
            }
        }

        public void SetSummoner(SummonedPro summonedPro)
        {
            // A null record is the player's own entry: every summoner field is blanked and the
            // player head icon is shown.
            if(summonedPro == null)
            {
                uiACom.GetComp<UITextMeshProCus>("TextName").text = string.Empty;
                uiACom.GetComp<UITextMeshProCus>("TextRace").text = string.Empty;
                uiACom.GetComp<UITextMeshProCus>("TextQuatity").text = string.Empty;
                uiACom.GetComp<ImageCus>("ImageIcon").enabled = true;
                uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", "Icon_Head_player");
                uiACom.GetComp<UITextMeshProCus>("TextDesc").text = string.Empty;

                var playerFormationText = uiACom.GetComp<UITextMeshProCus>("TextDesc2");

                if(playerFormationText != null)
                {
                    // Formation lines appear only if the player's formation id has a FormatConfig
                    // entry; otherwise TextDesc2 is emptied.
                    if(FormatConfigCategory.Instance.Contain(PlayerDatas.Instance.PlayerFormationId))
                    {
                        var formatName = FormatConfigCategory.Instance.Get(PlayerDatas.Instance.PlayerFormationId).name;
                        playerFormationText.text = formatName + " 攻击力：" + PlayerDatas.Instance.GetFormationAttackNumber(PlayerDatas.Instance.PlayerFormationId)
                            .ToString();

                        // The total comes from the main role's live currTatolAttack in
                        // BattleRuntime, not from config data.
                        playerFormationText.text += "\n总攻击力：" + BattleRuntime.Instance.mainRole.currTatolAttack.ToString();
                    }
                    else
                    {
                        playerFormationText.text = string.Empty;
                    }
                }

                // Returning here skips all the summoner-specific lines below.
                return;
            }

            var summonedConfig = SummonedConfigCategory.Instance.Get(summonedPro.configId);

            // Damage ratio grows linearly with star level: starLevel 2 gives 3 times the config
            // attackRatio.
            NumberSuperValue attackRatio = new NumberSuperValue(summonedConfig.attackRatio) * (1 + summonedPro.starLevel);

            uiACom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", summonedPro.starLevel.ToString());

            int animaAssetId = SummonedConfigCategory.Instance.Get(summonedPro.configId).animaAssetId;
            // The enabled state and the sprite follow the same Contain check, so a missing
            // animation entry hides the icon.
            uiACom.GetComp<ImageCus>("ImageIcon").enabled = ImageAnimaConfigCategory.Instance.Contain(animaAssetId);
            if (ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
            {
                uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaAssetId).headIcon);
            }

            uiACom.GetComp<UITextMeshProCus>("TextName").text = summonedConfig.name;
            uiACom.GetComp<UITextMeshProCus>("TextRace").text = string.Empty;
            uiACom.GetComp<UITextMeshProCus>("TextQuatity").text = ((QualityType)summonedPro.quality).ToString();
            var textDesc = uiACom.GetComp<UITextMeshProCus>("TextDesc");

            var textDesc2 = uiACom.GetComp<UITextMeshProCus>("TextDesc2");
            if(textDesc2 != null)
            {
                // A non-null result means the summoner is placed in a formation; only then are
                // combat figures shown.
                FormationDataPro formationData = PlayerDatas.Instance.GetFormationDataBySummonerId(summonedPro.Id);
                if(formationData != null)
                {
                    // The combat record is looked up by the formation's configId, and its
                    // attackSpeed is used below whether or not FormatConfig knows that id.
                    SummonerCombat summonerCombat = BattleRuntime.Instance.GetSummonerCombat(formationData.configId);
                    if(FormatConfigCategory.Instance.Contain(formationData.configId))
                    {
                        var formatName = FormatConfigCategory.Instance.Get(formationData.configId).name;
                        textDesc2.text = formatName + " 攻击力：" + PlayerDatas.Instance.GetFormationAttackNumber(formationData.configId)
                            .ToString();

                        textDesc2.text += "\n总攻击力：" + summonerCombat.attackValue.ToString();
                    }

                    textDesc.text = GetNearOrFarDesc(summonedConfig.nearOrfarType) + GetAttackDesc(summonedConfig.attackType) +  "   攻击伤害: " + attackRatio.ToString() + "%";
                    textDesc.text += "\n攻击个数：" + summonedConfig.attackCount.ToString();
                    // Formation members show the runtime attack speed with two decimals, unlike
                    // the one-decimal config speed used elsewhere.
                    textDesc.text += "\n攻击速度：" + summonerCombat.attackSpeed.ToString("f2") + "/s";

                    if(string.IsNullOrEmpty(summonedConfig.fettersDesc))
                    {
                        textDesc.text += "\n羁绊信息：无";
                    }
                    else
                    {
                        textDesc.text += "\n羁绊信息：" + summonedConfig.fettersDesc;
                    }

                    // Returning keeps the config-based description below from overwriting these
                    // lines.
                    return;
                }
                else
                {
                    // A summoner outside any formation gets an empty TextDesc2 and falls through
                    // to the config-based description.
                    textDesc2.text = string.Empty;
                }
            }

            // Reached when the panel has no TextDesc2 or the summoner is in no formation; the
            // damage still includes the star scaling.
            textDesc.text = GetNearOrFarDesc(summonedConfig.nearOrfarType) + GetAttackDesc(summonedConfig.attackType) + "   攻击伤害: " + attackRatio.ToString() + "%";
            textDesc.text += "\n攻击个数：" + summonedConfig.attackCount.ToString();
            textDesc.text += "\n攻击速度：" + summonedConfig.attackSpeed.ToString("f1") + "/s";

            if(string.IsNullOrEmpty(summonedConfig.fettersDesc))
            {
                textDesc.text += "\n羁绊信息：无";
            }
            else
            {
                textDesc.text += "\n羁绊信息：" + summonedConfig.fettersDesc;
            }
        }

        private string GetNearOrFarDesc(int nearOrfarType)
        {
            // Only type 1 gives the melee label; every other value, 0 included, gives ranged.
            if (nearOrfarType == 1)
                return "近战";
            return "远程";
        }

        private string GetAttackDesc(int attackType)
        {
            // Only type 1 gives the physical label; every other value gives magic.
            if (attackType == 1)
                return "物理";
            return "魔法";
        }
        private void OnPointerClickHandler(PointerEventData pointerEventData)
        {
            Close();
        }
    }
}
