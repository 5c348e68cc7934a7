using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DeviceStandIn;
using ISSPlugin;
using IxreRia.BLManager.Entities;
using IxreRia.Utils;
using Localization;
using Utilities;
using Action = System.Action;

namespace IxreRia.BLManager
{
    /// <summary>
    /// Facade of the engine: the connected devices and their families, the device plug-ins, the keyboard regions,
    /// the on-board profile names and the current profile. It watches the devices and raises the events the GUI
    /// (GuiManager) listens to. All members are static; <see cref="Init"/> starts it.
    /// </summary>
    public static class BLManager
    {
        #region Device identities

        // PIDs as the GUI checks them (PhysicalID "VID_xxxx&PID_xxxx").
        private const string ApexRawPid = "1200";
        private const string ApexPid = "1202";
        private const string SenseiPid = "1361";
        private const string MLGPid = "136B";
        private static readonly string[] D3Pids = { "1362" };
        private static readonly string[] WoWPids = { "1330", "1332", "1311" };
        private static readonly string[] WoWWirelessPids = { "1330", "1332" };
        private static readonly string[] LORVETIAPids = { "0303", "0304" };
        private static readonly string[] MSIGEMonoPids = { "0305", "0306" };
        private static readonly string[] MSIGEColorPids = { "0307", "0308" };
        private static readonly string[] DALMERAPids = { "0309", "030A" };
        private static readonly string[] IXNORIXPids = { "030B" };

        /// <summary>
        /// PhysicalID a Zboard base without a keyset reports; a Shift base without a keyset reports the plain
        /// base PhysicalID "VID_1038&amp;PID_1100". A base with a keyset reports the PhysicalID of its keyset's definition.
        /// </summary>
        private const string ZboardBaseID = "VID_1038&PID_1100&ZBOARD";
        private const string ShiftBaseID = "VID_1038&PID_1100";

        /// <summary>
        /// ApexRaw keyboards with a firmware older than this need the fix tool (RequestApexRawFWUpdate).
        /// </summary>
        private static readonly Version ApexRawFixedFirmware = new Version(1, 0);

        #endregion

        #region Fields

        private static List<Device> definitions = new List<Device>();
        private static List<string> connectedBases = new List<string>();
        private static Dictionary<int, string> senseiProfileNames = EmptySlotNames();
        private static Dictionary<int, string> mlgProfileNames = EmptySlotNames();
        private static IEnumerable<KeyValuePair<int, string>> sseRegions;
        private static IEnumerable<KeyValuePair<int, string>> pelravelRegions;
        private static List<Tuple<int, Guid, string>> sseRegionNames;
        private static List<Tuple<int, Guid, string>> pelravelRegionNames;
        private static Action<int> requestRegionInput;
        private static EventHandler requestApexRawFWUpdate;
        private static bool subscribed;
        private static System.Threading.SynchronizationContext context;

        #endregion

        #region Properties

        /// <summary>
        /// The communications manager over the connected devices; created by <see cref="Init"/>.
        /// </summary>
        public static IxreRia.CommunicationsManager.CommunicationsManager.CommunicationsManager ComsManager { get; set; }

        /// <summary>
        /// The connected devices that have a definition, in the order the bus reports them (empty when none).
        /// </summary>
        public static List<IxreRia.BLManager.DeviceInfoStruct> ConnectedDevices { get; set; } = new List<DeviceInfoStruct>();

        /// <summary>
        /// Device plug-ins by the PhysicalID they serve, loaded from <see cref="PluginFolder"/> by <see cref="Init"/>.
        /// </summary>
        public static Dictionary<string, ISSPlugin.ISSDevicePlugin> Plugins { get; set; } = new Dictionary<string, ISSDevicePlugin>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Folder the device plug-ins are loaded from; default: "Plugins" beside the program.
        /// </summary>
        public static string PluginFolder { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");

        /// <summary>
        /// True while a Diablo III device is connected.
        /// </summary>
        public static bool IsD3Connected { get; set; }

        /// <summary>
        /// True while the Free gamepad is connected.
        /// </summary>
        public static bool IsFreeConnected { get; set; }

        /// <summary>
        /// True while the main window is shown (set by the GUI).
        /// </summary>
        public static bool IsGUIVisible { get; set; }

        /// <summary>
        /// True while a World of Warcraft device is connected.
        /// </summary>
        public static bool IsWoWConnected { get; set; }

        /// <summary>
        /// The profile the GUI works on (set by the GUI when it selects one; <see cref="Init"/> picks the last used one).
        /// </summary>
        public static IxreRia.BLManager.Entities.MasterProfile UserProfile { get; set; }

        /// <summary>
        /// Names of the on-board profile slots 1 to 5 of the Sensei mouse (PID_1361), read from the mouse while it is connected.
        /// </summary>
        public static Dictionary<int, string> SenseiProfileNames
        {
            get { return ReadSlotNames(SenseiPid, ref senseiProfileNames); }
            set { senseiProfileNames = value; }
        }

        /// <summary>
        /// Names of the on-board profile slots 1 to 5 of the MLG mouse (PID_136B), read from the mouse while it is connected.
        /// </summary>
        public static Dictionary<int, string> MLGProfileNames
        {
            get { return ReadSlotNames(MLGPid, ref mlgProfileNames); }
            set { mlgProfileNames = value; }
        }

        /// <summary>
        /// Layout regions of the ApexRaw and Apex keyboards (region byte, translated name).
        /// </summary>
        public static IEnumerable<KeyValuePair<int, string>> SSERegions
        {
            get
            {
                if (sseRegions == null)
                {
                    RefreshSSERegionsTranslations();
                }
                return sseRegions;
            }
            set { sseRegions = value; }
        }

        /// <summary>
        /// Layout regions of the notebook keyboards (region byte, translated name).
        /// </summary>
        public static IEnumerable<KeyValuePair<int, string>> PELRAVELRegions
        {
            get
            {
                if (pelravelRegions == null)
                {
                    RefreshPELRAVELRegionsTranslations();
                }
                return pelravelRegions;
            }
            set { pelravelRegions = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// An Apex keyboard switched its active layer.
        /// </summary>
        public static event Action<uint> ApexLayerChanged;

        /// <summary>
        /// A LORVETIA keyboard switched its active layer.
        /// </summary>
        public static event Action<uint> LORVETIALayerChanged;

        /// <summary>
        /// An MSIGEMono keyboard switched its active layer.
        /// </summary>
        public static event Action<uint> MSIGEMonoLayerChanged;

        /// <summary>
        /// An MSIGEColor keyboard switched its active layer.
        /// </summary>
        public static event Action<uint> MSIGEColorLayerChanged;

        /// <summary>
        /// A DALMERA keyboard switched its active layer.
        /// </summary>
        public static event Action<uint> DALMERALayerChanged;

        /// <summary>
        /// An IXNORIX keyboard switched its active layer.
        /// </summary>
        public static event Action<uint> IXNORIXLayerChanged;

        /// <summary>
        /// A device was connected or removed: the GUI reloads its device list.
        /// </summary>
        public static event Action OnReloadDeviceListEvent;

        /// <summary>
        /// A device of a skinned family (or the Free gamepad) was connected: the GUI may apply that skin.
        /// </summary>
        public static event Action<IxreRia.BLManager.SkinRequestEnum> OnSkinRequest;

        /// <summary>
        /// The battery mode or status of a wireless WoW mouse changed.
        /// </summary>
        public static event Action WoWWirelessBatteryStateChanged;

        /// <summary>
        /// An ApexRaw or Apex keyboard has no region yet; the argument is its PID (0x1200 or 0x1202). The handler
        /// asks the user and sets the region before returning. A handler that subscribes is asked at once for the
        /// keyboards already waiting.
        /// </summary>
        public static event Action<int> RequestRegionInput
        {
            add
            {
                requestRegionInput += value;
                foreach (StandInDevice device in StandInDevices.Connected)
                {
                    CheckRegion(device);
                }
            }
            remove { requestRegionInput -= value; }
        }

        /// <summary>
        /// An ApexRaw keyboard runs a firmware that needs the fix tool. A handler that subscribes is told at once
        /// about the keyboards already connected.
        /// </summary>
        public static event EventHandler RequestApexRawFWUpdate
        {
            add
            {
                requestApexRawFWUpdate += value;
                foreach (StandInDevice device in StandInDevices.Connected)
                {
                    CheckApexRawFirmware(device);
                }
            }
            remove { requestApexRawFWUpdate -= value; }
        }

        // The GUI listens to the events below too; those noted so are never raised.
#pragma warning disable 67
        /// <summary>
        /// Asks the GUI to offer saving the edited profile: raised before <see cref="ActivationWatcher"/> switches the profile.
        /// </summary>
        public static event Action OnOfferToSaveEvent;

        /// <summary>
        /// Asks the GUI to reload the key mappings. (No engine cause raises it here.)
        /// </summary>
        public static event Action<bool> OnReloadMappingsEvent;

        /// <summary>
        /// Asks the GUI to reload the profile list (and select UserSettings.LastSelectedProfile): raised when
        /// <see cref="ActivationWatcher"/> switched the profile.
        /// </summary>
        public static event Action OnReloadProfileCategoriesPanelEvent;

        /// <summary>
        /// Asks the GUI to select an action. (No engine cause raises it here.)
        /// </summary>
        public static event Action<IxreRia.BLManager.Entities.Action, bool> OnSelectActionEvent;

        /// <summary>
        /// Asks the GUI to select a key. (No engine cause raises it here.)
        /// </summary>
        public static event Action<IxreRia.BLManager.Entities.Mapping> OnSelectHotSpotEvent;

        /// <summary>
        /// Asks the GUI to show a message from an engine thread. (No engine cause raises it here.)
        /// </summary>
        public static event Func<string, IxreRia.Utils.WPFMessageBoxResult> OnShowResultMessageBoxFromOtherThreadEvent;

        /// <summary>
        /// Asks the GUI to show a message with buttons and image from an engine thread. (No engine cause raises it here.)
        /// </summary>
        public static event Func<string, IxreRia.Utils.WPFMessageBoxButtons, IxreRia.Utils.WPFMessageBoxImage, IxreRia.Utils.WPFMessageBoxResult> OnShowResultMessageBoxFromOtherThreadEvent2;
#pragma warning restore 67

        /// <summary>
        /// Raises <see cref="OnReloadProfileCategoriesPanelEvent"/>.
        /// </summary>
        internal static void ReloadProfileCategoriesPanel()
        {
            OnReloadProfileCategoriesPanelEvent?.Invoke();
        }

        /// <summary>
        /// Raises <see cref="OnOfferToSaveEvent"/>.
        /// </summary>
        internal static void OfferToSave()
        {
            OnOfferToSaveEvent?.Invoke();
        }

        #endregion

        #region Initialisation

        /// <summary>
        /// Starts the engine: reads the config, loads the device definitions and the plug-ins, creates the
        /// communications manager, reads the connected devices and applies their active profiles, watches the device
        /// bus, selects the last used profile and starts watching the programs linked to profiles. Calling it again
        /// starts over.
        /// </summary>
        public static void Init()
        {
            ConfigClass.LoadConf();
            sseRegionNames = null;
            pelravelRegionNames = null;
            sseRegions = null;
            pelravelRegions = null;
            try
            {
                definitions = Device.GetAllDevices() ?? new List<Device>();
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Device definitions not loaded: " + ex);
                definitions = new List<Device>();
            }
            ComsManager = new IxreRia.CommunicationsManager.CommunicationsManager.CommunicationsManager();
            LoadPlugins();

            context = System.Threading.SynchronizationContext.Current;
            if (!subscribed)
            {
                StandInDevices.DeviceConnected += device => SSUtil.RunOn(context, () => StandInDevices_DeviceConnected(device), true);
                StandInDevices.DeviceDisconnected += device => SSUtil.RunOn(context, () => StandInDevices_DeviceDisconnected(device), true);
                StandInDevices.LayerChanged += device => SSUtil.RunOn(context, () => StandInDevices_LayerChanged(device), true);
                StandInDevices.BatteryChanged += device => SSUtil.RunOn(context, () => StandInDevices_BatteryChanged(device), true);
                subscribed = true;
            }
            RefreshConnectedDevices();
            ApplyActiveProfiles();
            SelectUserProfile();
            CheckFirmwares();
            ActivationWatcher.Start();
        }

        /// <summary>
        /// Asks the firmware and cover flashers whether a connected device needs flashing; they raise their
        /// OnCheckFirmware events for the GUI.
        /// </summary>
        private static void CheckFirmwares()
        {
            IxreRia.FirmwareFlasher.FlasherUtils.CheckConnectedDevices();
            IxreRia.CoverFlasher.RomFlasherUtils.CheckConnectedDevices();
        }

        /// <summary>
        /// Loads every plug-in of <see cref="PluginFolder"/>: each public class of its assemblies that implements
        /// ISSDevicePlugin is created and kept under its PhysicalID. A broken assembly is logged and skipped.
        /// </summary>
        private static void LoadPlugins()
        {
            var plugins = new Dictionary<string, ISSDevicePlugin>(StringComparer.OrdinalIgnoreCase);
            if (Directory.Exists(PluginFolder))
            {
                foreach (string file in Directory.GetFiles(PluginFolder, "*.dll"))
                {
                    try
                    {
                        Type[] types;
                        try
                        {
                            types = Assembly.LoadFrom(file).GetExportedTypes();
                        }
                        catch (ReflectionTypeLoadException ex)
                        {
                            types = ex.Types.Where(t => t != null && t.IsPublic).ToArray();
                        }
                        foreach (Type type in types)
                        {
                            if (type.IsClass && !type.IsAbstract && typeof(ISSDevicePlugin).IsAssignableFrom(type)
                                && type.GetConstructor(Type.EmptyTypes) != null)
                            {
                                var plugin = (ISSDevicePlugin)Activator.CreateInstance(type);
                                if (!string.IsNullOrEmpty(plugin.PhysicalID))
                                {
                                    plugins[plugin.PhysicalID] = plugin;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.LogSystem("Plug-in " + file + " not loaded: " + ex.Message);
                    }
                }
            }
            Plugins = plugins;
        }

        /// <summary>
        /// Makes each connected device (or only the one of <paramref name="physicalID"/>) run its recorded active profile
        /// (MasterProfile.GetActiveProfileID), if any.
        /// </summary>
        private static void ApplyActiveProfiles(string physicalID = null)
        {
            foreach (DeviceInfoStruct device in ConnectedDevices.Where(d => physicalID == null || string.Equals(d.PhysicalID, physicalID, StringComparison.OrdinalIgnoreCase)))
            {
                Guid profile = MasterProfile.GetActiveProfileID(device.ID);
                if (profile != Guid.Empty)
                {
                    ComsManager.ApplyProfile(device.PhysicalID, profile, new MasterProfile(profile, device.ID).Profile.Settings);
                }
            }
        }

        /// <summary>
        /// Makes the last used profile the user profile when its device is connected.
        /// </summary>
        private static void SelectUserProfile()
        {
            UserProfile = null;
            Guid device = UserSettings.LastSelectedDevice;
            Guid profile = UserSettings.LastSelectedProfile;
            if (device == Guid.Empty || profile == Guid.Empty || !ConnectedDevices.Any(d => d.ID == device))
            {
                return;
            }
            try
            {
                UserProfile = new MasterProfile(profile, device);
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Last used profile not loaded: " + ex.Message);
            }
        }

        #endregion

        #region Connected devices

        /// <summary>
        /// Makes the connected device of that family with the highest priority (wireless before wired) the first
        /// connected device and the one the GUI selects (UserSettings.LastSelectedDevice); when the GUI had another one
        /// selected, OnReloadDeviceListEvent makes it reload the list and select this one.
        /// </summary>
        public static void GetHighestPriorityConnectedDevice(IxreRia.BLManager.DeviceFamilyEnum family)
        {
            string[] pids = family == DeviceFamilyEnum.D3 ? D3Pids : WoWPids;
            foreach (string pid in pids)
            {
                int index = ConnectedDevices.FindIndex(d => HasPid(d.PhysicalID, pid));
                if (index >= 0)
                {
                    DeviceInfoStruct device = ConnectedDevices[index];
                    ConnectedDevices.RemoveAt(index);
                    ConnectedDevices.Insert(0, device);
                    if (UserSettings.LastSelectedDevice != device.ID)
                    {
                        UserSettings.LastSelectedDevice = device.ID;
                        OnReloadDeviceListEvent?.Invoke();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// True while a Shift base without a keyset is connected.
        /// </summary>
        public static bool IsShiftBaseConnected()
        {
            return connectedBases.Contains(ShiftBaseID, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True while a Zboard base without a keyset is connected.
        /// </summary>
        public static bool IsZboardBaseConnected()
        {
            return connectedBases.Contains(ZboardBaseID, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Rebuilds the connected devices and the family flags from the device bus.
        /// </summary>
        private static void RefreshConnectedDevices()
        {
            var devices = new List<DeviceInfoStruct>();
            var bases = new List<string>();
            foreach (StandInDevice connected in StandInDevices.Connected)
            {
                Device definition = definitions.FirstOrDefault(d => string.Equals(d.PhysicalID, connected.PhysicalID, StringComparison.OrdinalIgnoreCase));
                if (definition != null)
                {
                    devices.Add(new DeviceInfoStruct { ID = definition.ID, PhysicalID = definition.PhysicalID, DeviceType = definition.DeviceType });
                }
                else if (string.Equals(connected.PhysicalID, ShiftBaseID, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(connected.PhysicalID, ZboardBaseID, StringComparison.OrdinalIgnoreCase))
                {
                    bases.Add(connected.PhysicalID);
                }
                else
                {
                    LogWriter.LogSystem("No definition for the connected device " + connected.PhysicalID);
                }
            }
            ConnectedDevices = devices;
            connectedBases = bases;
            IsFreeConnected = devices.Any(d => d.DeviceType == DeviceType.FreeDevice);
            IsD3Connected = devices.Any(d => HasPid(d.PhysicalID, D3Pids));
            IsWoWConnected = devices.Any(d => HasPid(d.PhysicalID, WoWPids));
        }

        private static void StandInDevices_DeviceConnected(StandInDevice device)
        {
            RefreshConnectedDevices();
            ApplyActiveProfiles(device.PhysicalID);
            OnReloadDeviceListEvent?.Invoke();
            if (HasPid(device.PhysicalID, D3Pids))
            {
                OnSkinRequest?.Invoke(SkinRequestEnum.D3);
            }
            else if (HasPid(device.PhysicalID, WoWPids))
            {
                OnSkinRequest?.Invoke(SkinRequestEnum.WOW);
            }
            else if (ConnectedDevices.Any(d => d.DeviceType == DeviceType.FreeDevice && string.Equals(d.PhysicalID, device.PhysicalID, StringComparison.OrdinalIgnoreCase)))
            {
                OnSkinRequest?.Invoke(SkinRequestEnum.Default);
            }
            CheckApexRawFirmware(device);
            CheckRegion(device);
            CheckFirmwares();
        }

        private static void StandInDevices_DeviceDisconnected(StandInDevice device)
        {
            RefreshConnectedDevices();
            OnReloadDeviceListEvent?.Invoke();
        }

        /// <summary>
        /// Raises the layer event of the keyboard's family with its new active layer.
        /// </summary>
        private static void StandInDevices_LayerChanged(StandInDevice device)
        {
            Action<uint> layerChanged = null;
            if (HasPid(device.PhysicalID, ApexPid))
            {
                layerChanged = ApexLayerChanged;
            }
            else if (HasPid(device.PhysicalID, LORVETIAPids))
            {
                layerChanged = LORVETIALayerChanged;
            }
            else if (HasPid(device.PhysicalID, MSIGEMonoPids))
            {
                layerChanged = MSIGEMonoLayerChanged;
            }
            else if (HasPid(device.PhysicalID, MSIGEColorPids))
            {
                layerChanged = MSIGEColorLayerChanged;
            }
            else if (HasPid(device.PhysicalID, DALMERAPids))
            {
                layerChanged = DALMERALayerChanged;
            }
            else if (HasPid(device.PhysicalID, IXNORIXPids))
            {
                layerChanged = IXNORIXLayerChanged;
            }
            layerChanged?.Invoke(device.ActiveLayer);
        }

        private static void StandInDevices_BatteryChanged(StandInDevice device)
        {
            if (HasPid(device.PhysicalID, WoWWirelessPids))
            {
                WoWWirelessBatteryStateChanged?.Invoke();
            }
        }

        /// <summary>
        /// Asks for the region of an ApexRaw or Apex keyboard that has none yet.
        /// </summary>
        private static void CheckRegion(StandInDevice device)
        {
            if (device.Region < 0 && requestRegionInput != null)
            {
                if (HasPid(device.PhysicalID, ApexRawPid))
                {
                    requestRegionInput(0x1200);
                }
                else if (HasPid(device.PhysicalID, ApexPid))
                {
                    requestRegionInput(0x1202);
                }
            }
        }

        /// <summary>
        /// Asks for the fix tool when an ApexRaw keyboard runs a firmware older than <see cref="ApexRawFixedFirmware"/>.
        /// </summary>
        private static void CheckApexRawFirmware(StandInDevice device)
        {
            Version version;
            if (requestApexRawFWUpdate != null && HasPid(device.PhysicalID, ApexRawPid)
                && Version.TryParse(device.FirmwareVersion ?? string.Empty, out version) && version < ApexRawFixedFirmware)
            {
                requestApexRawFWUpdate(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True when the PhysicalID names one of the PIDs (e.g. "VID_1038&amp;PID_1200" and "1200").
        /// </summary>
        private static bool HasPid(string physicalID, params string[] pids)
        {
            if (physicalID == null)
            {
                return false;
            }
            string id = physicalID.ToUpperInvariant();
            return pids.Any(pid => id.Contains("PID_" + pid));
        }

        #endregion

        #region On-board profile names

        private static Dictionary<int, string> EmptySlotNames()
        {
            var names = new Dictionary<int, string>();
            for (int slot = 1; slot <= 5; slot++)
            {
                names[slot] = string.Empty;
            }
            return names;
        }

        /// <summary>
        /// Reads the names of slots 1 to 5 from the connected mouse with that PID into the kept names
        /// (unchanged while no such mouse is connected).
        /// </summary>
        private static Dictionary<int, string> ReadSlotNames(string pid, ref Dictionary<int, string> kept)
        {
            StandInDevice mouse = StandInDevices.Connected.FirstOrDefault(d => HasPid(d.PhysicalID, pid));
            if (mouse != null)
            {
                Dictionary<int, string> names = EmptySlotNames();
                foreach (KeyValuePair<int, string> slot in mouse.SlotNames)
                {
                    names[slot.Key] = slot.Value ?? string.Empty;
                }
                kept = names;
            }
            return kept;
        }

        #endregion

        #region Regions

        /// <summary>
        /// Rebuilds <see cref="SSERegions"/> with the names in the current language.
        /// </summary>
        public static void RefreshSSERegionsTranslations()
        {
            if (sseRegionNames == null)
            {
                sseRegionNames = LoadRegions("SSE");
            }
            sseRegions = Translate(sseRegionNames);
        }

        /// <summary>
        /// Rebuilds <see cref="PELRAVELRegions"/> with the names in the current language.
        /// </summary>
        public static void RefreshPELRAVELRegionsTranslations()
        {
            if (pelravelRegionNames == null)
            {
                pelravelRegionNames = LoadRegions("PELRAVEL");
            }
            pelravelRegions = Translate(pelravelRegionNames);
        }

        /// <summary>
        /// Reads one region list (ID, translation id, default name) of Data/Regions.xml.
        /// </summary>
        private static List<Tuple<int, Guid, string>> LoadRegions(string list)
        {
            var regions = new List<Tuple<int, Guid, string>>();
            try
            {
                XElement element = XDocument.Load(ConfigClass.GetDataFile("Data/Regions.xml")).Root.Element(list);
                if (element != null)
                {
                    foreach (XElement region in element.Elements("Region"))
                    {
                        regions.Add(Tuple.Create((int)region.Attribute("ID"), Guid.Parse((string)region.Attribute("TID")), (string)region.Attribute("Name")));
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Regions not loaded: " + ex.Message);
            }
            return regions;
        }

        private static List<KeyValuePair<int, string>> Translate(List<Tuple<int, Guid, string>> regions)
        {
            return regions.Select(r => new KeyValuePair<int, string>(r.Item1, new LString(r.Item2, r.Item3).Translated)).ToList();
        }

        #endregion

        #region Profiles

        /// <summary>
        /// Returns the name cut to maxLength, or, when a profile of the connected devices already has it (ignoring
        /// case), the name numbered " (2)", " (3)", ... so that it is unique and no longer than maxLength.
        /// </summary>
        public static string GetUniqueMasterProfileName(string name, int maxLength)
        {
            return ProfileStore.UniqueName(name, ProfileStore.ProfileNames().Select(p => p.Value), maxLength);
        }

        #endregion
    }
}
