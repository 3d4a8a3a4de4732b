/*
 * Tracks the progress of one animation of a fixed length measured in Utility.TickCount units.
 * Start records the current tick, and IsExpired reads the clock again and stores it. Ratio maps
 * the elapsed fraction through an AnimationTiming curve. Ratio does not read the clock itself, so
 * it reflects the time of the last IsExpired check.
 */
using System;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Effects
{
    public class AnimationCounter
    {
        private int animationTicks;
        private long startTick;
        private long currentTick;

        private AnimationTiming AnimationTiming { get; set; }

        public int AnimationTicks
        {
            get => animationTicks;
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentException(string.Format(Resources.ArgumentMustBeGreaterThan, "AnimationTicks", "0"));
                }
                animationTicks = value;
            }
        }

        public AnimationCounter(int animationTicks, AnimationTiming animationTiming)
        {
            if (animationTicks <= 0)
            {
                throw new ArgumentException(string.Format(Resources.ArgumentMustBeGreaterThan, "animationTicks", "0"), "animationTicks");
            }
            AnimationTiming = animationTiming;
            this.animationTicks = animationTicks;
        }

        public static AnimationCounter CreateLinearCounter(int animationTicks)
        {
            return new AnimationCounter(animationTicks, new LinearAnimationTiming());
        }

        public static AnimationCounter CreateHyperbolicCounter(int animationTicks)
        {
            return new AnimationCounter(animationTicks, new HyperbolicAnimationTiming());
        }

        public void Start()
        {
            startTick = currentTick = Utility.TickCount;
        }

        public void Stop()
        {
            startTick = currentTick = 0L;
        }

        /// <summary>
        /// Stop sets the start tick to 0, and that is what marks the counter as not started.
        /// </summary>
        public bool IsStarted => startTick > 0L;

        public bool IsExpired
        {
            get
            {
                if (!IsStarted)
                {
                    return true;
                }
                currentTick = Utility.TickCount;
                // Expired only once more than animationTicks have passed: with start 1000 and 500
                // ticks, tick 1500 is still running and 1501 is expired.
                return currentTick > startTick + animationTicks;
            }
        }

        public double Ratio
        {
            get
            {
                if (!IsStarted)
                {
                    return 0d;
                }
                // The fraction passes 1 once the time is up, and both timing curves clamp it.
                // Example: 250 of 500 ticks gives 0.5 before the curve is applied.
                return AnimationTiming.DetermineRatio((double)(currentTick - startTick) / animationTicks);
            }
        }
    }
}
