using System;

namespace Taldeto.IO
{
    /// <summary>
    /// Specifies the parity bit for a SerialPort object.
    /// </summary>
    [CLSCompliant(true)]
    public enum Parity
    {
        #region Members

        /// <summary>No parity check occurs.</summary>
        None = 0,
        /// <summary>Sets the parity bit so that the count of bits set is an odd number.</summary>
        Odd,
        /// <summary>Sets the parity bit so that the count of bits set is an even number.</summary>
        Even,
        /// <summary>Leaves the parity bit set to 1.</summary>
        Mark,
        /// <summary>Leaves the parity bit set to 0.</summary>
        Space

        #endregion // Members
    } // Parity
} // Taldeto.IO
