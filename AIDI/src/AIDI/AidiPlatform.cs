/*
 * Opens the first CPU-class board through AidiLib, wraps each I2C controller it reports as an
 * AidiI2C bus, then sorts the base platform's list and marks it enumerated. Any failure along the
 * way closes the board if it was opened, drops the library and leaves Enumerated false.
 */
namespace AIDI
{
    using Norrotec.ComExpress.Aidi;
    using System;
    using Taldeto.IO.Platform;

    public class AidiPlatform : Platform
    {
        private AidiLib m_lib;

        public AidiPlatform()
        {
            try
            {
                this.m_lib = new AidiLib();
                if (this.m_lib.BoardCount(AidiLib.AIDI_BOARD_CLASS_CPU) < 1)
                {
                    throw new Exception("No Aidi hardware detected.");
                }
                this.m_lib.BoardOpen(AidiLib.AIDI_BOARD_CLASS_CPU, 0);
                for (int i = 0; i < this.m_lib.I2CCount(); i++)
                {
                    try
                    {
                        // A controller whose constructor throws, such as one of type "UNKNOWN", is
                        // skipped so the remaining buses are still added.
                        base.m_i2c.Add(new AidiI2C(this.m_lib, i));
                    }
                    catch (Exception)
                    {
                    }
                }
                base.m_i2c.Sort();
                base.Enumerated = true;
            }
            catch (Exception)
            {
                // The board may not be open yet, for example when the board count was zero.
                if ((this.m_lib != null) && this.m_lib.BoardIsOpen)
                {
                    this.m_lib.BoardClose();
                }
                this.m_lib = null;
                base.Enumerated = false;
            }
        }
    }
}
