using System;

namespace dormeTix.Core.Platforms;

/// <summary>
/// Values combine as bit flags; the reserved entry covers the bits of 0xF000, so custom modes must
/// avoid 0x1000 through 0x8000.
/// </summary>
[Flags]
public enum ImmSentenceFlags : uint
{
    /// <summary>
    /// No special sentence mode
    /// </summary>
    IME_SMODE_NONE = 0x00000000,

    /// <summary>
    /// Treat pluarl clause
    /// </summary>
    IME_SMODE_PLAURALCLAUSE = 0x0001,

    /// <summary>
    /// Treat single conversion and not show candidate window automatically
    /// </summary>
    IME_SMODE_SINGLECONVERT = 0x0002,

    /// <summary>
    /// Generate conversions candidates automatically in this sentence mode
    /// </summary>
    IME_SMODE_AUTOMATIC = 0x0004,

    /// <summary>
    /// Vietnam only phrase auto prediction
    /// </summary>
    IME_SMODE_PHRASEPREDICT = 0x0008,

    /// <summary>
    /// Sentence input is used for conversation
    /// </summary>
    IME_SMODE_CONVERSATION = 0x0010,

    /// <summary>
    /// Reserved from (0xf000)
    /// </summary>
    IME_SMODE_RESERVED = 0x0000F000
}
