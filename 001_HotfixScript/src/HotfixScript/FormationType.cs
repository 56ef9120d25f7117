/*
 * Three formation kinds numbered from 1, so 0 matches none.
 */
namespace HotfixScript
{
    /// <summary>
    /// 站位种类
    /// </summary>
    public enum FormationType
    {
        near = 1,
        far = 2,
        plane = 3,
    }
}
