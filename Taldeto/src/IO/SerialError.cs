namespace Taldeto.IO
{
    /// <summary>
    /// Specifies the errors that can occur in serial communications
    /// </summary>
    [System.CLSCompliant(true)]
    public enum SerialError
    {
        /// <summary>A framing error occurred</summary>
        Frame = 8,
        /// <summary>Character buffer overrun in the serial driver.</summary>
        Overrun = 2,
        /// <summary>Character buffer overrun in the system driver after attempt to store a character when read buffer is full.</summary>
        RxOver = 1,
        /// <summary>A parity error occurred on the port.</summary>
        RxParity = 4,
        /// <summary>This error occurs while the device is attempting to transmit a character, since the device manually controls the flow control status.</summary>
        TxFull = 256,
    }
}
