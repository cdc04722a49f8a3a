using System;

namespace Taldeto.IO
{
    /// <summary>
    /// A CAN bus point of a device, collected by the IOManager.
    /// </summary>
    [CLSCompliant(true)]
    public class CanPoint
    {
    }
}
