/*
 * Plain holder for a time, an action and a closed flag.
 */
using UnityEngine;

namespace HotfixScript
{
    public class TimerEvent
    {
        public float time;
        public System.Action ev; 
		public bool isClose = false;
    }
}
