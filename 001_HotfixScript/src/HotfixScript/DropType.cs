/*
 * Drop type codes matching the 1, 2 and 3 codes on XunbaoConfig.dropTypes.
 */
namespace HotfixScript
{
    public class DropType
    {
        public const int Equip = 1;
        public const int Consumables = 2;
        public const int Summmoner = 3;
    }
}
