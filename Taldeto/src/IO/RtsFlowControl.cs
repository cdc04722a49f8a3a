namespace Taldeto.IO
{
    /// <summary>
    /// Specifies RTS flow control options.
    /// </summary>
    [System.CLSCompliant(true)]
    public enum RtsFlowControl
    {
        /// <summary>
        /// Values number implicitly from zero in this order, so reordering changes any cast or
        /// stored value.
        /// </summary>
        Disabled,
        Enabled,
        Handshake,
        Toggle
    }
}
