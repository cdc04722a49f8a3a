/*
 * Wraps the native Aidi.dll board library through P/Invoke, giving the rest of the program library
 * and driver versions plus board, I2C and fan operations. Creating an instance starts the library,
 * and installs its driver first if the first start fails; the finalizer shuts the library down
 * again. Each instance holds at most one board handle. BoardOpen stores it, the board query, I2C
 * and fan methods check it and throw if no board is open, and BoardClose releases it and sets it
 * back to zero. Most wrappers turn a false native result into an exception.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Norrotec.ComExpress.Aidi
{
    /// <summary>
    /// Creating an instance has a side effect: it starts the native library and may install its
    /// driver, so even the constructor can throw.
    /// </summary>
    class AidiLib
    {
        #region AIDI Library API

        /// <summary>
        /// Native board handle written by AidiBoardOpen or AidiBoardOpenByName. Zero means no board
        /// is open; BoardIsOpen tests for zero, and BoardClose sets it back to zero only after a
        /// successful close.
        /// </summary>
        uint m_boardHandle = 0;

        #region Enums
        /// <summary>
        /// Fan index values counted from 0. FanStatus passes its index straight to the native call
        /// and maps the same number back to one of these names, so index 0 is the CPU fan and 5 is
        /// OTHER.
        /// </summary>
        internal enum Fan
        {
            CPU = 0,
            BOX,
            ENV,
            CHIPSET,
            VIDEO,
            OTHER
        }

        /// <summary>
        /// Bus kinds that sit in the upper 16 bits of the value AidiI2CType returns. The lower 16
        /// bits carry an instance number, which is why I2CGetType masks with 0xffff0000 before
        /// comparing against these.
        /// </summary>
        internal enum I2CType
        {
            UNKNOWN = 0,
            PRIMARY = 0x10000,
            SMB = 0x20000
        }

        /// <summary>
        /// Sensor state bits that can be combined. With four single-bit flags, every combination
        /// lies between 1 and 15, the range FanStatus names through the enum's own formatting.
        /// </summary>
        [Flags]
        internal enum SensorFlags
        {
            ACTIVE = 1,
            ALARM = 2,
            BROKEN = 4,
            SHORTCIRCUIT = 8
        }

        /// <summary>
        /// Storage kinds placed in the upper 16 bits, in the same pattern as I2CType.
        /// </summary>
        internal enum StorageArea
        {
            UNKNOWN = 0,
            EEPROM = 0x10000,
            FLASH = 0x20000,
            CMOS = 0x30000,
            RAM = 0x40000
        }

        /// <summary>
        /// Temperature sensor type indices, counted from 0 like Fan.
        /// </summary>
        internal enum Temp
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
        /// Voltage sensor type indices, counted from 0 like Fan and Temp.
        /// </summary>
        internal enum Voltage
        {
            CPU = 0,
            DC,
            DC_STANDBY,
            BAT_CMOS,
            BAT_POWER,
            AC,
            OTHER
        }
        #endregion

        /// <summary>
        /// Mode values declared as bytes. The watchdog imports take the mode as a uint, so these
        /// widen to uint without a cast.
        /// </summary>
        internal const byte AWDModeRebootPC = 0;
        internal const byte AWDModeRestartWindows = 1;

        #region NativeMethods

        /// <summary>
        /// Returns a packed version number. The Version property reads the major part from the
        /// upper 16 bits and the minor part from the lower 16.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern uint AidiLibGetVersion();

        [DllImport("Aidi.dll")]
        static extern uint AidiLibGetDrvVersion();

        /// <summary>
        /// Called by the constructor, and called once more after AidiLibInstall when the first call
        /// returns false.
        /// </summary>
        [DllImport("Aidi.dll", SetLastError = false)]
        static extern bool AidiLibInitialize();

        [DllImport("Aidi.dll")]
        static extern bool AidiLibUninitialize();

        [DllImport("Aidi.dll")]
        static extern bool AidiLibIsAvailable();

        /// <summary>
        /// The constructor calls this with true only when initialization has failed, and then
        /// retries AidiLibInitialize.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiLibInstall(bool pInstall);

        [DllImport("Aidi.dll")]
        static extern uint AidiI2CCount(uint hAidi);

        /// <summary>
        /// The returned value holds the bus kind in its upper 16 bits and an instance number in its
        /// lower 16. I2CGetType and I2CGetTypeInstance each extract one half.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern uint AidiI2CType(uint hAidi,
                                        uint dwType);

        [DllImport("Aidi.dll")]
        static extern bool AidiI2CIsAvailable(uint hAidi,
                                                uint dwType);

        /// <summary>
        /// The caller supplies both the buffer and the byte count; [Out] copies the bytes back into
        /// the managed array. I2CRead never asks for more than 31 bytes per call.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiI2CRead(uint hAidi,
                                        uint dwType,
                                        byte bAddr,
                                        [Out] byte[] pbytes,
                                        uint dwLen);

        [DllImport("Aidi.dll")]
        static extern bool AidiI2CWrite(uint hAidi,
                                        uint dwType,
                                        byte bAddr,
                                        [In] byte[] pbytes,
                                        uint dwLen);

        /// <summary>
        /// Takes a one-element output array that receives the single register byte.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiI2CReadRegister(uint hAidi,
                                                uint dwType,
                                                byte bAddr,
                                                ushort wReg,
                                                [Out] byte[] pDatabyte);

        [DllImport("Aidi.dll")]
        static extern bool AidiI2CWriteRegister(uint hAidi,
                                                uint dwType,
                                                byte bAddr,
                                                ushort wReg,
                                                byte bData);

        /// <summary>
        /// Takes separate write and read buffers, each with its own length. I2CReadWrite always
        /// makes the read length equal to the write length.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiI2CWriteReadCombined(uint hAidi,
                                                uint dwType,
                                                byte bAddr,
                                                byte[] pBytesWrite,
                                                uint dwLenWrite,
                                                byte[] pBytesRead,
                                                uint dwLenRead);

        /// <summary>
        /// The frequency value comes back through a uint array rather than a ref parameter.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiI2CGetMaxFrequency(uint hAidi,
                                                    uint dwType,
                                                    uint[] pdwSetting);

        [DllImport("Aidi.dll")]
        static extern bool AidiI2CGetFrequency(uint hAidi,
                                                uint dwType,
                                                uint[] pdwSetting);

        [DllImport("Aidi.dll")]
        static extern bool AidiI2CSetFrequency(uint hAidi,
                                                uint dwType,
                                                uint dwSetting);

        [DllImport("Aidi.dll")]
        static extern bool AidiBoardClose(uint hAidi);

        /// <summary>
        /// Strings in this and the other imports that declare no CharSet are marshalled as ANSI,
        /// the P/Invoke default.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern uint AidiBoardCount(string pszClass,
                                            uint dwFlags);


        /// <summary>
        /// Class names that can be passed as boardClass to BoardCount and BoardOpen.
        /// </summary>
        internal const string AIDI_BOARD_CLASS_CPU = "CPU";
        internal const string AIDI_BOARD_CLASS_VGA = "VGA";
        internal const string AIDI_BOARD_CLASS_IO = "IO";

        [DllImport("Aidi.dll")]
        static extern bool AidiBoardOpen(string pszClass,
                                            uint dwNum,
                                            uint dwFlags,
                                            out uint phAidi);

        [DllImport("Aidi.dll")]
        static extern bool AidiBoardOpenByName(string pszName, out uint phAidi);


        /// <summary>
        /// The native code writes the name into the StringBuilder; dwSize tells it how many
        /// characters it may use.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiBoardGetName(uint hAidi,
                                            StringBuilder pszName,
                                            uint dwSize);

        /// <summary>
        /// Eight 16-bit fields in the same order as the Win32 SYSTEMTIME layout, 16 bytes in all,
        /// so it can be embedded by value inside BoardInfo.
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
            /// Shows only year, month and day, with no zero padding, so month 3 prints as 3 rather
            /// than 03. The time fields and the day of the week are left out.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}/{1}/{2}", wYear, wMonth, wDay);
            }
        }

        /// <summary>
        /// Marshalled field by field in declaration order, so fields must not be reordered or
        /// resized. Each ByValTStr field is a fixed inline ANSI character array whose SizeConst
        /// includes the terminating null, so a 25-character field holds at most 24 visible
        /// characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct BoardInfo
        {
            internal uint dwSize;
            internal uint dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
            internal string szPrimaryClass;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
            internal string szBoard;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
            internal string szBoardSub;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
            internal string szManufacturer;
            /// <summary>
            /// Two SYSTEMTIME values are stored inline here, 16 bytes each, between the fixed
            /// string fields.
            /// </summary>
            internal SystemTime stManufacturingDate;
            internal SystemTime stLastRepairDate;
            /// <summary>
            /// The serial number field is shorter than the other strings: 16 characters, including
            /// the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            internal string szSerialNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
            internal string wHardwareRevision;
            internal UInt16 wFirmwareRevision;
            internal UInt16 wAidiRevision;
            internal UInt16 wFeatureNumber;
            /// <summary>
            /// The class list gets 128 characters, the largest field in the structure.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            internal string szClasses;
        };

        /// <summary>
        /// Filled through an out parameter, so the native side writes the whole structure;
        /// BoardGetInfo returns it unchanged.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiBoardGetInfo(uint hAidi, out BoardInfo pBoardInfo);

        [DllImport("Aidi.dll")]
        static extern bool AidiBoardGetBiosRevision(uint hAidi,
                                                    StringBuilder pszBios,
                                                    uint dwSize);

        /// <summary>
        /// The counter is returned through an out uint. BoardGetBootCounter converts it to int.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiBoardGetBootCounter(uint hAidi,
                                                    out uint pdwCount);

        /// <summary>
        /// The meter value is returned through an out uint. BoardGetRunningTime widens it to long.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiBoardGetRunningTimeMeter(uint hAidi,
                                                        out uint pdwCount);

        [DllImport("Aidi.dll")]
        static extern uint AidiWDogCount(uint hAidi);

        /// <summary>
        /// Unlike the bool imports above, this and many of the following imports return a raw byte,
        /// not a marshalled bool, so callers must test it against zero themselves.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern byte AidiWDogIsAvailable(uint hAidi,
                                                uint dwType);
        [DllImport("Aidi.dll")]
        static extern byte AidiWDogTrigger(uint hAidi,
                                            uint dwType);


        [DllImport("Aidi.dll")]
        static extern byte AidiWDogGetConfigStruct(uint hAidi,
                                                    uint dwType,
                                                    ref AidiAWDConfig pConfig);

        /// <summary>
        /// Passed by ref to the watchdog config calls, so the native side can read the caller's
        /// values and write its own back into the same structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AidiAWDConfig
        {
            internal uint dwSize;
            internal uint dwTimeout;
            internal uint dwDelay;
            internal uint dwMode;
        }


        [DllImport("Aidi.dll")]
        static extern byte AidiWDogSetConfigStruct(uint hAidi,
                                                    uint dwType,
                                                    ref AidiAWDConfig pConfig);

        [DllImport("Aidi.dll")]
        static extern byte AidiWDogSetConfig(uint hAidi,
                                                uint dwType,
                                                uint timeout,
                                                uint delay,
                                                uint mode);

        [DllImport("Aidi.dll")]
        static extern byte AidiWDogDisable(uint hAidi,
                                            uint dwType);
        
        /// <summary>
        /// Holds six signed 32-bit fields, while AidiAWDConfig uses unsigned ones.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AidiAWDInfo
        {
            internal Int32 dwSize;
            internal Int32 dwFlags;
            internal Int32 dwMinTimeout;
            internal Int32 dwMaxTimeout;
            internal Int32 dwMinDelay;
            internal Int32 dwMaxDelay;
        }

        [DllImport("Aidi.dll")]
        static extern byte AidiWDogGetInfo(uint hAidi,
                                            ref AidiAWDInfo pInfo);

        /// <summary>
        /// Counts of storage areas are taken per type value, such as a StorageArea kind.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern uint AidiStorageAreaCount(uint hAidi, uint dwType);

        [DllImport("Aidi.dll")]
        static extern uint AidiStorageAreaType(uint hAidi, uint dwType);

        [DllImport("Aidi.dll")]
        static extern uint AidiStorageAreaSize(uint hAidi, uint dwType);

        [DllImport("Aidi.dll")]
        static extern uint AidiStorageAreaBlockSize(uint hAidi, uint dwType);

        [DllImport("Aidi.dll")]
        static extern byte AidiStorageAreaRead(uint hAidi,
                                                uint dwType,
                                                uint dwOffset,
                                                ref byte[] pBytes,
                                                uint dwLen);
        [DllImport("Aidi.dll")]
        static extern byte AidiStorageAreaWrite(uint hAidi,
                                                uint dwType,
                                                uint dwOffset,
                                                ref byte[] pBytes,
                                                uint dwLen);

        [DllImport("Aidi.dll")]
        static extern byte AidiStorageAreaErase(uint hAidi,
                                                uint dwType,
                                                uint dwOffset,
                                                uint dwLen);

        [DllImport("Aidi.dll")]
        static extern byte AidiStorageAreaEraseStatus(uint hAidi,
                                                        uint dwType,
                                                        uint dwOffset,
                                                        uint dwLen,
                                                        ref uint lpStatus);

        /// <summary>
        /// Returns the number of temperature sensors on the board, as an unsigned count.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern uint AidiTemperatureCount(uint hAidi);

        /// <summary>
        /// Eleven 16-bit fields in fixed order. It is passed by ref to the info and set-limits
        /// calls, so its layout must match the native structure exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AidiTemperatureInfo
        {
            internal UInt16 dwSize;			//> size of structure
            internal UInt16 dwType;			//> cpu, box, env
            internal UInt16 dwFlags;			//> available, broken, short
            internal UInt16 dwAlarm;			//> system alarm state

            internal UInt16 dwRes;				//> sensor resolution
            internal UInt16 dwMin;				//> minimum temperature
            internal UInt16 dwMax;				//> maximum temperature

            internal UInt16 dwAlarmHi;		//> upper alarm limit
            internal UInt16 dwHystHi;			//> upper hysteresis limit
            internal UInt16 dwAlarmLo;		//> lower alarm limit
            internal UInt16 dwHystLo;			//> lower hysteresis limit
        }

        [DllImport("Aidi.dll")]
        static extern byte AidiTemperatureGetInfo(uint hAidi,
                                                    uint dwType,
                                                    ref AidiTemperatureInfo pInfo);

        /// <summary>
        /// Both ref values are written back: one receives the reading and the other receives status
        /// bits.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern byte AidiTemperatureGetCurrent(uint hAidi,
                                                    uint dwType,
                                                    ref uint pdwSetting,
                                                    ref uint pdwStatus);

        [DllImport("Aidi.dll")]
        static extern byte AidiTemperatureSetLimits(uint hAidi,
                                                    uint dwType,
                                                    ref AidiTemperatureInfo pInfo);

        [DllImport("Aidi.dll")]
        static extern uint AidiFanCount(uint hAidi);


        /// <summary>
        /// Thirteen 32-bit fields passed by ref to AidiFanGetInfo and AidiFanSetLimits. FanInfo
        /// returns it as the native call filled it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AidiFanInfo
        {
            internal uint dwSize;     //> size of struct
            internal uint dwType;     //> cpu, box, ...
            internal uint dwFlags;    //> available, broken
            internal uint dwAlarm;    //> alarm enabled

            internal uint dwSpeedNom; //> nominal speed
            internal uint dwMin;      //> sensor limits
            internal uint dwMax;

            internal uint dwAlarmHi;  //> upper alarm limit
            internal uint dwHystHi;   //> upper alarm hysteresis
            internal uint dwAlarmLo;  //> lower alarm limit
            internal uint dwHystLo;   //> lower alarm hysteresis

            internal uint dwOutMin;   //> minimal output
            internal uint dwOutMax;   //> maximum output

            /// <summary>
            /// Builds one line of name = value pairs, each followed by " | ", including after the
            /// last pair. dwSize is not shown, and both alarm limits are printed before both
            /// hysteresis values rather than in field order.
            /// </summary>
            public override string ToString()
            {
                string s = string.Empty;

                s += "type = " + dwType + " | ";
                s += "flags = " + dwFlags + " | ";
                s += "alarm = " + dwAlarm + " | ";
                s += "nominal = " + dwSpeedNom + " | ";
                s += "min = " + dwMin + " | ";
                s += "max = " + dwMax + " | ";
                s += "AlarmHI = " + dwAlarmHi + " | ";
                s += "AlarmLO = " + dwAlarmLo + " | ";
                s += "HystHI = " + dwHystHi + " | ";
                s += "HystLO = " + dwHystLo + " | ";
                s += "outmin = " + dwOutMin + " | ";
                s += "outmax = " + dwOutMax + " | ";

                return s;
            }
        }


        [DllImport("Aidi.dll")]
        static extern bool AidiFanGetInfo(uint hAidi,
                                            uint dwType,
                                            ref AidiFanInfo pInfo);

        /// <summary>
        /// pdwSetting and pdwStatus are both written back. FanStatus passes zeros in and reads the
        /// status as sensor flags.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern bool AidiFanGetCurrent(uint hAidi,
                                                uint dwType,
                                                ref uint pdwSetting,
                                                ref uint pdwStatus);

        [DllImport("Aidi.dll")]
        static extern bool AidiFanSetLimits(uint hAidi,
                                            uint dwType,
                                            ref AidiFanInfo pInfo);

        [DllImport("Aidi.dll")]
        static extern uint AidiVoltageCount(uint hAidi);

       
        /// <summary>
        /// Twelve 16-bit fields. dwNom comes before dwFlags here, unlike the temperature structure,
        /// so the two layouts cannot be swapped.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AidiVoltageInfo
        {
            internal UInt16 dwSize;        //> size of structure
            internal UInt16 dwType;        //> cpu, box, VCCI, 12V, 3.3V, 5V
            internal UInt16 dwNom;         //> nominal value (either [mV] or [10 , CURR_UID])
            internal UInt16 dwFlags;       //> available, broken
            internal UInt16 dwAlarm;       //> enable alarm

            internal UInt16 dwRes;         //> resolution
            internal UInt16 dwMin;         //> minimum voltage
            internal UInt16 dwMax;         //> maximum voltage

            internal UInt16 dwAlarmHi;     //> upper alarm limit
            internal UInt16 dwHystHi;      //> upper hysteresis limit
            internal UInt16 dwAlarmLo;     //> lower alarm limit
            internal UInt16 dwHystLo;      //> lower hysteresis limit
        };

        /// <summary>
        /// Fills the voltage structure by ref for the given sensor type and returns a raw byte
        /// status.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern byte AidiVoltageGetInfo(uint hAidi,
                                                uint dwType,
                                                ref AidiVoltageInfo pInfo);

        [DllImport("Aidi.dll")]
        static extern byte AidiVoltageGetCurrent(uint hAidi,
                                                    uint dwType,
                                                    ref uint pdwSetting,
                                                    ref uint pdwStatus);

        [DllImport("Aidi.dll")]
        static extern byte AidiVoltageSetLimits(uint hAidi,
                                                uint dwType,
                                                ref AidiVoltageInfo pInfo);

        [DllImport("Aidi.dll")]
        static extern uint AidiIOCount(uint hAidi);

        [DllImport("Aidi.dll")]
        static extern byte AidiIOIsAvailable(uint hAidi,
                                                uint dwType);

        /// <summary>
        /// The data value comes back through a ref uint, like the direction calls below.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern byte AidiIORead(uint hAidi,
                                        uint dwType,
                                        ref uint pdwData);

        [DllImport("Aidi.dll")]
        static extern byte AidiIOWrite(uint hAidi,
                                        uint dwType,
                                        uint dwData);

        [DllImport("Aidi.dll")]
        static extern byte AidiIOXorAndXor(uint hAidi,
                                            uint dwType,
                                            uint dwXorMask1,
                                            uint dwAndMask,
                                            uint dwXorMask2);
        [DllImport("Aidi.dll")]
        static extern byte AidiIOGetDirection(uint hAidi,
                                                uint dwType,
                                                ref uint pdwData);

        [DllImport("Aidi.dll")]
        static extern byte AidiIOSetDirection(uint hAidi,
                                                uint dwType,
                                                uint dwData);

        /// <summary>
        /// Two ref values come back: one for the inputs and one for the outputs.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern byte AidiIOGetDirectionCaps(uint hAidi,
                                                    uint dwType,
                                                    ref uint pdwInputs,
                                                    ref uint pdwOutputs);

        /// <summary>
        /// Explicit entry points bind the ANSI ("A") and wide-character ("W") variants of the name
        /// call separately.
        /// </summary>
        [DllImport("Aidi.dll", EntryPoint = "AidiIOGetNameA")]
        static extern byte AidiIOGetNameA(uint hAidi,
                                        uint dwType,
                                        ref byte[] pszName,
                                        uint dwSize);

        [DllImport("Aidi.dll", EntryPoint = "AidiIOGetNameW")]
        static extern byte AidiIOGetNameW(uint hAidi,
                                        uint dwType,
                                        ref byte[] pszName,
                                        uint dwSize);

        /// <summary>
        /// Backlight level and backlight enable are read and written through separate pairs of
        /// calls.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern byte AidiVgaGetBacklight(uint hAidi,
                                                uint dwType,
                                                ref uint pdwSetting);

        [DllImport("Aidi.dll")]
        static extern byte AidiVgaSetBacklight(uint hAidi,
                                                uint dwType,
                                                uint dwSetting);

        [DllImport("Aidi.dll")]
        static extern byte AidiVgaGetBacklightEnable(uint hAidi,
                                                        uint dwType,
                                                        ref uint pdwSetting);

        [DllImport("Aidi.dll")]
        static extern byte AidiVgaSetBacklightEnable(uint hAidi,
                                                        uint dwType,
                                                        uint dwSetting);

        [DllImport("Aidi.dll")]
        static extern uint AidiVgaCount(uint hAidi);

        /// <summary>
        /// Every field is 64 bits wide, so the structure is 80 bytes in total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AidiVGAInfo
        {
            internal UInt64 dwSize;            //> size of structure
            internal UInt64 dwType;            //> VGA type (Internal, External, Secondary)
            internal UInt64 dwFlags;           //> LVDS, VGA, DVI, SDVO?

            internal UInt64 dwNativeWidth;     //> native display width
            internal UInt64 dwNativeHeight;    //> native display height

            internal UInt64 dwRequestedWidth;  //> requested display width
            internal UInt64 dwRequestedHeight; //> requested display height
            internal UInt64 dwRequestedBpp;    //> requested display bpp

            internal UInt64 dwMaxBacklight;    //> max backlight value
            internal UInt64 dwMaxContrast;     //> max contrast value
        }

        [DllImport("Aidi.dll")]
        static extern byte AidiVgaGetInfo(uint hAidi,
                                            uint dwType,
                                            ref AidiVGAInfo pInfo);

        /// <summary>
        /// The performance calls pass the setting by value when writing and by ref when reading.
        /// </summary>
        [DllImport("Aidi.dll")]
        static extern byte AidiPerformanceGetCurrent(uint hAidi,
                                                        uint dwType,
                                                        ref uint pdwSetting);

        [DllImport("Aidi.dll")]
        static extern byte AidiPerformanceSetCurrent(uint hAidi,
                                                        uint dwType,
                                                        uint dwSetting);

        [DllImport("Aidi.dll")]
        static extern byte AidiPerformanceGetPolicyCaps(uint hAidi,
                                                        uint dwType,
                                                        ref uint pdwSetting);

        [DllImport("Aidi.dll")]
        static extern byte AidiPerformanceGetPolicy(uint hAidi,
                                                    uint dwType,
                                                    ref uint pdwSetting);

        [DllImport("Aidi.dll")]
        static extern byte AidiPerformanceSetPolicy(uint hAidi,
                                                    uint dwType,
                                                    uint dwSetting);




        #endregion

        /// <summary>
        /// Tries to initialize first. Only if that fails does it install the driver and try once
        /// more, so no install is attempted on a machine where the library already starts. Either
        /// failure throws, and no usable instance is returned.
        /// </summary>
        internal AidiLib()
        {
            if (AidiLibInitialize() == false)
            {
                if (AidiLibInstall(true) == false)
                    throw new Exception("Can't Install Aidi Driver!\n");

                if (AidiLibInitialize() == false)
                    throw new Exception("Can't initialize Aidi Library!\n");
            }
        }

        /// <summary>
        /// Runs on the garbage collector's finalizer thread at an unpredictable time. It only shuts
        /// down the library and does not close an open board, so callers must call BoardClose
        /// themselves. Any exception from the native call is swallowed so it cannot escape the
        /// finalizer.
        /// </summary>
        ~AidiLib()
        {
            try
            {
                AidiLibUninitialize();
            }
            catch
            { }
        }

        /// <summary>
        /// True while m_boardHandle is nonzero; the wrappers treat zero as never being a valid
        /// handle.
        /// </summary>
        internal bool BoardIsOpen
        {
            get
            {
                return (m_boardHandle != 0);
            }
        }

        /// <summary>
        /// Splits the packed value: for 0x00030002 the shift gives major 3 and the mask gives minor
        /// 2. It is static, so it needs no instance and no open board.
        /// </summary>
        internal static Version Version
        {
            get
            {
                UInt32 ver = AidiLibGetVersion();
                int mj = (int)(ver >> 16) & 0xffff;
                int mi = (int)ver & 0xffff;
                return new Version(mj, mi);
            }
        }

        /// <summary>
        /// Decoded the same way as Version, from the driver's packed number.
        /// </summary>
        internal static Version DriverVersion
        {
            get
            {
                UInt32 ver = AidiLibGetDrvVersion();
                int mj = (int)(ver >> 16) & 0xffff;
                int mi = (int)ver & 0xffff;

                return new Version(mj, mi);
            }
        }

        #region Board API
        /// <summary>
        /// Passes flags 0 and casts the unsigned count to int. It does not require an open board.
        /// </summary>
        internal int BoardCount(string boardClass)
        {
            return (int)AidiBoardCount(boardClass, 0);
        }

        /// <summary>
        /// The native call writes the new handle straight into m_boardHandle through the out
        /// parameter. boardNumber selects among boards of that class; under default unchecked
        /// conversion, -1 becomes 4294967295.
        /// </summary>
        internal void BoardOpen(string boardClass, int boardNumber)
        {
            if (!AidiBoardOpen(boardClass, (uint)boardNumber, 0, out m_boardHandle))
            {
                throw new Exception("Error opening board.");
            }
        }

        /// <summary>
        /// Works like the class-based overload but selects the board by name; the name is included
        /// in the exception text.
        /// </summary>
        internal void BoardOpen(string boardName)
        {
            if (!AidiBoardOpenByName(boardName, out m_boardHandle))
            {
                throw new Exception("Error opening board(" + boardName + ").");
            }
        }

        /// <summary>
        /// The builder has room for 80 characters, and the native call is told a size of 25. The
        /// result is whatever text the native call wrote, up to the first null.
        /// </summary>
        internal string BoardGetName()
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            StringBuilder boardName = new StringBuilder(80);

            if (!AidiBoardGetName(m_boardHandle, boardName, 25))
            {
                throw new Exception("Could not retrieve board name.");
            }

            return boardName.ToString();
        }

        /// <summary>
        /// Throws rather than returning a partly filled structure when the native call fails.
        /// </summary>
        internal BoardInfo BoardGetInfo()
        {
            if(!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            // This initial value is replaced through the out parameter by whatever the native call
            // writes.
            BoardInfo info = new BoardInfo();
            if(!AidiBoardGetInfo(m_boardHandle, out info))
            {
                throw new Exception("Failed to retrieve board info.");
            }

            return info;
        }

        /// <summary>
        /// Uses the same pattern as BoardGetName: an 80-character builder, with a size of 25 passed
        /// to the native call.
        /// </summary>
        internal string BoardGetBiosRevision()
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            StringBuilder biosRevision = new StringBuilder(80);

            if (!AidiBoardGetBiosRevision(m_boardHandle, biosRevision, 25))
            {
                throw new Exception("Could not retrieve BIOS revision.");
            }

            return biosRevision.ToString();
        }

        /// <summary>
        /// The native count is unsigned; the cast to int leaves values up to 2147483647 unchanged.
        /// </summary>
        internal int BoardGetBootCounter()
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            uint counter = 0;

            if (!AidiBoardGetBootCounter(m_boardHandle, out counter))
            {
                throw new Exception("Could not retrieve boot counter.");
            }

            return (int)counter;
        }

        /// <summary>
        /// Returns long so the full unsigned 32-bit meter value fits without a sign change.
        /// </summary>
        internal long BoardGetRunningTime()
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            uint count = 0;

            if(!AidiBoardGetRunningTimeMeter(m_boardHandle, out count))
            {
                throw new Exception("Could not retrieve running time meter.");
            }

            return count;
        }


        /// <summary>
        /// Closing with no open board does nothing. If the native close fails, the handle is kept
        /// and an exception is thrown, so BoardIsOpen still reports true and a later close can try
        /// again; only a successful close resets the handle to zero.
        /// </summary>
        internal void BoardClose()
        {
            if (!BoardIsOpen)
            {
                return;
            }

            if (!AidiBoardClose(m_boardHandle))
            {
                throw new Exception("Could not close board.");
            }

            m_boardHandle = 0;
        }

        #endregion

        #region I2C Methods

        /// <summary>
        /// Returns the number of I2C buses reported for the open board.
        /// </summary>
        internal int I2CCount()
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }
            return (int)AidiI2CCount(m_boardHandle);
        }
        /// <summary>
        /// Keeps only the upper 16 bits of the native type value and names them. For example,
        /// 0x00020001 masks to 0x00020000, which matches I2CType.SMB and returns SMBUS. An upper
        /// half of 0, or any kind not listed, gives UNKNOWN.
        /// </summary>
        internal string I2CGetType(int busIndex)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            UInt32 busInfo = AidiI2CType(m_boardHandle, (uint)busIndex);
            busInfo &= 0xffff0000;
            switch(busInfo)
            {
                case (uint)I2CType.PRIMARY:
                    {
                        return "PRIMARY";
                    }
                case (uint)I2CType.SMB:
                    {
                        return "SMBUS";
                    }
                default:
                    {
                        return "UNKNOWN";
                    }
            }
            
        }

        /// <summary>
        /// Returns the lower 16 bits of the same native value, so 0x00020001 yields instance 1.
        /// With only 16 bits left, the int result is never negative.
        /// </summary>
        internal int I2CGetTypeInstance(int busIndex)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            UInt32 busInfo = AidiI2CType(m_boardHandle, (uint)busIndex);

            busInfo &= 0x0000ffff;
            return (int)busInfo;
        }

        /// <summary>
        /// Returns the native answer directly instead of throwing when the bus is not available.
        /// </summary>
        internal bool I2CIsAvailable(int busIndex)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }
            return AidiI2CIsAvailable(m_boardHandle, (uint)busIndex);
        }

        /// <summary>
        /// Reads bytesToRead bytes in chunks of at most 31, each a separate native read from the
        /// same address, and copies each chunk into the result at the running offset. For 70 bytes
        /// the calls ask for 31, 31 and 8. A request for zero bytes returns an empty array without
        /// touching the bus. A failure on any chunk throws, and the bytes already read are
        /// discarded.
        /// </summary>
        internal byte[] I2CRead(int busIndex, int busAddress, int bytesToRead)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            byte[] toReturn = new byte[bytesToRead];
            // One scratch buffer is reused for every chunk; only its first bytesInNext bytes are
            // copied out each time.
            byte[] buffer = new byte[31];
            // The cast keeps only the low 8 bits, so 0x150 becomes address 0x50.
            byte address = (byte)busAddress;
            int bytesRead = 0;

            while (bytesRead < bytesToRead)
            {
                // Takes the remainder or 31, whichever is smaller, so the last chunk is short when
                // the total is not a multiple of 31.
                int bytesInNext = Math.Min(bytesToRead - bytesRead, 31);

                if (!AidiI2CRead(m_boardHandle, (uint)busIndex, address, buffer, (uint)bytesInNext))
                {
                    throw new Exception(string.Format("Could not read from I2C bus {0} device {1:X2}.", busIndex, busAddress));
                }

                System.Buffer.BlockCopy(buffer, 0, toReturn, bytesRead, bytesInNext);
                bytesRead += bytesInNext;
            }

            return toReturn;
        }

        /// <summary>
        /// Sends the data in a single native call, without chunking. bytesToWrite is passed as the
        /// length on its own, separate from data.Length.
        /// </summary>
        internal void I2CWrite(int busIndex, int busAddress, byte[] data, int bytesToWrite)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            byte address = (byte)busAddress;
            if (!AidiI2CWrite(m_boardHandle, (uint)busIndex, address, data, (uint)bytesToWrite))
            {
                throw new Exception(string.Format("Could not write to I2C bus {0} device {1:X2}.", busIndex, busAddress));
            }
        }

        /// <summary>
        /// Reads one byte through a one-element array that the native call fills. The casts cut
        /// registerIndex to 16 bits and busAddress to 8 bits.
        /// </summary>
        internal byte I2CReadRegister(int busIndex, int busAddress, int registerIndex)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            byte[] toReturn = new byte[1];

            if (!AidiI2CReadRegister(m_boardHandle, (uint)busIndex, (byte)busAddress, (ushort)registerIndex, toReturn))
            {
                throw new Exception(string.Format("Could not read from I2C bus {0} device {1:X2} register {2:X2}.", busIndex, busAddress, registerIndex));
            }

            return toReturn[0];
        }

        /// <summary>
        /// Writes one byte; the same cutting casts apply to the address and the register.
        /// </summary>
        internal void I2CWriteRegister(int busIndex, int busAddress, int registerIndex, byte data)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            if (!AidiI2CWriteRegister(m_boardHandle, (uint)busIndex, (byte)busAddress, (ushort)registerIndex, data))
            {
                throw new Exception(string.Format("Could not write to I2C bus {0} device {1:X2} register {2:X2}.", busIndex, busAddress, registerIndex));
            }
        }

        /// <summary>
        /// The read buffer is always the same length as the data written, so sending three bytes
        /// returns three bytes. A null data array throws when its length is read, before any native
        /// call is made.
        /// </summary>
        internal byte[] I2CReadWrite(int busIndex, int busAddress, byte[] data)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            byte[] toReturn = new byte[data.Length];
            if (!AidiI2CWriteReadCombined(m_boardHandle, (uint)busIndex, (byte)busAddress, data, (uint)data.Length, toReturn, (uint)toReturn.Length))
            {
                throw new Exception(string.Format("Could not read/write to I2C bus {0} device {1:X2}.", busIndex, busAddress));
            }

            return toReturn;
        }

        #endregion

        #region Fan Methods

        /// <summary>
        /// Returns the fan count reported for the open board, cast to int.
        /// </summary>
        internal int FanCount()
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            return (int)AidiFanCount(m_boardHandle);
        }

        /// <summary>
        /// The returned text has the form "TYPE:FLAGS", for example "CPU:ACTIVE". The index is read
        /// as the fan type; the native call gives the fan's current setting and its flags.
        /// </summary>
        internal string FanStatus(int index)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            UInt32 setting = 0;
            UInt32 flags = 0;

            // flags receives the sensor state bits that the second switch turns into text.
            if(!AidiFanGetCurrent(m_boardHandle, (uint)index, ref setting, ref flags))
            {
                throw new Exception("Failed to get fan status.");
            }

            string s = string.Empty;

            //> FAN TYPE
            switch((UInt32)index)
            {
                // The index is mapped back through Fan, so 0 gives CPU and any number above 5
                // gives UNKNOWN.
                case (UInt32)Fan.BOX: s += "BOX"; break;
                case (UInt32)Fan.CHIPSET: s += "CHIPSET"; break;
                case (UInt32)Fan.CPU: s += "CPU"; break;
                case (UInt32)Fan.ENV: s += "ENV"; break;
                case (UInt32)Fan.OTHER: s += "OTHER"; break;
                case (UInt32)Fan.VIDEO: s += "VIDEO"; break;
                default: s += "UNKNOWN"; break;
            }

            s += ":";

            //> FAN FLAGS
            switch(flags)
            {
                // Single-flag values match a case exactly. For combinations, the default below
                // uses the enum's formatting, so flags 3 gives "ACTIVE, ALARM", while 0 and
                // anything from 16 upward give UNKNOWN.
                case (UInt32)SensorFlags.ACTIVE: s += "ACTIVE"; break;
                case (UInt32)SensorFlags.ALARM: s += "ALARM"; break;
                case (UInt32)SensorFlags.BROKEN: s += "BROKEN"; break;
                case (UInt32)SensorFlags.SHORTCIRCUIT: s += "SHORTCIRCUIT"; break;
                // Several known flags at once, such as ACTIVE and ALARM, are all named.
                default: s += (flags != 0 && flags < 16) ? ((SensorFlags)flags).ToString() : "UNKNOWN"; break;
            }

            return s;
        }

        /// <summary>
        /// Throws rather than returning the zeroed structure when the native call fails.
        /// </summary>
        internal AidiFanInfo FanInfo(int index)
        {
            if (!BoardIsOpen)
            {
                throw new Exception("Board not open");
            }

            AidiFanInfo info = new AidiFanInfo();
            if(!AidiFanGetInfo(m_boardHandle, (uint)index, ref info))
            {
                throw new Exception("Failed to get fan info");
            }

            return info;
        }
        #endregion
        #endregion
    }
}
