/*
 * Root runtime entity that publishes itself through the static Instance while alive, keeps a
 * string-keyed store of config text, attaches the event helper and LoomComp components on init,
 * and offers range-based random helpers.
 */
namespace HotfixScript.Runtime
{
    using HUnityFrame;
    using UnityEngine;

    class GameRuntime : TimerRuntime
    {
        public static GameRuntime Instance;

        public DictionaryClass<string, string> configAssetDic;

        protected override void OnInit()
        {
            base.OnInit();

            Instance = this;
            this.configAssetDic = new DictionaryClass<string, string>();
            this.enabled = true;
            this.AddEntityObject<EventHelperComp>();
            this.AddEntityObject<LoomComp>();
        }

        protected override void OnDestroy()
        {
            // Clearing the static lets callers that check Instance for null see that the runtime
            // is gone.
            Instance = null;
        }

        public void AddConfigAsset(string key, string text)
        {
            this.configAssetDic[key] = text;
        }

        /// <summary>
        /// 前闭后开
        /// </summary>
        public int Random(int a, int b)
        {
            return RandomHelper.random.Next(a, b);
        }


        public float Random(float a, float b)
        {
            // Mathf.Lerp clamps its fraction to 0..1, so the result always lies between a and b,
            // and a greater than b simply gives a value in the reversed range.
            return Mathf.Lerp(a, b, RandomHelper.RandFloat01());
        }

    }
}
