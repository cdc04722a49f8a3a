namespace Taldeto.Threading
{
    /// <summary>
    /// The actions to be taken when the Watchdog timer expires.
    /// </summary>
    public enum WatchdogAction
    {
        /// <summary>
        /// None is zero, so an unset or default field means no action on expiry.
        /// </summary>
        None,
        KillProcess,
        ResetDevice,
    }
}
