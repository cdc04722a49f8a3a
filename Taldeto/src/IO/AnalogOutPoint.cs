using System;

namespace Taldeto.IO
{
    /// <summary>
    /// An analog output point of a device, collected by the IOManager.
    /// </summary>
    [CLSCompliant(true)]
    public class AnalogOutPoint
    {
    }
}
