/*
 * Enums for native input method calls. Two are Flags enums of combinable bits, with aliases
 * sharing values. The other two, candidate styles and notify codes, are plain numbered codes.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Platforms
{
    /// <summary>
    /// flags.
    /// </summary>
    [Flags]
    public enum ImmAssociateContextExFlags : int
    {
        IACE_CHILDREN = (0x0001),
        IACE_DEFAULT = (0x0010),
        IACE_IGNORENOCONTEXT = (0x0020)
    }

    /// <summary>
    /// Several names alias one value, so converting a value back to a name is ambiguous.
    /// </summary>
    [Flags]
    public enum ImmConversionFlags : uint
    {
        // char
        IME_CMODE_ALPHANUMERIC = 0x0000,
        // lang
        IME_CMODE_NATIVE = 0x0001,
        /// <summary>
        /// Chinese, Hangul and Japanese all equal IME_CMODE_NATIVE (1).
        /// </summary>
        IME_CMODE_CHINESE = IME_CMODE_NATIVE,
        IME_CMODE_HANGUL = IME_CMODE_NATIVE,
        IME_CMODE_JAPANESE = IME_CMODE_NATIVE,

        // char
        IME_CMODE_KATAKANA = 0x0002,  // only effect under IME_CMODE_NATIVE
        // lang
        IME_CMODE_LANGUAGE = 0x0003,

        // width
        IME_CMODE_FULLSHAPE = 0x0008,

        // form
        IME_CMODE_ROMAN = 0x0010,

        IME_CMODE_CHARCODE = 0x0020,
        IME_CMODE_HANJACONVERT = 0x0040,

        /// <summary>
        /// IME_CMODE_HANGEUL is another alias of NATIVE. From SOFTKBD up to FIXED, each member is
        /// its own bit.
        /// </summary>
        IME_CMODE_HANGEUL = IME_CMODE_NATIVE,
        IME_CMODE_SOFTKBD = 0x0080,
        IME_CMODE_NOCONVERSION = 0x0100,
        IME_CMODE_EUDC = 0x0200,
        IME_CMODE_SYMBOL = 0x0400,
        IME_CMODE_FIXED = 0x0800,

        /// <summary>
        /// The top four bits (0xF0000000) as a single mask value.
        /// </summary>
        IME_CMODE_RESERVED = unchecked((uint)0xF0000000)
    }

    /// <summary>
    /// This enum has no Flags attribute; values 0 to 5 are distinct styles, not bits.
    /// </summary>
    public enum ImmCandidateStyles : uint
    {
        IME_CAND_UNKNOWN = 0x0000,
        IME_CAND_READ = 0x0001,
        IME_CAND_CODE = 0x0002,
        IME_CAND_MEANING = 0x0003,
        IME_CAND_RADICAL = 0x0004,
        IME_CAND_STROKE = 0x0005
    }

    // WM_IME_NOTIFY 
    public enum ImmNotifyMessages : uint
    {
        ///<summary>close candidate window</summary>
        IMN_CLOSECANDIDATE = 4,
        /// <summary>lParam: UI id
        /// wParam : candidate list array index which will be displayed.  Indexes is begin with 0.</summary>
        IMN_CHANGECANDIDATE = 3,
        /// <summary>
        /// The codes are listed out of numeric order, but together the members cover 1 through 14
        /// with no value repeated.
        /// </summary>
        IMN_CLOSESTATUSWINDOW = 1,
        IMN_GUIDELINE = 13,
        IMN_OPENCANDIDATE = 5,
        IMN_OPENSTATUSWINDOW = 2,

        IMN_PRIVATE = 14,  //There is no description for IMN_PRIVATE.
        IMN_SETCANDIDATEPOS = 9,
        IMN_SETCOMPOSITIONFONT = 10,
        IMN_SETCOMPOSITIONWINDOW = 11,
        IMN_SETCONVERSIONMODE = 6,
        IMN_SETOPENSTATUS = 8,
        IMN_SETSENTENCEMODE = 7,
        IMN_SETSTATUSWINDOWPOS = 12,

    }
}
