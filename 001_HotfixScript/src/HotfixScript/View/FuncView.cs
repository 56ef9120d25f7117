/*
 * Shop function page view: the constructor binds a FettersWin to the child named FettersWin,
 * OnShow shows it, and choosing a group only writes its id into player data without refreshing
 * anything else.
 */
using HotfixScript.PropertyData;
using UIFramework;

namespace HotfixScript.View
{
    /// <summary>
    /// 商店功能页：选择羁绊组（存在 upFormatSets[0]，阵组位置从1开始）
    /// </summary>
    class FuncView : UICompBase
    {
        FettersWin fettersWin;

        public FuncView(AComponent aComponent) : base(aComponent)
        {
            fettersWin = new FettersWin(this, uiACom.GetComp<AComponent>("FettersWin"));
        }

        protected override void OnShow()
        {
            fettersWin.Show();
        }

        public void ShowFettersType(int groupId)
        {
            PlayerDatas.Instance.playerPro.upFormatSets[0] = groupId;
        }
    }
}
