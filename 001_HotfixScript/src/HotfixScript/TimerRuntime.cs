/*
 * Runs delayed callbacks on its own clock. entityTime advances by deltaTime once per update, and
 * AddTimerEvent stores an absolute due time on that clock. Each update fires and removes every
 * timer whose due time has been reached, and drops any marked isClose without firing it.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript
{

    public class TimerRuntime : EntityObject
    {
        private float entityTime;

        private List<TimerEvent> timerEventList;


        protected override void OnInit()
        {
            this.timerEventList = new List<TimerEvent>();

            this.enabled = true;
        }

    

        protected override void OnDestroy()
        {

        }

     

        public TimerEvent AddTimerEvent(float time, Action ev)
        {
            TimerEvent timerEvent = new TimerEvent();
            // Converts the delay to an absolute time; e.g. at entityTime 3, a 1.5 s delay is due
            // at 4.5.
            timerEvent.time = entityTime + time;
            timerEvent.ev = ev;
            this.timerEventList.Add(timerEvent);

            return timerEvent;
        }


        protected override void OnUpdate(int millisecond, float deltaTime)
        {
            // Walking backwards keeps RemoveAt from skipping items, and timers added by a callback
            // land past the index, so they wait for the next update.
            for (int i = timerEventList.Count - 1; i > -1; i--)
            {
                if (timerEventList[i].isClose)
                {
                    timerEventList.RemoveAt(i);
                    continue;
                }

                if (this.entityTime >= timerEventList[i].time)
                {
                    timerEventList[i]?.ev.Invoke();

                    timerEventList.RemoveAt(i);
                }
            }

            // The clock advances after the checks, so a zero-delay timer fires on the next update,
            // not the current one.
            this.entityTime += deltaTime;
        }
    }
}
