/*
 * Integration tests that open SerialPort on the slave side of a POSIX pseudo-terminal, while the
 * test plays the far device through the master descriptor with libc calls. xUnit builds a new
 * instance for each test, so each test starts with a fresh pair: the constructor opens the master
 * and resolves the slave path, then opens the port with a one-second read timeout, and Dispose
 * closes the port and then the master. Send and Receive move ASCII text through the master, and
 * AwaitQueued polls the port's BytesToRead. Some tests close and reopen the port or open other
 * SerialPort instances on the same slave path, running stty on it to read the tty settings that
 * Open applied.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Taldeto.IO;
using Xunit;

namespace Taldeto.Tests
{
    /// <summary>
    /// SerialPort on the slave of a pseudo-terminal pair, through the kernel32 stand-in; the test
    /// plays the far end at the master.
    /// </summary>
    public class SerialPortTtyTests : IDisposable
    {
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        /// <summary>
        /// read and write take and return size-sized integers, so counts and results go through
        /// IntPtr.
        /// </summary>
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern int close(int fd);

        /// <summary>
        /// The master opens for reading and writing without becoming the controlling terminal of
        /// the test process.
        /// </summary>
        const int O_RDWR = 2, O_NOCTTY = 0x100;

        readonly int m_master;
        readonly string m_slave;
        readonly SerialPort m_port;

        public SerialPortTtyTests()
        {
            m_master = posix_openpt(O_RDWR | O_NOCTTY);
            // grantpt and unlockpt must both succeed before the slave can be opened; a negative
            // descriptor fails the test here.
            Assert.True(m_master >= 0 && grantpt(m_master) == 0 && unlockpt(m_master) == 0);
            // ptsname returns a pointer to a libc buffer, so the string is copied at once.
            m_slave = Marshal.PtrToStringAnsi(ptsname(m_master));
            m_port = new SerialPort(m_slave) { ReadTimeout = 1000 };
            m_port.Open();
        }

        public void Dispose()
        {
            m_port.Close();
            close(m_master);
        }

        void Send(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            write(m_master, bytes, (IntPtr)bytes.Length);
        }

        string Receive(int count)
        {
            var received = new StringBuilder();
            var buffer = new byte[count];
            while (received.Length < count)
            {
                // Only the bytes still missing are requested, so anything beyond count stays at
                // the master for a later Receive; a result of zero or -1 fails the assert.
                int n = (int)read(m_master, buffer, (IntPtr)(count - received.Length));
                Assert.True(n > 0);
                received.Append(Encoding.ASCII.GetString(buffer, 0, n));
            }
            return received.ToString();
        }

        /// <summary>Waits, a bounded time, until the port has count bytes queued.</summary>
        void AwaitQueued(int count)
        {
            // Gives up after 100 polls of 10 ms, about a second, without failing; the caller's
            // next assertion reports a shortfall.
            for (int i = 0; i < 100 && m_port.BytesToRead < count; i++)
                Thread.Sleep(10);
        }

        /// <summary>Opens the port, reads the tty's settings with stty, and closes it.</summary>
        string OpenAndReadSettings(SerialPort port)
        {
            port.Open();
            // stty runs between Open and Close, so it reports the settings that Open applied to
            // the slave.
            var stty = Process.Start(new ProcessStartInfo("stty", "-F " + m_slave + " -a") { RedirectStandardOutput = true, UseShellExecute = false });
            // Output is read to the end before WaitForExit, so a full pipe cannot stall the child.
            string settings = stty.StandardOutput.ReadToEnd();
            stty.WaitForExit();
            port.Close();
            return settings;
        }

        [Fact]
        public void OpenAppliesTheLineSettingsToTheTty()
        {
            // Closes the fixture's port so the settings stty reads come from the new instance's
            // Open.
            m_port.Close();
            string settings = OpenAndReadSettings(new SerialPort(m_slave, 9600, Parity.Even, 7, StopBits.Two));

            // A pseudo-terminal keeps 8 data bits and no parity bit whatever is asked (cs8 -parenb);
            // even parity still turns input parity checking on.
            Assert.Contains("speed 9600 baud", settings);
            // Each flag has a leading space so, for example, " cstopb" cannot match inside
            // "-cstopb"; cstopb comes from two stop bits and inpck from even parity.
            foreach (string flag in new[] { " cstopb", " inpck", " -crtscts", " -ixon", " -icanon", " -echo" })
                Assert.Contains(flag, settings);

            // Xon, Xoff and flow control set while the port is closed are kept by Open.
            var port = new SerialPort(m_slave) { Xon = 1, Xoff = 2, XonXoffFlowControl = true };
            settings = OpenAndReadSettings(port);
            // Xon 1 and Xoff 2 survive Open and Close, and stty prints them in caret form as ^A
            // and ^B.
            Assert.Equal(new byte[] { 1, 2 }, new[] { port.Xon, port.Xoff });
            foreach (string flag in new[] { "start = ^A;", "stop = ^B;", " ixon", " ixoff" })
                Assert.Contains(flag, settings);
        }

        [Fact]
        public void WritesReachTheFarEnd()
        {
            // RTS is raised around each write and dropped after it; a pseudo-terminal has no modem lines.
            m_port.AutoRts = true;
            // Three write overloads send 5, 4 and 1 bytes, so the far end must receive exactly 10
            // bytes in this order.
            m_port.Write(Encoding.ASCII.GetBytes("line\n"));
            m_port.Write("text");
            m_port.WriteByte((byte)'!');

            Assert.Equal("line\ntext!", Receive(10));
            // Once the far end has the data, nothing is pending and RTS has dropped again.
            Assert.Equal(0, m_port.BytesToWrite);
            Assert.False(m_port.Rts);
            Assert.False(m_port.Cts || m_port.Dsr || m_port.Ring || m_port.Dcd);

            // Flush sends what is pending and leaves what was received queued.
            Send("in");
            // Waits until "in" is queued, so Flush runs with received data present and must leave
            // it.
            AwaitQueued(2);
            m_port.Write("out");
            m_port.Flush();
            Assert.Equal("out", Receive(3));
            Assert.Equal("in", m_port.ReadExisting());
        }

        [Fact]
        public void ReadLineEndsAtCarriageReturnOrLineFeed()
        {
            Send("first\r\nsecond\n");

            // "\r\n" ends two lines: "first" ends at the carriage return, and the line feed then
            // ends an empty line.
            Assert.Equal("first", m_port.ReadLine());
            Assert.Equal("", m_port.ReadLine());
            Assert.Equal("second", m_port.ReadLine());
        }

        [Fact]
        public void QueuedBytesAreCountedReadAndDiscarded()
        {
            Send("xyz");
            AwaitQueued(3);
            Assert.Equal(3, m_port.BytesToRead);
            Assert.Equal("xyz", m_port.ReadExisting());

            Send("stale");
            AwaitQueued(5);
            // The five queued bytes are dropped, and the Flush after it brings none back.
            m_port.DiscardInBuffer();
            Assert.Equal(0, m_port.BytesToRead);
            m_port.Flush();
            Assert.Equal("", m_port.ReadExisting());

            // None of the traffic above may leave a line error flagged.
            LineError errors = m_port.GetErrors();
            Assert.False(errors.Break || errors.Frame || errors.Parity || errors.RXOverrun || errors.TXOverrun);
        }

        [Fact]
        public void ReadReturnsNothingOnceTheTimeoutPasses()
        {
            m_port.ReadTimeout = 100;

            // Nothing was sent, so Read returns 0 after 100 ms and ReadLine returns an empty
            // string, neither throwing.
            Assert.Equal(0, m_port.Read(new byte[8], 0, 8));
            Assert.Equal("", m_port.ReadLine());

            m_port.ReadTimeout = 0;
            // With a timeout of 0 the read returns 0 at once instead of waiting.
            Assert.Equal(0, m_port.Read(new byte[8], 0, 8));

            // A line not yet ended is returned as far as it arrived, not dropped.
            Send("part");
            AwaitQueued(4);
            Assert.Equal("part", m_port.ReadLine());
        }

        [Fact]
        public void OpenAndCloseKeepTheirOrder()
        {
            // Opening a port that is already open throws, and so does discarding on a closed port.
            Assert.Throws<InvalidOperationException>(() => m_port.Open());

            m_port.Close();
            Assert.False(m_port.IsOpen);
            Assert.Throws<InvalidOperationException>(() => m_port.DiscardInBuffer());

            // The same instance can open again after Close and read new input.
            m_port.Open();
            Send("again\n");
            Assert.Equal("again", m_port.ReadLine());

            // Opening a path with no device behind it throws Win32Exception.
            Assert.Throws<Win32Exception>(() => new SerialPort("/dev/no-such-tty").Open());
        }
    }
}
