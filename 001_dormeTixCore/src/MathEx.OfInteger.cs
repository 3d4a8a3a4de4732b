/*
 * Integer helpers for the MathEx partial class: packed-decimal byte conversion, integer powers by
 * repeated squaring, decimal digit counts found with comparison trees, power-of-two tests and
 * rounding by bit smearing, and wrapping of angles into [0, 360) or [-180, 180) for double, float
 * and int. Each method is static and stands alone, with no shared state. The 180 variants try a
 * range check first and only then call the matching 360 variant.
 */
namespace dormeTix.Core
{
	partial class MathEx
	{
		/// <summary>
		/// The high nibble is read as tens and the low nibble as units, so 0x42 becomes 42.
		/// </summary>
		public static byte FromBcd(this byte value)
		{
			return (byte)(((value >> 4) & 15) * 10 + (value & 15));
		}

		/// <summary>
		/// Inverse of FromBcd: 42 becomes 0x42, and the round trip holds for values 0 to 99.
		/// </summary>
		public static byte ToBcd(this byte value)
		{
			return (byte)(((value / 10) << 4) | (value % 10));
		}

		/// <summary>
		/// An even n squares the base and halves n, and an odd n multiplies the base into r. For
		/// 3^5: r=3, n=4; x=9, n=2; x=81, n=1; r=243. An n of zero or below returns 1.
		/// </summary>
		public static int Pow(int x, int n)
		{
			int r = 1;
			while (n > 0) {
				if ((n & 1) == 0) {
					x *= x; n >>= 1;
				} else {
					r *= x; --n;
				}
			}
			return r;
		}

		public static long Pow(long x, int n)
		{
			long r = 1;
			while (n > 0) {
				if ((n & 1) == 0) {
					x *= x; n >>= 1;
				} else {
					r *= x; --n;
				}
			}
			return r;
		}


		/// <summary>
		/// Returns floor(log10 n), which is the digit count minus one, and 0 for n = 0. The
		/// comparison tree needs at most four tests.
		/// </summary>
		public static int Log10(uint n)
		{
			if (n < 100000u) {
				if (n < 100u) {
					if (n < 10u) return 0;
					else return 1;
				} else {
					if (n < 10000u) {
						if (n < 1000u) return 2;
						return 3;
					} else return 4;
				}
			} else {
				if (n < 10000000u) {
					if (n < 1000000u) return 5;
					else return 6;
				} else {
					if (n < 1000000000u) {
						if (n < 100000000u) return 7;
						else return 8;
					} else return 9;
				}
			}
		}

		public static int Log10(int n)
		{
			// Negative inputs are measured by magnitude, so -250 gives 2.
			return Log10((uint)(n >= 0 ? n : -n));
		}

		public static int Log10(ulong n)
		{
			// uint tops out near 4.29e9, so values above it and below 1e10 give 9 directly, and
			// anything from 1e10 upward is divided down first. The highest ulong gives 19.
			if (n < 10000000000ul) {
				return n > uint.MaxValue ? 9 : Log10((uint)n);
			} else return Log10((uint)(n / 10000000000ul)) + 10;
		}

		public static int Log10(long n)
		{
			return Log10((ulong)(n >= 0 ? n : -n));
		}





		public static bool IsPowerOf2(int x)
		{
			// A power of two has exactly one set bit, so x & (x - 1) clears it to zero; the x > 0
			// test rejects zero and negatives.
			return (x > 0) && ((x & (x - 1)) == 0);
		}

		public static bool IsPowerOf2(uint x)
		{
			return (x > 0) && ((x & (x - 1)) == 0);
		}

		public static bool IsPowerOf2(long x)
		{
			return (x > 0) && ((x & (x - 1)) == 0);
		}

		public static bool IsPowerOf2(ulong x)
		{
			return (x > 0) && ((x & (x - 1)) == 0);
		}

		/// <summary>
		/// Rounds up to the smallest power of two not below x. Subtracting one keeps exact powers
		/// unchanged, the shifts copy the top set bit into every lower bit, and adding one carries
		/// into the next power: 5 becomes 4, smears to 7 and returns 8, while 8 stays 8.
		/// </summary>
		public static int NextPowerOf2(int x)
		{
			if (x == 0) return 1;
			x = x - 1;
			x |= x >> 1;
			x |= x >> 2;
			x |= x >> 4;
			x |= x >> 8;
			x |= x >> 16;
			return x + 1;
		}

		public static uint NextPowerOf2(uint x)
		{
			if (x == 0) return 1;
			x = x - 1;
			x |= x >> 1;
			x |= x >> 2;
			x |= x >> 4;
			x |= x >> 8;
			x |= x >> 16;
			return x + 1;
		}

		public static long NextPowerOf2(long x)
		{
			if (x == 0) return 1;

			x = x - 1;
			x |= x >> 1;
			x |= x >> 2;
			x |= x >> 4;
			x |= x >> 8;
			x |= x >> 16;
			x |= x >> 32;

			return x + 1;
		}

		public static ulong NextPowerOf2(ulong x)
		{
			if (x == 0) return 1;

			x = x - 1;
			x |= x >> 1;
			x |= x >> 2;
			x |= x >> 4;
			x |= x >> 8;
			x |= x >> 16;
			x |= x >> 32;

			return x + 1;
		}



		public static double Normalize360(double d)
		{
			if (d >= 0 && d < 360)
				return d;

			// The % operator keeps the dividend's sign, so -30 % 360 is -30, and adding 360 gives
			// 330.
			d %= 360;
			return d >= 0 ? d : d + 360;
		}

		public static double Normalize180(double d)
		{
			if (d >= -180 && d < 180)
				return d;

			d = Normalize360(d);
			// Values from 180 upward fold below zero, so 200 becomes -160 and -190 becomes 170.
			return d < 180 ? d : d - 360;
		}

		public static float Normalize360(float d)
		{
			if (d >= 0 && d < 360)
				return d;

			d %= 360;
			return d >= 0 ? d : d + 360;
		}

		public static float Normalize180(float d)
		{
			if (d >= -180 && d < 180)
				return d;

			d = Normalize360(d);
			return d < 180 ? d : d - 360;
		}

		public static int Normalize360(int d)
		{
			if (d >= 0 && d < 360)
				return d;

			d %= 360;
			return d >= 0 ? d : d + 360;
		}

		public static int Normalize180(int d)
		{
			if (d >= -180 && d < 180)
				return d;

			d = Normalize360(d);
			return d < 180 ? d : d - 360;
		}
	}
}
