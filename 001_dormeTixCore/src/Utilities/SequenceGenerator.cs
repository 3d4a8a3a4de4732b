/*
 * Hands out integers that cycle from minVal up to maxVal and then wrap back to minVal. Reads are
 * locked, so each read from any thread advances the value exactly once.
 */
using System;

namespace dormeTix.Core.Utilities
{
    public class SequenceGenerator
    {
        private readonly int minVal;

        private readonly int maxVal;

        private readonly object lockObj = new object();

        private int currentVal;

        /// <summary>
        /// Starting at maxVal makes the first Next return minVal, so with 1 and 3 the reads give 1,
        /// 2, 3, 1.
        /// </summary>
        public SequenceGenerator(int minVal, int maxVal) : this(minVal, maxVal, maxVal)
        {
        }

        public SequenceGenerator(int minVal, int maxVal, int initialVal)
        {
            if (minVal > maxVal)
            {
                throw new ArgumentOutOfRangeException(nameof(maxVal));
            }
            if (initialVal < minVal || initialVal > maxVal)
            {
                throw new ArgumentOutOfRangeException(nameof(initialVal));
            }
            this.minVal = minVal;
            this.maxVal = maxVal;
            currentVal = initialVal;
        }

        public int Next
        {
            get
            {
                lock (lockObj)
                {
                    // Wrapping happens before any increment, so currentVal never passes maxVal and
                    // cannot overflow even when maxVal is int.MaxValue.
                    if (currentVal == maxVal)
                    {
                        currentVal = minVal;
                    }
                    else
                    {
                        currentVal++;
                    }
                    return currentVal;
                }
            }
        }
    }
}
