using System;

namespace Taldeto.IO
{
    /// <summary>
    /// A counter point of a device, collected by the IOManager.
    /// </summary>
    [CLSCompliant(true)]
    public class Counter
    {
    }
}
