/*
 * General numeric helpers for the static partial MathEx class: constants, degree/minute/second
 * conversion, clamping and min/max for each numeric type, a three-way sign classification,
 * reciprocal trigonometric and hyperbolic functions, axis scale selection, a quadratic solver and
 * a table of antiderivatives. The DMS converters all pass through DmsToDegree or DegreeToDms. The
 * radian variants scale by DEG2RAD or RAD2DEG, and the signed variants move the sign into the
 * components. NormalizeScale picks a tick step from a list of candidates and returns it in a
 * ScaleRange, and QuadraticEquation.Solve returns its roots in a Solution. No state is kept
 * between calls.
 */
using System;
using System.Linq;

namespace dormeTix.Core
{
	public static partial class MathEx
	{
		#region constants

		public const double PI = Math.PI;
		/// <summary>
		/// TWO_PI and DOUBLE_PI hold the same value.
		/// </summary>
		public const double TWO_PI = Math.PI * 2d;
		public const double DOUBLE_PI = Math.PI * 2d;
		public const double HALF_PI = Math.PI * 0.5d;
		public const double QUARTER_PI = Math.PI * 0.25d;
		public const double INVERT_PI = 1d / Math.PI;
		public const double DOUBLE_INVERT_PI = 2d / Math.PI;
		public const double SQRT_PI = 1.7724538509055159d;// 1.7724539;
		public const double INVERT_SQRT_PI = 0.5641895835477563d;

		public const double E = Math.E;
		public const double LOG2E = 1.4426950408889634d;// 1.442695040;
		public const double LOG10E = 0.4342944819032518d;// 0.434294482;
		public const double LN2 = 0.6931471805599453d;// 0.693147181;
		public const double LN10 = 2.3025850929940459d;// 2.302585093;

		public const double SQRT2 = 1.4142135623730951d;// =1.414214
		public const double SQRT3 = 1.7320508075688772d;// =1.732051
		public const double INVERT_SQRT2 = 0.7071067811865476d;

		public const double RAD2DEG = 180d / Math.PI;
		public const double DEG2RAD = Math.PI / 180d;

		/// <summary>
		/// Arcseconds per radian: 180 degrees times 3600 seconds, divided by pi. SEC2RAD is its
		/// reciprocal.
		/// </summary>
		public const double RAD2SEC = 60d * 60d * 180d / Math.PI;
		public const double SEC2RAD = Math.PI / (60d * 60d * 180d);

		public const double DefaultError = 1e-10;
		/// <summary>
		/// DefaultErrorSqrt squared equals DefaultError.
		/// </summary>
		public const double DefaultErrorSqrt = 1e-5;

		#endregion

		#region Power2
		public static double Hypot(double x, double y)
		{
			return Math.Sqrt(x * x + y * y);
		}

		public static double Sqr(double x)
		{
			return x * x;
		}

		public static double Cube(double x)
		{
			return x * x * x;
		}
		#endregion

		#region SinCos
		public static void SinCos(double angle, out double sin, out double cos)
		{
			sin = Math.Sin(angle);
			cos = Math.Cos(angle);
		}

		/// <summary>
		/// Computed in double, then narrowed to float.
		/// </summary>
		public static void SinCos(double angle, out float sin, out float cos)
		{
			sin = (float)Math.Sin(angle);
			cos = (float)Math.Cos(angle);
		}
		#endregion

		#region DegreeMinuteSecond

		/// <summary>
		/// Sums degrees, minutes/60 and seconds/3600, and negates only for Sign.Negative; Positive
		/// and Zero both keep the sum as given. For d=10, m=30, s=0 the result is 10.5.
		/// </summary>
		public static double DmsToDegree(Sign sign, double d, double m, double s)
		{
			var degree = d + m / 60d + s / 3600d;
			if (sign == dormeTix.Core.Sign.Negative) return -degree;

			return degree;
		}

		public static double DmsToDegree(Sign sign, double d, double m, double s, double ms)
		{
			// ms counts thousandths of an arcsecond, hence the divisor 3600 * 1000.
			var degree = d + m / 60d + s / 3600d + ms / 3600000d;
			if (sign == dormeTix.Core.Sign.Negative) return -degree;

			return degree;
		}

		public static double DmsToRadian(Sign sign, double d, double m, double s)
		{
			return DmsToDegree(sign, d, m, s) * DEG2RAD;
		}

		public static double DmsToRadian(Sign sign, double d, double m, double s, double ms)
		{
			return DmsToDegree(sign, d, m, s, ms) * DEG2RAD;
		}


		/// <summary>
		/// Passes Sign.Zero so nothing is negated, and the components carry their own sign; they
		/// must all share one sign, e.g. -10, -30, 0 gives -10.5.
		/// </summary>
		public static double SignedDmsToDegree(double d, double m, double s)
		{
			return DmsToDegree(dormeTix.Core.Sign.Zero, d, m, s);
		}

		public static double SignedDmsToDegree(double d, double m, double s, double ms)
		{
			return DmsToDegree(dormeTix.Core.Sign.Zero, d, m, s, ms);
		}

		public static double SignedDmsToRadian(double d, double m, double s)
		{
			return DmsToRadian(dormeTix.Core.Sign.Zero, d, m, s);
		}

		public static double SignedDmsToRadian(double d, double m, double s, double ms)
		{
			return DmsToRadian(dormeTix.Core.Sign.Zero, d, m, s, ms);
		}


		/// <summary>
		/// Works on the magnitude and peels off each unit by truncation. For 12.5125: d=12;
		/// 0.5125*60=30.75 gives m=30; 0.75*60=45 gives s=45; the fraction left, times 1000,
		/// becomes ms. Nothing is rounded, so floating error can leave ms just below a whole value.
		/// </summary>
		public static void DegreeToDms(double degree, out Sign sign, out int d, out int m, out int s, out double ms)
		{
			if (degree >= 0)
			{
				sign = dormeTix.Core.Sign.Positive;
			}
			else
			{
				degree = -degree;
				sign = dormeTix.Core.Sign.Negative;
			}

			d = (int)degree;
			degree -= d;

			degree *= 60;
			m = (int)degree;
			degree -= m;

			degree *= 60;
			s = (int)degree;
			degree -= s;

			degree *= 1000d;
			ms = degree;
		}

		/// <summary>
		/// Rounds once to whole thousandths of an arcsecond and then splits by integer division. A
		/// value such as 59.9996 seconds therefore carries into the minute instead of giving s=60.
		/// </summary>
		public static void DegreeToDms(double degree, out Sign sign, out int d, out int m, out int s, out int ms)
		{
			if (degree >= 0)
				sign = dormeTix.Core.Sign.Positive;
			else
			{
				degree = -degree;
				sign = dormeTix.Core.Sign.Negative;
			}

			int t = (int)Math.Floor((degree * 3600000d) + 0.5);
			// 647999999 is 180 * 3600000 - 1, so the result stays below 180 degrees; larger inputs
			// read as 179°59'59.999".
			t = Math.Min(t, 647999999);
			// For 10.5 degrees t=37800000, giving d=10, m=630 % 60=30, s=37800 % 60=0 and ms=0.
			d = (t / 3600000);

			m = ((t / 60000) % 60);
			s = ((t / 1000) % 60);
			ms = (t % 1000);
		}

		/// <summary>
		/// For a negative input every component is negated, which is the form SignedDmsToDegree
		/// accepts.
		/// </summary>
		public static void DegreeToSignedDms(double degree, out int d, out int m, out int s, out double ms)
		{
			Sign sign;
			DegreeToDms(degree, out sign, out d, out m, out s, out ms);
			if (sign == dormeTix.Core.Sign.Negative)
			{
				d *= -1;
				m *= -1;
				s *= -1;
				ms *= -1;
			}
		}

		public static void DegreeToSignedDms(double degree, out int d, out int m, out int s, out int ms)
		{
			Sign sign;
			DegreeToDms(degree, out sign, out d, out m, out s, out ms);
			if (sign == dormeTix.Core.Sign.Negative)
			{
				d *= -1;
				m *= -1;
				s *= -1;
				ms *= -1;
			}
		}


		public static void RadianToDms(double radian, out Sign sign, out int d, out int m, out int s, out double ms)
		{
			DegreeToDms(radian * RAD2DEG, out sign, out d, out m, out s, out ms);
		}

		public static void RadianToDms(double radian, out Sign sign, out int d, out int m, out int s, out int ms)
		{
			DegreeToDms(radian * RAD2DEG, out sign, out d, out m, out s, out ms);
		}

		public static void RadianToSignedDms(double radian, out int d, out int m, out int s, out double ms)
		{
			Sign sign;
			DegreeToDms(radian * RAD2DEG, out sign, out d, out m, out s, out ms);
			if (sign == dormeTix.Core.Sign.Negative)
			{
				d *= -1;
				m *= -1;
				s *= -1;
				ms *= -1;
			}
		}
		public static void RadianToSignedDms(double radian, out int d, out int m, out int s, out int ms)
		{
			Sign sign;
			DegreeToDms(radian * RAD2DEG, out sign, out d, out m, out s, out ms);
			if (sign == dormeTix.Core.Sign.Negative)
			{
				d *= -1;
				m *= -1;
				s *= -1;
				ms *= -1;
			}
		}



		#endregion

		#region Clamp

		/// <summary>
		/// The lower bound is tested first, so if minVal exceeds maxVal, inputs below minVal return
		/// minVal and the others above maxVal return maxVal.
		/// </summary>
		public static sbyte Clamp(this sbyte val, sbyte minVal, sbyte maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static byte Clamp(this byte val, byte minVal, byte maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static short Clamp(this short val, short minVal, short maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static ushort Clamp(this ushort val, ushort minVal, ushort maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static int Clamp(this int val, int minVal, int maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static uint Clamp(this uint val, uint minVal, uint maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static long Clamp(this long val, long minVal, long maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static ulong Clamp(this ulong val, ulong minVal, ulong maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static decimal Clamp(this decimal val, decimal minVal, decimal maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static float Clamp(this float val, float minVal, float maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		public static double Clamp(this double val, double minVal, double maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		/// <summary>
		/// Same rule as the typed overloads, ordered through IComparable&lt;T&gt;.CompareTo.
		/// </summary>
		public static T Clamp<T>(this T val, T minVal, T maxVal) where T : IComparable<T>
		{
			if (val.CompareTo(minVal) < 0) return minVal;
			else if (val.CompareTo(maxVal) > 0) return maxVal;
			return val;
		}
		/// <summary>
		/// On a tie val2 is returned, both here and in Max.
		/// </summary>
		public static T Min<T>(T val1, T val2) where T : IComparable<T>
		{
			if (val1.CompareTo(val2) < 0) return val1;
			return val2;
		}
		public static T Max<T>(T val1, T val2) where T : IComparable<T>
		{
			if (val1.CompareTo(val2) > 0) return val1;
			return val2;
		}

		public static sbyte Min(sbyte v1, sbyte v2, sbyte v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static byte Min(byte v1, byte v2, byte v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static short Min(short v1, short v2, short v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static ushort Min(ushort v1, ushort v2, ushort v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static int Min(int v1, int v2, int v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static uint Min(uint v1, uint v2, uint v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static long Min(long v1, long v2, long v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static ulong Min(ulong v1, ulong v2, ulong v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static decimal Min(decimal v1, decimal v2, decimal v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static float Min(float v1, float v2, float v3) { return Math.Min(Math.Min(v1, v2), v3); }
		public static double Min(double v1, double v2, double v3) { return Math.Min(Math.Min(v1, v2), v3); }

		public static sbyte Max(sbyte v1, sbyte v2, sbyte v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static byte Max(byte v1, byte v2, byte v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static short Max(short v1, short v2, short v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static ushort Max(ushort v1, ushort v2, ushort v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static int Max(int v1, int v2, int v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static uint Max(uint v1, uint v2, uint v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static long Max(long v1, long v2, long v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static ulong Max(ulong v1, ulong v2, ulong v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static decimal Max(decimal v1, decimal v2, decimal v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static float Max(float v1, float v2, float v3) { return Math.Max(Math.Max(v1, v2), v3); }
		public static double Max(double v1, double v2, double v3) { return Math.Max(Math.Max(v1, v2), v3); }

		public static DateTime Min(DateTime val1, DateTime val2)
		{
			if (val1 < val2) return val1;
			return val2;
		}
		public static DateTime Max(DateTime val1, DateTime val2)
		{
			if (val1 > val2) return val1;
			return val2;
		}


		public static DateTime Clamp(this DateTime val, DateTime minVal, DateTime maxVal)
		{
			if (val < minVal) return minVal;
			else if (val > maxVal) return maxVal;
			return val;
		}
		#endregion

		#region Sign
		public static Sign Sign(sbyte val)
		{
			// Zero is tested first, so the >= 0 test that follows only sees nonzero values.
			return val == 0 ? dormeTix.Core.Sign.Zero : val >= 0 ? dormeTix.Core.Sign.Positive : dormeTix.Core.Sign.Negative;
		}
		public static Sign Sign(short val)
		{
			return val == 0 ? dormeTix.Core.Sign.Zero : val >= 0 ? dormeTix.Core.Sign.Positive : dormeTix.Core.Sign.Negative;
		}
		public static Sign Sign(int val)
		{
			return val == 0 ? dormeTix.Core.Sign.Zero : val >= 0 ? dormeTix.Core.Sign.Positive : dormeTix.Core.Sign.Negative;
		}
		public static Sign Sign(long val)
		{
			return val == 0 ? dormeTix.Core.Sign.Zero : val >= 0 ? dormeTix.Core.Sign.Positive : dormeTix.Core.Sign.Negative;
		}
		public static Sign Sign(decimal val)
		{
			return val == 0 ? dormeTix.Core.Sign.Zero : val >= 0 ? dormeTix.Core.Sign.Positive : dormeTix.Core.Sign.Negative;
		}
		public static Sign Sign(decimal val, decimal error)
		{
			// A magnitude within error, inclusive, counts as Zero; val 0.001 with error 0.01 gives
			// Zero.
			return Math.Abs(val) <= error ? dormeTix.Core.Sign.Zero : val >= 0 ? dormeTix.Core.Sign.Positive : dormeTix.Core.Sign.Negative;
		}
		public static Sign Sign(float val)
		{
			return val == 0 ? dormeTix.Core.Sign.Zero : val < 0 ? dormeTix.Core.Sign.Negative : dormeTix.Core.Sign.Positive;
		}
		public static Sign Sign(float val, float error)
		{
			return Math.Abs(val) <= error ? dormeTix.Core.Sign.Zero : val < 0 ? dormeTix.Core.Sign.Negative : dormeTix.Core.Sign.Positive;
		}
		public static Sign Sign(double val)
		{
			return val == 0 ? dormeTix.Core.Sign.Zero : val < 0 ? dormeTix.Core.Sign.Negative : dormeTix.Core.Sign.Positive;
		}
		public static Sign Sign(double val, double error)
		{
			return Math.Abs(val) <= error ? dormeTix.Core.Sign.Zero : val < 0 ? dormeTix.Core.Sign.Negative : dormeTix.Core.Sign.Positive;
		}
		#endregion

		#region NonZero
		public static sbyte NonZeroOrDefault(this sbyte val, sbyte defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static byte NonZeroOrDefault(this byte val, byte defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static short NonZeroOrDefault(this short val, short defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static ushort NonZeroOrDefault(this ushort val, ushort defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static int NonZeroOrDefault(this int val, int defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static uint NonZeroOrDefault(this uint val, uint defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static long NonZeroOrDefault(this long val, long defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static ulong NonZeroOrDefault(this ulong val, ulong defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static decimal NonZeroOrDefault(this decimal val, decimal defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		public static float NonZeroOrDefault(this float val, float defaultVal)
		{
			// Negative zero compares equal to 0 and also returns defaultVal.
			if (val == 0) return defaultVal;
			return val;
		}
		public static double NonZeroOrDefault(this double val, double defaultVal)
		{
			if (val == 0) return defaultVal;
			return val;
		}
		#endregion

		/// <summary>
		/// Linear interpolation on the line through (u0, v0) and (u1, v1), evaluated at m. With (0,
		/// 10), (10, 20) and m=5 the result is 15; an m outside u0..u1 extrapolates.
		/// </summary>
		public static double Interpolate(double u0, double v0, double u1, double v1, double m)
		{
			return v0 + (v1 - v0) / (u1 - u0) * (m - u0);
		}

		public static bool IsFinite(double val)
		{
			return !double.IsInfinity(val) && !double.IsNaN(val);
		}
		public static bool IsFinite(float val)
		{
			return !float.IsInfinity(val) && !float.IsNaN(val);
		}

		public static double Csc(double x)
		{
			return 1d / Math.Sin(x);
		}

		public static double Sec(double x)
		{
			return 1d / Math.Cos(x);
		}

		public static double Cot(double x)
		{
			double sin, cos;
			MathEx.SinCos(x, out sin, out cos);
			return cos / sin;
		}

		public static double Acsc(double x)
		{
			return Math.Asin(1 / x);
		}

		public static double Asec(double x)
		{
			return Math.Acos(1 / x);
		}

		/// <summary>
		/// Computes atan(1/x). When 1/x is infinite because x is zero of either sign, the x &gt;= 0
		/// test holds, since -0 &gt;= 0 in IEEE comparison, and the result is pi/2.
		/// </summary>
		public static double Acot(double x)
		{
			double t = 1 / x;
			if (IsFinite(t))
				return Math.Atan(t);
			else if (x >= 0)
				return HALF_PI;
			else
				return -HALF_PI;
		}

		public static double Csch(double x)
		{
			return 1d / Math.Sinh(x);
		}

		public static double Sech(double x)
		{
			return 1d / Math.Cosh(x);
		}

		public static double Coth(double x)
		{
			return 1d / Math.Tanh(x);
		}

		/// <summary>
		/// Chooses a tick interval for an axis from minval to maxval. The span per division fixes a
		/// decade 10^s0, and both ends are scaled into that decade. Each candidate step is scored
		/// by how far its tick count lands from recommended_division, and ties go to the later
		/// candidate whose eraser value is no larger. For 0..100 with 5 divisions: span 20, scale
		/// 10, scaled range 0..10. Step 2 gives low 0, high 5 and score |5-0-1-5|=1, beating 2.5
		/// (2), 1 and 5 (4) and 10 (5), so Interval is 20, Minval 0 and Maxval 100.
		/// </summary>
		public static bool NormalizeScale(double minval, double maxval, int recommended_division, double[] candicate, out ScaleRange range)
		{
			var span = (maxval - minval) / recommended_division;

			// A zero or negative span, from equal or reversed ends or from zero or negative
			// divisions, makes s0 infinite or NaN. The method then returns false with an all-zero
			// range.
			var s0 = Math.Floor(Math.Log10(span));

			if (!IsFinite(s0))
			{
				range.Minval = range.Maxval = range.Interval = 0;
				return false;
			}

			var scale = Math.Pow(10, s0);
			var min = minval / scale;
			var max = maxval / scale;

			var c = -1d;
			var eraserate = 0d;


			foreach (var steps in candicate)
			{
				var low = Math.Floor(min / steps);
				var high = Math.Ceiling(max / steps);

				var div = Math.Abs(high - low - 1 - recommended_division);
				var eraser = ((low * steps - min) + (high * steps - max)) / (max - min);

				// c is negative only on the first pass, so the first candidate seeds the choice.
				if (c < 0 || div < c || (div == c && eraser <= eraserate))
				{
					span = steps;
					c = div;
					eraserate = eraser;
				}
			}

			range.Interval = span * scale;
			// The ends are widened outward to whole multiples of the chosen interval.
			range.Minval = Math.Floor(minval / range.Interval) * range.Interval;
			range.Maxval = Math.Ceiling(maxval / range.Interval) * range.Interval;

			return true;

		}

		public static bool NormalizeScale(double minval, double maxval, int recommended_division, out ScaleRange range)
		{
			// Default steps per decade: 1, 2, 2.5, 5 and 10.
			var candicate = new double[] { 1, 2, 2.5, 5, 10 };

			return NormalizeScale(minval, maxval, recommended_division, candicate, out range);
		}

		/// <summary>
		/// Result of NormalizeScale. Equality compares all three fields exactly, and the hash
		/// combines the same three fields.
		/// </summary>
		public struct ScaleRange : IEquatable<ScaleRange>
		{
			public double Minval;
			public double Maxval;
			public double Interval;

			public override bool Equals(object obj)
			{
				return obj is ScaleRange && Equals((ScaleRange)obj);
			}
			public bool Equals(ScaleRange other)
			{
				return Minval == other.Minval && Maxval == other.Maxval && Interval == other.Interval;
			}
			public override int GetHashCode()
			{
				return HashCode.Combine(Minval, Maxval, Interval);
			}
			public static bool operator ==(ScaleRange x, ScaleRange y)
			{
				return x.Equals(y);
			}
			public static bool operator !=(ScaleRange x, ScaleRange y)
			{
				return !x.Equals(y);
			}

		}


		public static class QuadraticEquation
		{
			/// <summary>
			/// Holds the discriminant and zero, one or two roots; the no-root case reuses one
			/// shared empty array.
			/// </summary>
			public class Solution
			{
				private static readonly double[] NoRoots = Array.Empty<double>();
				public double[] Roots { get; }
				public double Discriminant { get; }
				public Solution(double d)
				{
					Discriminant = d;
					Roots = NoRoots;
				}
				public Solution(double d, double r)
				{
					Discriminant = d;
					Roots = new double[] { r };
				}
				public Solution(double d, double r1, double r2)
				{
					Discriminant = d;
					Roots = new double[] { r1, r2 };
				}
			}

			/// <summary>
			/// Solves a*x^2 + b*x + c = 0. A negative discriminant is checked first. When a is 0
			/// the discriminant is b*b, which is never negative, so the linear root -c/b is
			/// returned; if b is also 0 there are no roots, even when c is 0.
			/// </summary>
			public static Solution Solve(double a, double b, double c)
			{
				var d = b * b - 4 * a * c;
				if (d < 0)
				{
					return new Solution(d);
				}
				else if (a == 0)
				{
					if (b != 0)
						return new Solution(d, -c / b);
					else
						return new Solution(d);
				}
				else
				{
					var nb = -b;
					var ta = a + a;

					if (d == 0)
					{
						return new Solution(d, nb / ta);
					}
					else
					{
						var sd = Math.Sqrt(d);
						// Adds sd with the sign of -b, so the numerator never subtracts two nearly
						// equal values; the second root then comes from the product of roots, c/a.
						// For a=1, b=-3, c=2: d=1, x1=(3+1)/2=2, x2=2/(1*2)=1.
						var x1 = (b >= 0 ? nb - sd : nb + sd) / ta;
						var x2 = c / (a * x1);
						return new Solution(d, x1, x2);
					}
				}
			}
		}

		/// <summary>
		/// Antiderivatives of the named functions, each without the integration constant; for
		/// example, Log returns x ln x - x.
		/// </summary>
		public static class Integral
		{
			public static double Exp(double x) { return Math.Exp(x); }
			public static double Pow(double x, double y) { return Math.Pow(x, y) / Math.Log(x); }
			public static double Log(double x) { return x * Math.Log(x) - x; }

			public static double Sin(double x) { return -Math.Cos(x); }
			public static double Cos(double x) { return Math.Sin(x); }
			public static double Tan(double x) { return -Math.Log(Math.Abs(Math.Cos(x))); }
			public static double Csc(double x) { return -Math.Log(Math.Abs(MathEx.Csc(x) + MathEx.Cot(x))); }
			public static double Sec(double x) { return Math.Log(Math.Abs(MathEx.Sec(x) + Math.Tan(x))); }
			public static double Cot(double x) { return Math.Log(Math.Abs(Math.Sin(x))); }

			public static double Sinh(double x) { return Math.Cosh(x); }
			public static double Cosh(double x) { return Math.Sinh(x); }
			public static double Tanh(double x) { return Math.Log(Math.Cosh(x)); }
			public static double Csch(double x) { return Math.Log(Math.Abs(Math.Tanh(x * 0.5))); }
			public static double Sech(double x) { return Math.Atan(Math.Sinh(x)); }
			public static double Coth(double x) { return Math.Log(Math.Abs(Math.Sinh(x))); }
		}
	}
}
