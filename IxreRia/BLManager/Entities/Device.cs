using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using IxreRia.Utils;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A supported device model as the device definitions (Data/Devices.xml) describe it: identity, picture with
    /// hotspots and their default keys, layers, settings model and default profiles.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Relative path of the device definitions.
        /// </summary>
        public const string DefinitionsFile = "Data/Devices.xml";

        private static readonly object sync = new object();
        private static List<Device> definitions;
        private static string definitionsPath;
        private static DateTime definitionsTime;

        /// <summary>
        /// An empty device (the GUI's entries for keyset bases without a keyset).
        /// </summary>
        public Device()
        {
            DevicePicture = new DevicePicture();
            LayerCount = 1;
            DefaultProfiles = new List<DefaultProfileDefinition>();
            CustomData = new Dictionary<CustomDeviceDataTypeEnum, string>();
        }

        /// <summary>
        /// The device of that definition ID.
        /// </summary>
        /// <exception cref="ArgumentException">no definition has that ID</exception>
        public Device(Guid id)
        {
            Device definition = Find(id);
            if (definition == null)
            {
                throw new ArgumentException("No device definition " + id, "id");
            }
            ID = definition.ID;
            Name = definition.Name;
            PhysicalID = definition.PhysicalID;
            DeviceType = definition.DeviceType;
            DevicePicture = definition.DevicePicture;
            LayerCount = definition.LayerCount;
            HotKeyLayerCount = definition.HotKeyLayerCount;
            SettingsType = definition.SettingsType;
            CanBeLeftHanded = definition.CanBeLeftHanded;
            CanBeInGameMode = definition.CanBeInGameMode;
            DefaultProfiles = definition.DefaultProfiles;
            CustomData = definition.CustomData;
        }

        /// <summary>
        /// The picture with its hotspots.
        /// </summary>
        public IxreRia.BLManager.Entities.DevicePicture DevicePicture { get; set; }

        /// <summary>
        /// Category of the device.
        /// </summary>
        public IxreRia.BLManager.Entities.DeviceType DeviceType { get; set; }

        /// <summary>
        /// ID of the definition.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Name of the device.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// PhysicalID the device reports, e.g. "VID_1038&amp;PID_1200".
        /// </summary>
        public string PhysicalID { get; set; }

        /// <summary>Number of key layers (alternators, at least 1).</summary>
        internal int LayerCount { get; set; }

        /// <summary>Number of hot-key layers (0 for none).</summary>
        internal int HotKeyLayerCount { get; set; }

        /// <summary>Full name of the settings model class of the default profiles (null for none).</summary>
        internal string SettingsType { get; set; }

        /// <summary>True when its profiles can be switched to left-handed use.</summary>
        internal bool CanBeLeftHanded { get; set; }

        /// <summary>True when its profiles have a game mode.</summary>
        internal bool CanBeInGameMode { get; set; }

        /// <summary>The default profiles shipped with the definition.</summary>
        internal List<DefaultProfileDefinition> DefaultProfiles { get; set; }

        /// <summary>Files of the custom device data (skin pictures in Data/Images/).</summary>
        internal Dictionary<CustomDeviceDataTypeEnum, string> CustomData { get; set; }

        /// <summary>
        /// Every device definition of Data/Devices.xml.
        /// </summary>
        public static List<Device> GetAllDevices()
        {
            return Definitions().Select(d => new Device(d.ID)).ToList();
        }

        /// <summary>
        /// A custom picture of the device (a System.Drawing.Bitmap), or null when its definition has none.
        /// </summary>
        public object GetCustomDeviceData(IxreRia.BLManager.Entities.CustomDeviceDataTypeEnum type)
        {
            string file;
            if (CustomData == null || !CustomData.TryGetValue(type, out file))
            {
                return null;
            }
            string path = ConfigClass.GetDataFile(Path.Combine("Data", "Images", file));
            return File.Exists(path) ? new System.Drawing.Bitmap(path) : null;
        }

        /// <summary>
        /// The hotspot of a key (page, usage), or null.
        /// </summary>
        internal Hotspot FindHotspot(int page, int usage)
        {
            return DevicePicture.Hotspots.FirstOrDefault(h => h.Page == page && h.Key == usage);
        }

        /// <summary>
        /// The definition with that ID, or null.
        /// </summary>
        internal static Device Find(Guid id)
        {
            return Definitions().FirstOrDefault(d => d.ID == id);
        }

        /// <summary>
        /// The device whose definition holds the default profile <paramref name="profileId"/>, or null.
        /// </summary>
        internal static Device FindByDefaultProfile(Guid profileId)
        {
            Device definition = Definitions().FirstOrDefault(d => d.DefaultProfiles.Any(p => p.ID == profileId));
            return definition != null ? new Device(definition.ID) : null;
        }

        #region Definitions

        /// <summary>
        /// The parsed definitions, read again when the file (or the data folder holding an updated copy) changed.
        /// </summary>
        private static List<Device> Definitions()
        {
            lock (sync)
            {
                string path = ConfigClass.GetDataFile(DefinitionsFile);
                DateTime time = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                if (definitions == null || path != definitionsPath || time != definitionsTime)
                {
                    definitions = File.Exists(path) ? Parse(XDocument.Load(path).Root) : new List<Device>();
                    definitionsPath = path;
                    definitionsTime = time;
                }
                return definitions;
            }
        }

        private static List<Device> Parse(XElement root)
        {
            Dictionary<string, XElement> templates = root.Elements("Template").ToDictionary(t => (string)t.Attribute("Name"));
            List<Device> devices = new List<Device>();
            foreach (XElement element in root.Elements("Device"))
            {
                XElement template = null;
                string templateName = (string)element.Attribute("Template");
                if (templateName != null)
                {
                    templates.TryGetValue(templateName, out template);
                }
                Device device = new Device();
                device.ID = new Guid((string)element.Attribute("ID"));
                device.Name = (string)element.Attribute("Name");
                device.PhysicalID = (string)element.Attribute("PhysicalID");
                device.DeviceType = (DeviceType)Enum.Parse(typeof(DeviceType), (string)element.Attribute("Type"));
                device.LayerCount = Math.Max(1, (int?)element.Attribute("Layers") ?? 1);
                device.HotKeyLayerCount = (int?)element.Attribute("HotKeyLayers") ?? 0;
                device.SettingsType = (string)element.Attribute("Settings");
                device.CanBeLeftHanded = (bool?)element.Attribute("LeftHanded") ?? false;
                device.CanBeInGameMode = (bool?)element.Attribute("GameMode") ?? false;
                XElement pictureSource = template ?? element;
                // Picture may list several files (comma separated): the gamepad's views, by FreeBtnType number.
                device.DevicePicture.Files.AddRange(((string)pictureSource.Attribute("Picture") ?? "Blank.png").Split(',').Select(f => f.Trim()));
                device.DevicePicture.Width = (int?)pictureSource.Attribute("Width") ?? 800;
                device.DevicePicture.Height = (int?)pictureSource.Attribute("Height") ?? 320;
                IEnumerable<XElement> parts = template != null ? template.Elements().Concat(element.Elements()) : element.Elements();
                foreach (XElement part in parts)
                {
                    if (part.Name == "Row")
                    {
                        AddRow(device, part);
                    }
                    else if (part.Name == "Hotspot")
                    {
                        AddHotspot(device, (string)part.Attribute("Name"), (string)part.Attribute("Key") ?? (string)part.Attribute("Name"), Number(part, "X", 0), Number(part, "Y", 0),
                            Number(part, "W", 42), Number(part, "H", 30), (int?)part.Attribute("Type") ?? 0, (string)part.Attribute("Mirror"), (bool?)part.Attribute("HotKey") ?? false);
                    }
                    else if (part.Name == "Custom")
                    {
                        device.CustomData[(CustomDeviceDataTypeEnum)Enum.Parse(typeof(CustomDeviceDataTypeEnum), (string)part.Attribute("Type"))] = (string)part.Attribute("File");
                    }
                    else if (part.Name == "Profile")
                    {
                        DefaultProfileDefinition profile = new DefaultProfileDefinition { ID = new Guid((string)part.Attribute("ID")), Name = (string)part.Attribute("Name") };
                        foreach (XElement map in part.Elements("Map"))
                        {
                            profile.Keys[(string)map.Attribute("Hotspot")] = (string)map.Attribute("Key");
                        }
                        device.DefaultProfiles.Add(profile);
                    }
                }
                devices.Add(device);
            }
            return devices;
        }

        /// <summary>
        /// A row of equal hotspots from left to right: Keys (default keys, comma separated) and optional parallel
        /// lists Names, Types and Mirrors; X, Y, W, H and Gap place them.
        /// </summary>
        private static void AddRow(Device device, XElement row)
        {
            string[] keys = List(row, "Keys");
            string[] names = List(row, "Names");
            string[] types = List(row, "Types");
            string[] mirrors = List(row, "Mirrors");
            double x = Number(row, "X", 0), y = Number(row, "Y", 0), w = Number(row, "W", 42), h = Number(row, "H", 30), gap = Number(row, "Gap", 4);
            for (int i = 0; i < keys.Length; i++)
            {
                AddHotspot(device, i < names.Length ? names[i] : keys[i], keys[i], x + i * (w + gap), y, w, h,
                    i < types.Length ? int.Parse(types[i], CultureInfo.InvariantCulture) : 0, i < mirrors.Length && mirrors[i].Length > 0 ? mirrors[i] : null,
                    (bool?)row.Attribute("HotKey") ?? false);
            }
        }

        private static void AddHotspot(Device device, string name, string key, double x, double y, double w, double h, int type, string mirror, bool hotKey)
        {
            int page, usage;
            KeyNames.TryGetKey(key, out page, out usage);
            device.DevicePicture.Hotspots.Add(new Hotspot
            {
                Id = KeyNames.StableGuid(device.ID + "/" + name),
                Name = name,
                DefaultKey = key,
                Page = page,
                Key = usage,
                Type = type,
                Mirror = mirror,
                IsHotKey = hotKey,
                Coordinates = new List<Point> { new Point(x, y), new Point(x + w, y), new Point(x + w, y + h), new Point(x, y + h) },
                LabelRectangle = new Rect(x + 2, y + 2, Math.Max(0, w - 4), Math.Max(0, h - 4))
            });
        }

        private static double Number(XElement element, string name, double fallback)
        {
            string text = (string)element.Attribute(name);
            return text != null ? double.Parse(text, CultureInfo.InvariantCulture) : fallback;
        }

        private static string[] List(XElement element, string name)
        {
            string text = (string)element.Attribute(name);
            return text != null ? text.Split(',').Select(s => s.Trim()).ToArray() : new string[0];
        }

        #endregion
    }

    /// <summary>
    /// A default profile of a device definition: its fixed ID, name and the hotspots whose key differs from the
    /// hotspot's default key (hotspot name to key name).
    /// </summary>
    internal class DefaultProfileDefinition
    {
        internal DefaultProfileDefinition()
        {
            Keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        internal Guid ID { get; set; }

        internal string Name { get; set; }

        internal Dictionary<string, string> Keys { get; private set; }
    }
}
