/*
 * Finds the hardware platform used for I2C access by loading plugin assemblies matching
 * *.plugin.dll from fixed folders, chosen by whether the runtime is Windows CE. The lazily created
 * singleton runs Rescan in its constructor, and Rescan keeps the first Platform subclass whose
 * instance reports Enumerated as true. If none qualifies, the constructor throws, so m_instance
 * stays null and the next Instance access repeats the whole scan.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

using Taldeto.Native;

namespace Taldeto.IO.Platform
{
    [CLSCompliant(true)]
    public sealed class PlatformManager
    {
        private const string PluginPattern = "*.plugin.dll";

        private static volatile PlatformManager m_instance;
        private static Platform m_platform;
        private static readonly object m_syncObject = new object();

        private readonly string[] CompactPlugins = new string[] { @"\Windows", @"\Storage Card\Taldeto", @"\Nandflash\Taldeto" };
        private readonly string[] DesktopPlugins = new string[] {@"C:\Program Files\Norrotec Systems\Taldeto\Assemblies\Plugins",
                                                                 @"C:\Program Files (x86)\Norrotec Systems\Taldeto\Assemblies\Plugins"};

        private PlatformManager() {
            Rescan();
        }

        public static PlatformManager Instance {
            get {
                // The volatile field lets the unlocked read see a fully built instance, and the
                // second check inside the lock stops two threads from both scanning.
                if (null == m_instance) {
                    lock (m_syncObject) {
                        if (null == m_instance)
                            m_instance = new PlatformManager();
                    }
                }
                return m_instance;
            }
        }

        public ReadOnlyCollection<TwiBus> I2c {
            get {
                if (null == m_platform)
                    throw new PlatformNotSupportedException();
                return m_platform.I2c;
            }
        }

        /// <summary>
        /// Folders are searched in array order, then files and types in the order returned, so the
        /// first qualifying Platform wins; each candidate subclass is created through its public
        /// parameterless constructor until one enumerates.
        /// </summary>
        private void Rescan() {
            // Disable the current platform.
            m_platform = null;

            string[] searchPaths = Win32.IsCompactEdition ? CompactPlugins : DesktopPlugins;
            foreach (string searchPath in searchPaths) {
                if (Directory.Exists(searchPath) == false)
                    continue;

                string[] files = Directory.GetFiles(searchPath, PluginPattern);
                foreach (string file in files) {
                    Assembly assembly = Assembly.LoadFrom(file);

                    foreach (Type type in assembly.GetTypes()) {
                        if (type.IsSubclassOf(typeof(Platform))) {
                            Platform platform = (Platform) Activator.CreateInstance(type);
                            if (platform.Enumerated) {
                                m_platform = platform;
                                return;
                            }
                        }
                    }
                }
            }

            throw new PlatformNotSupportedException("No Taldeto plug-in found that was able to enumerate platform hardware.");
        }
    }
}
