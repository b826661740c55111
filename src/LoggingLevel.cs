/*
 * Logging levels as bit flags: each is a distinct power of two, so levels combine with bitwise OR,
 * and None (0) sets no bit.
 */
using System;

using System.Resources;
using System.Windows.Forms;

namespace Tallatix.Garmevo.DotNetControls
{
    #region Public Definitions

    /// <summary>
    /// Enum for the logging level
    /// </summary>
    [FlagsAttribute]
    public enum LoggingLevel
    {
        None = 0,
        LevelInfo = 1,
        LevelWarning = 2,
        LevelError = 4,
        LevelFunctionCall = 8,
        LevelAssert = 16,
        LevelException = 32,
        LevelParam = 64,
        LevelTrace = 128
    }
    #endregion
}
