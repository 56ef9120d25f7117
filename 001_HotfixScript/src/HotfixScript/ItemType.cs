/*
 * Item type ids: consumables are 1 and skill books are 2.
 */
namespace HotfixScript
{
    public class ItemType
    {
        /// <summary>
        /// 消耗品
        /// </summary>
        public const int Consumables = 1;
        public const int SkillBook = 2;
    }
}
