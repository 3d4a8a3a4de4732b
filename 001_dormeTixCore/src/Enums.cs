namespace dormeTix.Core
{
    /// <summary>
    /// Sign enum
    /// </summary>
    public enum Sign
    {
        /// <summary>
        /// Negative
        /// </summary>
        Negative = -1,
        /// <summary>
        /// Zero
        /// </summary>
        Zero = 0,
        /// <summary>
        /// Positive
        /// </summary>
        Positive = 1
    }
    /// <summary>
    /// Orientation enum
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Undefined
        /// </summary>
        NIL = 0,
        /// <summary>
        /// Right handed counter-clockwise. Same as LHCW, LHLeft
        /// </summary>
        RHCCW = 1,

        /// <summary>
        /// Right handed clockwise. Same as LHCCW LHRight
        /// </summary>
        RHCW = -1,

        /// <summary>
        /// Right handed left. Same as RHCW
        /// </summary>
        RHLeft = -1,

        /// <summary>
        /// Right handed right. Same as LHLeft RHCCW
        /// </summary>
        RHRight = 1,

        /// <summary>
        /// Left handed counter-clockwise. Same as RHCW RHLeft
        /// </summary>
        LHCCW = -1,

        /// <summary>
        /// Left handed clockwise. Same as RHCCW RHRight
        /// </summary>
        LHCW = 1,

        /// <summary>
        /// Left handed left. Same as RHRight RHCCW
        /// </summary>
        LHLeft = 1,

        /// <summary>
        /// Left handed right. Same as RHLeft RHCW
        /// </summary>
        LHRight = -1

    }
}
