using System;

using Taldeto.Native;

namespace Taldeto.IO
{
    /// <summary>
    /// A stream over a Win32 file handle, opened on a device location such as a serial port.
    /// </summary>
    [CLSCompliant(true)]
    public abstract class FileStream : System.IO.Stream
    {
        #region Variables

        int m_handle;                               //the Win32 handle, INVALID_HANDLE_VALUE while closed

        #endregion

        #region Constructors

        protected FileStream(string location)
        {
            Location = location;
            m_handle = Win32.INVALID_HANDLE_VALUE;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The device or file name handed to CreateFile on Open.
        /// </summary>
        public string Location { get; set; }

        public int Handle
        {
            get { return m_handle; }
        }

        public bool IsOpen
        {
            get { return m_handle != Win32.INVALID_HANDLE_VALUE; }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the existing Location for reading and writing; a failure throws the Win32 error.
        /// </summary>
        public virtual void Open()
        {
            m_handle = Win32.CreateFile(Location, Win32.GENERIC_READ_WRITE, 0, 0, Win32.OPEN_EXISTING, 0, 0);
            if (m_handle == Win32.INVALID_HANDLE_VALUE)
                Win32.ThrowWin32Exception();
        }

        public override void Close()
        {
            if (IsOpen)
                Win32.CloseHandle(m_handle);
            m_handle = Win32.INVALID_HANDLE_VALUE;
        }

        public override unsafe int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead = 0;
            fixed (byte* bytes = buffer)
            {
                if (!Win32.ReadFile(m_handle, bytes + offset, count, ref bytesRead, 0))
                    Win32.ThrowWin32Exception();
            }
            return bytesRead;
        }

        public override unsafe void Write(byte[] buffer, int offset, int count)
        {
            int bytesWritten = 0;
            fixed (byte* bytes = buffer)
            {
                if (!Win32.WriteFile(m_handle, bytes + offset, count, ref bytesWritten, 0))
                    Win32.ThrowWin32Exception();
            }
        }

        #endregion
    }
}
