/*
 * Skill effect type ids; pointHurt is the only type defined.
 */
namespace HotfixScript
{
    public class SkillEffectType
    {
        public const int pointHurt = 1;
    }
}
