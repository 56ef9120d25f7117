/*
 * Condition kinds for fetters checks; unlike the other id sets these start at 0, which is the
 * direct id match.
 */
namespace HotfixScript
{
    public class FettersContionType
    {
        /// <summary>
        /// id直接相等
        /// </summary>
        public const int id = 0;
        /// <summary>
        /// 种族
        /// </summary>
        public const int race = 1;
        /// <summary>
        /// 星级
        /// </summary>
        public const int star = 2;
    }
}
