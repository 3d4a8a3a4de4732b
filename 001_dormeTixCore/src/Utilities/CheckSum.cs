namespace dormeTix.Core.Utilities
{
    public static class CheckSum
    {
        /// <summary>
        /// CheckSum algorithm
        /// </summary>
        /// <param name="data">Data block</param>
        /// <param name="index">Data start offset</param>
        /// <param name="count">Data length</param>
        /// <returns>CheckSum byte result</returns>
        public static byte Calc(byte[] data, int index, int count)
        {
            byte sum = 0;
            // The end bound is computed once before index starts advancing. A count of zero or
            // less returns 0.
            for (int end = index + count;index < end;index++)
            {
                // Byte addition wraps modulo 256, so for example 200 + 100 gives 44.
                sum += data[index];
            }
            return sum;
        }
    }
}
