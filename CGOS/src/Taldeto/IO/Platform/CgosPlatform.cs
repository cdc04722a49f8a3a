/*
 * Opens the first CPU-class board through CgosLib, adds a CgosI2C for each bus index that
 * constructs without error, and sorts them. On any failure an opened board is closed, the library
 * field is cleared and Enumerated stays false.
 */
using System;

namespace Taldeto.IO.Platform
{
    public class CgosPlatform : Platform
    {
        Norrotec.ComExpress.Cgos.CgosLib m_lib;

        public CgosPlatform()
        {
            try
            {
                m_lib = new Norrotec.ComExpress.Cgos.CgosLib();

                if (m_lib.BoardCount(Norrotec.ComExpress.Cgos.CgosLib.BoardClass.Cpu) < 1)
                {
                    throw new Exception("No Cgos hardware detected.");
                }

                m_lib.BoardOpen(Norrotec.ComExpress.Cgos.CgosLib.BoardClass.Cpu, 0);

                for (int i = 0; i < m_lib.I2CCount(); i++)
                {
                    try
                    {
                        // Buses that throw, such as UNKNOWN types, are skipped.
                        m_i2c.Add(new CgosI2C(m_lib, i));
                    }
                    catch (Exception e) { }
                }
                m_i2c.Sort();

                Enumerated = true;
            }
            catch (Exception e)
            {
                if (m_lib != null && m_lib.BoardIsOpen)
                {
                    m_lib.BoardClose();
                }

                m_lib = null;
                Enumerated = false;
            }
        }
    }
}
