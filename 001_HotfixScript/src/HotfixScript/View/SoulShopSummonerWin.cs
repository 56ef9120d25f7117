/*
 * Shows a detail popup for one summoned unit sold in the soul shop, and hands the buy decision
 * back to whoever opened it. SetSummoner fills in the star, icon, name and quality, and builds a
 * multi-line stat text from the summoned config. It also stores the caller's callback. The buy
 * button runs that callback, and clicking the mask only closes the window. SetSummoner has to run
 * before the buy button can be pressed, because it is the only place the callback is assigned.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    /// <summary>
    /// 灵魂商店-召唤兽窗口
    /// </summary>
    class SoulShopSummonerWin : UICompBase
    {
        private string[] rectDescNames;
        /// <summary>
        /// Replaced on every SetSummoner call, so the buy button always acts for the unit shown
        /// last.
        /// </summary>
        private Action clickBackEv;

        public SoulShopSummonerWin(AComponent aComponent) : base(aComponent)
        {
            rectDescNames = GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);
            uiACom.SetButtonClickEvent("ButtonBuy", OnButtonBuy);
        }

        public void SetSummoner(int configId, int starLevel, int money,Action backEvent)
        {
            clickBackEv = backEvent;
            uiACom.GetComp<UITextMeshProCus>("TextMoney").text = money.ToString();
            SummonedConfig summonedConfig = SummonedConfigCategory.Instance.Get(configId);

            // The config ratio is multiplied by (1 + starLevel), so a ratio of 200 at star level 1
            // becomes 200 × 2 and is shown as 400%.
            NumberSuperValue attackRatio = new NumberSuperValue(summonedConfig.attackRatio) * (1 + starLevel);
            //设置星级
            uiACom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", starLevel.ToString());
            // The icon is replaced only when the image config has this id; otherwise the sprite of
            // the previously shown unit stays in place.
            int animaAssetId = SummonedConfigCategory.Instance.Get(configId).animaAssetId;
            if (ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
            {
                uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaAssetId).headIcon);
            }
            uiACom.GetComp<UITextMeshProCus>("TextName").text = summonedConfig.name;
            uiACom.GetComp<UITextMeshProCus>("TextRace").text = "";
            // Quality is shown as the name of the QualityType enum value cast from the config's
            // int.
            uiACom.GetComp<UITextMeshProCus>("TextQuatity").text = ((QualityType)summonedConfig.quality).ToString();
            UITextMeshProCus uITextMeshProCus = uiACom.GetComp<UITextMeshProCus>("TextDesc");
            UITextMeshProCus textDesc2 = uiACom.GetComp<UITextMeshProCus>("TextDesc2");
            // TextDesc2 is optional in this layout and is only cleared when it exists.
            if (textDesc2 != null)
            {
                textDesc2.text = "";
            }
            // The first line reads as range type, damage type, then the scaled percentage; the
            // later lines are appended one at a time.
            uITextMeshProCus.text = GetNearOrFarDesc(summonedConfig.nearOrfarType)//近战
                + GetAttackDesc(summonedConfig.attackType)  //物理伤害
                + "   攻击伤害: " + attackRatio.ToString() + "%";   //物理伤害 400%
            uITextMeshProCus.text += "\n攻击个数：" + summonedConfig.attackCount.ToString();
            uITextMeshProCus.text += "\n攻击速度：" + summonedConfig.attackSpeed.ToString("f1") + "/s";
            if (string.IsNullOrEmpty(summonedConfig.fettersDesc))
            {
                uITextMeshProCus.text += "\n羁绊信息：无";
            }
            else
            {
                uITextMeshProCus.text += "\n羁绊信息：" + summonedConfig.fettersDesc;
            }
        }
        /// <summary>
        /// Only 1 means melee; every other value, including 0, falls through to ranged.
        /// </summary>
        private string GetNearOrFarDesc(int nearOrfarType)
        {
            if (nearOrfarType == 1)
            {
                return "近战";
            }
            else
            {
                return "远程";
            }
        }
        /// <summary>
        /// Only 1 means physical; any other value is shown as magic.
        /// </summary>
        private string GetAttackDesc(int attackType)
        {
            if (attackType == 1)
            {
                return "物理";
            }
            else
            {
                return "魔法";
            }
        }
        /// <summary>
        /// Closing through the mask never runs the callback, so nothing is bought.
        /// </summary>
        private void OnPointerClickHandler(PointerEventData pointerEventData)
        {
            Close();
        }
        /// <summary>
        /// The window holds no purchase logic; price checks and charging happen in the owner's
        /// callback.
        /// </summary>
        private void OnButtonBuy()
        {
            clickBackEv();
        }
    }
}
