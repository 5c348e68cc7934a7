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
    /// The profile store: one XML file per master profile (a <see cref="MasterProfileFile"/> holding a part per device)
    /// in ConfigClass.DataFolder/Profiles/, plus the record of the active profile of each device (Active.xml).
    /// </summary>
    internal static class ProfileStore
    {
        private const string ActiveFileName = "Active.xml";
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ProfileFile));
        private static readonly XmlSerializer masterSerializer = new XmlSerializer(typeof(MasterProfileFile));
        private static readonly XmlSerializer activeSerializer = new XmlSerializer(typeof(List<ActiveProfile>));

        /// <summary>
        /// Folder of the stored profiles.
        /// </summary>
        internal static string Folder
        {
            get { return Path.Combine(ConfigClass.DataFolder, "Profiles"); }
        }

        /// <summary>
        /// File of a stored master profile.
        /// </summary>
        internal static string PathOf(Guid id)
        {
            return Path.Combine(Folder, id.ToString("D") + ".xml");
        }

        /// <summary>
        /// True when a master profile with that ID is stored.
        /// </summary>
        internal static bool Exists(Guid id)
        {
            return File.Exists(PathOf(id));
        }

        /// <summary>
        /// The stored master profile, or null when there is none (or it cannot be read, which is logged).
        /// </summary>
        internal static MasterProfileFile Read(Guid id)
        {
            string path = PathOf(id);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return DeserializeMaster(File.ReadAllBytes(path));
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Profile " + path + " not read: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The stored part of a device (of Guid.Empty: the first part) of a master profile, or null.
        /// </summary>
        internal static ProfileFile ReadPart(Guid id, Guid deviceId)
        {
            MasterProfileFile master = Read(id);
            return master != null ? master.Part(deviceId) : null;
        }

        /// <summary>
        /// Stores a master profile (its file is named after its ID).
        /// </summary>
        internal static void Write(MasterProfileFile master)
        {
            byte[] data = SerializeMaster(master);
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(PathOf(master.ID), data);
        }

        /// <summary>
        /// Deletes a stored master profile; false when none is stored.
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
        /// Changes a stored master profile (nothing happens when none is stored).
        /// </summary>
        internal static void UpdateMaster(Guid id, Action<MasterProfileFile> change)
        {
            MasterProfileFile master = Read(id);
            if (master != null)
            {
                change(master);
                Write(master);
            }
        }

        /// <summary>
        /// Changes the stored part of a device (of Guid.Empty: the first part) of a master profile (nothing happens
        /// when that part is not stored).
        /// </summary>
        internal static void Update(Guid id, Guid deviceId, Action<ProfileFile> change)
        {
            MasterProfileFile master = Read(id);
            ProfileFile part = master != null ? master.Part(deviceId) : null;
            if (part != null)
            {
                change(part);
                Write(master);
            }
        }

        /// <summary>
        /// Changes the stored part of the device of BLManager.UserProfile when that is this master profile, else its
        /// first part (nothing happens when it is not stored).
        /// </summary>
        internal static void Update(Guid id, Action<ProfileFile> change)
        {
            MasterProfile user = IxreRia.BLManager.BLManager.UserProfile;
            Update(id, user != null && user.ID == id && user.Profile != null ? user.Profile.DeviceID : Guid.Empty, change);
        }

        /// <summary>
        /// The XML bytes of a part.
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
        /// The part of XML bytes.
        /// </summary>
        /// <exception cref="InvalidOperationException">the bytes are not a part</exception>
        internal static ProfileFile Deserialize(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return (ProfileFile)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// The XML bytes of a master profile; its parts are written without the master's name and programs.
        /// </summary>
        internal static byte[] SerializeMaster(MasterProfileFile master)
        {
            foreach (ProfileFile part in master.Parts)
            {
                part.ID = master.ID;
                part.State = master.State;
                part.Name = null;
                part.ActivationApps = new List<string>();
            }
            using (MemoryStream stream = new MemoryStream())
            {
                masterSerializer.Serialize(stream, master);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The master profile of XML bytes.
        /// </summary>
        /// <exception cref="InvalidOperationException">the bytes are no profile</exception>
        internal static MasterProfileFile DeserializeMaster(byte[] data)
        {
            using (XmlReader reader = XmlReader.Create(new MemoryStream(data)))
            {
                return (MasterProfileFile)masterSerializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// ID, name and programs of every stored master profile, read from the start of each file only.
        /// </summary>
        internal static List<MasterProfileFile> ReadHeaders()
        {
            List<MasterProfileFile> headers = new List<MasterProfileFile>();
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
                        MasterProfileFile header = new MasterProfileFile { ID = new Guid(reader.GetAttribute("ID")), Name = reader.GetAttribute("Name") ?? string.Empty };
                        if (!reader.IsEmptyElement)
                        {
                            reader.Read();
                            reader.MoveToContent();
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "ActivationApps" && !reader.IsEmptyElement)
                            {
                                XmlReader apps = reader.ReadSubtree();
                                while (apps.ReadToFollowing("App"))
                                {
                                    header.ActivationApps.Add(apps.ReadElementContentAsString());
                                }
                            }
                        }
                        headers.Add(header);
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
        /// Names of the profiles the GUI lists: the default profiles of the connected devices and the stored master
        /// profiles.
        /// </summary>
        internal static List<KeyValuePair<Guid, string>> ProfileNames()
        {
            return MasterProfile.GetMasterProfilesForConnectedDevices().Select(p => new KeyValuePair<Guid, string>(p.ID, p.Name)).ToList();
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
        /// Forgets <paramref name="profileId"/> as the active profile of every device.
        /// </summary>
        internal static void ForgetActive(Guid profileId)
        {
            foreach (ActiveProfile entry in ReadActive().Where(a => a.ProfileID == profileId))
            {
                SetActive(entry.DeviceID, Guid.Empty);
            }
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
