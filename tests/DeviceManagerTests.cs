/*
 * Exercises the shared DeviceManager through map files: each test writes a map to
 * TestSetup.DeviceMap and loads it through Manager, then checks saving, refused device changes,
 * load failures and the serial port fallback. Reloading first keeps each test independent of
 * manager state left by others.
 */
using System;
using System.IO;
using Taldeto.IO;
using Xunit;

namespace Taldeto.Tests
{
    public class DeviceManagerTests
    {
        static DeviceManager Manager(string map)
        {
            File.WriteAllText(TestSetup.DeviceMap, map);
            DeviceManager manager = DeviceManager.Instance;
            manager.LoadConfiguration();
            return manager;
        }

        [Fact]
        public void EmptyMapLoadsNoDevicesAndSavesWhatItReadsBack()
        {
            // A device element with no type attribute yields no device, and the saved map is the
            // bare devices element, which reloads to nothing.
            DeviceManager manager = Manager("<devices><device/></devices>");
            Assert.Empty(manager.Devices);

            manager.SaveConfiguration();
            Assert.Equal("<devices />", File.ReadAllText(TestSetup.DeviceMap));
            manager.LoadConfiguration();
            Assert.Empty(manager.Devices);

            // With no devices, Reconfigure leaves IOManager with no points.
            IOManager.Instance.Reconfigure();
            Assert.Empty(IOManager.Instance.DigitalInPoints);
            Assert.Empty(IOManager.Instance.SerialPoints);
            Assert.Empty(IOManager.Instance.CanPoints);
        }

        [Fact]
        public void DevicesAreRefused()
        {
            DeviceManager manager = Manager("<devices/>");

            // An empty type fails like a null one, and the type "io" is refused as unsupported.
            Assert.Throws<ArgumentNullException>(() => manager.AddDevice(""));
            Assert.Throws<NotSupportedException>(() => manager.AddDevice("io"));
            Assert.Throws<ArgumentNullException>(() => manager.RemoveDevice(null));
            Assert.Throws<ArgumentException>(() => manager.RemoveDevice(new Device("io")));
        }

        [Fact]
        public void BadOrMissingMapFailsToLoadAndLeavesNoDevices()
        {
            DeviceManager manager = Manager("<devices/>");

            File.WriteAllText(TestSetup.DeviceMap, "<devices><device type=\"io\"/></devices>");
            // Load failures come wrapped in SystemException with the cause as InnerException, and
            // a failed load leaves no devices.
            var failure = Assert.Throws<SystemException>(() => manager.LoadConfiguration());
            Assert.IsType<NotSupportedException>(failure.InnerException);
            Assert.Empty(manager.Devices);

            File.Delete(TestSetup.DeviceMap);
            failure = Assert.Throws<SystemException>(() => manager.LoadConfiguration());
            Assert.IsType<FileNotFoundException>(failure.InnerException);
            // Saving without a map file throws FileNotFoundException unwrapped.
            Assert.Throws<FileNotFoundException>(() => manager.SaveConfiguration());
        }

        [Fact]
        public void SerialInterfaceIsZeroWhenNoDeviceAcceptsThePort()
        {
            Manager("<devices/>");
            var port = new SerialPort("COM3");

            // No device in the empty map accepts COM3, so the setting is not kept and Interface
            // reads back as zero, ElectricalMode.None.
            port.Interface = ElectricalMode.Rs485;

            Assert.Equal((ElectricalMode)0, port.Interface);
        }
    }
}
