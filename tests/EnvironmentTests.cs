/*
 * Checks Taldeto.Environment against the .NET runtime and its own assembly, round-trips owner
 * information while restoring the previous owner, and checks that members the desktop cannot
 * provide throw NotImplementedException.
 */
using System;
using Taldeto.Media;
using Xunit;

namespace Taldeto.Tests
{
    public class EnvironmentTests
    {
        [Fact]
        public void OSAndLibraryVersionsAreReported()
        {
            // Assert.Same checks identity, so Environment must return the runtime's own
            // OperatingSystem object.
            Assert.Same(System.Environment.OSVersion, Taldeto.Environment.OSVersion);

            Component runtime = Taldeto.Environment.OSRuntime;
            Assert.Equal(System.Environment.OSVersion.Platform.ToString(), runtime.Name);
            // OSRuntime is named after the text of the OS platform value and carries the OS
            // version.
            Assert.Equal(System.Environment.OSVersion.Version, runtime.Version);

            Assert.Equal(typeof(Taldeto.Environment).Assembly.GetName().Version, Taldeto.Environment.Version);
        }

        [Fact]
        public void OwnerIsReadBackWithOverlongFieldsCut()
        {
            // Owner is process-wide state, so it is saved here and written back in finally even
            // when an assertion fails.
            OwnerInformation saved = Taldeto.Environment.Owner;
            try
            {
                OwnerIsReadBack();
            }
            finally
            {
                Taldeto.Environment.Owner = saved;
            }
        }

        static void OwnerIsReadBack()
        {
            // Company is given 40 characters, more than the field holds, and reads back cut to its
            // first 33; the checked fields return as written.
            Taldeto.Environment.Owner = new OwnerInformation
            {
                Name = "Ada Lovelace", Company = new string('C', 40), Address = "1 Engine Row", WorkCC = "44", WorkAC = "20",
                WorkPhone = "5550100", HomeCC = "44", HomeAC = "20", HomePhone = "5550199", ShowOwnerOnPowerUp = true,
                Notes = "analytical", ShowNotesOnPowerUp = false
            };

            OwnerInformation owner = Taldeto.Environment.Owner;
            Assert.Equal("Ada Lovelace", owner.Name);
            Assert.Equal(new string('C', 33), owner.Company);
            Assert.Equal("1 Engine Row", owner.Address);
            Assert.Equal("5550199", owner.HomePhone);
            Assert.True(owner.ShowOwnerOnPowerUp);
            Assert.Equal("analytical", owner.Notes);
            Assert.False(owner.ShowNotesOnPowerUp);
        }

        [Fact]
        public void WindowsCeOnlyMembersRefuseTheDesktop()
        {
            Assert.Throws<NotImplementedException>(() => Taldeto.Environment.Name);
            Assert.Throws<NotImplementedException>(() => Taldeto.Environment.Name = "device");
            Assert.Throws<NotImplementedException>(() => Taldeto.Environment.Description);
            Assert.Throws<NotImplementedException>(() => Taldeto.Environment.Processor);
            // Volume fails in its type initializer, so the NotImplementedException arrives wrapped
            // in TypeInitializationException.
            var volume = Assert.Throws<TypeInitializationException>(() => Volume.Level);
            Assert.IsType<NotImplementedException>(volume.InnerException);
        }
    }
}
