/*
 * Named ids 1 to 8 for help description entries, each constant equal to the digit in its name.
 */
namespace HotfixScript
{
    public class HelpDescIdDefine
    {
        public const int help1 = 1;
        public const int help2 = 2;
        public const int help3 = 3;
        public const int help4 = 4;
        public const int help5 = 5;
        public const int help6 = 6;
        public const int help7 = 7;
        public const int help8 = 8;
    }
}
