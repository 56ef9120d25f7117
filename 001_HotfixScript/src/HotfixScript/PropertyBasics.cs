/*
 * Base type with empty byte hooks; GetBytes returns null.
 */
namespace HotfixScript
{
    public class PropertyBasics
    {
        public virtual void ApplyBytes(byte[] bytes, ref int index)
        {
        }

        public virtual byte[] GetBytes()
        {
            return null;
        }

    }
}
