using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;

namespace Taldeto.Native
{
	/// <summary>
	/// This is basic (probably incomplete) support to make Win32 calls cleanly and easily
	/// on Windows CE or desktop Windows.  Most public Win32 calls seen here are designed to
	/// simplify making calls in Win32 but on whatever platform you are running.  The user
	/// should simply use calls that need to go to Win32 here!
	/// </summary>
	public class Win32
	{
		#region Constants
		/// <summary>
		/// FILE_FLAG_OVERLAPPED
		/// </summary>
		public const uint FILE_FLAG_OVERLAPPED = 0x40000000;

		/// <summary>
		/// GENERIC_READ
		/// </summary>
		public const uint GENERIC_READ = 0x80000000;

		/// <summary>
		/// GENERIC_READ|GENERIC_WRITE
		/// </summary>
		public const uint GENERIC_READ_WRITE = 0xc0000000;
		/// <summary>
		/// GENERIC_WRITE
		/// </summary>
		public const uint GENERIC_WRITE = 0x40000000;

		// handle constants
		/// <summary>
		/// INVALID_HANDLE_VALUE
		/// </summary>
		public const int INVALID_HANDLE_VALUE = -1;
		// CTL_CODE
		/// <summary>
		/// FILE_DEVICE_UNKNOWN
		/// </summary>
		public const uint FILE_DEVICE_UNKNOWN = 0x00000022;
		/// <summary>
		/// FILE_DEVICE_SERIAL_PORT
		/// </summary>
		public const uint FILE_DEVICE_SERIAL_PORT = 0x0000001b;
		/// <summary>
		/// FILE_DEVICE_HAL
		/// </summary>
		public const uint FILE_DEVICE_HAL = 0x00000101;
		/// <summary>
		/// METHOD_BUFFERED
		/// </summary>
		public const uint METHOD_BUFFERED = 0x00000000;
		/// <summary>
		/// FILE_WRITE_ACCESS
		/// </summary>
		public const uint FILE_WRITE_ACCESS = 0x0002;
		/// <summary>
		///  FILE_READ_ACCESS
		/// </summary>
		public const uint FILE_READ_ACCESS = 0x0001;
		/// <summary>
		/// FILE_ANY_ACCESS
		/// </summary>
		public const uint FILE_ANY_ACCESS = 0x0000;


		// The parameter for creationDisposition is one of the following values, which specify 
		// whether to create a new file or open an existing file
		/// <summary>
		/// CREATE_NEW
		/// </summary>
		public const int CREATE_NEW = 1;
		/// <summary>
		/// CREATE_ALWAYS
		/// </summary>
		public const int CREATE_ALWAYS = 2;
		/// <summary>
		/// OPEN_EXISTING
		/// </summary>
		public const int OPEN_EXISTING = 3;
		/// <summary>
		/// OPEN_ALWAYS
		/// </summary>
		public const int OPEN_ALWAYS = 4;
		/// <summary>
		/// TRUNCATE_EXISTING
		/// </summary>
		public const int TRUNCATE_EXISTING = 5;
		/// <summary>
		/// FILE_FLAG_DELETE_ON_CLOSE
		/// </summary>
		public const int FILE_FLAG_DELETE_ON_CLOSE = 0x04000000;

		/// <summary>
		/// FILE_SHARE_DELETE
		/// </summary>
		public const int FILE_SHARE_DELETE = 0x04;
		/// <summary>
		/// FILE_SHARE_READ   
		/// </summary>
		public const int FILE_SHARE_READ = 0x01;

		/// <summary>
		/// FILE_SHARE_WRITE   
		/// </summary>
		public const int FILE_SHARE_WRITE = 0x02;
		/// <summary>
		/// FILE_SHARE_READ|FILE_SHARE_WRITE   
		/// </summary>
		public const int FILE_SHARE_READ_WRITE = 0x03;


        #region Win32 Error Codes
        public const uint ERROR_ACCESS_DENIED = 5;
        public const uint ERROR_FILE_NOT_FOUND = 2;
        public const uint ERROR_INVALID_NAME = 123;

        /// <summary>
        /// There was likely a timeout reading/writing a file from the serial device.
        /// </summary>
        public const uint ERROR_IO_INCOMPLETE = 996;
        public const uint ERROR_IO_PENDING = 997;
        #endregion


		#region Serial Port-specific IOCTLs
		/// <summary>
		/// Break Errors Mask
		/// </summary>
		public const int CE_BREAK = 0x0010;
		/// <summary>
		/// Serial Framing Error
		/// </summary>
		public const int CE_DNS = 0x0800;
		/// <summary>
		/// Serial Framing Error
		/// </summary>
		public const int CE_FRAME = 0x0008;
		/// <summary>
		/// I/O Error
		/// </summary>
		public const int CE_IOE = 0x0400;
		/// <summary>
		/// Mode Error
		/// </summary>
		public const int CE_MODE = 0x8000;
		/// <summary>
		/// Serial port out-of-physical paper error (only used on printers)
		/// </summary>
		public const int CE_OOP = 0x1000;
		/// <summary>
		/// Serial Overrun Error
		/// </summary>
		public const int CE_OVERRUN = 0x0002;
		/// <summary>
		/// Printer-Time Out error (only used on printers)
		/// </summary>
		public const int CE_PTO = 0x0200;
		/// <summary>
		/// Receive Queue overflow
		/// </summary>
		public const int CE_RXOVER = 0x0001;
		/// <summary>
		/// Serial Parity error
		/// </summary>
		public const int CE_RXPARITY = 0x0004;
		/// <summary>
		/// Transmit Queue full Error. The driver cannot queue a write request because there 
		/// is no room for data in the transmit queue. No bytes were written to the transmit queue.
		/// </summary>
		public const int CE_TXFULL = 0x0100;
		#endregion


		#region Serial Port Events
		/// <summary>
		/// No event
		/// </summary>
		public const UInt32 EV_NONE = 0x0000;
		/// <summary>
		/// A break was detected on input.
		/// </summary>
		public const UInt32 EV_BREAK = 0x0040;
		/// <summary>
		/// The CTS (clear-to-send) signal changed state.
		/// </summary>
		public const UInt32 EV_CTS = 0x0008;
		/// <summary>
		/// The DSR (data-set-ready) signal changed state.
		/// </summary>
		public const UInt32 EV_DSR = 16;
		/// <summary>
		/// A line-status error occurred. Line-status errors are CE_FRAME, CE_OVERRUN, 
		/// and CE_RXPARITY. A CE_BREAK is not an error per se and would not cause EV_ERR 
		/// to be sent.
		/// </summary>
		public const UInt32 EV_ERR = 0x0080;
		/// <summary>
		/// A specified event character was received and placed in the input buffer.
		/// </summary>
		public const UInt32 EV_EVENT1 = 0x0800;
		/// <summary>
		/// A second specified event character was received and placed in the input buffer.
		/// </summary>
		public const UInt32 EV_EVENT2 = 0x1000;

		/// <summary>
		/// A printer error occurred.
		/// </summary>
		public const UInt32 EV_PERR = 0x0200;
		/// <summary>
		/// A ring indicator was detected.
		/// </summary>
		public const UInt32 EV_RING = 0x0100;
		/// <summary>
		/// The RLSD (receive-line-signal-detect) signal changed state. Restricted use; not supported in Windows CE 3.0.
		/// </summary>
		public const UInt32 EV_RLSD = 0x0020;
		/// <summary>
		/// After the input buffer has been emptied, a character is received.
		/// </summary>
		public const UInt32 EV_RX80FULL = 0x0400;
		/// <summary>
		/// 	 A character was received and placed in the input buffer.
		/// </summary>
		public const UInt32 EV_RXCHAR = 0x0001;
		/// <summary>
		/// 	 The event character was received and placed in the input buffer.
		/// </summary>
		public const UInt32 EV_RXFLAG = 0x0002;

		/// <summary>
		/// 	 The last character in the output buffer was sent.
		/// </summary>
		public const UInt32 EV_TXEMPTY = 0x0004;
		#endregion


		#region Serial Port Modem Status bits
		/// <summary>
		/// Clear to send is high
		/// </summary>
		public const UInt32 MS_CTS_ON = 0x0010;

		/// <summary>
		/// Data set ready is high
		/// </summary>
		public const UInt32 MS_DSR_ON = 0x0020;

		/// <summary>
		/// Ring Indicator is high
		/// </summary>
		public const UInt32 MS_RING_ON = 0x0040;

		/// <summary>
		/// Receive line signal detected
		/// </summary>
		public const UInt32 MS_RLSD_ON = 0x0080;
		#endregion


		#region SerialPort Escape Character Functions
		/// <summary>
		/// Restores a character typically CLR_DTR, CLR_RTS, SET_DTR, SET_RTS, SET_XOFF, 
		/// SET_XON, SETBREAK or CLRBREAK.
		/// </summary>
		public const int CLRBREAK = 9;
		/// <summary>
		/// Clear data terminal ready (DTR) control signal.
		/// </summary>
		public const int CLRDTR = 6;
		/// <summary>
		/// Clear IR transmitter.
		/// </summary>
		public const int CLRIR = 11;
		/// <summary>
		/// Clear request to send (RTS) control signal.
		/// </summary>
		public const int CLRRTS = 4;
		/// <summary>
		/// Suspend character transmission and place the transmission line in a break state 
		/// until the ClearCommBreak function is called (or EscapeCommFunction is called 
		/// with the CLRBREAK value).
		/// </summary>
		public const int SETBREAK = 8;
		/// <summary>
		/// Send the data terminal ready (DTR) signal.
		/// </summary>
		public const int SETDTR = 5;
		/// <summary>
		/// 	 Begin sending IR signal.
		/// </summary>
		public const int SETIR = 10;
		/// <summary>
		/// Send the request to send (RTS) signal.
		/// </summary>
		public const int SETRTS = 3;
		/// <summary>
		/// Cause transmit to act as though an XOFF character has been received.
		/// </summary>
		public const int SETXOFF = 1;
		/// <summary>
		/// Cause transmit to act as though an XON character has been received.
		/// </summary>
		public const int SETXON = 2;
		/// <summary>
		/// 	 Reset the device.
		/// </summary>
		public const int RESETDEV = 7;
		#endregion


		#region Serial Port Purging functions
		/// <summary>
		/// Terminate all outstanding read operations.
		/// </summary>
		public const int PURGE_RXABORT = 0x0002;
		/// <summary>
		/// Purge the input buffer.
		/// </summary>
		public const int PURGE_RXCLEAR = 0x0008;
		/// <summary>
		/// Terminate all outstanding write operations.
		/// </summary>
		public const int PURGE_TXABORT = 0x0001;
		/// <summary>
		/// Purge the output buffer.
		/// </summary>
		public const int PURGE_TXCLEAR = 0x0004;
		#endregion


		#region Flow Control Constants
		/// <summary>
		/// 	 Any flow control mask.
		/// </summary>
		public const UInt32 FLAG_XMASK = 0x380;

		/// <summary>
		/// 	 No XON/XOFF output flow control.
		/// </summary>
		public const UInt32 FLAG_OUTX = 0x100;
		/// <summary>
		/// 	 No XON/XOFF input flow control.
		/// </summary>
		public const UInt32 FLAG_INX = 0x200;
		#endregion
		#endregion // constants

		#region External Win32 API interface

		#region Desktop Windows
		[DllImport("kernel32.dll", EntryPoint = "WriteFile", CharSet = CharSet.Auto, SetLastError = true)]
		static extern unsafe bool WriteFileFE(int handle, byte* bytes, int bytesToWrite,
		  ref int bytesWritten, int overlapped);

		[DllImport("kernel32.dll", EntryPoint = "ReadFile", CharSet = CharSet.Auto, SetLastError = true)]
		static extern unsafe bool ReadFileFE(int handle, byte* bytes, int bytesToRead,
		  ref int bytesRead, int overlapped);

		[DllImport("kernel32.dll", EntryPoint = "ClearCommError", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool ClearCommErrorFE(int handle, ref int errors, ref ComStatus comStatus);

		[DllImport("kernel32.dll", EntryPoint = "ClearCommError", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool ClearCommErrorFE(int handle, ref int errors, int comStat);

		[DllImport("kernel32.dll", EntryPoint = "GetCommTimeouts", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetCommTimeoutsFE(int handle, ref ComTimeouts comTimeouts);

		[DllImport("kernel32.dll", EntryPoint = "SetCommTimeouts", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool SetCommTimeoutsFE(int handle, ref ComTimeouts comTimeouts);

		[DllImport("kernel32.dll", EntryPoint = "GetCommState", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetCommStateFE(int handle, ref Dcb dcb);

		[DllImport("kernel32.dll", EntryPoint = "SetCommState", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool SetCommStateFE(int handle, ref Dcb dcb);

		[DllImport("kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int CreateFileFE(string filename, uint desiredAccess, int shareMode,
		  int securityAttributes, int creationDisposition, int flagsAndAttributes, int templateFile);

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool CloseHandleFE(int handle);

		[DllImport("kernel32.dll", EntryPoint = "GetCommProperties", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetCommPropertiesFE(int handle, ref ComProperties comProperties);

		[DllImport("kernel32.dll", EntryPoint = "PurgeComm", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool PurgeCommFE(int handle, int flags);

		[DllImport("kernel32.dll", EntryPoint = "FlushFileBuffers", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool FlushFileBuffersFE(int handle);

		[DllImport("kernel32.dll", EntryPoint = "SetupComm", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool SetupCommFE(int handle, int inQueue, int outQueue);

		[DllImport("kernel32.dll", EntryPoint = "EscapeCommFunction", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool EscapeCommFunctionFE(int hFile, int dwFunc);

		[DllImport("kernel32.dll", EntryPoint = "GetCommModemStatus", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool GetCommModemStatusFE(int hFile, ref int lpModemStat);
		#endregion //Desktop Windows

		#region Windows CE
		[DllImport("coredll.dll", EntryPoint = "WriteFile", CharSet = CharSet.Auto, SetLastError = true)]
		unsafe static extern bool WriteFileCE(int handle, byte* bytes, int bytesToWrite,
		  ref int bytesWritten, int overlapped);

		[DllImport("coredll.dll", EntryPoint = "ReadFile", CharSet = CharSet.Auto, SetLastError = true)]
		static extern unsafe bool ReadFileCE(int handle, byte* bytes, int bytesToRead,
		  ref int bytesRead, int overlapped);

		[DllImport("coredll.dll", EntryPoint = "ClearCommError", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool ClearCommErrorCE(int handle, ref int errors, ref ComStatus comStatus);

		[DllImport("coredll.dll", EntryPoint = "ClearCommError", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool ClearCommErrorCE(int handle, ref int errors, int comStat);

		[DllImport("coredll.dll", EntryPoint = "GetCommTimeouts", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetCommTimeoutsCE(int handle, ref ComTimeouts comTimeouts);

		[DllImport("coredll.dll", EntryPoint = "SetCommTimeouts", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool SetCommTimeoutsCE(int handle, ref ComTimeouts comTimeouts);

		[DllImport("coredll.dll", EntryPoint = "GetCommState", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetCommStateCE(int handle, ref Dcb dcb);

		[DllImport("coredll.dll", EntryPoint = "SetCommState", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool SetCommStateCE(int handle, ref Dcb dcb);

		[DllImport("coredll.dll", EntryPoint = "CreateFile", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int CreateFileCE(string filename, uint desiredAccess, int shareMode,
		  int securityAttributes, int creationDisposition, int flagsAndAttributes, int templateFile);

		[DllImport("coredll.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool CloseHandleCE(int handle);

		[DllImport("coredll.dll", EntryPoint = "GetCommProperties", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetCommPropertiesCE(int handle, ref ComProperties comProperties);

		[DllImport("coredll.dll", EntryPoint = "PurgeComm", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool PurgeCommCE(int handle, int flags);

		[DllImport("coredll.dll", EntryPoint = "FlushFileBuffers", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool FlushFileBuffersCE(int handle);

		[DllImport("coredll.dll", EntryPoint = "SetupComm", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool SetupCommCE(int handle, int inQueue, int outQueue);

		[DllImport("coredll.dll", EntryPoint = "EscapeCommFunction", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool EscapeCommFunctionCE(int hFile, int dwFunc);

		[DllImport("coredll.dll", EntryPoint = "GetCommModemStatus", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetCommModemStatusCE(int hFile, ref int lpModemStat);

		[DllImport("coredll.dll", EntryPoint = "ClearCommBreak", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool ClearCommBreakCE(int hFile);

		[DllImport("coredll.dll", EntryPoint = "SetCommBreak", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool SetCommBreakCE(int hFile);

		[DllImport("coredll.dll", EntryPoint = "GetCommMask", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetCommMaskCE(int hFile, ref int lpEvtMask);

		[DllImport("coredll.dll", EntryPoint = "SetCommMask", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool SetCommMaskCE(int hFile, int dwEvtMask);

		[DllImport("coredll.dll", EntryPoint = "TransmitCommChar", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool TransmitCommCharCE(int hFile, char cChar);

		[DllImport("coredll.dll", EntryPoint = "WaitCommEvent", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool WaitCommEventCE(int hFile, ref int lpEvtMask, ref int unused);

		[DllImport("coredll.dll", EntryPoint = "waveOutSetVolume", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int SetVolumeCE(int hFile, uint dwVolume);

		[DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool DeviceIoControlFE(
				[MarshalAs(UnmanagedType.U4)] int hDevice,
				[MarshalAs(UnmanagedType.U4)] uint dwIoControlCode,
				IntPtr lpInBuffer,
				[MarshalAs(UnmanagedType.U4)] uint nInBufferSize,
				IntPtr lpOutBuffer,
				[MarshalAs(UnmanagedType.U4)] uint nOutBufferSize,
				[MarshalAs(UnmanagedType.U4)] out int lpBytesReturned,
				[MarshalAs(UnmanagedType.U4)] uint lpOverlapped);

		[DllImport("coredll.dll", EntryPoint = "DeviceIoControl", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool DeviceIoControlCE(
				[MarshalAs(UnmanagedType.U4)] int hDevice,
				[MarshalAs(UnmanagedType.U4)] uint dwIoControlCode,
				IntPtr lpInBuffer,
				[MarshalAs(UnmanagedType.U4)] uint nInBufferSize,
				IntPtr lpOutBuffer,
				[MarshalAs(UnmanagedType.U4)] uint nOutBufferSize,
				[MarshalAs(UnmanagedType.U4)] out int lpBytesReturned,
				[MarshalAs(UnmanagedType.U4)] uint lpOverlapped);

		[DllImport("coredll.dll", EntryPoint = "KernelIoControl", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool KernelIoControlCE(
				[MarshalAs(UnmanagedType.U4)] uint dwIoControlCode,
				IntPtr lpInBuffer,
				[MarshalAs(UnmanagedType.U4)] uint nInBufferSize,
				IntPtr lpOutBuffer,
				[MarshalAs(UnmanagedType.U4)] uint nOutBufferSize,
				[MarshalAs(UnmanagedType.U4)] out int lpBytesReturned);

		[DllImport("coredll.dll", EntryPoint = "waveInGetNumDevs", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInGetNumDevsCE();

		[DllImport("coredll.dll", EntryPoint = "waveInOpen", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInOpenCE(out System.IntPtr phwi, int uDeviceID, ref WaveFormat lpFormat,
			int dwCallback, int dwInstance, int dwFlags);

		[DllImport("coredll.dll", EntryPoint = "waveInClose", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInCloseCE(IntPtr hwi);

		[DllImport("coredll.dll", EntryPoint = "waveInPrepareHeader", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInPrepareHeaderCE(IntPtr hWaveIn, IntPtr lpWaveInHeader,
			int uSize);

		[DllImport("coredll.dll", EntryPoint = "waveInAddBuffer", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInAddBufferCE(IntPtr hwi, IntPtr pwh, int cbwh);

		[DllImport("coredll.dll", EntryPoint = "waveInUnprepareHeader", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInUnprepareHeaderCE(IntPtr hWaveIn, IntPtr lpWaveInHeader,
			int uSize);

		[DllImport("coredll.dll", EntryPoint = "waveInStart", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInStartCE(IntPtr hwi);

		[DllImport("coredll.dll", EntryPoint = "waveInReset", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInResetCE(IntPtr hwi);

		[DllImport("coredll.dll", EntryPoint = "waveInStop", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int WaveInStopCE(IntPtr hwi);

		#endregion // Windows CE
		#endregion // Win32 APIs

		#region Complex Windows CE IOCTLs
		/// <summary>
		/// Win32 KernelIoControlCE constant for processor information.
		/// </summary>
		public static uint IOCTL_PROCESSOR_INFO = CTL_CODE(FILE_DEVICE_HAL, 25, METHOD_BUFFERED, FILE_ANY_ACCESS);

		/// <summary>
		/// The field order and sizes must stay as they are. The struct is passed by reference to
		/// waveInOpen and has to match the native WAVEFORMATEX layout field for field.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private unsafe struct WaveFormat
		{
			public short FormatTag;
			public short Channels;
			public int SamplesPerSec;
			public int AvgBytesPerSec;
			public short BlockAlign;
			public short BitsPerSample;
			public short ExtraDataSize;

			//Basic constructor to set appropriate values given user params
			public WaveFormat(int rate, int bits, int channels)
			{
				// Format tag 1 is PCM, and the rest of this constructor assumes uncompressed
				// samples.
				FormatTag = 1; // PCM
				Channels = (short)channels;
				SamplesPerSec = rate;
				BitsPerSample = (short)bits;
				ExtraDataSize = 0; // Not used with PCM.
				// Block align is the number of bytes for one sample including all channels
				BlockAlign = (short)(channels * (bits / 8));
				// Example: 44100 Hz with a BlockAlign of 4 gives 176400 bytes per second. A very
				// large rate times BlockAlign can overflow int.
				AvgBytesPerSec = SamplesPerSec * BlockAlign;
			}
		}

		/// <summary>
		/// Complex structure returned by KernelIoControl cast from byte[ ].
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public unsafe struct ProcessorInfoIoctl
		{
			/// <summary>
			/// Version of the structure.
			/// </summary>
			public ushort Version;

			/// <summary>
			/// Text description of the core.
			/// </summary>
			public fixed char Core[40];

			/// <summary>
			/// Revision of the core.
			/// </summary>
			public ushort CoreRevision;

			/// <summary>
			/// Text description of the processor.
			/// </summary>
			public fixed char Processor[40];

			/// <summary>
			/// Revision of the processor.
			/// </summary>
			public ushort ProcessorRevision;

			/// <summary>
			/// Text name of the catalog entry.
			/// </summary>
			public fixed char Catalog[100];

			/// <summary>
			/// Vendor of the processor.
			/// </summary>
			public fixed char Vendor[100];

			/// <summary>
			/// Computed from WindowsCE processor values.
			/// </summary>
			public uint InstructionSet;

			/// <summary>
			/// Binning for the operating speed (205, 400, etc.)
			/// </summary>
			public uint ClockSpeed;
		}

		/// <summary>
		/// Managed processor information built from <see cref="ProcessorInfoIoctl"/>.
		/// </summary>
		public struct ProcessorInfo
		{
			/// <summary>
			/// Version of the structure.
			/// </summary>
			public int Version;

			/// <summary>
			/// Text description of the core.
			/// </summary>
			public string Core;

			/// <summary>
			/// Revision of the core.
			/// </summary>
			public int CoreRevision;

			/// <summary>
			/// Text description of the processor.
			/// </summary>
			public string Processor;

			/// <summary>
			/// Revision of the processor.
			/// </summary>
			public int ProcessorRevision;

			/// <summary>
			/// Text name of the catalog entry.
			/// </summary>
			public string CatalogName;

			/// <summary>
			/// Vendor of the processor.
			/// </summary>
			public string Vendor;

			/// <summary>
			/// Computed from WindowsCE processor values.
			/// </summary>
			public long InstructionSet;

			/// <summary>
			/// Binning for the operating speed.
			/// </summary>
			public long ClockSpeed;
		}

		/// <summary>
		/// Complex IOCTL structure for the IOCTL_OWNER_PROFILE code. This code is not available on anything
		/// other than Windows CE.  It is the call to get info from Settings -> System -> "Owner Information"
		/// on the device.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public unsafe struct OwnerProfileIoctl
		{
			/// <summary>
			/// Owner name (POOM_IO_MAX_NAME_LENGTH + 1)
			/// </summary>
			public fixed char Name[33];

			/// <summary>
			/// Owner company (POOM_IO_MAX_COMPANY_NAME_LENGTH + 1)
			/// </summary>
			public fixed char Company[33];

			/// <summary>
			/// Owner address (POOM_IO_MAX_ADDRESS_LENGTH + 1)
			/// </summary>
			public fixed char Address[129];

			/// <summary>
			/// Work phone country code (POOM_IO_MAX_NUMBER_KEY_LENGTH + 1)
			/// </summary>
			public fixed char WorkCC[5];

			/// <summary>
			/// Work phone area code (POOM_IO_MAX_NUMBER_KEY_LENGTH + 1)
			/// </summary>
			public fixed char WorkAC[11];

			/// <summary>
			/// Work phone number (POOM_IO_MAX_NUMBER_KEY_LENGTH + 1)
			/// </summary>
			public fixed char WorkPhone[25];

			/// <summary>
			/// Home phone country code (POOM_IO_MAX_NUMBER_KEY_LENGTH + 1)
			/// </summary>
			public fixed char HomeCC[5];

			/// <summary>
			/// Home phone area code (POOM_IO_MAX_NUMBER_KEY_LENGTH + 1)
			/// </summary>
			public fixed char HomeAC[11];

			/// <summary>
			/// Home phone number (POOM_IO_MAX_NUMBER_KEY_LENGTH + 1)
			/// </summary>
			public fixed char HomePhone[25];

			/// <summary>
			/// True (1) to display owner information on power up.
			/// </summary>
			public byte IDPowerUp;
		}
		#endregion


		/// <summary>
		/// Determines whether this application is running in Windows CE.
		/// </summary>
		/// <value><c>true</c> if this instance is compact edition; otherwise, <c>false</c>.</value>
		public static bool IsCompactEdition
		{
			// The platform is read on every call rather than cached. Each wrapper pays for this
			// lookup, but its result cannot change during a process.
			get
			{
				// PlatformID.Xbox is counted as Windows CE here. Every wrapper below switches on
				// this property, so changing it moves Xbox between the coredll and kernel32 entry
				// points.
				return ((Environment.OSVersion.Platform == PlatformID.WinCE) || (Environment.OSVersion.Platform == PlatformID.Xbox));
			}
		}

		#region Compiler-safe calls to make calls to Win32

		/// <summary>
		/// Returns complex processor information from KernelIoControl( ).  This includes processor information
		/// and timing.
		/// </summary>
		public static ProcessorInfo GetProcessorInfo()
		{
			// Setup objects that will be passed to Win32
			Object outputStructure = new ProcessorInfoIoctl();
			Object inputStructure = null;
			Int32 bytesReturned;

			// The output structure is boxed as object so KernelIoControl can size it with
			// Marshal.SizeOf and replace the box with the filled-in copy. A null input means no
			// input buffer is sent.
			if (!Win32.KernelIoControl(Win32.IOCTL_PROCESSOR_INFO, ref inputStructure, ref outputStructure, out bytesReturned))
			{
				throw new IOException("IOCTL_PROCESS_INFO call failed.");
			}
			else
			{
				// The cast works only because KernelIoControl rebuilds outputStructure with the
				// same runtime type it was given.
				ProcessorInfoIoctl processorInfo = (ProcessorInfoIoctl)outputStructure;

				ProcessorInfo cleanProcessorInfo;
				cleanProcessorInfo.Version = processorInfo.Version;

				unsafe
				{
					// new string(char*) reads up to the first zero char. A fixed buffer the kernel
					// filled completely, with no terminator, would run past the field into the
					// following memory.
					cleanProcessorInfo.Core = new string(processorInfo.Core);
					cleanProcessorInfo.CoreRevision = processorInfo.CoreRevision;
					cleanProcessorInfo.Processor = new string(processorInfo.Processor);
					cleanProcessorInfo.ProcessorRevision = processorInfo.ProcessorRevision;
					cleanProcessorInfo.CatalogName = new string(processorInfo.Catalog);
					cleanProcessorInfo.Vendor = new string(processorInfo.Vendor);
				}
				// uint widens to long without loss, so instruction-set and clock values above
				// int.MaxValue are kept intact.
				cleanProcessorInfo.InstructionSet = processorInfo.InstructionSet;
				cleanProcessorInfo.ClockSpeed = processorInfo.ClockSpeed;
                
                return cleanProcessorInfo;

			}

		}

		/// <summary>
		/// Writes to an open device (currently only serial port supported)
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="bytes">Bytes.</param>
		/// <param name="bytesToWrite">Number of bytes to write.</param>
		/// <param name="bytesWritten">[out] The number of bytes actually written.</param>
		/// <param name="overlapped">--</param>
		public static unsafe bool WriteFile(int handle, byte* bytes, int bytesToWrite,
		  ref int bytesWritten, int overlapped)
		{
			// Each wrapper chooses coredll on CE and kernel32 otherwise. Both imports have the
			// same signature, so arguments pass through unchanged.
			if (IsCompactEdition)
			{
				// bytes must point to at least bytesToWrite bytes that stay pinned for the whole
				// call. With overlapped 0 the call is synchronous.
				return WriteFileCE(handle, bytes, bytesToWrite, ref bytesWritten, overlapped);
			}

			return WriteFileFE(handle, bytes, bytesToWrite, ref bytesWritten, overlapped);
		}

		/// <summary>
		/// Read from an open device/file.
		/// </summary>
		/// <param name="handle">int: Handle to open device/file.</param>
		/// <param name="bytes">pointer: .</param>
		/// <param name="bytesToRead">int: Number of bytes to read.</param>
		/// <param name="bytesRead">int: Number of bytes actually read.</param>
		/// <param name="overlapped">int: Overlapped I/0.</param>
		public static unsafe bool ReadFile(int handle, byte* bytes, int bytesToRead,
		  ref int bytesRead, int overlapped)
		{
			if (IsCompactEdition)
			{
				// The caller's buffer must hold at least bytesToRead bytes. bytesRead can be less
				// than requested when the comm timeouts expire, and the call still returns true.
				return ReadFileCE(handle, bytes, bytesToRead, ref bytesRead, overlapped);
			}

			return ReadFileFE(handle, bytes, bytesToRead, ref bytesRead, overlapped);
		}

		/// <summary>
		/// Get information about a communications error and report current communications 
		/// status.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="errors">[out] int: Pointer to error information.</param>
		/// <param name="comStatus">[out] COMSTAT: Pointer to a COMSTAT structure.</param>
		public static bool ClearCommError(int handle, ref int errors, ref ComStatus comStatus)
		{
			if (IsCompactEdition)
			{
				return ClearCommErrorCE(handle, ref errors, ref comStatus);
			}

			return ClearCommErrorFE(handle, ref errors, ref comStatus);
		}

		/// <summary>
		/// Get information about a communications error and report current communications 
		/// status.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="errors">[out] int: Pointer to error information.</param>
		/// <param name="comStat">int: Pointer to a COMSTAT structure.</param>
		public static bool ClearCommError(int handle, ref int errors, int comStat)
		{
			if (IsCompactEdition)
			{
				// This overload passes comStat as a raw int pointer value. Passing 0 skips the
				// COMSTAT output and fetches only the error mask.
				return ClearCommErrorCE(handle, ref errors, comStat);
			}

			return ClearCommErrorFE(handle, ref errors, comStat);
		}

		/// <summary>
		/// Performs an extended function on the specified open device.
		/// </summary>
		/// <param name="handle">int: Handle to open device.</param>
		/// <param name="func">int: Escape Function.</param>
		public static bool EscapeCommFunction(int handle, int func)
		{
			if (IsCompactEdition)
			{
				return EscapeCommFunctionCE(handle, func);
			}

			return EscapeCommFunctionFE(handle, func);
		}

		/// <summary>
		/// Retrieves modem control-register values.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="status">[out] int: Modem control status.</param>
		public static bool GetCommModemStatus(int handle, ref int status)
		{
			if (IsCompactEdition)
			{
				return GetCommModemStatusCE(handle, ref status);
			}

			return GetCommModemStatusFE(handle, ref status);
		}

		/// <summary>
		/// Retrieves time-out parameters for all read and write operations on a specified communications device.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="comTimeouts">[out] COMMTIMEOUTS: Timeout values (in milliseconds).</param>
		public static bool GetCommTimeouts(int handle, ref ComTimeouts comTimeouts)
		{
			if (IsCompactEdition)
			{
				return GetCommTimeoutsCE(handle, ref comTimeouts);
			}

			return GetCommTimeoutsFE(handle, ref comTimeouts);
		}

		/// <summary>
		/// Sets time-out parameters for all read and write operations on a specified communications device.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="comTimeouts">ComTimeouts: Timeout values (in milliseconds).</param>
		public static bool SetCommTimeouts(int handle, ref ComTimeouts comTimeouts)
		{
			if (IsCompactEdition)
			{
				return SetCommTimeoutsCE(handle, ref comTimeouts);
			}

			return SetCommTimeoutsFE(handle, ref comTimeouts);
		}

		/// <summary>
		/// Gets the device state
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="dcb">[out] DCB: Pointer to a DCB structure.</param>
		public static bool GetCommState(int handle, ref Dcb dcb)
		{
			if (IsCompactEdition)
			{
				return GetCommStateCE(handle, ref dcb);
			}

			return GetCommStateFE(handle, ref dcb);
		}

		/// <summary>
		/// Sets the device state
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="dcb">DCB: Pointer to a DCB structure.</param>
		public static bool SetCommState(int handle, ref Dcb dcb)
		{
			if (IsCompactEdition)
			{
				return SetCommStateCE(handle, ref dcb);
			}

			return SetCommStateFE(handle, ref dcb);
		}

		/// <summary>
		/// Creates or opens a communications device with the specified filename.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="desiredAccess">Desired access.</param>
		/// <param name="shareMode">Share mode.</param>
		/// <param name="securityAttributes">Security attributes.</param>
		/// <param name="creationDisposition">Creation disposition.</param>
		/// <param name="flagsAndAttributes">Flags and attributes.</param>
		/// <param name="templateFile">Template file.</param>
		/// <returns>int: Open handle to the opened file/device.</returns>
		public static int CreateFile(string filename, uint desiredAccess, int shareMode,
		  int securityAttributes, int creationDisposition, int flagsAndAttributes, int templateFile)
		{
			// Under Windows, we will be asking for an actual handle to device.  We need to append "\\.\" 
			//  to the beginning of the filename string, unless is it there already.  The .NET Compact Framework 
			//  does not require that for Windows CE devices.
			if (IsCompactEdition)
			{
				// Any name that already contains "$device" is left as it is, wherever in the
				// string that text appears. Otherwise the prefix is prepended, so "COM1:" becomes
				// "$device\COM1:".
				if (!filename.Contains("$device"))
				{
					// The escaped string "$device\\" produces one backslash between the prefix and
					// the original name.
					filename = filename.Insert(0, "$device\\");
				}
				// The result is the raw native handle. A failure comes back as
				// INVALID_HANDLE_VALUE (-1), not as an exception, so callers must compare against
				// it.
				return CreateFileCE(
				  filename,
				  desiredAccess,
				  shareMode,
				  securityAttributes,
				  creationDisposition,
				  flagsAndAttributes,
				  templateFile);
			}
			else
			{
				// Desktop device paths need the \\.\ prefix. "COM10" becomes "\\.\COM10", and a
				// name already holding \\.\ anywhere is not prefixed twice.
				if (!filename.Contains(@"\\.\"))
				{
					// A verbatim string is used, so the prefix is exactly backslash, backslash,
					// dot, backslash.
					filename = filename.Insert(0, @"\\.\");
				}
				return CreateFileFE(
					filename,
					desiredAccess,
					shareMode,
					securityAttributes,
					creationDisposition,
					flagsAndAttributes,
					templateFile);
			}
		}

		/// <summary>
		/// Closes an open object handle.
		/// </summary>
		/// <param name="handle">int: Open handle to open object.</param>
		public static bool CloseHandle(int handle)
		{
			if (IsCompactEdition)
			{
				return CloseHandleCE(handle);
			}

			return CloseHandleFE(handle);
		}

		/// <summary>
		/// Gets the communication properties for a communications resource.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="comProperties">[out] COMMPROP: Communication properties.</param>
		public static bool GetCommProperties(int handle, ref ComProperties comProperties)
		{
			if (IsCompactEdition)
			{
				return GetCommPropertiesCE(handle, ref comProperties);
			}

			return GetCommPropertiesFE(handle, ref comProperties);
		}

		/// <summary>
		/// Discards all characters from the output or input buffer of a specified 
		/// communications resource. It can also terminate pending read or write operations 
		/// on the resource.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="flags">int: Action to perform.</param>
		public static bool PurgeComm(int handle, int flags)
		{
			if (IsCompactEdition)
			{
				return PurgeCommCE(handle, flags);
			}

			return PurgeCommFE(handle, flags);
		}

		/// <summary>
		/// Writes out all buffered data of a file or communications resource, waiting until it
		/// has been sent.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		public static bool FlushFileBuffers(int handle)
		{
			if (IsCompactEdition)
			{
				return FlushFileBuffersCE(handle);
			}

			return FlushFileBuffersFE(handle);
		}

		/// <summary>
		/// Initializes a communications device.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <param name="inQueue">int: Size of the device's internal input buffer, in bytes.</param>
		/// <param name="outQueue">int: Size of the device's internal output buffer, in bytes.</param>
		public static bool SetupComm(int handle, int inQueue, int outQueue)
		{
			if (IsCompactEdition)
			{
				return SetupCommCE(handle, inQueue, outQueue);
			}

			return SetupCommFE(handle, inQueue, outQueue);
		}

		/// <summary>
		/// Places the serial port's transmission line in a break state. 
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <remarks>This is an extension that is not available in Windows and will throw
		/// NotImplementedException if used in Windows.</remarks>
		public static void SetCommBreak(int handle)
		{
			if (IsCompactEdition)
			{
				// The native return value is discarded, so a failed break on the device is not
				// reported to the caller.
				SetCommBreakCE(handle);
				return;
			}
			// Only the CE entry point is declared for this call, so desktop callers get
			// NotImplementedException instead of a native call.
			throw new NotImplementedException();
		}

		/// <summary>
		/// Restores character transmission for a specified communications device; the transmission line 
		/// enters the break state upon call to a function using the CommandEscape with SETBREAK enum, until 
		/// this function is called.
		/// </summary>
		/// <param name="handle">int: Handle to serial port.</param>
		/// <remarks>This is an extension that is not available in Windows and will throw
		/// NotImplementedException if used in Windows.</remarks>
		public static void ClearCommBreak(int handle)
		{
			if (IsCompactEdition)
			{
				// As with SetCommBreak, the native result is ignored.
				ClearCommBreakCE(handle);
				return;
			}
			// The desktop build has no ClearCommBreak import, so only CE is served.
			throw new NotImplementedException();
		}

		/// <summary>
		/// Set volume level on Windows CE device.
		/// </summary>
		/// <param name="inVolume">Desired volume level.</param>
		/// <remarks>This is an extension that is not available in Windows and will throw
		/// NotImplementedException if used in Windows.</remarks>
		public static void SetVolume(uint inVolume)
		{
			if (IsCompactEdition)
			{
				// Handle 0 is passed as the device, and the return code is ignored, so a failed
				// volume change goes unnoticed.
				SetVolumeCE(0, inVolume);
				return;
			}
			// No desktop import for waveOutSetVolume is declared.
			throw new NotImplementedException();
		}

		/// <summary>
		/// Throws a Win32Exception built from the last Win32 error.
		/// </summary>
		public static void ThrowWin32Exception()
		{
			// GetLastWin32Error is only meaningful right after a P/Invoke declared with
			// SetLastError = true, as every import here is. Any other native call in between can
			// overwrite it.
			ThrowWin32Exception(Marshal.GetLastWin32Error());
		}

		/// <summary>
		/// Throws a Win32Exception built from the last Win32 error with the given message.
		/// </summary>
		/// <param name="message">Message of the exception.</param>
		public static void ThrowWin32Exception(string message)
		{
			ThrowWin32Exception(Marshal.GetLastWin32Error(), message);
		}

		/// <summary>
		/// Throws a Win32Exception for the given error code.
		/// </summary>
		/// <param name="error">Win32 error code.</param>
		public static void ThrowWin32Exception(int error)
		{
			// This method always throws, so code after a call to it never runs. The compiler
			// cannot see that, because the method is declared void.
			throw new Win32Exception(error);
		}

		/// <summary>
		/// Throws a Win32Exception for the given error code with the given message.
		/// </summary>
		/// <param name="error">Win32 error code.</param>
		/// <param name="message">Message of the exception.</param>
		public static void ThrowWin32Exception(int error, string message)
		{
			throw new Win32Exception(error, message);
		}

		#endregion

		#region Windows CE IOCTL Interop Calls

		/// <summary>
		/// Builds an IOCTL code from its device type, function, method and access parts.
		/// </summary>
		/// <param name="DeviceType">Device type.</param>
		/// <param name="Function">Function number.</param>
		/// <param name="Method">Buffering method.</param>
		/// <param name="Access">Required access.</param>
		/// <returns>The IOCTL code.</returns>
		public static uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
		{
			// Packs the four fields into one 32-bit code: device type in bits 16 and up, access in
			// bits 14-15, function in bits 2-13, method in bits 0-1. For IOCTL_PROCESSOR_INFO:
			// (0x101 << 16) | (0 << 14) | (25 << 2) | 0 = 0x01010064.
			return (DeviceType << 16) | (Access << 14) | (Function << 2) | Method;
		}

		#region DeviceIoControl (.NET CF only)
		/// <summary>
		/// Windows CE only: .NET wrapper to DeviceIoControl overloaded call in coredll.dll.
		/// </summary>
		/// <param name="hDevice">Device handle</param>
		/// <param name="dwIoControlCode">Code determining the purpose of the call</param>
		/// <param name="inputStructure">Input structure may be a string, structure, object, or byte array which will
		/// be converted to a byte array before passing to DeviceIoControlCE( ) or it can be null.</param>
		/// <param name="outputStructure">Bytes returned from the device such a string, structure, object,
		/// or byte array or null.</param>
		/// <param name="lpBytesReturned">Optional Integer: Number of bytes returned from call.</param>
		/// <returns>True on Success</returns>
		static public bool DeviceIoControl(int hDevice, uint dwIoControlCode, ref object inputStructure, ref object outputStructure,
																			out int lpBytesReturned, uint lpOverlapped)
		{
			// Sizes stay 0 and pointers stay IntPtr.Zero for any null structure, so the native
			// call receives a null buffer of length 0 for that direction.
			uint inBufferSize = 0, outBufferSize = 0;
			IntPtr inBufferPtr = IntPtr.Zero;
			IntPtr outBufferPtr = IntPtr.Zero;

			if (inputStructure != null)
			{
				// Marshal.SizeOf works only for types with a marshalable layout. Passing a bare
				// string or a byte array here throws, although the parameter documentation above
				// lists them as accepted.
				inBufferSize = (uint)Marshal.SizeOf(inputStructure);
				inBufferPtr = Marshal.AllocHGlobal((int)inBufferSize);
			}
			if (outputStructure != null)
			{
				outBufferSize = (uint)Marshal.SizeOf(outputStructure);
				outBufferPtr = Marshal.AllocHGlobal((int)outBufferSize);
			}

			bool retVal;
			try
			{// Convert structures to IntPtr
				if (inputStructure != null)
				{
					Marshal.StructureToPtr(inputStructure, inBufferPtr, false);
				}
				if (outputStructure != null)
				{
					// The output structure is copied into the buffer before the call so the driver
					// starts from the caller's initial values rather than from uninitialized
					// memory.
					Marshal.StructureToPtr(outputStructure, outBufferPtr, false);
				}
				// On desktop the code routes to kernel32 DeviceIoControl, so this wrapper is not
				// limited to CE despite the summary above.
				if (IsCompactEdition)
					retVal = DeviceIoControlCE(hDevice, dwIoControlCode, inBufferPtr, inBufferSize,
						outBufferPtr, outBufferSize, out lpBytesReturned, lpOverlapped);
				else
					retVal = DeviceIoControlFE(hDevice, dwIoControlCode, inBufferPtr, inBufferSize,
						outBufferPtr, outBufferSize, out lpBytesReturned, lpOverlapped);

				// If we are expecting an outBuffer (an R/W IOCTL), convert IntPtr to structure
				// that was passed in as object.
				if (inputStructure != null)
				{
					Type inStructType = inputStructure.GetType();
					// The input buffer is also copied back into inputStructure, so a driver that
					// writes into its input buffer has that change show up in the caller's object.
					inputStructure = Marshal.PtrToStructure(inBufferPtr, inStructType);
				}
				if (outputStructure != null)
				{
					Type outStructType = outputStructure.GetType();
					// The output structure is rebuilt from unmanaged memory, so the caller's boxed
					// object is replaced by a new box holding what the device wrote. The caller
					// must read the value back through the ref parameter, not through an earlier
					// copy.
					outputStructure = Marshal.PtrToStructure(outBufferPtr, outStructType);
				}
			}
			finally
			{
				// Free memory allocated
				Marshal.FreeHGlobal(inBufferPtr);
				Marshal.FreeHGlobal(outBufferPtr);
			}
			return retVal;
		}
		#endregion

		#region KernelIoControl
		/// <summary>
		/// Windows CE only: .NET wrapper to KernelIoControl overloaded call in coredll.dll.
		/// </summary>
		/// <param name="dwIoControlCode">Code determining the purpose of the call</param>
		/// <param name="inputStructure">Optional Variant: Will be assumed IntPtr is not null and it points to a memory location
		/// containing data to write to the device. May be a string, structure, object, or byte array which will
		/// be converted to a byte array before passing to DeviceIoControlCE( ). Otherwise, can be null.</param>
		/// <param name="outputStructure">Optional Variant: Bytes returned from the device. May be a string, structure, object,
		/// or byte array which will be converted from the returned byte array from DeviceIoControlCE( ).</param>
		/// <param name="lpBytesReturned">Number of bytes returned from call.</param>
		/// <returns>True on Success</returns>
		public static bool KernelIoControl(uint dwIoControlCode, ref object inputStructure, ref object outputStructure,
																													out int lpBytesReturned)
		{
			// The check runs before any allocation, so on desktop Windows nothing is leaked when
			// the exception is thrown.
			if (!IsCompactEdition)
			{
				throw new NotImplementedException("This method is only supported in Windows CE.");
			}

			uint inBufferSize = 0, outBufferSize = 0;
			IntPtr inBufferPtr = IntPtr.Zero;
			IntPtr outBufferPtr = IntPtr.Zero;

			if (inputStructure != null)
			{
				inBufferSize = (uint)Marshal.SizeOf(inputStructure);
				inBufferPtr = Marshal.AllocHGlobal((int)inBufferSize);
			}
			if (outputStructure != null)
			{
				// The output size equals the managed struct size. For ProcessorInfoIoctl this
				// includes the fixed char arrays, and the kernel must not write past that many
				// bytes.
				outBufferSize = (uint)Marshal.SizeOf(outputStructure);
				outBufferPtr = Marshal.AllocHGlobal((int)outBufferSize);
			}

			bool retVal;
			try
			{// Convert structures to IntPtr
				if (inputStructure != null)
				{
					Marshal.StructureToPtr(inputStructure, inBufferPtr, false);
				}
				if (outputStructure != null)
				{
					Marshal.StructureToPtr(outputStructure, outBufferPtr, false);
				}
				// lpBytesReturned is only assigned inside this call. It is definitely assigned on
				// every normal return because the call sits before any return path in the try
				// block.
				retVal = KernelIoControlCE(dwIoControlCode, inBufferPtr, inBufferSize,
					outBufferPtr, outBufferSize, out lpBytesReturned);

				// If we are expecting an outBuffer (an R/W IOCTL), convert IntPtr to structure
				// that was passed in as object.
				if (inputStructure != null)
				{
					Type inStructType = inputStructure.GetType();
					inputStructure = Marshal.PtrToStructure(inBufferPtr, inStructType);
				}
				if (outputStructure != null)
				{
					Type outStructType = outputStructure.GetType();
					// Same copy-back rule as DeviceIoControl: the boxed output is replaced, and
					// callers such as GetProcessorInfo must cast the ref parameter after the call.
					outputStructure = Marshal.PtrToStructure(outBufferPtr, outStructType);
				}
			}
			finally
			{
				// Free memory allocated
				Marshal.FreeHGlobal(inBufferPtr);
				Marshal.FreeHGlobal(outBufferPtr);
			}
			return retVal;
		}

		#endregion

		#endregion

		#region Windows CE Waveform Audio Interface Call

		/// <summary>
		/// Returns the number of waveform audio input devices present in the system. 
		/// </summary>
		/// <remarks>This will throw an exception if IsCompactEdition is not true.</remarks>
		/// <returns>The number of waveform audio input devices present in the system. If no devices are present, the return value is zero.</returns>
		public static int WaveInGetNumDevs()
		{
			if (!IsCompactEdition)
			{
				// The wave-in functions are imported from coredll only, so every one of them
				// refuses to run on desktop.
				throw new NotImplementedException("This method is only supported in Windows CE at this time.");
			}
			return WaveInGetNumDevsCE();
		}

		/// <summary>
		/// Opens a waveform audio input device for recording.
		/// </summary>
		/// <param name="deviceID">Identifier of the waveform audio input device to open.</param>
		/// <param name="rate">Sample rate in samples per second (hertz).</param>
		/// <param name="bits">Bits per sample for the format tag, which is 8 or 16 for PCM.</param>
		/// <param name="channels">Number of channels in the waveform audio data. Mono == 1 channel and stereo == 2 channels.</param>
		/// <returns>Handle to the waveform audio input device; this value is undefined if an error has occurred.</returns>
		public static IntPtr WaveInOpen(int deviceID, int rate, int bits, int channels)
		{
			IntPtr handle = IntPtr.Zero;
			// The format is built before the platform check, so on desktop the struct is created
			// and then discarded when the exception is thrown.
			WaveFormat waveFormat = new WaveFormat(rate, bits, channels);
			if (IsCompactEdition)
			{
				// The null callback, instance and flags mean no completion notification is
				// requested. Callers must poll the header flags to find out when a buffer is done.
				int result = WaveInOpenCE(out handle, deviceID, ref waveFormat, 0, 0, 0);
				if (result != 0)
				{
					// The nonzero result is an MMSYSERR code from the wave API, passed to
					// Win32Exception as if it were a Win32 error number.
					throw new Win32Exception(result);
				}
				return handle;
			}
			throw new NotImplementedException("This method is only supported in Windows CE at this time.");
		}

		/// <summary>
		/// Close the waveform audio recording device.
		/// </summary>
		/// <param name="handle">Handle identifying the waveform audio input device. This is the same handle returned by the WaveInOpen( ) method.</param>
		public static void WaveInClose(IntPtr handle)
		{
			// Only IntPtr.Zero is rejected; a handle that was already closed still reaches the
			// native call.
			if (handle == IntPtr.Zero)
			{
				// Unlike the other wave wrappers, this one has no platform check, and the close
				// result is not examined.
				throw new ArgumentNullException();
			}
			WaveInCloseCE(handle);
		}

		/// <summary>
		/// Prepares a buffer for waveform audio input.
		/// </summary>
		/// <param name="handle">Handle to open waveform audio input device.</param>
		/// <param name="nativeBuffer">Address of waveform audio buffer. It must be unmanaged. Use Marshal.AllocHGlobal
		/// or some other unmanaged memory call to allocate this memory.</param>
		/// <param name="size">Buffer size in bytes.</param>
		/// <returns>Waveform audio block handle: the address of the unmanaged WaveHeader, to be read
		/// with Marshal.PtrToStructure and released with <see cref="WaveInDropBuffer"/>.</returns>
		public static IntPtr WaveInInitBuffer(IntPtr handle, IntPtr nativeBuffer, int size)
		{
			if (!IsCompactEdition)
			{
				throw new NotImplementedException("This method is only supported in Windows CE at this time.");
			}
			// Both pointers must be non-zero. nativeBuffer must stay allocated and unmoved until
			// the header is unprepared, because the driver writes into it asynchronously.
			if (handle == IntPtr.Zero || nativeBuffer == IntPtr.Zero)
			{
				throw new ArgumentNullException();
			}
			if (size < 1)
			{
				// A zero or negative length is rejected before preparing, because the driver needs
				// room for at least one byte.
				throw new ArgumentOutOfRangeException();
			}
			WaveHeader header = new WaveHeader();
			header.Data = nativeBuffer;
			header.BufferLength = size;
			// Flags must be zero before waveInPrepareHeader. Stale flags from a reused header
			// would make the prepare call fail.
			header.Flags = 0;
			// The driver keeps the header's address until it is unprepared, so the header lives in
			// unmanaged memory that does not move.
			IntPtr nativeHeader = Marshal.AllocHGlobal(Marshal.SizeOf(header));
			Marshal.StructureToPtr(header, nativeHeader, false);
			// The header is prepared and then queued in that order, because waveInAddBuffer
			// rejects headers that have not been prepared.
			int result = WaveInPrepareHeaderCE(handle, nativeHeader, Marshal.SizeOf(header));
			if (result != 0)
			{
				Marshal.FreeHGlobal(nativeHeader);
				throw new Win32Exception(result);
			}
			// The same header is passed again so the prepared flag set by the previous call goes
			// along with it.
			result = WaveInAddBufferCE(handle, nativeHeader, Marshal.SizeOf(header));
			if (result != 0)
			{
				WaveInDropBuffer(handle, nativeHeader);
				throw new Win32Exception(result);
			}
			// The driver updates BytesRecorded and the done flag in this header as recording goes
			// on.
			return nativeHeader;
		}

		/// <summary>
		/// Cleans up the preparation performed by <see cref="WaveInInitBuffer"/>.
		/// </summary>
		/// <param name="handle">Handle to the waveform audio input device. This parameter is required if the waveform audio input device is already open.</param>
		/// <param name="header">Waveform audio block handle returned by <see cref="WaveInInitBuffer"/>.</param>
		public static void WaveInDropBuffer(IntPtr handle, IntPtr header)
		{
			// The same platform guard as the other wave calls, checked before the handle is
			// validated.
			if (!IsCompactEdition)
			{
				throw new NotImplementedException("This method is only supported in Windows CE at this time.");
			}
			if (handle == IntPtr.Zero)
			{
				throw new ArgumentNullException();
			}
			// The unprepare works on the driver's own header, which is then freed. The result code
			// is not checked.
			WaveInUnprepareHeaderCE(handle, header, Marshal.SizeOf(typeof(WaveHeader)));
			Marshal.FreeHGlobal(header);
		}

		/// <summary>
		/// Start input on the specified waveform audio input device.
		/// </summary>
		/// <param name="handle">Identifies the waveform audio input device.</param>
		public static void WaveInStart(IntPtr handle)
		{
			if (!IsCompactEdition)
			{
				throw new NotImplementedException("This method is only supported in Windows CE at this time.");
			}
			if (handle == IntPtr.Zero)
			{
				throw new ArgumentNullException();
			}
			// Recording begins only after at least one buffer has been queued through
			// WaveInInitBuffer; until then the driver has nowhere to write data.
			int result = WaveInStartCE(handle);
			if (result != 0)
			{
				throw new Win32Exception(result);
			}
		}

		/// <summary>
		/// Stop input on the specified waveform audio input device.
		/// </summary>
		/// <param name="handle">Identifies the waveform audio input device.</param>
		public static void WaveInReset(IntPtr handle)
		{
			if (!IsCompactEdition)
			{
				throw new NotImplementedException("This method is only supported in Windows CE at this time.");
			}
			if (handle == IntPtr.Zero)
			{
				throw new ArgumentNullException();
			}
			// waveInReset stops input and returns all queued buffers to the application as done.
			// Call it before WaveInDropBuffer so that unprepare is not refused for buffers still
			// queued.
			int result = WaveInResetCE(handle);
			if (result != 0)
			{
				throw new Win32Exception(result);
			}
		}

		/// <summary>
		/// Pause input on the specified waveform audio input device.
		/// </summary>
		/// <param name="handle">Identifies the waveform audio input device.</param>
		public static void WaveInStop(IntPtr handle)
		{
			if (!IsCompactEdition)
			{
				throw new NotImplementedException("This method is only supported in Windows CE at this time.");
			}
			if (handle == IntPtr.Zero)
			{
				throw new ArgumentNullException();
			}
			// waveInStop keeps unfilled buffers queued, so recording can resume with WaveInStart.
			// It differs from WaveInReset, which returns them.
			int result = WaveInStopCE(handle);
			if (result != 0)
			{
				throw new Win32Exception(result);
			}
		}
		
		#endregion

		#region COMMCONFIG Structure
		/// <summary>
		/// The COMMCONFIG structure contains information about a communications configuration.
		/// </summary>
		public struct ComConfig
		{
			/// <summary>
			/// Size of the structure, in bytes.
			/// </summary>
			public UInt32 dwSize;

			/// <summary>
			/// Structure datum. Must be zero.
			/// </summary>
			public UInt16 wVersion;

			/// <summary>
			/// Unused.
			/// </summary>
			public UInt16 wReserved;

			/// <summary>
			/// Device control block.
			/// </summary>
			public Dcb dcb;

			/// <summary>
			/// Unused.
			/// </summary>
			public UInt32 dwProviderSubType;

			/// <summary>
			/// Specifies the offset of the provider-specific configuration data from the beginning of this structure. If this value is zero, 
			/// then no provider-specific configuration structure is present.
			/// </summary>
			public UInt32 dwProviderOffset;

			/// <summary>
			/// Specifies the size, in bytes, of the provider data. If dwProviderOffset is zero, the value of this member is ignored.
			/// </summary>
			public UInt32 dwProviderSize;

			/// <summary>
			/// Unused.
			/// </summary>
			public Char wcProviderData;
		}
		#endregion

		#region COMMPROP Structure
		/// <summary>
		/// The COMMPROP structure contains communications properties.
		/// </summary>
		public struct ComProperties
		{
			/// <summary>
			/// Size of this structure, in bytes.
			/// </summary>
			public UInt16 wPacketLength;

			/// <summary>
			/// Version number. Set this value to 1.
			/// </summary>
			public UInt16 wPacketVersion;

			/// <summary>
			/// Specifies the services implemented. This value in the low word identifies the 
			/// provider-defined part of the structure. Otherwise, it can be any of the SP values. 
			/// </summary>
			public Int32 dwServiceMask;

			/// <summary>
			/// Reserved; do not use. 
			/// </summary>
			public Int32 dwReserved1;

			/// <summary>
			/// Specifies the maximum size, in bytes, of the transmit queue. This value is zero if the device 
			/// does not provide any specific capacity limit in the transmit direction, so effectively the amount 
			/// of available memory forms the limit. 
			/// </summary>
			public Int32 dwMaxTxQueue;

			/// <summary>
			/// Specifies the maximum size, in bytes, of the receive queue. This value is zero if the device does 
			/// not provide any specific capacity limit in the receive direction, so effectively the amount of 
			/// available memory forms the limit. 
			/// </summary>
			public Int32 dwMaxRxQueue;

			/// <summary>
			/// Specifies the maximum baud rate, in bits per second, that the device supports. 
			/// </summary>
			public Int32 dwMaxBaud;

			/// <summary>
			/// Specifies the specific provider type of the communications device for which a program is using the 
			/// extended functions that the COMMPROP structure defines. If this member is equal to PST_UNSPECIFIED, 
			/// the communications device is not using extended functions.
			/// </summary>
			/// <remarks>
			/// The specific provider type can be one of the following values: 
			/// PST_FAX, PST_LAT, PST_MODEM, PST_NETWORK_BRIDGE, PST_PARALLELPORT, PST_RS232, PST_RS422,
			/// PST_RS423, PST_RS449, PST_SCANNER, PST_TCPIP_TELNET, PST_UNSPECIFIED, PST_X25 
			/// </remarks>
			public Int32 dwProvSubType;

			/// <summary>
			/// Specifies capabilities offered by the provider. 
			/// </summary>
			/// <remarks>
			/// The capability can be one of the following values:
			/// PCF_16BITMODE, PCF_DTRDSR, PCF_INTTIMEOUTS, PCF_PARITY_CHECK, PCF_RLSD, PCF_RTSCTS,
			/// PCF_SETXCHAR, PCF_SPECIALCHARS, PCF_TOTALTIMEOUTS, PCF_XONXOFF 
			/// </remarks>
			public Int32 dwProvCapabilities;

			/// <summary>
			/// Specifies the provider-settable parameters. 
			/// </summary>
			/// <remarks>
			/// Can be a combination of the following values:
			/// SP_BAUD, SP_DATABITS, SP_HANDSHAKING, SP_PARITY, SP_PARITY_CHECK, SP_RLSD, SP_STOPBITS 
			/// </remarks>
			public Int32 dwSettableParams;

			/// <summary>
			/// Specifies the settable baud rates of the communications provider. 
			/// </summary>
			public Int32 dwSettableBaud;

			/// <summary>
			/// Specifies the number of databits that the communications provider can be configured to use. 
			/// </summary>
			public UInt16 wSettableData;

			/// <summary>
			/// Specifies the stop bit and parity settings that the communications provider supports. 
			/// </summary>
			public UInt16 wSettableStopParity;

			/// <summary>
			/// Specifies the transmit buffer size. This value is zero if no buffer exists. 
			/// </summary>
			public Int32 dwCurrentTxQueue;

			/// <summary>
			/// Specifies the receive buffer size. This value is zero if no buffer exists.
			/// </summary>
			public Int32 dwCurrentRxQueue;

			/// <summary>
			/// Reserved; do not use.
			/// </summary>
			public Int32 dwProvSpec1;

			/// <summary>
			/// Reserved; do not use.
			/// </summary>
			public Int32 dwProvSpec2;

			/// <summary>
			/// Specifies a null-terminated string that contains provider-specific data. Communications applications
			/// cannot rely on a value received in this member to use to create an interface to a provider. 
			/// </summary>
			public Char wcProvChar;
		}
		#endregion

		#region COMSTAT Structure
		/// <summary>
		/// The COMSTAT structure contains information about a communications device.
		/// </summary>
		public struct ComStatus
		{
			/// <summary>
			/// Flags. This member can be a combination of the following values:
			///   0x0001 	 The driver is waiting for clear-to-send (CTS) signal
			///   0x0002 	 Transmission is waiting for turning on of the data-set-ready (DSR) signal
			///   0x0004 	 Transmission is waiting for turning on of the data-carrier-detect (DCD) signal
			///   0x0008 	 Transmission is waiting because of the XOFF character from the receiving device
			///   0x0010 	 Transmission is waiting for clearing of the XON character while transmitting 
			///           on the transmission line
			///   0x0020 	 This bit is reserved
			///   0x0040 	 Transmission is waiting for turning on of the ring-indicator (RI) signal
			/// </summary>
			public UInt32 Flags;

			/// <summary>
			/// Number of bytes received by serial provider but not yet read by a ReadFile operation.
			/// </summary>
			public UInt32 cbInQue;

			/// <summary>
			/// Number of bytes of user data still remaining to be transmitted for all write operations.
			/// </summary>
			public UInt32 cbOutQue;
		}
		#endregion

		#region COMMTIMEOUTS Structure
		/// <summary>
		/// The COMMTIMEOUTS structure contains information about a communications timeout.
		/// </summary>
		public struct ComTimeouts
		{
			/// <summary>
			/// Maximum time allowed to elapse before the arrival of the next byte on the communications resource.
			/// </summary>
			public
			Int32 ReadInterval;

			/// <summary>
			/// Multiplier used to calculate the total time-out period for read operations.
			/// </summary>
			public Int32 ReadMultiplier;

			/// <summary>
			/// Constant used to calculate the total time-out period for read operations.
			/// </summary>
			public Int32 ReadConstant;

			/// <summary>
			/// Multiplier used to calculate the total time-out period for write operations.
			/// </summary>
			public Int32 WriteMultiplier;

			/// <summary>
			/// Constant used to calculate the total time-out period for write operations.
			/// </summary>
			public Int32 WriteConstant;
		}
		#endregion

		#region DCB (Device Control Block) Structure
		/// <summary>
		/// DCB formal description of serial device
		/// </summary>
		public struct Dcb
		{
			/// <summary>
			/// Sizeof( DCB )
			/// </summary>
			public uint DCBlength;

			/// <summary>
			/// Baudrate at which the communications device operates.
			/// <list type="">
			///   <listheader>
			///     <term>Baud Rate</term>
			///     <description></description>
			///   </listheader>
			///   <item>
			///     <term>Baudrate Symbolic Constant</term>
			///     <description></description>
			///   </item>
			///   <item>
			///     <term>CBR_110</term>
			///     <description>110</description>
			///   </item>
			///   <item>
			///     <term>CBR_115200 </term>
			///     <description>115,200</description>
			///   </item>
			///   <item>
			///     <term>CBR_128000</term>
			///     <description>128,000</description>
			///   </item>
			///   <item>
			///     <term>CBR_14400</term>
			///     <description>14,400</description>
			///   </item>
			///   <item>
			///     <term>CBR_19200</term>
			///     <description>19,200</description>
			///   </item>
			///   <item>
			///     <term>CBR_256000</term>
			///     <description>256,000</description>
			///   </item>
			///   <item>
			///     <term>CBR_38400</term>
			///     <description>38,400</description>
			///   </item>
			///   <item>
			///     <term>CBR_4800</term>
			///     <description>4,800</description>
			///   </item>
			///   <item>
			///     <term>CBR_56000</term>
			///     <description>56,000</description>
			///   </item>
			///   <item>
			///     <term>CBR_57600</term>
			///     <description>57,600</description>
			///   </item>
			///   <item>
			///     <term>CBR_600</term>
			///     <description>600</description>
			///   </item>
			///   <item>
			///     <term>CBR_9600</term>
			///     <description>9,600</description>
			///   </item>
			/// </list>
			/// </summary>
			public uint BaudRate;

			/// <summary>
			/// Flags bitmask is specified as follows:
			/// <list type="">
			///   <listheader>
			///     <term>fBinary</term>
			///     <description>Binary Mode (skip EOF check)</description>
			///   </listheader>
			///   <item>
			///     <term>fParity</term>
			///     <description>Enable parity checking</description>
			///   </item>
			///   <item>
			///     <term>fOutxCtsFlow</term>
			///     <description>CTS output flow control. Need clear to send to send on output.</description>
			///   </item>
			///   <item>
			///     <term>fOutxDsrFlow</term>
			///     <description>DSR output flow control. Need data set ready to send on output.</description>
			///   </item>
			///   <item>
			///     <term>fDtrControl</term>
			///     <description>DTR control. Possible values are DTR_CONTROL_DISABLE, DTR_CONTROL_ENABLE, 
			///     or DTR_CONTROL_HANDSHAKE.
			///     </description>
			///   </item>
			///   <item>
			///     <term>fDsrSensitivity</term>
			///     <description>DSR sensitivity</description>
			///   </item>
			///   <item>
			///     <term>fTXContinueOnXoff</term>
			///     <description>Continue Tx when Xoff sent</description>
			///   </item>
			///   <item>
			///     <term>fOutX</term>
			///     <description>Enable output X-ON/X-OFF flow control when transmitting. Uses XonChar
			///     and XoffChar.</description>
			///   </item>
			///   <item>
			///     <term>fInX</term>
			///     <description>Enable input X-ON/X-OFF. Uses XonChar and XoffChar.</description>
			///   </item>
			///   <item>
			///     <term>fErrorChar</term>
			///     <description>Enable Error Replacement using ErrorChar</description>
			///   </item>
			///   <item>
			///     <term>fNull</term>
			///     <description>Enable NULL stripping</description>
			///   </item>
			///   <item>
			///     <term>fRtsControl</term>
			///     <description>RTS flow control. Possible values of this bitfield are RTS_CONTROL_DISABLE,
			///     RTS_CONTROL_ENABLE, RTS_CONTROL_HANDSHAKE, or RTS_CONTROL_TOGGLE.</description>
			///   </item>
			///   <item>
			///     <term>fAbortOnError</term>
			///     <description>Abort all Reads and Writes on error</description>
			///   </item>
			///   <item>
			///     <term>fDummy2</term>
			///     <description>Reserved, reliable mode flags.</description>
			///   </item>
			///   <item>
			///     <term>wReserved</term>
			///     <description>Not currently used, must be zero.</description>
			///   </item>
			/// </list>
			/// </summary>
			public uint Flags;

			/// <summary>
			/// Not currently used.
			/// </summary>
			public ushort wReserved;

			/// <summary>
			/// Minimum number of bytes in use allowed in input buffer before flow control is invoked.
			/// </summary>
			public ushort XonLim;

			/// <summary>
			/// Minimum number of free bytes allowed in input buffer before flow control is invoked.
			/// </summary>
			public ushort XoffLim;

			/// <summary>
			/// Number of bits in the bytes transmitted and received. Should be 7->8.
			/// </summary>
			public byte ByteSize;

			/// <summary>
			/// Parity constant. Possible constants are:
			/// <list type="">
			///   <listheader>
			///     <term>Symbolic Constant</term>
			///     <description>Description</description>
			///   </listheader>
			///   <item>
			///     <term>EVENPARITY</term>
			///     <description>Even</description>
			///   </item>
			///   <item>
			///     <term>MARKPARITY</term>
			///     <description>Mark</description>
			///   </item>
			///   <item>
			///     <term>NOPARITY</term>
			///     <description>No parity</description>
			///   </item>
			///   <item>
			///     <term>ODDPARITY</term>
			///     <description>Odd</description>
			///   </item>
			///   <item>
			///     <term>SPACEPARITY</term>
			///     <description>Space</description>
			///   </item>
			/// </list>
			/// </summary>
			public byte Parity;

			/// <summary>
			/// Number of stop bits. Possible constants are:
			/// <list type="">
			///   <listheader>
			///     <term>Symbolic Constant</term>
			///     <description>Description</description>
			///   </listheader>
			///   <listheader>
			///     <term>ONESTOPBIT</term>
			///     <description>1 stop bit</description>
			///   </listheader>
			///   <listheader>
			///     <term>ONE5STOPBITS</term>
			///     <description>1.5 stop bits</description>
			///   </listheader>
			///   <listheader>
			///     <term>TWOSTOPBITS</term>
			///     <description>2 stop bits</description>
			///   </listheader>
			/// </list>
			/// </summary>
			public byte StopBits;

			/// <summary>
			/// Inbound (XON) flow control character used for Xon/Xoff. For most applications, 
			/// this is ASCII DC1, 0x11.
			/// </summary>
			public byte XonChar;

			/// <summary>
			/// Inbound (XOFF) flow control character used for Xon/Xoff. For most applications, 
			/// this is ASCII DC3, 0x13.
			/// </summary>
			public byte XoffChar;

			/// <summary>
			/// Character used to replace bytes received with a parity error.
			/// </summary>
			public byte ErrorChar;

			/// <summary>
			/// Character used to signal End of Data for binary transfers. Configure in this
			/// member if you wish to use it, then set fBinary to 0 to enable to use.
			/// </summary>
			public byte EofChar;

			/// <summary>
			/// Character used to signal an event. Configure in this member if you wish to use 
			/// it, otherwise leave 0.
			/// </summary>
			public byte EvtChar;

			/// <summary>
			/// Not currently used.
			/// </summary>
			public ushort wReserved1;
		};
		#endregion

		#region WAVEHDR Structure
		/// <summary>
		/// The WAVEHDR structure defines the header used to identify a waveform audio buffer.
		/// </summary>
		public struct WaveHeader
		{
			/// <summary>
			/// Pointer to locked data block. This must be an unmanaged pointer!
			/// </summary>
			public IntPtr Data;

			/// <summary>
			/// Length, in bytes, of Data.
			/// </summary>
			public Int32 BufferLength;

			/// <summary>
			/// When the header is used in an input operation, this member specifies the number of bytes 
			/// actually recorded.
			/// </summary>
			public Int32 BytesRecorded;

			/// <summary>
			/// Returned unchanged by PInvoked wave functions. User data.
			/// </summary>
			public IntPtr User;
			
			/// <summary>
			/// Options used to convey information about special buffer states. Bitwise OR to combine
			/// options, where any unused bits should be zero. For a list of flags and definitions,
			/// see the Windows CE Programmer's Reference.
			/// </summary>
			public Int32 Flags;

			/// <summary>
			/// Number of times to play the buffer. Set to value > 1 for looping. This parameter is ignored
			/// unless Flags includes WHDR_BEGINLOOP.
			/// </summary>
			public Int32 Loops;

			/// <summary>
			/// Waveform audio block handle pointer.
			/// </summary>
			public IntPtr Next;

			/// <summary>
			/// Reserved; not for use in public code.
			/// </summary>
			public Int32 Reserved;
		}
		#endregion

		#region Win32 Enum Types
		/// <summary>
		/// Used for reading the current modem status of the serial port.
		/// </summary>
		[Flags]
		public enum ModemStatus : uint
		{
			/// <summary>
			/// Serial: On clear to send (CTS) signal is ON
			/// </summary>
			Cts = 0x0010,

			/// <summary>
			/// Serial: On data set ready (DSR) signal is ON
			/// </summary>
			Dsr = 0x0020,

			/// <summary>
			/// Serial: On ring indicator (RI) signal is ON
			/// </summary>
			Ring = 0x0040,

			/// <summary>
			/// Serial: On data carrier detect (RLSD) signal is ON
			/// </summary>
			Dcd = 0x0080
		}
		#endregion
	}

}
