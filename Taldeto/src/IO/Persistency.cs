using System;

namespace Taldeto.IO
{
    /// <summary>
    /// Persistency mode for output lines
    /// </summary>
    [CLSCompliant(true)]
    public enum Persistency
    {
        #region Members

        /// <summary>Invalid state</summary>
        Invalid = 0,
        /// <summary>Persistent state, state remains until written</summary>
        Persistent,
        /// <summary>Non persistent state, state reverts after write</summary>
        NonPersistent,

        #endregion // Members
    } // Persistency
} // Taldeto.IO
