using System;
using System.IO;
using Xunit;

// The tests share the working directory, the singletons and the stand-in boards.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Taldeto.Tests
{
    static class TestSetup
    {
        /// <summary>PlatformManager's desktop plug-in folder, which the Makefile lays out in the working directory.</summary>
        public const string PluginFolder = @"C:\Program Files\Norrotec Systems\Taldeto\Assemblies\Plugins";

        /// <summary>DeviceManager's desktop device map.</summary>
        public const string DeviceMap = @"C:\TODO";

        /// <summary>
        /// Runs a static method in a new application domain, where the singletons start unset as in a
        /// new process, and returns what it stored under "result".
        /// </summary>
        public static object RunInNewDomain(CrossAppDomainDelegate callback)
        {
            AppDomain domain = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(callback);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>Runs an action with an empty working directory, so no plug-in folder is found.</summary>
        public static void InEmptyDirectory(Action action)
        {
            string previous = Directory.GetCurrentDirectory();
            string empty = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(empty);
            Directory.SetCurrentDirectory(empty);
            try
            {
                action();
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(empty);
            }
        }
    }
}
