/*
 * Loads the two board plug-ins from TestSetup.PluginFolder and checks their platforms:
 * enumeration, bus order, transfers, the board library reached by reflection, multi-chunk reads
 * and failing transfers. It also checks that PlatformManager's scan fails in an empty directory
 * yet succeeds later in the same domain.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Taldeto.IO.Platform;
using Xunit;

namespace Taldeto.Tests
{
    public class PlatformTests
    {
        /// <summary>Creates the plug-in's platform the way PlatformManager does.</summary>
        static Platform Load(string plugin)
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(TestSetup.PluginFolder, plugin));
            // Single requires exactly one Platform subclass per plug-in; the parameterless
            // constructor is where a platform enumerates.
            Type type = assembly.GetTypes().Single(t => t.IsSubclassOf(typeof(Platform)));
            return (Platform)Activator.CreateInstance(type);
        }

        [Theory]
        [InlineData("Aidi.plugin.dll")]
        [InlineData("Cgos.plugin.dll")]
        public void PluginEnumeratesNamedBusesSortedAndTransfers(string plugin)
        {
            Platform platform = Load(plugin);

            Assert.True(platform.Enumerated);
            // Identifiers come back in ordinal order, so "PRIMARY 0" precedes "SMBUS 0".
            Assert.Equal(new[] { "PRIMARY 0", "SMBUS 0" }, platform.I2c.Select(bus => bus.Identifier));

            TwiBus bus = platform.I2c[1];
            bus.Write(0xA0, new byte[] { 1, 2, 3 });
            // Reading at 0xA1 is expected to return the bytes just written at 0xA0.
            Assert.Equal(new byte[] { 1, 2, 3 }, bus.Read(0xA1, 3));
            bus.WriteRegister(0xA0, 7, 0x5A);
            Assert.Equal(0x5A, bus.ReadRegister(0xA0, 7));
            Assert.Equal(new byte[] { 9, 8 }, bus.ReadWrite(0xA0, new byte[] { 9, 8 }));
        }

        [Theory]
        [InlineData("Aidi.plugin.dll", "Norrotec.ComExpress.Aidi.AidiLib")]
        [InlineData("Cgos.plugin.dll", "Norrotec.ComExpress.Cgos.CgosLib")]
        public void BoardLibraryOpensByNameAndReportsTheFan(string plugin, string library)
        {
            Type type = Assembly.LoadFrom(Path.Combine(TestSetup.PluginFolder, plugin)).GetType(library);
            // Passing true lets Activator use a non-public constructor; call resolves each
            // non-public method by name and by its arguments' runtime types, so a boxed 0 matches
            // an int parameter.
            object lib = Activator.CreateInstance(type, true);
            Func<string, object[], object> call = (name, args) => type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic,
                null, args.Select(arg => arg.GetType()).ToArray(), null).Invoke(lib, args);

            call("BoardOpen", new object[] { "CPU-STANDIN" });
            try
            {
                Assert.Equal("CPU-STANDIN", call("BoardGetName", new object[0]));
                // The stand-in's CPU fan turns at 3000 rpm and is active and in alarm.
                Assert.Equal("CPU:ACTIVE, ALARM", call("FanStatus", new object[] { 0 }));
            }
            finally
            {
                call("BoardClose", new object[0]);
            }
        }

        [Fact]
        public void AidiReadsMoreThanOneChunk()
        {
            TwiBus bus = Load("Aidi.plugin.dll").I2c[0];
            // Seventy bytes span more than one transfer chunk, so getting the full length back
            // shows that Read joins the chunks.
            bus.Write(0x50, Enumerable.Range(0, 70).Select(i => (byte)i).ToArray());

            Assert.Equal(70, bus.Read(0x50, 70).Length);
        }

        [Fact]
        public void PlatformTransferFailuresThrow()
        {
            TwiBus bus = Load("Cgos.plugin.dll").I2c[0];

            Assert.Throws<NullReferenceException>(() => bus.Write(0x50, null));
            // Assert.Throws matches the exact type, so register 0x100 must raise a plain
            // Exception, not a subclass.
            Assert.Throws<Exception>(() => bus.ReadRegister(0x50, 0x100));
        }

        [Fact]
        public void PlatformManagerFindsAPlatformOnceThePluginFolderIsThere()
        {
            // A new domain gives PlatformManager a fresh start, independent of earlier tests.
            Assert.Equal("PlatformNotSupportedException|PRIMARY 0,SMBUS 0", TestSetup.RunInNewDomain(ScanWithoutThenWithFolder));
        }

        static void ScanWithoutThenWithFolder()
        {
            string failure = null;
            TestSetup.InEmptyDirectory(() =>
            {
                try
                {
                    // Reading Instance runs the scan; after it fails here, the later Instance
                    // outside the empty directory finds both buses, so a failed scan is not kept.
                    var unused = PlatformManager.Instance;
                }
                catch (PlatformNotSupportedException e)
                {
                    failure = e.GetType().Name;
                }
            });
            string buses = string.Join(",", PlatformManager.Instance.I2c.Select(bus => bus.Identifier));
            AppDomain.CurrentDomain.SetData("result", failure + "|" + buses);
        }
    }
}
