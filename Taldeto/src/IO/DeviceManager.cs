using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

using Taldeto.Native;

namespace Taldeto.IO {
    /// <summary>
    /// Taldeto Device Manager
    /// </summary>
    [CLSCompliant(true)]
    public sealed class DeviceManager {

        /// <summary>
        /// Locations of the device map configuration file on Windows CE. 
        /// </summary>
        private static string[] CompactDeviceMap = { 
            @"\Storage Card\TaldetoDeviceMap.xml", 
            @"\Nandflash\TaldetoDeviceMap.xml",
            @"\Windows\TaldetoDeviceMap.xml"
        };
        /// <summary>
        /// Locations of the device map configuration file on Windows Desktop 
        /// </summary>
        private static string[] DesktopDeviceMap = { 
            @"C:\TODO"
        };

        /// <summary>Single instance manager</summary>
        private static volatile DeviceManager m_instance;
        /// <summary>Thread Sync Object</summary>
        private static readonly object m_syncObject = new object();

        /// <summary>A list of devices</summary>
        private readonly List<Device> m_devices;

        private DeviceManager() {
            m_devices = new List<Device>();
            // If loading fails here the exception leaves the constructor, so the instance stays
            // null and the next read of Instance tries again.
            Reconfigure(true);
        } // Constructor


        /// <summary>
        /// Gets the instance of the device manager.
        /// </summary>
        /// <returns>The current single instance of the device manager.</returns>
        public static DeviceManager Instance {
            get {
                // The unlocked null check spares the lock once the instance exists, and the second
                // check inside the lock stops two threads that both saw null from each building a
                // manager. The field is volatile so a thread reading it outside the lock sees the
                // finished object.
                if (m_instance == null)
                    lock (m_syncObject)
                        if (m_instance == null)
                            m_instance = new DeviceManager();
                return m_instance;
            }
        } // Instance


        /// <summary>
        /// Gets the configuration file path. 
        /// </summary>
        /// <exception cref="FileNotFoundException">If configuration file cannot be found</exception>
        public static string ConfigurationFile {
            get {
                string[] locations;
                if (Win32.IsCompactEdition)
                    locations = CompactDeviceMap;
                else
                    locations = DesktopDeviceMap;

                // Locations are tried in array order and the first existing file wins, so on
                // Windows CE a file on the storage card takes precedence over the flash and
                // Windows copies.
                foreach (var location in locations)
                    if (File.Exists(location))
                        return location;

                // Thrown after every candidate path has been checked and none exists.
                throw new FileNotFoundException("The Taldeto Device Map configuration file could not be found");
            }
        } // ConfigurationFile


        /// <summary>
        /// The read-only current device collection.
        /// </summary>
        public ReadOnlyCollection<Device> Devices {
            // Wraps the live list, so later adds, removes and reloads show through the returned
            // collection, but callers cannot change the list through it.
            get { return m_devices.AsReadOnly(); }
        } // Devices


        /// <summary>
        /// Adds a new device into the device collection.
        /// </summary>
        /// <param name="type">The device type.</param>
        /// <exception cref="ArgumentNullException">if type is without data</exception>
        public void AddDevice(string type) {
            // Rejects both null and the empty string before any other check.
            if (String.IsNullOrEmpty(type))
                throw new ArgumentNullException("type", "The type parameter must be set");

            throw new NotSupportedException("The device type is not supported");
        }


        /// <summary>
        /// Removes a device from the device collection.
        /// </summary>
        /// <param name="device">The device instance to remove from the collection.</param>
        /// <exception cref="ArgumentNullException">if device is null</exception>
        /// <exception cref="ArgumentException">if device not found on the collection</exception>
        public void RemoveDevice(Device device) {
            if (device == null)
                throw new ArgumentNullException("device", "Device parameter is null");
            
            // IndexOf uses Device equality, so with duplicates only the first match is removed.
            var index = m_devices.IndexOf(device);
            if (index == -1) 
                    throw new ArgumentException("Device not found in the Devices list");
            
            m_devices.RemoveAt(index);
        }


        /// <summary>
        /// Reconfigures the Taldeto Device Manager by clearing the device
        /// list and reloading the device map xml configuration file.
        /// </summary>
        /// <param name="writeDefaults">Not used.</param>
        /// <remarks>Used by the constructor to load the initial configuration.</remarks>
        private void Reconfigure(bool writeDefaults) {

            // Clear Devices list
            m_devices.Clear();
            
            // Try to load the device map configurations
            try {
                LoadConfiguration();
            } catch (Exception e) {
                throw e;
            }

        } // Reconfigure

        
        /// <summary>
        /// Loads the device map configuration file.
        /// </summary>
        /// <exception cref="SystemException">if the device map configuration
        /// file cannot be found or loaded.</exception>
        public void LoadConfiguration() {
            // Clear the current devices list
            m_devices.Clear(); 

            // Any failure, including a missing file, is wrapped in a SystemException, with the
            // original as the inner exception.
            try {
                var filename = ConfigurationFile;

                // DTDs are refused and no resolver is set, so the file cannot pull in outside
                // entities or documents.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                XDocument document;
                using (var reader = XmlReader.Create(filename, settings))
                    document = XDocument.Load(reader);

                // Descendants matches "device" elements at any depth, not only direct children of
                // the root.
                var devices = from device in document.Descendants("device") 
                              select device;

                foreach (var device in devices) {
                    XAttribute type = device.Attribute("type");
                    // Device elements without a type attribute are skipped rather than treated as
                    // an error.
                    if (type != null)
                        AddDevice(type.Value);
                }
            } catch (Exception err) {
                 // remove added parsed device from the device list
                m_devices.Clear();
                // The list was cleared first, so a failed load never leaves a partial device list
                // behind.
                throw new SystemException("Failed to load the device configuration", err);
            }
        }


        /// <summary>
        /// Saves the device map configuration into a file.
        /// </summary>
        public void SaveConfiguration() {
            // The root is "devices" with one "device" element holding a type attribute per entry,
            // the shape LoadConfiguration reads back.
            var document = new XElement("devices", 
                from device in m_devices 
                select new XElement("device", 
                    new XAttribute("type", device.Type)));
                
            // The path comes from ConfigurationFile, so saving only overwrites an existing map
            // file and throws FileNotFoundException when none is found.
            var writer = File.CreateText(ConfigurationFile);
            writer.Write(document);
            writer.Close();

        }

    } // class DeviceManager
} // namespace Taldeto.IO
