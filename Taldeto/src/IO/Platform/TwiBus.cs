using System;

namespace Taldeto.IO.Platform
{
    /// <summary>
    /// One two-wire (I2C) bus of a platform. Read and Write are required of every bus; the
    /// register and combined transfers are optional and throw NotSupportedException unless a bus
    /// overrides them. Buses sort by Identifier.
    /// </summary>
    [CLSCompliant(true)]
    public abstract class TwiBus : IComparable<TwiBus>
    {
        #region Properties

        /// <summary>
        /// Names the bus, e.g. "SMBUS 0".
        /// </summary>
        public string Identifier { get; protected set; }

        public bool CanRead { get; protected set; }

        public bool CanWrite { get; protected set; }

        public bool CanReadRegister { get; protected set; }

        public bool CanWriteRegister { get; protected set; }

        public bool CanReadWrite { get; protected set; }

        #endregion

        #region Required Members

        public abstract byte[] Read(int address, int length);

        public abstract void Write(int address, byte[] data);

        #endregion

        #region Optional Members

        public virtual byte ReadRegister(int address, int register)
        {
            throw new NotSupportedException();
        }

        public virtual void WriteRegister(int address, int register, byte data)
        {
            throw new NotSupportedException();
        }

        public virtual byte[] ReadWrite(int address, byte[] data)
        {
            throw new NotSupportedException();
        }

        #endregion

        public int CompareTo(TwiBus other)
        {
            return String.CompareOrdinal(Identifier, other.Identifier);
        }
    }
}
