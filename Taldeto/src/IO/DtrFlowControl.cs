namespace Taldeto.IO
{
    /// <summary>
    /// Specifies DTR flow control options.
    /// </summary>
    [System.CLSCompliant(true)]
    public enum DtrFlowControl
    {
        /// <summary>
        /// Values number implicitly from zero in this order, matching the two-bit DTR field of the
        /// Dcb flags.
        /// </summary>
        Disabled,
        Enabled,
        Handshake
    }
}
