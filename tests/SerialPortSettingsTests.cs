/*
 * Unit tests for SerialPort settings made while the port is closed: setters that reject values out
 * of range, values read back after assignment, the three read-timeout properties derived from
 * ReadTimeout, flow-control flags that change one at a time, the device prefix on port names, and
 * the numeric order of GetPortNames. Each test builds its own port and never opens it; only
 * GetPortNames is compared against System.IO.Ports.
 */
using System;
using System.Collections;
using System.Linq;
using Taldeto.IO;
using Xunit;

namespace Taldeto.Tests
{
    /// <summary>Settings of a port that is not open: checked and kept for Open.</summary>
    public class SerialPortSettingsTests
    {
        [Fact]
        public void SettingsAreChecked()
        {
            var port = new SerialPort("COM1");

            // Assert.Throws matches the exact type, so a BaudRate of 0 must raise a plain
            // Exception and not a subclass such as ArgumentOutOfRangeException.
            Assert.Throws<Exception>(() => port.BaudRate = 0);
            // Both 4 and 10 are rejected, so accepted data bits lie strictly between them; 7 is
            // accepted below.
            Assert.Throws<ArgumentOutOfRangeException>(() => port.DataBits = 4);
            Assert.Throws<ArgumentOutOfRangeException>(() => port.DataBits = 10);
            // The cast gives a Parity value outside the declared members, which the setter must
            // refuse.
            Assert.Throws<ArgumentOutOfRangeException>(() => port.Parity = (Parity)5);
            Assert.Throws<ArgumentOutOfRangeException>(() => port.XonXoffLimit = -1);
            // ReadTimeout refuses -2 but accepts -1 and 0, as the next test shows.
            Assert.Throws<ArgumentOutOfRangeException>(() => port.ReadTimeout = -2);
            // WriteTimeout refuses 0 although ReadTimeout accepts it; -1 and 500 are accepted in
            // the next test.
            Assert.Throws<ArgumentOutOfRangeException>(() => port.WriteTimeout = 0);
            port.Xon = 0x11;
            // Xoff may not equal the current Xon, so Xon is set first; the refused Xoff leaves Xon
            // at 0x11.
            Assert.Throws<ArgumentException>(() => port.Xoff = 0x11);

            port.BaudRate = 9600;
            port.DataBits = 7;
            port.Parity = Parity.Space;
            port.StopBits = StopBits.Two;
            port.XonXoffLimit = 100;
            // The elements are compared as boxed objects, so Xon's expected value is cast to byte;
            // an int 0x11 would not equal it.
            Assert.Equal(new object[] { 9600, 7, Parity.Space, StopBits.Two, 100, (byte)0x11 },
                new object[] { port.BaudRate, port.DataBits, port.Parity, port.StopBits, port.XonXoffLimit, port.Xon });
        }

        [Fact]
        public void ReadTimeoutKeepsItsThreeForms()
        {
            var port = new SerialPort("COM1");

            port.ReadTimeout = 0;
            // Each ReadTimeout sets all three derived values: 0 gives interval -1, multiplier 0,
            // constant 0; -1 gives -1, -1, -2; 250 gives -1, -1, 250, and ReadTimeout reads back
            // what was set.
            Assert.Equal(new[] { 0, -1, 0, 0 }, new[] { port.ReadTimeout, port.ReadTimeoutInterval, port.ReadTimeoutMultiplier, port.ReadTimeoutConstant });
            port.ReadTimeout = -1;
            Assert.Equal(new[] { -1, -1, -1, -2 }, new[] { port.ReadTimeout, port.ReadTimeoutInterval, port.ReadTimeoutMultiplier, port.ReadTimeoutConstant });
            port.ReadTimeout = 250;
            Assert.Equal(new[] { 250, -1, -1, 250 }, new[] { port.ReadTimeout, port.ReadTimeoutInterval, port.ReadTimeoutMultiplier, port.ReadTimeoutConstant });
            port.WriteTimeout = -1;
            Assert.Equal(-1, port.WriteTimeout);
            port.WriteTimeout = 500;
            Assert.Equal(500, port.WriteTimeout);
        }

        [Fact]
        public void FlowControlFlagsAreIndependent()
        {
            var port = new SerialPort("COM1");

            port.DtrFlowControl = DtrFlowControl.Handshake;
            port.RtsFlowControl = RtsFlowControl.Toggle;
            port.CtsFlowControl = true;
            port.DsrFlowControl = true;
            port.XonXoffFlowControl = true;
            Assert.Equal(new object[] { DtrFlowControl.Handshake, RtsFlowControl.Toggle, true, true, true },
                new object[] { port.DtrFlowControl, port.RtsFlowControl, port.CtsFlowControl, port.DsrFlowControl, port.XonXoffFlowControl });

            // Only three of the five settings change here; RTS stays Toggle and DSR stays on,
            // which the assertion checks.
            port.DtrFlowControl = DtrFlowControl.Disabled;
            port.CtsFlowControl = false;
            port.XonXoffFlowControl = false;
            Assert.Equal(new object[] { DtrFlowControl.Disabled, RtsFlowControl.Toggle, false, true, false },
                new object[] { port.DtrFlowControl, port.RtsFlowControl, port.CtsFlowControl, port.DsrFlowControl, port.XonXoffFlowControl });
        }

        [Fact]
        public void PortNameTakesOrDropsTheDevicePrefix()
        {
            var port = new SerialPort("COM4");
            Assert.Equal("COM4", port.PortName);
            // Location is PortName with the \\.\ device prefix added.
            Assert.Equal(@"\\.\COM4", port.Location);

            // A name that already carries the prefix has it removed from PortName, and Location
            // does not get it twice.
            port.PortName = @"\\.\COM5";
            Assert.Equal("COM5", port.PortName);
            Assert.Equal(@"\\.\COM5", port.Location);
        }

        [Fact]
        public void PortNamesComeInNumericOrder()
        {
            var order = new Taldeto.Collections.NumericComparer();
            string[] names = SerialPort.GetPortNames();
            // Both lists are sorted the same way before comparing, so this checks only that the
            // same names are found; the order is checked next.
            Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().OrderBy(name => name), names.OrderBy(name => name));
            // The index passed by Assert.All counts within the skipped sequence, so names[i] is
            // the name just before name.
            Assert.All(names.Skip(1), (name, i) => Assert.True(order.Compare(names[i], name) <= 0));

            // The order GetPortNames sorts by, on numbers of different lengths.
            var ports = new ArrayList { "COM10", "COM2", "COM1", "COM3:" };
            // ArrayList.Sort takes the comparer as a non-generic IComparer; ordinal order would
            // put COM10 before COM2, but the numbers compare as 10 > 3 > 2 > 1, and the trailing
            // colon on COM3: does not move it.
            ports.Sort(order);
            Assert.Equal(new[] { "COM1", "COM2", "COM3:", "COM10" }, ports.Cast<string>());
        }
    }
}
