using System;

namespace Taldeto.IO
{
    /// <summary>
    /// Polarity for output lines
    /// </summary>
    [CLSCompliant(true)]
    public enum Polarity
    {
        #region Members

        /// <summary>Invalid Polarity</summary>
        Invalid = 0,
        /// <summary>Active High on an output line</summary>
        ActiveHigh,
        /// <summary>Active Low on an output line</summary>
        ActiveLow

        #endregion // Members
    } // Polarity
} // Taldeto.IO
