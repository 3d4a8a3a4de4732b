/*
 * Curves that map the elapsed fraction of an animation to a progress ratio: a linear one, and one
 * shaped by MathEx.Integral.Csch. The hyperbolic curve recomputes its offset and scale whenever
 * MinValue or Range changes, so DetermineRatio evaluates the integral once per call.
 */
using System;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Effects
{
    public abstract class AnimationTiming
    {
        public abstract double DetermineRatio(double x);
    }

    public class HyperbolicAnimationTiming : AnimationTiming
    {
        private double minValue;
        private double range;
        private double integral0;
        private double wholeArea;

        public double MinValue
        {
            get => minValue;
            set
            {
                if (value <= 0d)
                {
                    throw new ArgumentException(string.Format(Resources.ArgumentMustBeGreaterThan, "MinValue", "0"));
                }
                minValue = value;
                CalcParameters();
            }
        }

        public double Range
        {
            get => range;
            set
            {
                if (value <= 0d)
                {
                    throw new ArgumentException(string.Format(Resources.ArgumentMustBeGreaterThan, "Range", "0"));
                }
                range = value;
                CalcParameters();
            }
        }

        public HyperbolicAnimationTiming()
        {
            minValue = 1d;
            range = 5d;
            CalcParameters();
        }

        /// <summary>
        /// Takes ints but stores them as doubles; both must be greater than 0, as the property
        /// setters require.
        /// </summary>
        public HyperbolicAnimationTiming(int minValue, int range)
        {
            if (minValue <= 0d)
            {
                throw new ArgumentException(string.Format(Resources.ArgumentMustBeGreaterThan, "minValue", "0"), "minValue");
            }
            if (range <= 0d)
            {
                throw new ArgumentException(string.Format(Resources.ArgumentMustBeGreaterThan, "range", "0"), "range");
            }
            this.minValue = minValue;
            this.range = range;
            CalcParameters();
        }

        public override double DetermineRatio(double x)
        {
            // A zero span would divide by zero, so the curve then stays at 0.
            if (wholeArea == 0d)
            {
                return 0d;
            }
            x = MathEx.Clamp(x, 0d, 1d);
            // With F = MathEx.Integral.Csch the ratio is (F(minValue + range * x) - F(minValue)) /
            // (F(minValue + range) - F(minValue)), so x = 0 gives 0 and x = 1 gives 1; with the
            // defaults 1 and 5, F is evaluated between 1 and 6.
            var ratio = (MathEx.Integral.Csch(minValue + range * x) - integral0) / wholeArea;
            if (!MathEx.IsFinite(ratio))
            {
                return 0d;
            }
            return MathEx.Clamp(ratio, 0d, 1d);
        }

        private void CalcParameters()
        {
            integral0 = MathEx.Integral.Csch(minValue);
            wholeArea = MathEx.Integral.Csch(minValue + range) - integral0;
        }
    }

    public class LinearAnimationTiming : AnimationTiming
    {
        public override double DetermineRatio(double x)
        {
            return MathEx.Clamp(x, 0d, 1d);
        }
    }
}
