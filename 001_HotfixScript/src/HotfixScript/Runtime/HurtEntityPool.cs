/*
 * Lazily created singleton pool of HurtEntity objects keyed by an int; SummonerCombat passes the
 * bullet effect id as the key. Destroy runs the base pool teardown and clears the static, so the
 * next Instance access builds a fresh pool.
 */
namespace HotfixScript.Runtime
{

    class HurtEntityPool : ObjectPool<int, HurtEntity>
    {
        public static HurtEntityPool m_instance;

        public static HurtEntityPool Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new HurtEntityPool();
                }
                return m_instance;
            }
        }

        public HurtEntityPool() : base(0)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            m_instance = null;
        }

    }
}
