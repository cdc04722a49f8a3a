/*
 * Exposes device and runtime facts as static properties: the OS runtime component, this assembly's
 * version, device name and description, processor and owner record. On Windows CE the runtime
 * version comes from an XML file, and name, description and owner data come from the registry;
 * elsewhere the runtime falls back to System.Environment and the registry-backed name and
 * description throw NotImplementedException. Owner data is two fixed-size UTF-16 byte blobs that
 * GetOwnerInfo slices with Decode and SetOwnerInfo rebuilds with Encode at the same offsets, so
 * both offset lists must change together.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using Microsoft.Win32;

using Taldeto.Native;
using Taldeto.Reflection;

namespace Taldeto
{
    [CLSCompliant(true)]
    public static class Environment
    {
        private const string VersionDirectory = "\\windows";
        private const string VersionFile = "TaldetoVersions.xml";
        
        public static OperatingSystem OSVersion {
            get { return System.Environment.OSVersion; }
        }

        /// <summary>
        /// Non-CE platforms return the platform name and OS version directly; on CE a missing
        /// version file gives "Unknown OS Runtime" at version 0.0.0.0.
        /// </summary>
        public static Component OSRuntime {
            get {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    return new Component(Environment.OSVersion.Platform.ToString(), Environment.OSVersion.Version);

                string versionLocation = String.Format("{0}\\{1}", VersionDirectory, VersionFile);

                // CE versions before module overlay can only use nk.bin version to drive this.
                string osruntime = "Unknown OS Runtime";
                int major = 0;
                int minor = 0;
                int revision = 0;
                int build = 0;

                // Get through here if the version file is missing.
                if (File.Exists(versionLocation) == false)
                    return new Component(osruntime, new Version(major, minor, build, revision));

                using XmlTextReader reader = new XmlTextReader(versionLocation);
                // A null resolver stops the reader from fetching external DTDs or entities
                // referenced by the file.
                reader.XmlResolver = null;
                
                // Stops at the first element named version (case-insensitive) whose component
                // attribute is nk.bin; absent major, minor or revision attributes keep their 0
                // defaults, and a non-numeric one makes Int32.Parse throw out of the property.
                while (reader.Read()) {
                    if (string.Compare(reader.Name, "version", true) == 0) {
                        if (string.Compare(reader.GetAttribute("component"), "nk.bin", true) == 0) {
                            osruntime = reader.GetAttribute("name");
                            string amajor = reader.GetAttribute("major");
                            if (null != amajor)
                                major = Int32.Parse(amajor);
                            string aminor = reader.GetAttribute("minor");
                            if (null != aminor)
                                minor = Int32.Parse(aminor);
                            string arev = reader.GetAttribute("revision");
                            if(null != arev)
                                revision = Int32.Parse(arev);

                            // Build is read last, and the loop ends here whether or not it exists,
                            // so any later nk.bin entries are ignored.
                            string abuild = reader.GetAttribute("build");
                            if (null == abuild)
                                break;

                            build = Int32.Parse(abuild);
                            break;
                        }
                    }
                }

                // Version takes (major, minor, build, revision), so build goes before revision
                // here although it was read after it.
                return new Component(osruntime, new Version(major, minor, build, revision));
            }
        }

        public static Version Version {
            get {
                AssemblyInformation information = new AssemblyInformation(System.Reflection.Assembly.GetExecutingAssembly());
                return information.Version;
            } 
        }

        /// <summary>
        /// Reads and writes the Name value under HKEY_LOCAL_MACHINE\Ident; the setter creates the
        /// key if needed and flushes it so the change is committed to storage. Description follows
        /// the same pattern with the Desc value.
        /// </summary>
        public static string Name {
            get {
                if( !Win32.IsCompactEdition )
                    throw new NotImplementedException("This property is only supported on Windows CE");

                using RegistryKey key = Registry.LocalMachine.OpenSubKey("Ident");
                return (string) key.GetValue("Name");
            }
            set {
                if( !Win32.IsCompactEdition )
                    throw new NotImplementedException("This property is only supported on Windows CE");

                using RegistryKey key = Registry.LocalMachine.CreateSubKey("Ident");
                key.SetValue("Name", value);
                key.Flush();
            }
        }

        public static string Description {
            get {
                if( !Win32.IsCompactEdition )
                    throw new NotImplementedException("This property is only supported on Windows CE");

                using RegistryKey key = Registry.LocalMachine.OpenSubKey("Ident");
                return (string) key.GetValue("Desc");
            }
            set {
                if( !Win32.IsCompactEdition )
                    throw new NotImplementedException("This property is only supported on Windows CE");

                using RegistryKey key = Registry.LocalMachine.CreateSubKey("Ident");
                key.SetValue("Desc", value);
                key.Flush();
            }
        }

        public static string Processor {
            get {
                Win32.ProcessorInfo info = Win32.GetProcessorInfo();
                return info.Vendor + ", " + info.Core + "-" + info.Processor;
            }
        }

        public static OwnerInformation Owner {
            get { return GetOwnerInfo(); }
            set { SetOwnerInfo(value); }
        }

        /// <summary>
        /// Any exception while reading is swallowed, and a missing or too-short value is replaced
        /// by a zeroed full-size buffer, so every field then decodes to an empty string and both
        /// flags to false instead of indexing past the end.
        /// </summary>
        private static OwnerInformation GetOwnerInfo()
        {
            byte[] ownerInfo = null;
            byte[] notesInfo = null;

            try {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(@"ControlPanel\Owner");
                if (null != key)
                {
                    ownerInfo = (byte[])key.GetValue("Owner");
                    notesInfo = (byte[])key.GetValue("Notes");
                }
            }
            catch (Exception e) { e.ToString(); }
            // Unable to read owner information from the registry.  Create placeholders
            // to ensure we have a safe location to read.
            if (null == ownerInfo || ownerInfo.Length < 555)
                ownerInfo = new byte[555];
            if (null == notesInfo || notesInfo.Length < 387)
                notesInfo = new byte[387];

            // Fields sit back to back: 0+66=66, 66+66=132, 132+258=390, on up to 504+50=554,
            // leaving byte 554 as the owner flag for 555 bytes in all; the notes blob is likewise
            // 386 text bytes plus a flag at 386.
            OwnerInformation info = new OwnerInformation();
            info.Name = Decode(ownerInfo, 0, 66);
            info.Company = Decode(ownerInfo, 66, 66);
            info.Address = Decode(ownerInfo, 132, 258);
            info.WorkCC = Decode(ownerInfo, 390, 10);
            info.WorkAC = Decode(ownerInfo, 400, 22);
            info.WorkPhone = Decode(ownerInfo, 422, 50);
            info.HomeCC = Decode(ownerInfo, 472, 10);
            info.HomeAC = Decode(ownerInfo, 482, 22);
            info.HomePhone = Decode(ownerInfo, 504, 50);
            info.ShowOwnerOnPowerUp = (ownerInfo[554] != 0);
            info.Notes = Decode(notesInfo, 0, 386);
            info.ShowNotesOnPowerUp =(notesInfo[386] != 0);

            return info;
        }

        /// <summary>
        /// Decodes maxLength bytes as UTF-16LE, so a 66-byte slot yields up to 33 characters, then
        /// cuts at the first NUL; with no NUL the whole slot is returned, and a leading NUL gives
        /// an empty string.
        /// </summary>
        private static string Decode(byte[] data, int start, int maxLength) {
            string info = Encoding.Unicode.GetString(data, start, maxLength);
            if (info.IndexOf('\0') < 0)
                return info;
            if (info.IndexOf('\0') == 0)
                return string.Empty;
            return info.Remove(info.IndexOf('\0'), info.Length - info.IndexOf('\0'));
        }

        /// <summary>
        /// Both blobs start zeroed, so bytes after a shorter string stay NUL and Decode stops
        /// there; the key is created if absent and flushed after both values are written.
        /// </summary>
        private static void SetOwnerInfo(OwnerInformation info) {
            byte[] ownerInfo = new byte[555];
            byte[] notesInfo = new byte[387];

            Encode(info.Name, ownerInfo, 0, 66);
            Encode(info.Company, ownerInfo, 66, 66);
            Encode(info.Address, ownerInfo, 132, 258);
            Encode(info.WorkCC, ownerInfo, 390, 10);
            Encode(info.WorkAC, ownerInfo, 400, 22);
            Encode(info.WorkPhone, ownerInfo, 422, 50);
            Encode(info.HomeCC, ownerInfo, 472, 10);
            Encode(info.HomeAC, ownerInfo, 482, 22);
            Encode(info.HomePhone, ownerInfo, 504, 50);
            ownerInfo[554] = (byte) (info.ShowOwnerOnPowerUp ? 1 : 0);

            Encode(info.Notes, notesInfo, 0, 386);
            notesInfo[386] = (byte) (info.ShowNotesOnPowerUp ? 1 : 0);

            using RegistryKey key = Registry.CurrentUser.CreateSubKey(@"ControlPanel\Owner");
            key.SetValue("Owner", ownerInfo);
            key.SetValue("Notes", notesInfo);
            key.Flush();
        }

        /// <summary>
        /// Copies at most maxLength bytes of the UTF-16 form of value, so a 40-character name is
        /// cut to 33 characters in its 66-byte slot, filling it with no NUL after it.
        /// </summary>
        private static void Encode(string value, byte[] data, int position, int maxLength) {
            // Encode the string in (CE default) Unicode
            byte[] bytes = Encoding.Unicode.GetBytes(value);

            // If the string exceeds the maximum length, trim it
            int length = bytes.Length > maxLength ? maxLength : bytes.Length;

            // Copy the string to the array
            Array.Copy(bytes, 0, data, position, length);
        }
    }
}
