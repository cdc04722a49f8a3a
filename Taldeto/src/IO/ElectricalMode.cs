using System;

namespace Taldeto.IO
{
    /// <summary>
    /// Specifies the electrical interface a device drives on a serial port.
    /// </summary>
    [CLSCompliant(true)]
    public enum ElectricalMode
    {
        #region Members

        /// <summary>No mode; the value when no device accepts the port</summary>
        None = 0,
        /// <summary>RS-232 single ended lines</summary>
        Rs232,
        /// <summary>RS-422 full duplex differential lines</summary>
        Rs422,
        /// <summary>RS-485 half duplex differential lines</summary>
        Rs485

        #endregion // Members
    } // ElectricalMode
} // Taldeto.IO
