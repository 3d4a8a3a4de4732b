namespace dormeTix.Core.ComponentModel
{
    /// <summary>
    /// Compares values and checks whether a value is in a range.
    /// </summary>
    internal interface IValueRangeComparer
    {
        /// <summary>
        /// This contract holds comparison and range checks on untyped values.
        /// </summary>
        int CompareOperands(object x, object y);

        int Compare(object x, object y);

        bool CompareRange(object obj, object minVal, object maxVal);
    }
}
