// Stand-in for the USB/HID device bus: the set of connected devices. The devices reported as connected are
// the ones named in a plain list file (ConnectedDevices.txt next to the program, see ListFile). On Windows, the keys
// pressed on this computer's keyboard and the mouse buttons clicked are the key reports of the first connected device
// (the first line of the list file) only, so that no report is duplicated (see HostInput). The devices of the list
// file keep their lasting state between runs in DeviceState.xml beside it (see DeviceState). While the program runs,
// the list file is read again every second: a change plugs in, unplugs or updates the devices (see Check).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>
    /// The connected devices. Read from <see cref="ListFile"/> on first use, then again when it changes;
    /// <see cref="Connect"/> and <see cref="Disconnect"/> plug and unplug devices while the program runs.
    /// </summary>
    public static class StandInDevices
    {
        private const int Interval = 1000;
        private static readonly object sync = new object();
        private static List<StandInDevice> connected;
        private static string listFile;
        private static string listText;
        private static Timer watcher;

        static StandInDevices()
        {
            // The lifetime key counters (and anything else changed) are kept when the program ends.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                lock (sync)
                {
                    if (connected != null)
                    {
                        DeviceState.Save(connected.ToArray());
                    }
                }
            };
        }

        /// <summary>Raised after a device is plugged in.</summary>
        public static event Action<StandInDevice> DeviceConnected;

        /// <summary>Raised after a device is unplugged.</summary>
        public static event Action<StandInDevice> DeviceDisconnected;

        /// <summary>Raised when any connected device switches its active layer.</summary>
        public static event Action<StandInDevice> LayerChanged;

        /// <summary>Raised when the battery mode or status of any connected device changes.</summary>
        public static event Action<StandInDevice> BatteryChanged;

        /// <summary>Raised for every key report of any connected device (device, page, usage, pressed).</summary>
        public static event Action<StandInDevice, int, int, bool> KeyReport;

        /// <summary>Raised for every joystick report of any connected device (device, x, y, rx, ry).</summary>
        public static event Action<StandInDevice, int, int, int, int> JoystickReport;

        /// <summary>
        /// The list file: one PhysicalID a line, optionally followed by the device's active layer (layer=n), its battery
        /// charger mode and status (battery=mode,status) and a description; '#' starts a comment.
        /// Default: ConnectedDevices.txt in the program folder.
        /// </summary>
        public static string ListFile
        {
            get { return listFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConnectedDevices.txt"); }
            set
            {
                lock (sync)
                {
                    listFile = value;
                    connected = null;
                }
            }
        }

        /// <summary>The connected devices (a copy; read from the list file on first use).</summary>
        public static IList<StandInDevice> Connected
        {
            get
            {
                lock (sync)
                {
                    HostInput.Start();
                    return new List<StandInDevice>(Load());
                }
            }
        }

        /// <summary>
        /// Plugs in a device (or returns the one already connected with that PhysicalID), with the lasting state kept
        /// for it in DeviceState.xml.
        /// </summary>
        public static StandInDevice Connect(string physicalID)
        {
            StandInDevice device;
            lock (sync)
            {
                device = FindIn(Load(), physicalID);
                if (device != null)
                {
                    return device;
                }
                device = new StandInDevice(physicalID);
                DeviceState.Restore(device);
                connected.Add(device);
            }
            DeviceConnected?.Invoke(device);
            return device;
        }

        /// <summary>Unplugs a device, keeping its lasting state; nothing happens when it is not connected.</summary>
        public static void Disconnect(string physicalID)
        {
            StandInDevice device;
            lock (sync)
            {
                device = FindIn(Load(), physicalID);
                if (device == null)
                {
                    return;
                }
                connected.Remove(device);
            }
            DeviceState.Save(device);
            DeviceDisconnected?.Invoke(device);
        }

        /// <summary>
        /// Unplugs and plugs in again a connected device, keeping its state (as a keyboard does after its
        /// region is written); raises DeviceDisconnected then DeviceConnected. Returns false when it is not connected.
        /// </summary>
        public static bool Reconnect(string physicalID)
        {
            StandInDevice device = Find(physicalID);
            if (device == null)
            {
                return false;
            }
            int index;
            lock (sync)
            {
                index = connected.IndexOf(device);
                connected.Remove(device);
            }
            DeviceDisconnected?.Invoke(device);
            lock (sync)
            {
                if (FindIn(Load(), device.PhysicalID) == null)
                {
                    // It keeps its place in the list (the first device reports this computer's keys).
                    connected.Insert(index < 0 || index > connected.Count ? connected.Count : index, device);
                }
            }
            DeviceConnected?.Invoke(device);
            return true;
        }

        /// <summary>The connected device with that PhysicalID (case-insensitive), or null.</summary>
        public static StandInDevice Find(string physicalID)
        {
            lock (sync)
            {
                return FindIn(Load(), physicalID);
            }
        }

        internal static void RaiseLayerChanged(StandInDevice device)
        {
            LayerChanged?.Invoke(device);
        }

        internal static void RaiseBatteryChanged(StandInDevice device)
        {
            BatteryChanged?.Invoke(device);
        }

        internal static void RaiseKeyReport(StandInDevice device, int page, int usage, bool pressed)
        {
            KeyReport?.Invoke(device, page, usage, pressed);
        }

        internal static void RaiseJoystickReport(StandInDevice device, int x, int y, int rx, int ry)
        {
            JoystickReport?.Invoke(device, x, y, rx, ry);
        }

        private static List<StandInDevice> Load()
        {
            if (connected == null)
            {
                connected = new List<StandInDevice>();
                string file = ListFile;
                DeviceState.Open(file);
                listText = Read(file);
                foreach (string[] line in Lines(listText))
                {
                    StandInDevice device = FindIn(connected, line[0]);
                    if (device == null)
                    {
                        device = new StandInDevice(line[0]);
                        DeviceState.Restore(device);
                        connected.Add(device);
                    }
                    Apply(device, line);
                }
                watcher = watcher ?? new Timer(state => Check(), null, Interval, Timeout.Infinite);
            }
            return connected;
        }

        /// <summary>
        /// Reads the list file again (the timer calls it every second): when it changed, a device whose line was added
        /// is plugged in, one whose line was removed is unplugged, and each takes the layer and battery of its line.
        /// </summary>
        private static void Check()
        {
            try
            {
                List<string[]> lines;
                lock (sync)
                {
                    string text = Read(ListFile);
                    if (connected == null || text == listText)
                    {
                        return;
                    }
                    listText = text;
                    lines = Lines(text);
                }
                foreach (StandInDevice device in Connected)
                {
                    if (!lines.Any(line => string.Equals(line[0], device.PhysicalID, StringComparison.OrdinalIgnoreCase)))
                    {
                        Disconnect(device.PhysicalID);
                    }
                }
                foreach (string[] line in lines)
                {
                    Apply(Connect(line[0]), line);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // The file is being written or replaced: it is read again next time.
            }
            finally
            {
                watcher.Change(Interval, Timeout.Infinite);
            }
        }

        private static string Read(string file)
        {
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        /// <summary>The lines of the list text that name a device, as their whitespace-separated fields (PhysicalID first).</summary>
        private static List<string[]> Lines(string text)
        {
            var lines = new List<string[]>();
            foreach (string raw in text.Split('\n'))
            {
                int hash = raw.IndexOf('#');
                string[] fields = (hash < 0 ? raw : raw.Substring(0, hash)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length > 0)
                {
                    lines.Add(fields);
                }
            }
            return lines;
        }

        /// <summary>The device takes the layer (layer=n) and battery (battery=mode,status) its line gives, if any.</summary>
        private static void Apply(StandInDevice device, string[] fields)
        {
            foreach (string field in fields)
            {
                string[] parts = field.Split('=', ',');
                uint layer;
                int mode, status;
                if (parts.Length == 2 && parts[0] == "layer" && uint.TryParse(parts[1], out layer))
                {
                    device.SwitchLayer(layer);
                }
                else if (parts.Length == 3 && parts[0] == "battery" && int.TryParse(parts[1], out mode) && int.TryParse(parts[2], out status))
                {
                    device.BatteryChargerMode = mode;
                    device.BatteryStatus = status;
                }
            }
        }

        private static StandInDevice FindIn(List<StandInDevice> list, string physicalID)
        {
            if (physicalID == null)
            {
                return null;
            }
            return list.Find(d => string.Equals(d.PhysicalID, physicalID.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
