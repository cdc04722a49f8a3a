using System;

namespace Taldeto.IO
{
    /// <summary>
    /// A serial port point of a device, collected by the IOManager.
    /// </summary>
    [CLSCompliant(true)]
    public class SerialPoint
    {
    }
}
