/*
 * Wraps the native Cgos.dll board interface so managed code can query and drive a board through
 * plain methods that throw on failure. Nested structs and enums restate the native record layouts
 * and code values, and private extern declarations bind the entry points. Constructing an instance
 * initializes the library, installing the driver and retrying once if the first attempt fails; the
 * finalizer uninitializes it again. Callers open one board, by class and index or by name, which
 * stores a native handle in a single field. The board query, I2C and fan methods pass that handle
 * and throw "Board not open" while it is zero, until BoardClose releases it.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrotec.ComExpress.Cgos
{
	/// <summary>
	/// Holds at most one open board handle per instance. BoardCount and both BoardOpen overloads
	/// work without an open board. BoardClose returns quietly when no board is open. Every other
	/// instance method first checks BoardIsOpen and throws if no board is open.
	/// </summary>
	internal class CgosLib
	{
		#region AWD

		/// <summary>
		/// Values for CgosAWDConfig.dwMode; the field comment there gives their meaning and notes
		/// the Linux exception.
		/// </summary>
		internal const byte AWDModeRebootPC = 0;
		internal const byte AWDModeRestartWindows = 1;

		/// <summary>
		/// Sequential layout keeps fields in declared order for marshalling, so reordering or
		/// resizing any field shifts every later field the native side writes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct CgosAWDConfig
		{
			internal uint dwSize;
			internal uint dwTimeout; // in seconds, 0 to disable, or min max given by structure
			internal uint dwDelay; // in seconds, 0 to for no delay, or min max given by structure
			internal uint dwMode; // 0=reboot computer; 1=restart windows, this field is ignored when using Linux OS
		}

		/// <summary>
		/// Filled by CgosWDogGetInfo through a ref parameter. Its six 32-bit fields must keep their
		/// order, because that order is the marshalled layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct CgosAWDInfo
	{
			internal Int32 dwSize;
			internal Int32 dwFlags; // CGOS_HAS_??? flags
			internal Int32 dwMinTimeout;
			internal Int32 dwMaxTimeout;
			internal Int32 dwMinDelay;
			internal Int32 dwMaxDelay;
	}
		#endregion

		#region BOARD

		/// <summary>
		/// Single-bit values, so they can be tested against the dwClasses bitmask of BoardInfo or
		/// passed alone to BoardCount and BoardOpen.
		/// </summary>
		internal enum BoardClass : uint
		{
			Cpu = 0x00000001,
			Vga = 0x00000002,
			Io = 0x00000004
		}

		/// <summary>
		/// Received through an out parameter of CgosBoardGetInfo. The ByValTStr strings are
		/// fixed-size inline buffers rather than pointers, and the two SystemTime values are
		/// embedded in place. The layout therefore depends on every SizeConst and on the field
		/// order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct BoardInfo
		{
			internal UInt32 dwSize; // sizeof(CGOSBOARDINFO)
			internal UInt32 dwFlags; // reserved
			/// <summary>
			/// A ByValTStr string occupies exactly SizeConst characters inline. Longer text is cut
			/// to fit on marshalling.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string szReserved; // reserved
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string szBoard; // board name
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string szBoardSub; // board name sub
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string szManufacturer; // board manufacturer string
			/// <summary>
			/// Embedded as eight 16-bit fields in place, not as a pointer.
			/// </summary>
			internal SystemTime stManufacturingDate; // board manufacturing date
			internal SystemTime stLastRepairDate; // date of latest repair
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string szSerialNumber; // serial number
			internal UInt16 wProductRevision; // revision of product (separate field because it is used as revision in pno
			internal UInt16 wSystemBiosRevision; // revision of BIOS
			internal UInt16 wBiosInterfaceRevision; // revision of BIOS runtime interface
			internal UInt16 wBiosInterfaceBuildRevision; // subrevision of BIOS runtime interface
			internal UInt32 dwClasses; // bitmask of all cgos classes supported
			internal UInt32 dwPrimaryClass; // primary cgos class for API functions
			internal UInt32 dwRepairCounter; // counts repair cycles
			/// <summary>
			/// The part number and EAN use 20-character buffers, unlike the 16-character ones
			/// above.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
			internal string szPartNumber; // manufacturers part number
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
			internal string szEAN; // European article number
			internal UInt32 dwManufacturer; // manufacturer number
		}
		#endregion

		#region FAN

	/// <summary>
	/// Consecutive codes from 0 to 5. FanStatus casts the fan index straight to this enum to pick a
	/// label.
	/// </summary>
	internal enum Fan : int
		{
			CPU = 0,
			BOX,
			ENV,
			CHIPSET,
			VIDEO,
			OTHER,
		};

		/// <summary>
		/// Powers of two under [Flags], so a status word can carry several at once. Any value from
		/// 1 to 15 is some combination of these four bits.
		/// </summary>
		[Flags]
		internal enum SensorFlags : int
		{
			ACTIVE = 0x00000001,
			ALARM = 0x00000002,
			BROKEN = 0x00000004,
			SHORTCIRCUIT = 0x00000008
		};

		/// <summary>
		/// Passed by ref to CgosFanGetInfo and CgosFanSetLimits, so the thirteen 32-bit fields must
		/// stay in this order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
	internal struct CgosFanInfo
	{
			internal uint dwSize; // sizeof(CGOSFANINFO)
			internal uint dwType; // index of fan for cgosfaninfo
			internal uint dwFlags; // combination of CGOSFANINFO flags
			internal uint dwAlarm; // <> 0 generates a hardware alarm. cannot be specified per limit!
			internal uint dwSpeedNom; // in RPM, if the speed is nominal and has tolerances in both directions
			internal uint dwMin; // deprecated, values will be zero
			internal uint dwMax; // deprecated, values will be zero

			internal uint dwAlarmHi; // hi alarm limit in RPM
			internal uint dwHystHi; // hi alarm hysteresis in RPM

			internal uint dwAlarmLo; // lo alarm limit in RPM
			internal uint dwHystLo; // lo alarm hysteresis in RPM

			internal uint dwOutMin; // date FAN controller temp (only valid if supported)
			internal uint dwOutMax; // date FAN controller temp (only valid if supported)

			/// <summary>
			/// Prints every field except dwSize, each followed by " | ", including the last. The
			/// alarm limits come before the hysteresis values here, which differs from the field
			/// order.
			/// </summary>
			public override string ToString()
			{
				string s = string.Empty;

				s += "type = " + this.dwType + " | ";
				s += "flags = " + this.dwFlags + " | ";
				s += "alarm = " + this.dwAlarm + " | ";
				s += "nominal = " + this.dwSpeedNom + " | ";
				s += "min = " + this.dwMin + " | ";
				s += "max = " + this.dwMax + " | ";
				s += "AlarmHI = " + this.dwAlarmHi + " | ";
				s += "AlarmLO = " + this.dwAlarmLo + " | ";
				s += "HystHI = " + this.dwHystHi + " | ";
				s += "HystLO = " + this.dwHystLo + " | ";
				s += "outmin = " + this.dwOutMin + " | ";
				s += "outmax = " + this.dwOutMax + " | ";
				return s;
			}
		};
		#endregion

		#region I2C

		/// <summary>
		/// The type code lives in the upper 16 bits and an instance number in the lower 16.
		/// I2CGetType and I2CGetTypeInstance split a raw value along that boundary.
		/// </summary>
		internal enum I2CType : uint // more or less should be ignored as the Classxxx are more useful
		{
			Unknown = 0x00000000,
			Primary = 0x00010000,
			Smb = 0x00020000,
			Ddc = 0x00030000
		}
		#endregion

		#region STORAGE

		/// <summary>
		/// Uses the same upper-16-bit code convention as I2CType.
		/// </summary>
		internal enum StorageArea : uint
		{
			Unknown = 0x00000000,
			Eeprom = 0x00010000,
			Flash = 0x00020000,
			Cmos = 0x00030000,
			Ram = 0x00040000
		}

		/// <summary>
		/// Eight 16-bit fields in this order make up the marshalled layout used inside BoardInfo.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct SystemTime
		{
			internal UInt16 wYear;
			internal UInt16 wMonth;
			internal UInt16 wDayOfWeek;
			internal UInt16 wDay;
			internal UInt16 wHour;
			internal UInt16 wMinute;
			internal UInt16 wSecond;
			internal UInt16 wMilliseconds;
			/// <summary>
			/// Joins year, month and day with slashes without zero padding, so month 3 and day 7
			/// print as "3" and "7".
			/// </summary>
			public override string ToString()
			{
				return String.Format("{0}/{1}/{2}", wYear, wMonth, wDay);
			}
				
		}
		#endregion
		#region TEMPERATURES

		/// <summary>
		/// Consecutive codes from 0 to 7 for temperature sensor kinds.
		/// </summary>
		internal enum Temp : int
		{
			CPU = 0,
			BOX,
			ENV,
			BOARD,
			BACKPLANE,
			CHIPSETS,
			VIDEO,
			OTHER
		}
		/// <summary>
		/// All fields are 16 bits wide here. Field width and order together fix the layout passed
		/// by ref to the temperature calls.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct CgosTemperatureInfo
		{
			internal UInt16 dwSize;    // sizeof(CGOSTEMPERATUREINFO)
			internal UInt16 dwType;
			internal UInt16 dwFlags;
			internal UInt16 dwAlarm;    // bitmask about LIMITXX enabled
			internal UInt16 dwRes;
			internal UInt16 dwMin;
			internal UInt16 dwMax;
			// values used in cgostemperaturesetlimits
			internal UInt16 dwAlarmHi;    // values in CGOSTEMPERATURESCALE
			internal UInt16 dwHystHi;
			internal UInt16 dwAlarmLo;
			internal UInt16 dwHystLo;
		}
		#endregion
		#region VGA

		/// <summary>
		/// All fields are 64 bits wide here. Field width and order together fix the layout passed
		/// by ref to CgosVgaGetInfo.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct CgosVGAInfo
		{
			internal UInt64 dwSize;
			internal UInt64 dwType;
			internal UInt64 dwFlags;    // combination of CGOSVGAINFO flags
			internal UInt64 dwNativeWidth;
			internal UInt64 dwNativeHeight;
			internal UInt64 dwRequestedWidth;
			internal UInt64 dwRequestedHeight;
			internal UInt64 dwRequestedBpp;
			internal UInt64 dwMaxBacklight;
			internal UInt64 dwMaxContrast;
		}
		#endregion
		#region VOLTAGE

		/// <summary>
		/// Consecutive codes from 0 to 6 for voltage sensor kinds.
		/// </summary>
		internal enum Voltage : int
		{
			CPU = 0,
			DC,
			DC_STANDBY,
			BAT_CMOS,
			BAT_POWER,
			AC,
			OTHER,
		};

		/// <summary>
		/// All fields are 16 bits wide here. Field width and order together fix the layout passed
		/// by ref to the voltage calls.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct CgosVoltageInfo
		{
			internal UInt16 dwSize;
			internal UInt16 dwType;
			internal UInt16 dwNom;    // nominal voltage
			internal UInt16 dwFlags;
			internal UInt16 dwAlarm;    // bitmask about LIMITXX enabled
			internal UInt16 dwRes;
			internal UInt16 dwMin;
			internal UInt16 dwMax;
			// values used in cgosxxxsetlimits
			internal UInt16 dwAlarmHi;
			internal UInt16 dwHystHi;
			internal UInt16 dwAlarmLo;
			internal UInt16 dwHystLo;
		}
		#endregion

		#region Cgos Library Functions

		/// <summary>
		/// The returned word packs major and minor numbers, which the Version property unpacks.
		/// </summary>
		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosLibGetVersion")]
		private static extern UInt32 CgosLibGetVersion();

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosLibGetDrvVersion")]
		private static extern UInt32 CgosLibGetDrvVersion();

		/// <summary>
		/// A bool return on a P/Invoke method is marshalled by default as a 4-byte Win32 BOOL,
		/// where nonzero means true. The constructor relies on this to detect failure.
		/// </summary>
		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosLibInitialize")]
		private static extern bool CgosLibInitialize();

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosLibUninitialize")]
		private static extern bool CgosLibUninitialize();

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosLibIsAvailable")]
		private static extern bool CgosLibIsAvailable();

		/// <summary>
		/// The constructor calls this with 1 when the first initialization fails.
		/// </summary>
		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosLibInstall")]
		private static extern bool CgosLibInstall(UInt32 pInstall);
		#endregion

		#region Functions

		#region I2C
		/// <summary>
		/// Each hCgos parameter in these declarations is the board handle stored in m_boardHandle.
		/// </summary>
		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosI2CCount")]
		private static extern UInt32 CgosI2CCount(UInt32 hCgos);

		[DllImportAttribute("Cgos.dll")]
		private static extern UInt32 CgosI2CType(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CIsAvailable(UInt32	hCgos, UInt32 dwType);	

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CRead(UInt32	hCgos, UInt32	dwType, Byte bAddr, [MarshalAs(UnmanagedType.LPArray, SizeConst=40)] Byte[] pbytes, UInt32	dwLen);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CWrite(UInt32	hCgos, UInt32	dwType, Byte bAddr, [MarshalAs(UnmanagedType.LPArray, SizeConst=40)] Byte[] pbytes, UInt32	dwLen);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CReadRegister(
			UInt32	hCgos,
			UInt32	dwType,
			Byte	bAddr,
			UInt16	wReg,
			[MarshalAs(UnmanagedType.LPArray, SizeConst = 40)] 
			Byte[]	pDatabyte);


		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CWriteRegister(
			UInt32	hCgos,
			UInt32	dwType,
			Byte	bAddr,
			UInt16	wReg,
			Byte	bData);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CWriteReadCombined(
			UInt32	 hCgos,
			UInt32	 dwType,
			Byte	 bAddr,
			[MarshalAs(UnmanagedType.LPArray, SizeConst = 40)] 
			Byte[]	 pBytesWrite, 
			UInt32	 dwLenWrite,
			[MarshalAs(UnmanagedType.LPArray, SizeConst = 40)] 
			Byte[]	 pBytesRead, 
			UInt32	 dwLenRead);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CGetMaxFrequency(
			UInt32 hCgos, 
			UInt32 dwType, 
			[MarshalAs(UnmanagedType.LPArray, SizeConst = 40)] 
			UInt32[] pdwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CGetFrequency(
			UInt32 hCgos,
			UInt32 dwType, 
			[MarshalAs(UnmanagedType.LPArray, SizeConst = 40)] 
			UInt32[] pdwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosI2CSetFrequency(
			UInt32 hCgos, 
			UInt32 dwType, 
			UInt32 dwSetting);
#endregion

		#region BOARD
		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosBoardClose(UInt32	hCgos);

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosBoardCount")]
		private static extern UInt32 CgosBoardCount(UInt32	dwClass, UInt32	dwFlags);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosBoardOpen(UInt32 dwClass, UInt32 dwNum, UInt32 dwFlags, out UInt32 phCgos);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosBoardOpenByName(String	pszName, out UInt32	phCgos);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosBoardGetName(UInt32 hCgos, System.Text.StringBuilder pszName, UInt32 dwSize);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosBoardGetInfo(UInt32 hCgos, out BoardInfo pBoardInfo);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosBoardGetBootCounter(UInt32 hCgos, out UInt32	pdwCount);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosBoardGetRunningTimeMeter(UInt32 hCgos, out UInt32 pdwCount);
#endregion

		#region AWD

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosWDogCount")]
		private static extern UInt32 CgosWDogCount(UInt32 hCgos);

		/// <summary>
		/// These entry points return a raw byte rather than bool, so a caller must compare the
		/// result with zero itself.
		/// </summary>
		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosWDogIsAvailable(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosWDogTrigger(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosWDogGetConfigStruct(UInt32 hCgos, UInt32 dwType, ref CgosAWDConfig pConfig);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosWDogSetConfigStruct(UInt32 hCgos, UInt32 dwType, ref CgosAWDConfig pConfig);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosWDogSetConfig(UInt32 hCgos, UInt32 dwType, UInt32	timeout, UInt32 delay, UInt32 mode);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosWDogDisable(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosWDogGetInfo(UInt32 hCgos, ref CgosAWDInfo pInfo);
#endregion

		#region STORAGE

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosStorageAreaCount")]
		private static extern UInt32 CgosStorageAreaCount(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern UInt32 CgosStorageAreaType(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern UInt32 CgosStorageAreaSize(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern UInt32 CgosStorageAreaBlockSize(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosStorageAreaRead(UInt32 hCgos, UInt32 dwType, UInt32	dwOffset, ref byte[]	pBytes, UInt32 dwLen);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosStorageAreaWrite(UInt32 hCgos, UInt32 dwType, UInt32	dwOffset, ref byte[]	pBytes, UInt32 dwLen);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosStorageAreaErase(UInt32 hCgos, UInt32 dwType, UInt32	dwOffset, UInt32 dwLen);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosStorageAreaEraseStatus(UInt32 hCgos, UInt32 dwType, UInt32	dwOffset, UInt32	dwLen, ref UInt32 lpStatus);
		#endregion

		#region TEMPERATURES

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosTemperatureCount")]
		private static extern UInt32 CgosTemperatureCount(UInt32 hCgos);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosTemperatureGetInfo(UInt32 hCgos, UInt32 dwType, [MarshalAs(UnmanagedType.Struct)] ref CgosTemperatureInfo pInfo);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosTemperatureGetCurrent(UInt32 hCgos, UInt32 dwType, ref UInt32 pdwSetting, ref UInt32 pdwStatus);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosTemperatureSetLimits(UInt32 hCgos, UInt32 dwType, ref CgosTemperatureInfo pInfo);

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosFanCount")]
		private static extern UInt32 CgosFanCount(UInt32 hCgos);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosFanGetInfo(UInt32 hCgos, UInt32 dwType, ref CgosFanInfo pInfo);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosFanGetCurrent(UInt32 hCgos, UInt32 dwType, ref UInt32 pdwSetting, ref UInt32 pdwStatus);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosFanSetLimits(UInt32 hCgos, UInt32 dwType, ref CgosFanInfo pInfo);
		#endregion

		#region VOLTAGE

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosVoltageCount")]
		private static extern UInt32 CgosVoltageCount(UInt32 hCgos);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosVoltageGetInfo(UInt32 hCgos, UInt32 dwType, [MarshalAs(UnmanagedType.Struct)] ref CgosVoltageInfo pInfo);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosVoltageGetCurrent(UInt32 hCgos, UInt32 dwType, ref UInt32 pdwSetting, ref UInt32 pdwStatus);

		[DllImportAttribute("Cgos.dll")]
		private static extern byte CgosVoltageSetLimits(UInt32 hCgos, UInt32 dwType, ref CgosVoltageInfo pInfo);
		#endregion

		#region IO

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosIOCount")]
		private static extern UInt32 CgosIOCount(UInt32 hCgos);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosIOIsAvailable(UInt32 hCgos, UInt32 dwType);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosIORead(UInt32 hCgos, UInt32 dwType, out UInt32 pdwData);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosIOWrite(UInt32 hCgos, UInt32 dwType, UInt32 dwData);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosIOXorAndXor(UInt32 hCgos, UInt32 dwType, UInt32 dwXorMask1, UInt32 dwAndMask, UInt32 dwXorMask2);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosIOGetDirection(UInt32 hCgos, UInt32 dwType, out UInt32 pdwData);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosIOSetDirection(UInt32 hCgos, UInt32 dwType, UInt32 dwData);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosIOGetDirectionCaps(UInt32 hCgos, UInt32 dwType, out UInt32 pdwInputs, out UInt32 pdwOutputs);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosIOGetName(UInt32 hCgos, UInt32 dwType, out System.Text.StringBuilder pszName, out UInt32 dwSize);
		#endregion

		#region VGA

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosVgaGetBacklight(UInt32 hCgos, UInt32 dwType, ref UInt32 pdwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosVgaSetBacklight(UInt32 hCgos, UInt32 dwType, UInt32 dwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosVgaGetBacklightEnable(UInt32 hCgos, UInt32 dwType, ref UInt32 pdwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosVgaSetBacklightEnable(UInt32 hCgos, UInt32 dwType, UInt32 dwSetting);

		[DllImportAttribute("Cgos.dll", EntryPoint = "CgosVgaCount")]
		private static extern UInt32 CgosVgaCount(UInt32 hCgos);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosVgaGetInfo(UInt32 hCgos, UInt32 dwType, ref CgosVGAInfo pInfo);
#endregion

		#region MISC

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosPerformanceGetCurrent(UInt32 hCgos, UInt32 dwType, ref UInt32 pdwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosPerformanceSetCurrent(UInt32 hCgos, UInt32 dwType, UInt32 dwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosPerformanceGetPolicyCaps(UInt32 hCgos, UInt32 dwType, ref UInt32 pdwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosPerformanceGetPolicy(UInt32 hCgos, UInt32 dwType, ref UInt32 pdwSetting);

		[DllImportAttribute("Cgos.dll")]
		private static extern bool CgosPerformanceSetPolicy(UInt32 hCgos, UInt32 dwType, UInt32 dwSetting);
		#endregion

		#endregion

		#region Class variables
		/// <summary>
		/// Zero means no board is open, as BoardIsOpen tests. Both BoardOpen overloads write it
		/// through an out parameter, and BoardClose resets it to zero only after the native close
		/// succeeds.
		/// </summary>
		private UInt32 m_boardHandle = 0;
		#endregion

		#region Constructors and destructors

		/// <summary>
		/// Tries to initialize first. Only if that fails does it install the driver and initialize
		/// again. Either failure throws, so a constructed instance always has a library that
		/// initialized successfully.
		/// </summary>
		internal CgosLib()
		{
			if (!CgosLib.CgosLibInitialize())
			{
				if (!CgosLib.CgosLibInstall(1))
				{
					throw new Exception("Can't Install Cgos Driver!\n");
				}
				if (!CgosLib.CgosLibInitialize())
				{
					throw new Exception("Can't initialize Cgos Library!\n");
				}
			}
		}

		/// <summary>
		/// Runs on the finalizer thread, where an unhandled exception would end the process. The
		/// catch keeps a failed native call, such as one on a library that never loaded, from
		/// escaping.
		/// </summary>
		~CgosLib()
		{
			try
			{
				CgosLib.CgosLibUninitialize();
			}
			catch
			{
				// avoid crash after failed lib connection
			}
		}
		#endregion

		#region Class properties
		internal bool	BoardIsOpen
		{
			get { return m_boardHandle != 0;}
		}

		/// <summary>
		/// Splits the packed word so that the high 16 bits are the major number and the low 16 bits
		/// the minor. For example, 0x00030005 becomes version 3.5.
		/// </summary>
		internal static Version Version
		{
			get
			{
				UInt32 ver = CgosLib.CgosLibGetVersion();

				int	major = (int)(ver >> 16) & 0xffff;
				int minor = (int)(ver & 0xffff);
				
				return new Version(major, minor);
			}
		}

		/// <summary>
		/// Unpacks the driver version word in the same way as Version.
		/// </summary>
		internal static Version DriverVersion
		{
			get
			{
				UInt32 ver = CgosLib.CgosLibGetDrvVersion();

				int	major = (int)(ver >> 16) & 0xffff;
				int minor = (int)(ver & 0xffff);
		
				return new Version(major, minor);
			}
		}
		#endregion

		#region Board interaction methods
		/// <summary>
		/// Passes flags 0 and needs no open board. The unsigned count is cast to Int32, so any
		/// value above Int32.MaxValue would come out negative in the default unchecked context.
		/// </summary>
		internal Int32 BoardCount(BoardClass boardClass)
		{
			return (Int32) CgosBoardCount((UInt32) boardClass, 0);	
		}
		
		/// <summary>
		/// The handle arrives through the out parameter straight into m_boardHandle. If the open
		/// call reports failure, an exception is thrown instead of returning.
		/// </summary>
		internal void BoardOpen(BoardClass boardClass, Int32 boardNumber)
		{
			if (!CgosLib.CgosBoardOpen((UInt32) boardClass, (UInt32) boardNumber, 0, out m_boardHandle))
			{
				throw new Exception("Error opening board.");
			}			
		}
		
		/// <summary>
		/// Opens the board with the given name and stores its handle the same way as the
		/// class-and-index overload.
		/// </summary>
		internal void BoardOpen(string boardName)
		{
			if (!CgosLib.CgosBoardOpenByName(boardName, out m_boardHandle))
			{
				throw new Exception("Error opening board(" + boardName + ").");
			}			
		}
		
		internal string BoardGetName()
		{
			if (!BoardIsOpen) throw new Exception("Board not open");
			
			// The builder is created with room for 80 characters, while the native call is given
			// 16 as the size argument.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(80);

			if (!CgosLib.CgosBoardGetName(m_boardHandle, sb, 16)) throw new Exception("Could not retrieve board name.");

			return sb.ToString();
		}
		
		/// <summary>
		/// The struct is filled by the native call through an out parameter and returned as a copy.
		/// </summary>
		internal BoardInfo BoardGetInfo()
		{
			if (!BoardIsOpen) throw new Exception("Board not open");
			BoardInfo info = new BoardInfo();
			
			if (!CgosBoardGetInfo(m_boardHandle, out info)) throw new Exception("Failed to retrieve board info.");
			
			return info;
		}
		
		/// <summary>
		/// The unsigned count is narrowed to Int32, so counts above 2147483647 would read as
		/// negative under unchecked arithmetic.
		/// </summary>
		internal Int32 BoardGetBootCounter()
		{
			if (!BoardIsOpen) throw new Exception("Board not open");
			
			UInt32 count = 0;
			if (!CgosLib.CgosBoardGetBootCounter(m_boardHandle, out count)) throw new Exception("Could not retrieve boot counter.");

			return (Int32)count;
		}
		
		/// <summary>
		/// Widening UInt32 to Int64 keeps every meter value non-negative, unlike the Int32 cast
		/// used for the boot counter.
		/// </summary>
		internal Int64 BoardGetRunningTime()
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			UInt32 count = 0;
			if (!CgosLib.CgosBoardGetRunningTimeMeter(m_boardHandle, out count)) throw new Exception("Could not retrieve running time meter.");

			return count;
		}
		
		/// <summary>
		/// Calling this when no board is open does nothing. If the native close fails, the handle
		/// is kept and the exception propagates, so BoardIsOpen stays true.
		/// </summary>
		internal void BoardClose()
		{
			if (!BoardIsOpen) return;

			if (!CgosLib.CgosBoardClose(m_boardHandle)) throw new Exception("Could not close board.");

			m_boardHandle = 0;
		}

		#endregion

		#region I2C

		/// <summary>
		/// The raw unsigned bus count is cast to int.
		/// </summary>
		internal int I2CCount()
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			return (Int32)CgosI2CCount(m_boardHandle);
		}
		
		/// <summary>
		/// The native result is not checked for failure. A raw 0 falls through to "UNKNOWN".
		/// </summary>
		internal string I2CGetType(Int32 busIndex)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			UInt32 result = CgosI2CType(m_boardHandle, (UInt32) busIndex);

			result &= 0xffff0000; // remove the instance number

			// Only the upper type code is left at this point. For example, a raw 0x00020001
			// becomes 0x00020000, which gives "SMBUS", while I2CGetTypeInstance would report 1 for
			// the same raw value.
			switch (result)
			{
				case (UInt32) CgosLib.I2CType.Primary:
					return "PRIMARY";
				case (UInt32) CgosLib.I2CType.Smb:
					return "SMBUS";
				case (UInt32) CgosLib.I2CType.Ddc:
					return "SMBUS-DDC";
				default:
					return "UNKNOWN";
			}
		}
		
		internal Int32 I2CGetTypeInstance(Int32 busIndex)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");
			
			UInt32 result = CgosI2CType(m_boardHandle, (UInt32) busIndex);

			// Keeps the low 16 bits. For example, 0x00030002 gives instance 2.
			result &= 0xffff; // remove the primary grouping number;

			return (Int32)result;
		}
		
		internal bool I2CIsAvailable(Int32 busIndex)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");
			
			return CgosI2CIsAvailable(m_boardHandle, (UInt32) busIndex);
		}
		
		/// <summary>
		/// The buffer is sized from bytesToRead, so a negative count throws OverflowException when
		/// the array is allocated, before any native call. The device address is cast to byte,
		/// keeping only its low 8 bits: 0x150 is sent as 0x50.
		/// </summary>
		internal byte[] I2CRead(Int32 busIndex, Int32 busAddress, Int32 bytesToRead)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			Byte[] data = new Byte[bytesToRead];
			byte busAddr = (byte) busAddress;

			// The error text shows the original Int32 address in hex with at least two digits, not
			// the truncated byte that was actually sent.
			if (!CgosI2CRead(m_boardHandle, (UInt32) busIndex, busAddr, data, (UInt32) bytesToRead)) 
				throw new Exception(String.Format("Could not read from I2C bus {0} device {1:X2}.", busIndex, busAddress));

			return data;
		}

		/// <summary>
		/// The byte count is passed separately from the array. The native call is told to send
		/// bytesToWrite bytes from data.
		/// </summary>
		internal void I2CWrite(Int32 busIndex, Int32 busAddress, byte[] data, Int32 bytesToWrite)
		{
			if (!BoardIsOpen) 
				throw new Exception("Board not open");

			byte busAddr = (byte) busAddress;

			if (!CgosI2CWrite(m_boardHandle, (UInt32) busIndex, busAddr, data, (UInt32) bytesToWrite)) 
				throw new Exception(String.Format("Could not write to I2C bus {0} device {1:X2}.", busIndex, busAddress));
		}

		/// <summary>
		/// A one-element array receives the register value. The register index is cast to 16 bits,
		/// so only its low 16 bits reach the device.
		/// </summary>
		internal byte I2CReadRegister(Int32 busIndex, Int32 busAddress, Int32 registerIndex)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			Byte[] data = new Byte[1];

			if (!CgosI2CReadRegister(m_boardHandle, (UInt32) busIndex, (Byte) busAddress, (UInt16) registerIndex, data)) 
				throw new Exception(String.Format("Could not read from I2C bus {0} device {1:X2} register {2:X2}.", 
					busIndex, busAddress, registerIndex));

			return data[0];
		}

		/// <summary>
		/// Writes a single byte to one register. The casts truncate the address to 8 bits and the
		/// register index to 16 bits, as in I2CReadRegister.
		/// </summary>
		internal void I2CWriteRegister(Int32 busIndex, Int32 busAddress, Int32 registerIndex, Byte data)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			if (!CgosI2CWriteRegister(m_boardHandle, (UInt32) busIndex, (Byte) busAddress, (UInt16) registerIndex, data)) 
				throw new Exception(String.Format("Could not write to I2C bus {0} device {1:X2} register {2:X2}.", 
					busIndex, busAddress, registerIndex));
		}

		/// <summary>
		/// Reads back exactly as many bytes as it writes: sending 3 bytes returns a 3-byte array. A
		/// null data array throws NullReferenceException at data.Length before anything is sent.
		/// </summary>
		internal byte[] I2CReadWrite(Int32 busIndex, Int32 busAddress, byte[] data)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			Byte[] dataReturn = new Byte[data.Length];

			if (!CgosI2CWriteReadCombined(m_boardHandle, (UInt32) busIndex, (Byte) busAddress, data, 
				(UInt32) data.Length, dataReturn, (UInt32) dataReturn.Length)) 
				throw new Exception(String.Format("Could not read/write to I2C bus {0} device {1:X2}.", busIndex, busAddress));
				
			return dataReturn;
		}

		#endregion

		#region Fan

		/// <summary>
		/// The raw unsigned fan count is cast to int.
		/// </summary>
		internal int FanCount()
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			return (Int32)CgosFanCount(m_boardHandle);
		}
		
		/// <summary>
		/// Builds a "NAME:STATUS" string. For example, index 2 with status 1 gives "ENV:ACTIVE".
		/// </summary>
		internal string FanStatus(Int32 index)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			UInt32 currentSetting = 0;
			UInt32 currentStatus = 0;

			// Both ref values start at zero and are overwritten by the native call. The index is
			// passed as the fan type number.
			if (!CgosFanGetCurrent(m_boardHandle, (UInt32)index, ref currentSetting, ref currentStatus)) 
				throw new Exception("Failed to get fan status.");

			string result = string.Empty;

			// The index is read as a Fan enum; the setting is the fan's current speed. Values
			// outside 0 to 5 fall to UNKNOWN.
			switch ((CgosLib.Fan) index)
			{
				case CgosLib.Fan.BOX:
					result += "BOX";
					break;
				case CgosLib.Fan.CHIPSET:
					result += "CHIPSET";
					break;
				case CgosLib.Fan.CPU:
					result += "CPU";
					break;
				case CgosLib.Fan.ENV:
					result += "ENV";
					break;
				case CgosLib.Fan.OTHER:
					result += "OTHER";
					break;
				case CgosLib.Fan.VIDEO:
					result += "VIDEO";
					break;
				default:
					result += "UNKNOWN";
					break;
			}

			result += ":";

			// A single flag is matched as one exact value; a combined value such as ACTIVE|ALARM
			// (3) names each of its flags.
			switch ((CgosLib.SensorFlags) currentStatus)
			{
				case SensorFlags.ACTIVE:
					result += "ACTIVE";
					break;
				case SensorFlags.ALARM:
					result += "ALARM";
					break;
				case SensorFlags.BROKEN:
					result += "BROKEN";
					break;
				case SensorFlags.SHORTCIRCUIT:
					result += "SHORTCIRCUIT";
					break;
				default:
					// A status of 0, or 16 and above, gives "UNKNOWN". Any other multi-bit value
					// uses the [Flags] enum's ToString, so 5 yields "ACTIVE, BROKEN".
					result += (currentStatus != 0 && currentStatus < 16) ? ((SensorFlags) currentStatus).ToString() : "UNKNOWN";
					break;
			}
			return result;
		}
		
		/// <summary>
		/// A zeroed struct is passed by ref for the native call to fill. If the call reports
		/// failure, an exception is thrown instead of returning a partly filled copy.
		/// </summary>
		internal CgosFanInfo FanInfo(Int32 index)
		{
			if (!BoardIsOpen) throw new Exception("Board not open");

			CgosFanInfo fInfo = new CgosFanInfo();

			if (!CgosFanGetInfo(m_boardHandle, (UInt32)index, ref fInfo)) 
				throw new Exception("Failed to get fan info");

			return fInfo;
		}

		#endregion
	}
}
