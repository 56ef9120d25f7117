/*
 * A small popup that shows one monster's portrait, name, hit points and descriptions. The battle
 * view shows it and then calls SetMonster when a monster is selected, and a click on the mask
 * image closes it again.
 */
using HotfixScript.PropertyData;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UIFramework;
using DataConfig;

namespace HotfixScript.View
{
    internal class MonsterInfoWin : UICompBase
    {
        public MonsterInfoWin(AComponent aComponent) : base(aComponent)
        {
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);
        }

        private void OnPointerClickHandler(PointerEventData pointerEventData)
        {
            Close();
        }

        public void SetMonster(NumberSuperValue hp, int monsterId)
        {
            var monsterConfig = MonsterConfigCategory.Instance.Get(monsterId);
            var animaAssetId = monsterConfig.animaAssetId;
            // The portrait is replaced only when the monster's animation asset has an image
            // config; otherwise the previous sprite stays.
            if (ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
            {
                uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", ImageAnimaConfigCategory.Instance.Get(animaAssetId).headIcon);
            }
            uiACom.GetComp<UITextMeshProCus>("TextName").text = monsterConfig.name;
            // The HP value comes from NumberSuperValue.ToString and follows a fixed label.
            uiACom.GetComp<UITextMeshProCus>("TextHP").text = "血量：" + hp.ToString();
            uiACom.GetComp<UITextMeshProCus>("TextDesc").text = "种族：" + monsterConfig.raceDesc + "\n\n特点：" + monsterConfig.desc;
        }
    }
}
