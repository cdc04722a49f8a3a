/*
 * Exposes one I2C bus of an already opened CgosLib board as a TwiBus. The constructor validates
 * the library and index and builds the Identifier. Every read and write forwards to the matching
 * CgosLib call with the stored bus index.
 */
using System;

namespace Taldeto.IO.Platform
{
    class CgosI2C : TwiBus
    {
        Norrotec.ComExpress.Cgos.CgosLib m_lib;
        int m_index;

        internal CgosI2C(Norrotec.ComExpress.Cgos.CgosLib lib, int index)
        {
            // The board must already be opened by the caller.
            if (lib == null || !lib.BoardIsOpen)
            {
                throw new ArgumentException("Invalid Cgos wrapper.", "lib");
            }
            m_lib = lib;

            int count = m_lib.I2CCount();
            // Valid indices run from 0 to count-1, so with count 2 an index of 2 is rejected.
            if (index < 0 || index >= count)
            {
                throw new ArgumentException("Invalid I2C bus controller.", "index");
            }
            m_index = index;

            string i2cType = m_lib.I2CGetType(m_index);
            int instance = m_lib.I2CGetTypeInstance(m_index);
            if (i2cType == "UNKNOWN")
            {
                throw new System.NotSupportedException("I2C bus type not supported.");
            }
            // For example, instance 1 gives the type name followed by " 1".
            Identifier = string.Format("{0} {1}", i2cType, instance);

            // All capability flags are set because every optional member below is overridden.
            CanRead = CanWrite = CanReadRegister = CanWriteRegister = CanReadWrite = true;
        }

        #region Required Members

        public override byte[] Read(int address, int length)
        {
            return m_lib.I2CRead(m_index, address, length);
        }

        public override void Write(int address, byte[] data)
        {
            // The whole array is written, with its own length as the byte count.
            m_lib.I2CWrite(m_index, address, data, data.Length);
        }

        #endregion

        #region Optional Members

        public override byte ReadRegister(int address, int register)
        {
            return m_lib.I2CReadRegister(m_index, address, register);
        }

        public override void WriteRegister(int address, int register, byte data)
        {
            m_lib.I2CWriteRegister(m_index, address, register, data);
        }

        public override byte[] ReadWrite(int address, byte[] data)
        {
            return m_lib.I2CReadWrite(m_index, address, data);
        }
        
        #endregion
    }
}
