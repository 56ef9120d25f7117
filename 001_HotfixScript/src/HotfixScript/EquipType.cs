/*
 * Equipment slot type ids 1 to 4, one constant per slot, numbered in declaration order with no
 * gaps.
 */
namespace HotfixScript
{
    public class EquipType
    {
        /// <summary>
        /// 武器
        /// </summary>
        public const int weapon = 1;

        /// <summary>
        /// 腰带
        /// </summary>
        public const int yaodai = 2;

        /// <summary>
        /// 机制
        /// </summary>
        public const int jizhi = 3;

        /// <summary>
        /// 项链
        /// </summary>
        public const int xianglian = 4;
    }
}
