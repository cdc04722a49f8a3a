namespace Taldeto.Protocols
{
    /// <summary>
    /// The interface type of the connection to a device
    /// </summary>
    public enum InterfaceType
    {
        #region Members

        /// <summary>The interface is invalid</summary>
        Invalid = 0,
        /// <summary>The interface is a serial port</summary>
        Serial = 1,
        /// <summary>The interface is a network interface (IP/TCP or IP/UDP)</summary>
        Tcp = 2,

        #endregion // Members
    } // InterfaceType enum
} // Taldeto.Protocols namespace
