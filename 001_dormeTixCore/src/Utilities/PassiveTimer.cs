/*
 * Polling timer with no thread or callback: reading IsExpired compares Utility.TickCount with the
 * tick of the last reset.
 */
namespace dormeTix.Core.Utilities
{
    public class PassiveTimer
    {
        private long lastTick;

        public long Timeout { get; set; }

        public bool AutoReset { get; set; }

        public bool IsExpired
        {
            get
            {
                long tick = Utility.TickCount;
                // With Timeout 1000 started at tick 5000, tick 5999 gives false and tick 6000
                // gives true; with AutoReset the period then restarts from 6000.
                if (tick - lastTick < Timeout)
                {
                    return false;
                }
                if (AutoReset)
                {
                    lastTick = tick;
                }
                return true;
            }
        }

        public PassiveTimer(long timeout, bool autoReset = true)
        {
            Timeout = timeout;
            AutoReset = autoReset;
            lastTick = Utility.TickCount;
        }

        public void Reset()
        {
            lastTick = Utility.TickCount;
        }
    }
}
