// Stand-in for one USB/HID device (mouse, keyboard or gamepad): keeps the state a real device keeps in its
// memory (keyboard region, active layer, wireless battery, on-board profile slots, firmware image, cover ROM,
// key-press counters, active profile and settings) and accepts the key and joystick reports it would send. The part
// a real device keeps while unplugged or switched off lasts between runs in DeviceState.xml (see DeviceState).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DeviceStandIn
{
    /// <summary>
    /// One connected device and its state.
    /// </summary>
    public class StandInDevice
    {
        private readonly object sync = new object();
        private readonly Dictionary<int, int> keyPressCounters = new Dictionary<int, int>();
        private Dictionary<int, int> lifetimeKeyPressCounters = new Dictionary<int, int>();
        private int batteryChargerMode = 1;
        private int batteryStatus = 3;
        private bool romErased;
        private bool measureMode;
        private int region;

        /// <summary>Creates a device with the given PhysicalID (e.g. VID_1038&amp;PID_1200).</summary>
        public StandInDevice(string physicalID)
        {
            PhysicalID = physicalID;
            region = FactoryRegion(physicalID);
            SlotNames = new SlotTable<string>(this);
            Slots = new SlotTable<byte[]>(this);
            FirmwareVersion = FactoryVersion;
            Firmware = new byte[0];
            RomVersion = FactoryVersion;
            Rom = new byte[0];
        }

        #region Identity and keyboard state

        /// <summary>USB identity, e.g. VID_1038&amp;PID_1200.</summary>
        public string PhysicalID { get; private set; }

        /// <summary>Keyboard layout region stored in the keyboard; -1 = none set yet (3 for a new notebook keyboard).</summary>
        public int Region
        {
            get { return region; }
            set
            {
                region = value;
                DeviceState.Save(this);
            }
        }

        /// <summary>Layer (colour/mapping layer) the device is using now.</summary>
        public uint ActiveLayer { get; private set; }

        /// <summary>Switches the active layer (as the layer key on the keyboard does).</summary>
        public void SwitchLayer(uint layer)
        {
            if (ActiveLayer == layer)
            {
                return;
            }
            ActiveLayer = layer;
            StandInDevices.RaiseLayerChanged(this);
        }

        #endregion

        #region Wireless battery

        /// <summary>
        /// Charger mode reported by a wireless mouse: 0 unknown state, 1 on pad, 2 not on pad,
        /// 3 charging by pad on, 4 charging by pad off.
        /// </summary>
        public int BatteryChargerMode
        {
            get { return batteryChargerMode; }
            set
            {
                if (batteryChargerMode != value)
                {
                    batteryChargerMode = value;
                    OnBatteryChanged();
                }
            }
        }

        /// <summary>Battery status: 0 empty, 1 critical, 2 low, 3 full, 4 charging.</summary>
        public int BatteryStatus
        {
            get { return batteryStatus; }
            set
            {
                if (batteryStatus != value)
                {
                    batteryStatus = value;
                    OnBatteryChanged();
                }
            }
        }

        private void OnBatteryChanged()
        {
            StandInDevices.RaiseBatteryChanged(this);
        }

        #endregion

        #region On-board profiles, firmware, cover ROM

        /// <summary>Names of the on-board profile slots (slot number -> name).</summary>
        public SlotTable<string> SlotNames { get; private set; }

        /// <summary>Contents of the on-board profile slots (slot number -> bytes).</summary>
        public SlotTable<byte[]> Slots { get; private set; }

        /// <summary>Version of the firmware in the device.</summary>
        public string FirmwareVersion { get; set; }

        /// <summary>True while the device runs its boot loader (firmware erased and not finished).</summary>
        public bool BootLoaderMode { get; set; }

        /// <summary>The firmware image.</summary>
        public byte[] Firmware { get; private set; }

        /// <summary>Enters the boot loader and erases the firmware area (size bytes of 0xFF).</summary>
        public void EraseFirmware(int size)
        {
            BootLoaderMode = true;
            Firmware = Erased(size);
        }

        /// <summary>Writes a block of the firmware image; only in boot-loader mode.</summary>
        public void WriteFirmwareBlock(int offset, byte[] data)
        {
            if (!BootLoaderMode)
            {
                throw new InvalidOperationException("The device is not in boot-loader mode.");
            }
            WriteBlock(Firmware, offset, data);
        }

        /// <summary>Reads back part of the firmware image.</summary>
        public byte[] ReadFirmware(int offset, int length)
        {
            return ReadBlock(Firmware, offset, length);
        }

        /// <summary>Leaves the boot loader, running the new firmware of the given version.</summary>
        public void FinishFirmware(string version)
        {
            FirmwareVersion = version;
            BootLoaderMode = false;
            DeviceState.Save(this);
        }

        /// <summary>Version of the cover ROM.</summary>
        public string RomVersion { get; set; }

        /// <summary>The cover ROM image.</summary>
        public byte[] Rom { get; private set; }

        /// <summary>Erases the cover ROM (size bytes of 0xFF).</summary>
        public void EraseRom(int size)
        {
            Rom = Erased(size);
            romErased = true;
        }

        /// <summary>Writes a block of the cover ROM; only after EraseRom.</summary>
        public void WriteRomBlock(int offset, byte[] data)
        {
            if (!romErased)
            {
                throw new InvalidOperationException("The cover ROM is not erased.");
            }
            WriteBlock(Rom, offset, data);
        }

        /// <summary>Reads back part of the cover ROM.</summary>
        public byte[] ReadRom(int offset, int length)
        {
            return ReadBlock(Rom, offset, length);
        }

        /// <summary>Finishes writing the cover ROM with the given version.</summary>
        public void FinishRom(string version)
        {
            RomVersion = version;
            romErased = false;
            DeviceState.Save(this);
        }

        private static byte[] Erased(int size)
        {
            byte[] image = new byte[size];
            for (int i = 0; i < size; i++)
            {
                image[i] = 0xFF;
            }
            return image;
        }

        private static void WriteBlock(byte[] image, int offset, byte[] data)
        {
            if (data == null || offset < 0 || offset + data.Length > image.Length)
            {
                throw new ArgumentOutOfRangeException("offset", "The block lies outside the erased area.");
            }
            Buffer.BlockCopy(data, 0, image, offset, data.Length);
        }

        private static byte[] ReadBlock(byte[] image, int offset, int length)
        {
            if (offset < 0 || length < 0 || offset + length > image.Length)
            {
                throw new ArgumentOutOfRangeException("offset", "The block lies outside the image.");
            }
            byte[] block = new byte[length];
            Buffer.BlockCopy(image, offset, block, 0, length);
            return block;
        }

        #endregion

        #region Key and joystick reports

        /// <summary>HID usage page of keyboard keys.</summary>
        public const int KeyboardPage = 0x07;

        /// <summary>True while the device counts key presses into the session counters (see <see cref="ReadCounters"/>).</summary>
        public bool Counting { get; set; }

        /// <summary>Counter key of a usage: the usage for page 7, (page &lt;&lt; 16) | usage for other pages.</summary>
        public static int CounterKey(int page, int usage)
        {
            return page == KeyboardPage ? usage : (page << 16) | usage;
        }

        /// <summary>Clears the key-press counters of the session (not the lifetime counters).</summary>
        public void ClearCounters()
        {
            lock (sync)
            {
                keyPressCounters.Clear();
            }
        }

        /// <summary>
        /// A copy of the session key-press counters, counted while <see cref="Counting"/> (key -> count); the key is
        /// <see cref="CounterKey"/> of the usage.
        /// </summary>
        public Dictionary<int, int> ReadCounters()
        {
            lock (sync)
            {
                return new Dictionary<int, int>(keyPressCounters);
            }
        }

        /// <summary>A copy of the lifetime key-press counters kept in the device (same keys as <see cref="ReadCounters"/>).</summary>
        public Dictionary<int, int> ReadLifetimeCounters()
        {
            lock (sync)
            {
                return new Dictionary<int, int>(lifetimeKeyPressCounters);
            }
        }

        /// <summary>The device reports a key or button press or release (HID page and usage).</summary>
        public void SendKey(int page, int usage, bool pressed)
        {
            if (pressed)
            {
                int key = CounterKey(page, usage);
                lock (sync)
                {
                    Increment(lifetimeKeyPressCounters, key);
                    if (Counting)
                    {
                        Increment(keyPressCounters, key);
                    }
                }
            }
            StandInDevices.RaiseKeyReport(this, page, usage, pressed);
        }

        private static void Increment(Dictionary<int, int> counters, int key)
        {
            int count;
            counters.TryGetValue(key, out count);
            counters[key] = count + 1;
        }

        /// <summary>
        /// True while the gamepad is asked to report raw joystick positions (measure mode); on Windows the host's
        /// game controller then drives the reports (see HostInput).
        /// </summary>
        public bool MeasureMode
        {
            get { return measureMode; }
            set
            {
                measureMode = value;
                if (value)
                {
                    HostInput.StartJoystick();
                }
            }
        }

        /// <summary>The gamepad reports its two joysticks (left x/y, right rx/ry).</summary>
        public void SendJoystick(int x, int y, int rx, int ry)
        {
            StandInDevices.RaiseJoystickReport(this, x, y, rx, ry);
        }

        #endregion

        #region Active profile

        /// <summary>Profile the device runs now.</summary>
        public Guid ActiveProfile { get; private set; }

        /// <summary>Settings of the active profile as sent to the device.</summary>
        public object Settings { get; private set; }

        /// <summary>Makes the device run a profile with the given settings.</summary>
        public void ApplyProfile(Guid profileID, object settings)
        {
            ActiveProfile = profileID;
            Settings = settings;
        }

        #endregion

        #region Lasting state

        private const string FactoryVersion = "1.00";

        /// <summary>Region a new device leaves the factory with: 3 (US) for notebook keyboards (PID_03xx), else -1.</summary>
        private static int FactoryRegion(string physicalID)
        {
            return physicalID != null && physicalID.ToUpperInvariant().Contains("PID_03") ? 3 : -1;
        }

        /// <summary>
        /// The state the device keeps while unplugged, as a Device element of DeviceState.xml: only what differs from a
        /// new device (region, slot names and contents, firmware and cover ROM version and image, lifetime counters).
        /// </summary>
        internal XElement ToXml()
        {
            var state = new XElement("Device", new XAttribute("PhysicalID", PhysicalID.Trim()));
            if (region != FactoryRegion(PhysicalID))
            {
                state.Add(new XElement("Region", region));
            }
            state.Add(SlotNames.Where(s => s.Value != null).OrderBy(s => s.Key).Select(s => new XElement("SlotName", new XAttribute("Number", s.Key), s.Value)));
            state.Add(Slots.Where(s => s.Value != null).OrderBy(s => s.Key).Select(s => new XElement("Slot", new XAttribute("Number", s.Key), Convert.ToBase64String(s.Value))));
            AddUnlessFactory(state, "FirmwareVersion", FirmwareVersion, "Firmware", Firmware);
            AddUnlessFactory(state, "RomVersion", RomVersion, "Rom", Rom);
            lock (sync)
            {
                state.Add(lifetimeKeyPressCounters.OrderBy(c => c.Key).Select(c => new XElement("LifetimeKeyPressCounter", new XAttribute("Key", c.Key), c.Value)));
            }
            return state;
        }

        /// <summary>
        /// Takes the state of a Device element written by <see cref="ToXml"/> (into a new device); a damaged element
        /// throws before anything is taken.
        /// </summary>
        internal void Restore(XElement state)
        {
            int restoredRegion = (int?)state.Element("Region") ?? region;
            Dictionary<int, string> names = state.Elements("SlotName").ToDictionary(e => (int)e.Attribute("Number"), e => e.Value);
            Dictionary<int, byte[]> slots = state.Elements("Slot").ToDictionary(e => (int)e.Attribute("Number"), e => Convert.FromBase64String(e.Value));
            byte[] firmware = Convert.FromBase64String((string)state.Element("Firmware") ?? string.Empty);
            byte[] rom = Convert.FromBase64String((string)state.Element("Rom") ?? string.Empty);
            Dictionary<int, int> counters = state.Elements("LifetimeKeyPressCounter").ToDictionary(e => (int)e.Attribute("Key"), e => (int)e);
            region = restoredRegion;
            foreach (KeyValuePair<int, string> name in names)
            {
                SlotNames.Add(name.Key, name.Value);
            }
            foreach (KeyValuePair<int, byte[]> slot in slots)
            {
                Slots.Add(slot.Key, slot.Value);
            }
            FirmwareVersion = (string)state.Element("FirmwareVersion") ?? FirmwareVersion;
            Firmware = firmware;
            RomVersion = (string)state.Element("RomVersion") ?? RomVersion;
            Rom = rom;
            lock (sync)
            {
                lifetimeKeyPressCounters = counters;
            }
        }

        private static void AddUnlessFactory(XElement state, string versionName, string version, string imageName, byte[] image)
        {
            if (version != null && version != FactoryVersion)
            {
                state.Add(new XElement(versionName, version));
            }
            if (image != null && image.Length > 0)
            {
                state.Add(new XElement(imageName, Convert.ToBase64String(image)));
            }
        }

        #endregion
    }
}
