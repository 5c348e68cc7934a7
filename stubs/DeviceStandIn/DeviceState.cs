// Stand-in for the memory a real device keeps while it is unplugged or switched off. The lasting state of each device
// (keyboard region, on-board slots and their names, firmware and cover ROM version and image, lifetime key-press
// counters) is kept in DeviceState.xml in the folder of the list file (StandInDevices.ListFile), one Device element per
// PhysicalID. It is read when the devices are created from the list file, and written when a region is set, a slot is
// written, a firmware or cover ROM is finished, a device is unplugged and when the program ends. A missing or damaged
// file (or entry) gives fresh devices; delete the file to have them all fresh.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace DeviceStandIn
{
    /// <summary>
    /// The lasting state of the devices, kept in DeviceState.xml next to the list file.
    /// </summary>
    internal static class DeviceState
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, XElement> kept = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
        private static string file;

        /// <summary>Reads DeviceState.xml of the folder of <paramref name="listFile"/>; nothing is kept when it is missing or damaged.</summary>
        internal static void Open(string listFile)
        {
            lock (sync)
            {
                file = Path.Combine(Path.GetDirectoryName(listFile) ?? string.Empty, "DeviceState.xml");
                kept.Clear();
                try
                {
                    if (File.Exists(file))
                    {
                        foreach (XElement device in XDocument.Load(file).Root.Elements("Device"))
                        {
                            string id = (string)device.Attribute("PhysicalID");
                            if (id != null)
                            {
                                kept[id.Trim()] = device;
                            }
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is XmlException)
                {
                    kept.Clear();
                }
            }
        }

        /// <summary>Gives a new device the state kept for its PhysicalID; a damaged entry leaves it fresh.</summary>
        internal static void Restore(StandInDevice device)
        {
            lock (sync)
            {
                XElement state;
                if (device.PhysicalID != null && kept.TryGetValue(device.PhysicalID.Trim(), out state))
                {
                    try
                    {
                        device.Restore(state);
                    }
                    catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
                    {
                        // Damaged entry: the device stays fresh and its entry is replaced when it is next written.
                    }
                }
            }
        }

        /// <summary>Keeps the state of the devices; the file is written when any of it changed.</summary>
        internal static void Save(params StandInDevice[] devices)
        {
            lock (sync)
            {
                bool changed = false;
                foreach (StandInDevice device in devices)
                {
                    if (file == null || device.PhysicalID == null)
                    {
                        continue;
                    }
                    XElement state = device.ToXml();
                    string id = device.PhysicalID.Trim();
                    XElement old;
                    if (kept.TryGetValue(id, out old) ? XNode.DeepEquals(old, state) : !state.HasElements)
                    {
                        continue;
                    }
                    if (state.HasElements)
                    {
                        kept[id] = state;
                    }
                    else
                    {
                        kept.Remove(id);
                    }
                    changed = true;
                }
                if (changed)
                {
                    try
                    {
                        new XDocument(new XElement("DeviceState", kept.Values)).Save(file);
                    }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                    {
                        // A folder that cannot be written (e.g. under Program Files): the state lasts for this run only.
                    }
                }
            }
        }
    }

    /// <summary>
    /// On-board slots of a device (slot number -> name or contents). Writing a slot through the indexer keeps it in
    /// DeviceState.xml at once, as the device keeps it in its memory.
    /// </summary>
    public class SlotTable<T> : Dictionary<int, T>
    {
        private readonly StandInDevice device;

        internal SlotTable(StandInDevice device)
        {
            this.device = device;
        }

        /// <summary>The name or contents of a slot; setting it writes the slot into the device.</summary>
        public new T this[int slot]
        {
            get { return base[slot]; }
            set
            {
                base[slot] = value;
                DeviceState.Save(device);
            }
        }
    }
}
