/*
 * Wraps a Win32 serial device as a stream, keeping a cached DCB and timeout block that mirror the
 * driver's settings. Each configuration setter writes the cache first; when the port is open it
 * sends the whole block with SetCommState or SetCommTimeouts and puts the previous cached value
 * back if the call fails, while on a closed port the value waits in the cache. Open reads the
 * driver's current state, merges in the cached values through InitializeDcb and
 * InitializeTimeouts, and sizes the queues. Writes can raise RTS and DTR around each transmission,
 * and status properties query the driver only while open, otherwise returning the last values
 * read.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using static Taldeto.Native.Win32;

namespace Taldeto.IO
{
    [CLSCompliant( true )]
    public class SerialPort :  FileStream
	{
        #region Variables

        string m_portname;                          //the name of the serial port
        ComProperties m_comProperties;              //properties of the port
        ComTimeouts m_comTimeouts;                  //specific to the port 
        ComStatus m_comStatus;                      //specific to the port only
        Dcb m_dcb;                                  //Dcb settings	of the port
        bool m_break;                               //needed because no get on SetCommBreak()
        /// <summary>
        /// Last DTR level written while the port was open; it is never read back from the line.
        /// </summary>
        bool m_dtr;
        /// <summary>
        /// Last modem-line status read by Cts, Ring, Dsr or Dcd; those properties report from it
        /// while the port is closed.
        /// </summary>
        ModemStatus m_modemStatus;
        /// <summary>
        /// Last RTS level written while the port was open; it is never read back from the line.
        /// </summary>
        bool m_rts;
        /// <summary>
        /// Mode returned by the last Interface assignment, which is 0 when no device accepted it.
        /// </summary>
        ElectricalMode m_electrical;
        /// <summary>
        /// Reused by GetErrors for each result.
        /// </summary>
        LineError m_errors;
        #endregion

        #region Constructors

        /// <summary>
        /// Defaults are COM1 at 115200 baud, no parity, 8 data bits and one stop bit.
        /// </summary>
        public SerialPort() : this( "COM1", 115200, Parity.None, 8, StopBits.One ){}
        public SerialPort( string portName ) : this( portName, 115200, Parity.None, 8, StopBits.One){}
        /// <summary>
        /// Each setter called here changes the driver only if IsOpen is already true; otherwise it
        /// just fills the cache that Open later applies. PortName goes last and rewrites the base
        /// Location into device-path form.
        /// </summary>
        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits ) 
                    : base( portName )
        {
            m_comStatus = new ComStatus();
            m_comTimeouts = new ComTimeouts();
            m_comProperties  = new ComProperties();
            m_dcb = new Dcb();
            m_modemStatus = 0;
            m_break = false;
            BaudRate = baudRate;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
            PortName = portName;
            m_electrical = 0;
        }

        #endregion
        
        #region Properties

        public bool AutoRts{ get; set; }
        public bool AutoDtr{ get; set; }

        public String PortName
        {
            get { return m_portname; }
            set
            {
                // add is the device-path prefix for the running platform. A name that already
                // contains it becomes Location unchanged and PortName strips it; otherwise the
                // prefix is prepended, so on the desktop "COM3" gives Location \\.\COM3 and
                // PortName "COM3".
                string add = Taldeto.Native.Win32.IsCompactEdition ? "$device\\\\" : "\\\\.\\";
                if( value.Contains( add ) )
                {
                    base.Location = value;
                    m_portname = value.Replace( add, string.Empty );
                }
                else
                {
                    base.Location = add + value;
                    m_portname = value;
                }
            }
        }

        public int BaudRate
        {
            get { return (int)m_dcb.BaudRate; }
            set
            {
                // Zero and negative rates are rejected before the cache is touched; any upper
                // limit is left to the driver, which sees the value only when the port is open.
                if( value <= 0 )
                    throw new Exception( "Invalid BaudRate" );
                
                int original = (int)m_dcb.BaudRate;
                m_dcb.BaudRate = (uint)value;
                // The cache changes first and only an open port sends the whole DCB; on failure
                // the old rate is put back, so the cache still matches the driver when the Win32
                // error is thrown.
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.BaudRate = (uint)original;
                    ThrowWin32Exception();
                }
            }
        }

        public int DataBits
        {
            get { return m_dcb.ByteSize; }
            set
            {
                // 5 to 9 inclusive pass here; whether the device supports that size is known only
                // when SetCommState runs.
                if( value < 5 || value > 9 )
                    throw new ArgumentOutOfRangeException( "value", "Value must be between 5 and 9" );

                var originaldatabits = m_dcb.ByteSize;
                m_dcb.ByteSize = (byte)value;
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.ByteSize = originaldatabits;
                    ThrowWin32Exception();
                }
            }
        }

        public Parity Parity
        {
            get { return (Parity)m_dcb.Parity; }
            set
            {
                // Parity is stored as its numeric value in a DCB byte, so only 0 to 4 are
                // accepted.
                int index = (int)value;
                if( index < 0 || index > 4 )
                    throw new ArgumentOutOfRangeException( "value", "Parity value is not valid." );

                var originalparity = m_dcb.Parity;
                m_dcb.Parity = (byte)index;
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.Parity = originalparity;
                    ThrowWin32Exception();
                }
            }
        }

        public StopBits StopBits
        {
            get { return (StopBits)m_dcb.StopBits; }
            set
            {
                // Stop bits are not range-checked; the enum value is written as a byte and only an
                // open port's driver can reject it.
                var originalstopbits = m_dcb.StopBits;
                m_dcb.StopBits = (byte)value;
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.StopBits = originalstopbits;
                    ThrowWin32Exception();
                }
            }
        }

        public bool BreakState
        {
            get { return m_break; }
            set
            {
                // While closed the request is dropped rather than cached, and Open and Close both
                // reset the flag to false.
                if( IsOpen )
                {
                    if( value )
                        SetCommBreak( Handle );
                    else
                        ClearCommBreak( Handle );

                    m_break = value;
                }
            }
        }

        public bool XonXoffFlowControl
        {
            // FLAG_XMASK covers bits 7 to 9 of the Dcb flags; software flow control reads as on
            // only when FLAG_OUTX and FLAG_INX (bits 8 and 9) are set and bit 7 is clear.
            get { return ( m_dcb.Flags & FLAG_XMASK ) == ( FLAG_OUTX | FLAG_INX ); }
            set
            {
                var originalflags = m_dcb.Flags;
                // All three bits under FLAG_XMASK are cleared before the two flow-control bits are
                // set, so turning the mode on also clears bit 7.
                m_dcb.Flags &= ~FLAG_XMASK;

                if( value )
                    m_dcb.Flags |= FLAG_OUTX | FLAG_INX;

                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.Flags = originalflags;
                    ThrowWin32Exception();
                }
            }
        }

        public int XonXoffLimit
        {
            get { return m_dcb.XonLim; }
            set
            {
                // Both thresholds get the same value, which must fit the 16-bit DCB fields; for
                // example 2048 sets XonLim and XoffLim to 2048.
                if( value < 0 || value > UInt16.MaxValue )
                    throw new ArgumentOutOfRangeException();

                var originalxonlimit = m_dcb.XonLim;
                var originalxofflimit = m_dcb.XoffLim;
                m_dcb.XonLim = (UInt16)value;
                m_dcb.XoffLim = (UInt16)value;
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.XonLim = originalxonlimit;
                    m_dcb.XoffLim = originalxofflimit;
                    ThrowWin32Exception();
                }
            }
        }

        public byte Xon
        {
            get { return m_dcb.XonChar; }
            set
            {
                // The check is against the current Xoff, so swapping the two characters needs an
                // intermediate value: with Xon 0x11 and Xoff 0x13, setting Xon to 0x13 throws.
                if( value == Xoff )
                    throw new ArgumentException( "Xon cannot be equal to Xoff" );

                var originalxon = m_dcb.XonChar;
                m_dcb.XonChar = value;
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.XonChar = originalxon;
                    ThrowWin32Exception();
                }
            }
        }

        public byte Xoff
        {
            get { return m_dcb.XoffChar; }
            set
            {
                if( value == Xon )
                    throw new ArgumentException( "Xoff cannot be equal to Xon" );
                var originalxoff = m_dcb.XoffChar;
                m_dcb.XoffChar = value;
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.XoffChar = originalxoff;
                    ThrowWin32Exception();
                }
            }
        }

        public DtrFlowControl DtrFlowControl
        {
            // The DTR control mode is the two-bit field at bits 4 and 5 of the DCB flags.
            get { return (DtrFlowControl)( ( m_dcb.Flags >> 4 ) & 0x3 ); }
            set
            {
                var originalvalue = m_dcb.Flags;

                // The field is cleared and refilled with the value masked to two bits; a value of
                // 2 puts 0x20 in that field and nothing reaches bit 6 or above.
                m_dcb.Flags &= ~( 0x3u << 4 );
                m_dcb.Flags |= ( ( (uint)value & 0x3 ) << 4 );

                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.Flags = originalvalue;
                    ThrowWin32Exception();
                }
            }
        }

        public RtsFlowControl RtsFlowControl
        {
            // The RTS control mode is the two-bit field at bits 12 and 13, handled the same way as
            // DtrFlowControl.
            get{ return (RtsFlowControl) ( ( m_dcb.Flags >> 12 ) & 0x3 ); }
            set
            {
                var originalvalue = m_dcb.Flags;

                m_dcb.Flags &= ~( 0x3u << 12 );
                m_dcb.Flags |= ( ( (uint)value & 0x3 ) << 12 );

                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.Flags = originalvalue;
                    ThrowWin32Exception();
                }
            }
        }

        public bool CtsFlowControl
        {
            // Bit 2 of the DCB flags turns on CTS output flow control.
            get{ return ( ( m_dcb.Flags >> 2 ) & 0x1 ) == 0x1; }
            set
            {
                var originalvalue = m_dcb.Flags;

                if( value )
                    m_dcb.Flags |= ( 0x1u << 2 );
                else
                    m_dcb.Flags &= ~( 0x1u << 2 );

                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.Flags = originalvalue;
                    ThrowWin32Exception();
                }
            }
        }

        public bool DsrFlowControl
        {
            // Bit 3 of the DCB flags turns on DSR output flow control.
            get { return ( ( m_dcb.Flags >> 3 ) & 0x1 ) == 0x1; }
            set
            {
                var originalvalue = m_dcb.Flags;

                if( value )
                    m_dcb.Flags |= ( 0x1u << 3 );
                else
                    m_dcb.Flags &= ~( 0x1u << 3 );
                
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.Flags = originalvalue;
                    ThrowWin32Exception();
                }
            }
        }

        /// <summary>
        /// Replaces the whole flag word at once, with the same rollback on failure as the typed
        /// setters.
        /// </summary>
        internal uint Flags
        {
            get { return m_dcb.Flags; }
            set
            {
                var originalvalue = m_dcb.Flags;
                m_dcb.Flags = value;
                if( IsOpen && !SetCommState( Handle, ref m_dcb ) )
                {
                    m_dcb.Flags = originalvalue;
                    ThrowWin32Exception();
                }
            }
        }

        public int ReadTimeoutInterval
        {
            get { return m_comTimeouts.ReadInterval; }
            set
            {
                // -1 is accepted as the infinite marker and anything lower is rejected; in the
                // driver's unsigned field -1 is the all-ones value.
                if( value < -1 )
                    throw new ArgumentOutOfRangeException( "value", "The ReadTimeoutInterval value is less than zero and not equal to InfiniteTimeout." );

                var originalreadtimeout = m_comTimeouts.ReadInterval;
                m_comTimeouts.ReadInterval = value;
                if( IsOpen && !SetCommTimeouts( Handle, ref m_comTimeouts ) )
                {
                    m_comTimeouts.ReadInterval = originalreadtimeout;
                    ThrowWin32Exception();
                }
            }
        }

        public int ReadTimeoutConstant
        {
            get { return m_comTimeouts.ReadConstant; }
            set
            {
                // Same checks and rollback as ReadTimeoutInterval, applied to the total-timeout
                // constant.
                if( value < -1 )
                    throw new ArgumentOutOfRangeException( "value", "The ReadTimeoutConstant value is less than zero and not equal to InfiniteTimeout" );

                var originalreadtimeout = m_comTimeouts.ReadConstant;
                m_comTimeouts.ReadConstant = value;
                if( IsOpen && !SetCommTimeouts( Handle, ref m_comTimeouts ) )
                {
                    m_comTimeouts.ReadConstant = originalreadtimeout;
                    ThrowWin32Exception();
                }
            }
        }

        public int ReadTimeoutMultiplier
        {
            get { return m_comTimeouts.ReadMultiplier; }
            set
            {
                // Same checks and rollback as ReadTimeoutInterval, applied to the per-byte
                // multiplier.
                if( value < -1 )
                    throw new ArgumentOutOfRangeException( "value", "The ReadTimeoutMultiplier value is less than zero and not equal to InfiniteTimeout" );

                var originalreadtimeout = m_comTimeouts.ReadMultiplier;
                m_comTimeouts.ReadMultiplier = value;
                if( IsOpen && !SetCommTimeouts( Handle, ref m_comTimeouts ) )
                {
                    m_comTimeouts.ReadMultiplier = originalreadtimeout;
                    ThrowWin32Exception();
                }
            }
        }

        public override int ReadTimeout
        {
            get
            {
                // -2 is the marker the setter stores for an infinite read and is reported as -1;
                // any other stored constant, including one written through ReadTimeoutConstant, is
                // returned as it stands.
                var timeout = m_comTimeouts.ReadConstant;
                if( timeout == -2 )
                    return -1;
                return timeout;
            }
            set
            {
                if( value < 0 && value != -1 )
                    throw new ArgumentOutOfRangeException( "value", "The read time-out value is less than zero and not equal to InfiniteTimeout." );
                
                // All three read fields are saved because every branch below rewrites all three,
                // which also replaces any earlier ReadTimeoutInterval or ReadTimeoutMultiplier,
                // and a failed SetCommTimeouts restores them together.
                var originalreadinterval = m_comTimeouts.ReadInterval;
                var originalreadmultiplier = m_comTimeouts.ReadMultiplier;
                var originalreadtimeout = m_comTimeouts.ReadConstant;
                // 0 asks for a read that returns at once with whatever is queued: the interval
                // becomes -1 and both totals 0.
                if( value == 0 )
                {
                    m_comTimeouts.ReadConstant = 0;
                    m_comTimeouts.ReadMultiplier = 0;
                    m_comTimeouts.ReadInterval = -1;
                }
                else if( value == -1 )
                {
                    // Infinite: interval and multiplier become -1 and the constant -2, the value
                    // the getter maps back to -1.
                    m_comTimeouts.ReadConstant = -2;
                    m_comTimeouts.ReadMultiplier = -1;
                    m_comTimeouts.ReadInterval = -1;
                }
                else
                {
                    // A positive value, such as 500, is stored as the constant 500 with interval
                    // and multiplier at -1, and the getter then returns 500.
                    m_comTimeouts.ReadConstant = value;
                    m_comTimeouts.ReadMultiplier = -1;
                    m_comTimeouts.ReadInterval = -1;
                }
                
                if( IsOpen && !SetCommTimeouts( Handle, ref m_comTimeouts ) )
                {
                    m_comTimeouts.ReadConstant = originalreadtimeout;
                    m_comTimeouts.ReadMultiplier = originalreadmultiplier;
                    m_comTimeouts.ReadInterval = originalreadinterval;
                    ThrowWin32Exception();
                }
            }
        }
        
        public override int WriteTimeout
        {
            get
            {
                // A write constant of 0 means no total write timeout, so any value not above 0 is
                // reported as -1.
                if( m_comTimeouts.WriteConstant > 0 )
                    return m_comTimeouts.WriteConstant;
                return -1;
            }
            set
            {
                // 0 is rejected and -1 is stored as a constant of 0; the multiplier is always
                // reset to 0, so only the constant limits a write.
                if( value <= 0 && value != -1 )
                    throw new ArgumentOutOfRangeException( "value", "The WriteTimeout value is less than zero and not equal to InfiniteTimeout." );
                
                var originalWriteTimeout = m_comTimeouts.WriteConstant;
                m_comTimeouts.WriteConstant = ( value == -1 ) ? 0 : value;
                m_comTimeouts.WriteMultiplier = 0;
                if( IsOpen && !SetCommTimeouts(Handle, ref  m_comTimeouts ) )
                {
                    m_comTimeouts.WriteConstant = originalWriteTimeout;
                    ThrowWin32Exception();
                }
            }
        }

        public int BytesToRead
        {
            get
            {
                // While closed, the count from the last status query is returned rather than a
                // fresh one.
                if( !IsOpen )
                    return (int)m_comStatus.cbInQue;
                
                int lpErrors = 0; 
                // ClearCommError refreshes m_comStatus and also resets the driver's error flags;
                // the flags it returns are dropped here, so errors pending at this call no longer
                // show in a later GetErrors.
                if( !ClearCommError( Handle, ref lpErrors, ref m_comStatus ) )
                    ThrowWin32Exception();
                
                return (int)m_comStatus.cbInQue; 
            }                
        }
    
        public int BytesToWrite
        {
            get 
            {
                if( !IsOpen )
                    return (int)m_comStatus.cbOutQue; 
                
                int lpErrors=0; 
                // Same query as BytesToRead, reading the output count; it resets pending line
                // errors the same way.
                if( !ClearCommError( Handle, ref lpErrors, ref m_comStatus ) )
                    ThrowWin32Exception();

                return (int)m_comStatus.cbOutQue; 
            }
        }
    
        public bool Rts 
        {
            get { return m_rts; }
            set 
            {
                // On a closed port the call is ignored and m_rts keeps its old value, so the
                // getter reports the last level set while open, not the line itself.
                if( !IsOpen )
                    return;

                m_rts = value;
                if( m_rts )
                    EscapeCommFunction( Handle, SETRTS );
                else
                    EscapeCommFunction( Handle, CLRRTS );
            
            }
        }
    
        public bool Cts
        {
            get 
            { 
                // Each read while open refreshes m_modemStatus with GetCommModemStatus; while
                // closed the last result stands, which starts as 0 and so reads false.
                if( IsOpen )
                {
                    int status = (int)m_modemStatus;
                    GetCommModemStatus( Handle, ref status );
                    m_modemStatus = (ModemStatus)status;
                }

                if( ( m_modemStatus & ModemStatus.Cts ) != ModemStatus.Cts )
                    return false;                        
            
                return true;
            }
        }
    
        public bool Ring
        {
            get
            {
                // Same refresh as Cts, testing the ring-indicator bit.
                if( IsOpen )
                {
                    int status = (int)m_modemStatus;
                    GetCommModemStatus( Handle, ref status );
                    m_modemStatus = (ModemStatus)status;
                }

                if( ( m_modemStatus & ModemStatus.Ring ) != ModemStatus.Ring )
                    return false;                                        
           
                return true;
            }
        }
        
        public bool Dtr
        {
            get 
            { 
                return m_dtr;
            }
            set 
            {
                // Like Rts, the call is ignored while closed and m_dtr keeps the last level set
                // while open.
                if( !IsOpen )
                    return;
    
                m_dtr = value;
                if( m_dtr )
                    EscapeCommFunction( Handle, SETDTR );
                else
                    EscapeCommFunction( Handle, CLRDTR );
            }
        }
        
        public bool Dsr
        {
            get
            {
                // Same refresh as Cts, testing the DSR bit.
                if( IsOpen )
                {
                    int status = (int)m_modemStatus;
                    GetCommModemStatus( Handle, ref status );
                    m_modemStatus = (ModemStatus)status;
                }

                if( ( m_modemStatus & ModemStatus.Dsr) != ModemStatus.Dsr )
                    return false;                                        
           
                return true;
            }
        }

        public bool Dcd
        {
            get
            {
                // Same refresh as Cts, testing the carrier-detect bit.
                if( IsOpen )
                {
                    int status = (int)m_modemStatus;
                    GetCommModemStatus( Handle, ref status );
                    m_modemStatus = (ModemStatus)status;
                }

                if( ( m_modemStatus & ModemStatus.Dcd ) != ModemStatus.Dcd )
                    return false;                                        
           
                return true;
            }
        }
        
        // Port Configuration Properties
        public int ReadBufferSize{ get { return m_comProperties.dwMaxRxQueue; } }
        /// <summary>
        /// Both queue sizes come from GetCommProperties in Open; before that they hold whatever a
        /// new ComProperties holds.
        /// </summary>
        public int WriteBufferSize{ get { return m_comProperties.dwMaxTxQueue; } }

        /// <summary>
        /// Reading and writing follow the open state, while seeking and length are unsupported on a
        /// serial device.
        /// </summary>
        public override bool CanRead
        {
            get { return IsOpen; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return IsOpen; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public ElectricalMode Interface
        {
            get
            {
                return m_electrical;
            }
            set
            {
                // The assignment goes through the static SetInterface with the current PortName;
                // the stored mode is whatever a device returned, or 0 when none accepted it, not
                // necessarily the requested value.
                m_electrical = SetInterface( PortName, value );
            }
        }
        #endregion

        #region Methods

        public override void Open()
        {
            // Opening an open port throws instead of reopening it.
            if( IsOpen ) 
                throw new InvalidOperationException( "The specified port is already open." );
            base.Open();
            
            // The driver's properties are read first so that SetupComm below can request its
            // maximum queue sizes.
            GetCommProperties( Handle, ref m_comProperties );
            // The property getters read the cache, so the settings made while the port was closed
            // are the ones sent here.
            InitializeDcb( BaudRate, Parity, DataBits, StopBits, true );
            // ReadTimeout and WriteTimeout are evaluated before InitializeTimeouts overwrites the
            // cache with the driver's timeouts, which is what carries the cached values across. If
            // the read constant is still 0 at this point, reads are set to return at once.
            InitializeTimeouts( ReadTimeout, WriteTimeout );
            SetupComm( Handle, m_comProperties.dwMaxRxQueue, m_comProperties.dwMaxTxQueue );
            m_break = false;
        }

        public override void Close()
        {
            // Only the break flag is reset; the cached DCB and timeouts stay, so a later Open
            // applies the same settings again.
            base.Close();
            m_break = false;
        }

        public String ReadLine()
        {
            var builder = new StringBuilder();
           
            // Reads one byte per call and widens each byte to a char unchanged, so bytes above 127
            // become the Latin-1 characters with the same codes.
            byte[] b = new byte[ 1 ];
            while( true )
            {
                int numbytes = Read( b, 0, b.Length );
                // A read returning no bytes ends the line with what has arrived, so a partial
                // line is returned rather than lost; with nothing read it is an empty string.
                if( numbytes == 0 )
                    return builder.ToString();
                // Either terminator ends the line and is not included: for "AB\r\n" the \r returns
                // "AB" and leaves the \n, so the next call returns an empty string.
                if( b[ 0 ] == '\n' || b[ 0 ] == '\r' )
                    return builder.ToString();
                builder.Append ((char)b[ 0 ] );
            }
        }

        public string ReadExisting()
        {
            // The buffer is sized from the queued count, so Read is not asked for more than has
            // arrived; with nothing queued the buffer is empty and so is the result. ASCII
            // decoding turns bytes above 127 into '?'.
            var b = new byte[ BytesToRead ];
            var len = Read( b, 0, b.Length );
            return Encoding.ASCII.GetString( b, 0, len );
        }

        /// <summary>
        /// Raises or drops RTS and DTR only for the lines enabled by AutoRts and AutoDtr; on a
        /// closed port the Rts and Dtr setters ignore the request.
        /// </summary>
        void SoftwareAutoEnable( bool state )
        {
            if( AutoRts )
                Rts = state;
            if( AutoDtr )
                Dtr = state;
        }
        
        public void Write( byte [] buffer )
        {
            Write( buffer, 0, buffer.Length );
        }

        public override void Write( byte [] buffer, int offset, int length )
        {
            // The lines are raised before writing and dropped after a pause of one character time,
            // rounded up to whole milliseconds; the pause covers one character whatever the buffer
            // length. At 9600 baud with 8N1 that is 10 bits, about 1.04 ms, so the sleep is 2 ms.
            SoftwareAutoEnable( true );
            base.Write( buffer, offset, length );
            Thread.Sleep( (int)Math.Ceiling( CalculateCharacterInterval() ) );
            SoftwareAutoEnable( false );
        }

        public void Write( string buffer )
        {
            // ASCII encoding replaces characters outside 0 to 127 with '?'.
            var b = Encoding.ASCII.GetBytes( buffer );
            Write( b, 0, b.Length );
        }

        public override void WriteByte( byte value )
        {
            // Same raise, write, pause and drop sequence as the buffer overload.
            SoftwareAutoEnable( true );
            base.WriteByte( value );
            Thread.Sleep( (int)Math.Ceiling( CalculateCharacterInterval() ) );
            SoftwareAutoEnable( false );
        }



        /// <summary>
        /// Start bit, data bits, a parity bit if any, and stop bits; any setting other than
        /// StopBits.One counts as two. With 8 data bits, no parity and one stop bit: 1 + 8 + 0 + 1
        /// = 10.
        /// </summary>
        int BitsPerCharacter()
        {
            var parityBits = ( Parity == Parity.None ) ? 0 : 1;
            var stopBits = (StopBits == StopBits.One ) ? 1 : 2;
            return 1 + DataBits + parityBits + stopBits;
        }

        /// <summary>
        /// Milliseconds for one character, bits per character divided by the baud rate and times
        /// 1000; at 115200 baud and 10 bits that is about 0.087 ms, which Write rounds up to 1 ms.
        /// </summary>
        double CalculateCharacterInterval()
        {
            return ( ( BitsPerCharacter() * ( 1.0 / BaudRate ) ) * 1000.0 );
        }

        public override void Flush()
        {
            // Pending output is sent; received data stays queued.
            if( !FlushFileBuffers( Handle ) )
                ThrowWin32Exception();
        }

        public override long Seek( long offset, SeekOrigin origin )
        {
            throw new NotSupportedException();
        }

        public override void SetLength( long value )
        {
            throw new NotSupportedException();
        }
        
        public void DiscardInBuffer()
        {
            if( !IsOpen ) 
                throw new InvalidOperationException( "The specified port is not open." );
            
            // Pending reads are aborted and the receive queue is cleared.
            if( !PurgeComm( Handle, PURGE_RXABORT | PURGE_RXCLEAR ) )
                ThrowWin32Exception();
        }
        
        public void DiscardOutBuffer()
        {
            if( !IsOpen ) 
                throw new InvalidOperationException( "The specified port is not open." );

            // Pending writes are aborted and the transmit queue is cleared.
            if( !PurgeComm( Handle, PURGE_TXABORT | PURGE_TXCLEAR ) )
                ThrowWin32Exception();
        }

        public static string[] GetPortNames()
        {
            // Both sources end up sorted with the same comparer, so callers get one ordering on
            // either platform.
            var s = ( IsCompactEdition ) ? GetCompactPortNames() : System.IO.Ports.SerialPort.GetPortNames();
            Array.Sort( s, new Collections.NumericComparer() );
            return s;
        }

        public static ElectricalMode SetInterface( string portName, ElectricalMode mode )
        {
            // Devices are tried in DeviceManager order; the first that returns without an
            // IOException decides the mode, other exception types propagate, and 0 means no device
            // accepted the port.
            foreach( var device in DeviceManager.Instance.Devices )
            {
                try
                {
                    return device.SetInterface( portName, mode );
                }
                catch( IOException ){}
            }
            return 0;
        }

        public LineError GetErrors()
        {
            if( !IsOpen )
                throw new InvalidOperationException( "The specified port is not open." );
        
            int lpErrors = 0;
            // The status argument is 0 and m_comStatus is not passed, so only the error bits are
            // used; the call also resets them in the driver, so each error is reported once.
            if( !ClearCommError( Handle, ref lpErrors, 0 ) )
                ThrowWin32Exception();
            
            m_errors.Break = ( lpErrors & CE_BREAK ) != 0;
            m_errors.Frame = ( lpErrors & CE_FRAME ) != 0;
            m_errors.Parity = ( lpErrors & CE_RXPARITY ) != 0;
            // Receive-queue overflow and hardware overrun are merged into one flag.
            m_errors.RXOverrun = ( lpErrors & ( CE_RXOVER | CE_OVERRUN ) ) != 0;
            m_errors.TXOverrun = ( lpErrors & CE_TXFULL ) != 0;

            return m_errors;
        }
        #endregion

        #region Helper Methods

        internal static string[] GetCompactPortNames()
        {
            var al = new System.Collections.ArrayList();
            // Each active driver key is checked for a Name, then a FullName, containing COM; a
            // Name of "COM1:" is trimmed of ':' and NUL characters at both ends to "COM1". Without
            // the Drivers\Active key the result is an empty array.
            var mkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( @"Drivers\Active" );
            if( mkey != null )
            {
                var subkeys = mkey.GetSubKeyNames();
                // The parent key is closed once its subkey names are copied, and each subkey is
                // opened on its own below.
                mkey.Close();
                foreach( var subkey in subkeys )
                {
                    mkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( string.Format( @"{0}\{1}", @"Drivers\Active", subkey ) );
                    if( mkey != null )
                    {
                        string port = string.Empty;
                        // A subkey whose values cannot be read is skipped, and finally closes it
                        // either way.
                        try
                        {
                            var name = (string)mkey.GetValue( "Name", string.Empty );
                            var fullname = (string)mkey.GetValue( "FullName", string.Empty );
                            if( ( name != string.Empty ) && name.Contains( "COM" ) )
                                port = name.Trim( new char[] { ':', '\0' } );
                            else if( ( fullname != string.Empty) && fullname.Contains( "COM" ) )
                                port = fullname.Trim( new char[] { ':', '\0' } );

                        }
                        catch { continue; }
                        finally { mkey.Close(); }
                        if( port != string.Empty )
                            al.Add( port );
                    }
                }
            }
            // return the sorted array
            al.Sort( new Collections.NumericComparer() );
            return (string[])al.ToArray( typeof( string ) );
        }

        internal static string[] GetDesktopPortNames()
        {
            Microsoft.Win32.RegistryKey localMachine = null;
            string[] returnNames = null;
            try
            {
                // Each value under SERIALCOMM holds a device path whose prefixes are stripped to
                // leave the port name; a missing key gives an empty array rather than null.
                localMachine = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( @"HARDWARE\DEVICEMAP\SERIALCOMM", false );
                if( localMachine != null )
                {
                    string[] valueNames = localMachine.GetValueNames();
                    returnNames = new string[valueNames.Length];
                    for( int i = 0; i < valueNames.Length; i++ )
                    {
                        returnNames[i] = (string)localMachine.GetValue( valueNames[i] );
                        returnNames[i] = returnNames[i].Replace( @"$device\", "" );
                        returnNames[i] = returnNames[i].Replace( @"\\.\", "" );
                    }
                }
            }
            finally
            {
                if( localMachine != null )
                    localMachine.Close();
            }
            if( returnNames == null )
                returnNames = new string[0];

            return returnNames;
        }


        // Port Configuration
        internal void InitializeTimeouts( int readtimeout, int writetimeout )
        {
            // The readtimeout and writetimeout arguments must be read from the cache before this
            // call, since it overwrites the cache with the driver's values.
            if( !GetCommTimeouts( Handle, ref m_comTimeouts ) )
                ThrowWin32Exception();

            // With the port open each setter already sends the block; the final SetCommTimeouts
            // sends it once more with both applied.
            ReadTimeout = readtimeout;
            WriteTimeout = writetimeout;
            SetCommTimeouts( Handle, ref m_comTimeouts );
        }

        internal void InitializeDcb( int baudRate, Parity parity, 
                                    int dataBits, StopBits stopBits, bool discardNull)
        {
            // The driver's state fills the fields that were never set; what was set while closed
            // is taken from the cache.
            var cached = m_dcb;
            if( !GetCommState( Handle, ref m_dcb ) )
                ThrowWin32Exception();
            // A zero in the cache is taken as never set, so the driver's character stays; a
            // nonzero cached value wins.
            if( cached.XonChar != 0 )
                m_dcb.XonChar = cached.XonChar;
            if( cached.XoffChar != 0 )
                m_dcb.XoffChar = cached.XoffChar;
            // XonXoffLimit always sets the two limits together, so a nonzero XonLim stands for
            // both.
            if( cached.XonLim != 0 )
            {
                m_dcb.XonLim = cached.XonLim;
                m_dcb.XoffLim = cached.XoffLim;
            }

            // DCBlength must hold the structure's marshaled size for the driver to accept the
            // block.
            m_dcb.DCBlength = (uint)Marshal.SizeOf( m_dcb );
            m_dcb.BaudRate = (uint)baudRate;
            m_dcb.ByteSize = (byte)dataBits;
            m_dcb.StopBits = (byte)stopBits;
            m_dcb.Parity = (byte)parity;
            // Flags keep the flow control set before Open, with binary mode added.
            m_dcb.Flags = cached.Flags | 1; // fBinary - must always be true
            // Bit 1 turns on parity checking exactly when a parity other than None is chosen.
            SetDcbFlag( 1, ( parity == Parity.None ) ? 0 : 1 );

            if( !SetCommState( Handle, ref m_dcb ) )
                ThrowWin32Exception();
        }

        /// <summary>
        /// whichFlag is the starting bit: positions 4 and 12 are two-bit fields, 15 is the 17-bit
        /// field reaching bit 31, and any other position is one bit. The field is cleared and the
        /// shifted setting ORed in without masking, so the setting must fit the field;
        /// SetDcbFlag(4, 2) clears 0x30 and sets 0x20.
        /// </summary>
        internal void SetDcbFlag( int whichFlag, int setting )
        {
            setting <<= whichFlag;

            uint flagbits = whichFlag switch
                                {
                                    4 => 3u,
                                    12 => 3u,
                                    15 => 131071u,
                                    _=> 1u
                                };

            m_dcb.Flags &= ~( flagbits << whichFlag );
            m_dcb.Flags |= (uint)setting;
        }

        internal int GetDcbFlag( int whichFlag )
        {
            uint flagbits = whichFlag switch
                                {
                                    4 => 3u,
                                    12 => 3u,
                                    15 => 131071u,
                                    _ => 1u
                                };

            // The field is masked, then shifted down unsigned so the 17-bit field at 15 stays
            // non-negative even with bit 31 set; Flags of 0x2000 give GetDcbFlag(12) = 2.
            var result = m_dcb.Flags & ( flagbits << whichFlag );
            return (int)result >>> whichFlag;
        }
        #endregion

  }
}
