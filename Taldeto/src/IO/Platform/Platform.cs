using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Taldeto.IO.Platform
{
    /// <summary>
    /// Base of the board plug-ins: a subclass enumerates the board in its constructor, fills the
    /// bus list and sets Enumerated when it succeeds.
    /// </summary>
    [CLSCompliant(true)]
    public abstract class Platform
    {
        /// <summary>
        /// The I2C buses found on the board.
        /// </summary>
        protected List<TwiBus> m_i2c = new List<TwiBus>();

        /// <summary>
        /// True once the board was found; PlatformManager takes the first platform that sets it.
        /// </summary>
        public bool Enumerated { get; protected set; }

        public ReadOnlyCollection<TwiBus> I2c {
            get { return m_i2c.AsReadOnly(); }
        }
    }
}
