using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using IxreRia.Utils;
using Utilities;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// The profile store: one XML file per user profile in ConfigClass.DataFolder/Profiles/, plus the record of the
    /// active profile of each device (Active.xml).
    /// </summary>
    internal static class ProfileStore
    {
        private const string ActiveFileName = "Active.xml";
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ProfileFile));
        private static readonly XmlSerializer activeSerializer = new XmlSerializer(typeof(List<ActiveProfile>));

        /// <summary>
        /// Folder of the stored profiles.
        /// </summary>
        internal static string Folder
        {
            get { return Path.Combine(ConfigClass.DataFolder, "Profiles"); }
        }

        /// <summary>
        /// File of a stored profile.
        /// </summary>
        internal static string PathOf(Guid id)
        {
            return Path.Combine(Folder, id.ToString("D") + ".xml");
        }

        /// <summary>
        /// True when a user profile with that ID is stored.
        /// </summary>
        internal static bool Exists(Guid id)
        {
            return File.Exists(PathOf(id));
        }

        /// <summary>
        /// The stored profile, or null when there is none (or it cannot be read, which is logged).
        /// </summary>
        internal static ProfileFile Read(Guid id)
        {
            string path = PathOf(id);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return Deserialize(File.ReadAllBytes(path));
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Profile " + path + " not read: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Stores a profile (its file is named after its ID) and returns the bytes written.
        /// </summary>
        internal static byte[] Write(ProfileFile file)
        {
            byte[] data = Serialize(file);
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(PathOf(file.ID), data);
            return data;
        }

        /// <summary>
        /// Deletes a stored profile; false when none is stored.
        /// </summary>
        internal static bool Delete(Guid id)
        {
            string path = PathOf(id);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }

        /// <summary>
        /// Changes a stored profile (nothing happens when none is stored).
        /// </summary>
        internal static void Update(Guid id, Action<ProfileFile> change)
        {
            ProfileFile file = Read(id);
            if (file != null)
            {
                change(file);
                Write(file);
            }
        }

        /// <summary>
        /// The XML bytes of a profile file.
        /// </summary>
        internal static byte[] Serialize(ProfileFile file)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, file);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The profile file of XML bytes.
        /// </summary>
        /// <exception cref="InvalidOperationException">the bytes are not a profile file</exception>
        internal static ProfileFile Deserialize(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return (ProfileFile)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// ID, name, device and state of every stored profile, read from the root of each file only.
        /// </summary>
        internal static List<ProfileFile> ReadHeaders()
        {
            List<ProfileFile> headers = new List<ProfileFile>();
            if (!Directory.Exists(Folder))
            {
                return headers;
            }
            foreach (string path in Directory.GetFiles(Folder, "*.xml"))
            {
                if (string.Equals(Path.GetFileName(path), ActiveFileName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                try
                {
                    using (XmlReader reader = XmlReader.Create(path))
                    {
                        reader.MoveToContent();
                        headers.Add(new ProfileFile
                        {
                            ID = new Guid(reader.GetAttribute("ID")),
                            Name = reader.GetAttribute("Name") ?? string.Empty,
                            DeviceID = new Guid(reader.GetAttribute("DeviceID"))
                        });
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.LogSystem("Profile " + path + " not listed: " + ex.Message);
                }
            }
            return headers;
        }

        /// <summary>
        /// Names of the profiles of a device: its default profiles and its stored profiles.
        /// </summary>
        internal static List<KeyValuePair<Guid, string>> ProfileNames(Guid deviceId)
        {
            List<KeyValuePair<Guid, string>> names = new List<KeyValuePair<Guid, string>>();
            Device device = Device.Find(deviceId);
            if (device != null)
            {
                names.AddRange(device.DefaultProfiles.Select(p => new KeyValuePair<Guid, string>(p.ID, p.Name)));
            }
            names.AddRange(ReadHeaders().Where(h => h.DeviceID == deviceId).Select(h => new KeyValuePair<Guid, string>(h.ID, h.Name)));
            return names;
        }

        /// <summary>
        /// The name, trimmed and cut to maxLength, or when one of <paramref name="taken"/> has it (case ignored) the name
        /// numbered " (2)", " (3)", ... within maxLength.
        /// </summary>
        internal static string UniqueName(string name, IEnumerable<string> taken, int maxLength)
        {
            HashSet<string> names = new HashSet<string>(taken.Select(n => (n ?? string.Empty).Trim()), StringComparer.InvariantCultureIgnoreCase);
            name = (name ?? string.Empty).Trim();
            string candidate = Cut(name, maxLength);
            if (!names.Contains(candidate))
            {
                return candidate;
            }
            string stem = Regex.Replace(name, @"\s\(\d+\)$", string.Empty);
            for (int number = 2; ; number++)
            {
                string suffix = " (" + number + ")";
                candidate = Cut(stem, maxLength - suffix.Length).TrimEnd() + suffix;
                if (!names.Contains(candidate))
                {
                    return candidate;
                }
            }
        }

        private static string Cut(string text, int maxLength)
        {
            return text.Length > maxLength ? text.Substring(0, Math.Max(0, maxLength)) : text;
        }

        /// <summary>
        /// The recorded active profile of a device (Guid.Empty for none).
        /// </summary>
        internal static Guid GetActive(Guid deviceId)
        {
            ActiveProfile entry = ReadActive().FirstOrDefault(a => a.DeviceID == deviceId);
            return entry != null ? entry.ProfileID : Guid.Empty;
        }

        /// <summary>
        /// Records the active profile of a device (Guid.Empty forgets it).
        /// </summary>
        internal static void SetActive(Guid deviceId, Guid profileId)
        {
            List<ActiveProfile> entries = ReadActive();
            entries.RemoveAll(a => a.DeviceID == deviceId);
            if (profileId != Guid.Empty)
            {
                entries.Add(new ActiveProfile { DeviceID = deviceId, ProfileID = profileId });
            }
            Directory.CreateDirectory(Folder);
            using (FileStream stream = File.Create(Path.Combine(Folder, ActiveFileName)))
            {
                activeSerializer.Serialize(stream, entries);
            }
        }

        private static List<ActiveProfile> ReadActive()
        {
            string path = Path.Combine(Folder, ActiveFileName);
            if (File.Exists(path))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        return (List<ActiveProfile>)activeSerializer.Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.LogSystem("Active profiles not read: " + ex.Message);
                }
            }
            return new List<ActiveProfile>();
        }
    }

    /// <summary>
    /// The active profile of a device (an entry of Profiles/Active.xml).
    /// </summary>
    public class ActiveProfile
    {
        /// <summary>ID of the device definition.</summary>
        [XmlAttribute]
        public Guid DeviceID { get; set; }

        /// <summary>ID of its active master profile.</summary>
        [XmlAttribute]
        public Guid ProfileID { get; set; }
    }
}
