using System;

namespace Taldeto.IO
{
    /// <summary>
    /// A digital input point of a device, collected by the IOManager.
    /// </summary>
    [CLSCompliant(true)]
    public class DigitalInPoint
    {
    }
}
