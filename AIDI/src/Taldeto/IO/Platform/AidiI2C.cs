/*
 * Exposes one I2C controller of an already open AidiLib board as a TwiBus. The constructor checks
 * the library and index and builds an identifier, then each operation forwards to the library with
 * the stored index. The library instance is passed in, so every bus of a board shares it.
 */
namespace Taldeto.IO.Platform
{
    using Norrotec.ComExpress.Aidi;
    using System;

    internal class AidiI2C : TwiBus
    {
        private AidiLib m_lib;
        private int m_index;

        internal AidiI2C(AidiLib lib, int index)
        {
            if ((lib == null) || !lib.BoardIsOpen)
            {
                throw new ArgumentException("Invalid Aidi wrapper.", "lib");
            }
            this.m_lib = lib;
            // Valid indexes run from 0 to count minus one; with three controllers, 0, 1 and 2 pass
            // and 3 throws.
            int count = this.m_lib.I2CCount();
            if ((index < 0) || (index >= count))
            {
                throw new ArgumentException("Invalid I2C bus controller.", "index");
            }
            this.m_index = index;
            string busType = this.m_lib.I2CGetType(this.m_index);
            int instance = this.m_lib.I2CGetTypeInstance(this.m_index);
            // This NotSupportedException is what AidiPlatform's loop catches to skip the bus.
            if (busType == "UNKNOWN")
            {
                throw new NotSupportedException("I2C bus type not supported.");
            }
            // Type and instance form the identifier, e.g. type T with instance 1 gives "T 1".
            base.Identifier = $"{busType} {instance}";
            base.CanRead = base.CanWrite = base.CanReadRegister = base.CanWriteRegister = base.CanReadWrite = true;
        }

        public override byte[] Read(int address, int length)
        {
            return this.m_lib.I2CRead(this.m_index, address, length);
        }

        public override byte[] ReadWrite(int address, byte[] data)
        {
            return this.m_lib.I2CReadWrite(this.m_index, address, data);
        }

        public override byte ReadRegister(int address, int register)
        {
            return this.m_lib.I2CReadRegister(this.m_index, address, register);
        }

        public override void Write(int address, byte[] data)
        {
            // The whole array is written, since its length is passed as the byte count.
            this.m_lib.I2CWrite(this.m_index, address, data, data.Length);
        }

        public override void WriteRegister(int address, int register, byte data)
        {
            this.m_lib.I2CWriteRegister(this.m_index, address, register, data);
        }
    }
}
