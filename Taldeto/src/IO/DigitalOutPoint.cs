using System;

namespace Taldeto.IO
{
    /// <summary>
    /// A digital output point of a device, collected by the IOManager.
    /// </summary>
    [CLSCompliant(true)]
    public class DigitalOutPoint
    {
    }
}
