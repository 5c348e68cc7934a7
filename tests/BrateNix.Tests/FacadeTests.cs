/*
 * Tests BLManager as the single entry point to the engine. It covers starting it from a device
 * list, family and base flags, events when devices are plugged or unplugged through StandInDevices
 * or through edits of the list file, layer, battery, region and firmware notices, storage of
 * device settings across a restart, translated region lists, plug-in discovery and re-sending
 * recorded active profiles. Each test gets its own data folder, and InitWith writes the device
 * list there and runs BLManager.Init. Dispose resets the list file, the plug-in folder and the
 * translations, since all three are static and shared by the "Engine" collection. FacadeTestPlugin
 * exists so that its compiled assembly can be copied into a plug-in folder and found there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceStandIn;
using ISSPlugin;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using IxreRia.CommunicationsManager;
using IxreRia.Devices;
using IxreRia.Utils;
using Localization;
using Xunit;
using Action = System.Action;

namespace BrateNix.Tests
{
    /// <summary>
    /// A device plug-in the facade must find in its plug-in folder.
    /// </summary>
    public class FacadeTestPlugin : ISSDevicePlugin
    {
        public string PhysicalID
        {
            // The same physical ID as the Sensei constant in FacadeTests; the plug-in test looks
            // it up lower-cased.
            get { return "VID_1038&PID_1361"; }
        }

        public ISSEditor GetEditor()
        {
            // The plug-in test only checks that the plug-in is found, so no editor is returned.
            return null;
        }

        public ISSSettingsEditor GetSettingsEditor()
        {
            return null;
        }
    }

    /// <summary>
    /// Shares the "Engine" collection with the other tests that change static BLManager state, so
    /// they never run alongside each other.
    /// </summary>
    [Collection("Engine")]
    public class FacadeTests : IDisposable
    {
        private const string ApexRaw = "VID_1038&PID_1200";
        private const string Apex = "VID_1038&PID_1202";
        private const string Sensei = "VID_1038&PID_1361";
        private const string D3Mouse = "VID_1038&PID_1362";
        private const string WoWMouse = "VID_1038&PID_1330";
        private const string Free = "VID_21038&PID_1412";
        private const string DALMERA = "VID_1038&PID_0309";
        private const string ShiftBase = "VID_1038&PID_1100";
        private const string GW2KB = "VID_1038&PID_1204";
        private const string MSIGEColor = "VID_1038&PID_0307";
        private const string IXNORIX = "VID_1038&PID_030B";
        private readonly string folder;

        public FacadeTests()
        {
            // xUnit builds a new instance for each test, so every test gets a new folder.
            folder = TestDataFolder.Create("facade");
        }

        public void Dispose()
        {
            StandInDevices.ListFile = null;
            // Restores the plug-in folder to "Plugins" under the test's base directory, replacing
            // the one the plug-in test sets.
            BLManager.PluginFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
            // An empty dictionary undoes the translation set in the region test.
            Translator.TranslateAllRegisteredObjects(new Dictionary<Guid, string>());
        }

        /// <summary>
        /// Starts the engine with these devices plugged in.
        /// </summary>
        private void InitWith(params string[] physicalIDs)
        {
            // Called with no arguments, this writes an empty list, so the engine starts with no
            // devices.
            TestDataFolder.Connect(folder, physicalIDs);
            BLManager.Init();
        }

        [Fact]
        public void InitListsConnectedDevicesTheirFamiliesAndBases()
        {
            // ShiftBase is listed but does not show up as a connected device; it is reported only
            // through IsShiftBaseConnected. The order of the other four follows the list.
            InitWith(ApexRaw, WoWMouse + " wireless", D3Mouse, Free, ShiftBase);

            Assert.Equal(new[] { ApexRaw, WoWMouse, D3Mouse, Free }, BLManager.ConnectedDevices.Select(d => d.PhysicalID).ToArray());
            Assert.Equal(DeviceType.FreeDevice, BLManager.ConnectedDevices.Single(d => d.PhysicalID == Free).DeviceType);
            Assert.True(BLManager.IsWoWConnected && BLManager.IsD3Connected && BLManager.IsFreeConnected);
            Assert.True(BLManager.IsShiftBaseConnected());
            Assert.False(BLManager.IsZboardBaseConnected());

            // The family's device becomes the first one and the one the GUI selects; the GUI reloads its list once.
            int reloads = 0;
            Action onReload = () => reloads++;
            BLManager.OnReloadDeviceListEvent += onReload;
            try
            {
                // The second call finds the D3 device already first, so only the first call raises
                // a reload.
                BLManager.GetHighestPriorityConnectedDevice(DeviceFamilyEnum.D3);
                BLManager.GetHighestPriorityConnectedDevice(DeviceFamilyEnum.D3);
            }
            finally
            {
                BLManager.OnReloadDeviceListEvent -= onReload;
            }
            Assert.Equal(1, reloads);
            Assert.Equal(D3Mouse, BLManager.ConnectedDevices[0].PhysicalID);
            Assert.Equal(BLManager.ConnectedDevices[0].ID, UserSettings.LastSelectedDevice);
        }

        [Fact]
        public void NoDevicesGiveAnEmptyListAndNoFamilies()
        {
            // A list holding only a comment line connects nothing.
            InitWith("# nothing plugged in");

            Assert.Empty(BLManager.ConnectedDevices);
            Assert.False(BLManager.IsWoWConnected || BLManager.IsD3Connected || BLManager.IsFreeConnected || BLManager.IsShiftBaseConnected());
        }

        [Fact]
        public void PluggingAndUnpluggingReloadsTheDeviceListAndAsksForTheFamilySkin()
        {
            InitWith(ApexRaw);
            int reloads = 0;
            int batteryChanges = 0;
            var skins = new List<SkinRequestEnum>();
            Action reload = () => reloads++;
            Action<SkinRequestEnum> skin = s => skins.Add(s);
            Action battery = () => batteryChanges++;
            BLManager.OnReloadDeviceListEvent += reload;
            BLManager.OnSkinRequest += skin;
            BLManager.WoWWirelessBatteryStateChanged += battery;
            try
            {
                // Plugging in raises one reload, sets the family flag and asks once for that
                // family's skin.
                StandInDevices.Connect(WoWMouse);
                Assert.Equal(1, reloads);
                Assert.True(BLManager.IsWoWConnected);
                Assert.Contains(BLManager.ConnectedDevices, d => d.PhysicalID == WoWMouse);
                Assert.Equal(SkinRequestEnum.WOW, Assert.Single(skins));

                // Changing the battery status of a connected wireless mouse raises the battery
                // event once.
                StandInDevices.Find(WoWMouse).BatteryStatus = 1;
                Assert.Equal(1, batteryChanges);

                // Unplugging raises the second reload and clears the family flag.
                StandInDevices.Disconnect(WoWMouse);
                Assert.Equal(2, reloads);
                Assert.False(BLManager.IsWoWConnected);
                Assert.DoesNotContain(BLManager.ConnectedDevices, d => d.PhysicalID == WoWMouse);
            }
            finally
            {
                BLManager.OnReloadDeviceListEvent -= reload;
                BLManager.OnSkinRequest -= skin;
                BLManager.WoWWirelessBatteryStateChanged -= battery;
            }
        }

        [Fact]
        public void EditingTheDeviceListWhileTheProgramRunsPlugsUnplugsAndSwitchesLayerAndBattery()
        {
            InitWith(Apex);
            // A concurrent queue, since these events come from the watcher that reads the list
            // file rather than from the test's own calls.
            var seen = new System.Collections.Concurrent.ConcurrentQueue<string>();
            Action reload = () => seen.Enqueue("reload");
            Action<uint> layer = l => seen.Enqueue("layer " + l);
            Action battery = () => seen.Enqueue("battery");
            BLManager.OnReloadDeviceListEvent += reload;
            BLManager.ApexLayerChanged += layer;
            BLManager.WoWWirelessBatteryStateChanged += battery;
            try
            {
                // Each edit replaces the file at once, as the watcher must not read it half written.
                Action<string, int> edit = (text, events) =>
                {
                    File.WriteAllText(StandInDevices.ListFile + ".new", text);
                    // A null third argument to File.Replace keeps no backup of the old list.
                    File.Replace(StandInDevices.ListFile + ".new", StandInDevices.ListFile, null);
                    // The event count is cumulative over all edits; SpinUntil waits up to 10 s for
                    // it to reach the expected total and returns false on timeout.
                    Assert.True(System.Threading.SpinWait.SpinUntil(() => seen.Count == events, 10000));
                };
                // Adding the wireless mouse raises one reload.
                edit(Apex + "\n" + WoWMouse + " wireless mouse", 1);
                Assert.True(BLManager.IsWoWConnected);
                // The layer change raises one layer event, and the battery field raises two
                // battery events (total 4); its values end up as the battery mode and status
                // asserted below.
                edit(Apex + " layer=2\n" + WoWMouse + " battery=2,1", 4);
                Assert.Equal(BateryChargerModeEnum.MouseNotOnPad, BLManager.ComsManager.WoWWirelessBatteryMode);
                Assert.Equal(BateryStatusEnum.BatteryCritical, BLManager.ComsManager.WoWWirelessBatteryStatus);
                // Removing the mouse line unplugs it and raises the fifth event, a reload.
                edit(Apex + " layer=2", 5);
                Assert.False(BLManager.IsWoWConnected);
                Assert.Equal(new[] { "reload", "layer 2", "battery", "battery", "reload" }, seen);
            }
            finally
            {
                BLManager.OnReloadDeviceListEvent -= reload;
                BLManager.ApexLayerChanged -= layer;
                BLManager.WoWWirelessBatteryStateChanged -= battery;
            }
        }

        [Fact]
        public void SwitchingAKeyboardLayerRaisesOnlyItsFamilysEvent()
        {
            InitWith(DALMERA, Apex);
            var dalmera = new List<uint>();
            var apex = new List<uint>();
            Action<uint> onDalmera = l => dalmera.Add(l);
            Action<uint> onApex = l => apex.Add(l);
            BLManager.DALMERALayerChanged += onDalmera;
            BLManager.ApexLayerChanged += onApex;
            try
            {
                // Each layer switch reaches only its own family's event, with the new layer
                // number.
                StandInDevices.Find(DALMERA).SwitchLayer(2);
                StandInDevices.Find(Apex).SwitchLayer(1);

                Assert.Equal(new uint[] { 2 }, dalmera);
                Assert.Equal(new uint[] { 1 }, apex);
            }
            finally
            {
                BLManager.DALMERALayerChanged -= onDalmera;
                BLManager.ApexLayerChanged -= onApex;
            }
        }

        [Fact]
        public void KeyboardsWithoutRegionOrWithOldFirmwareAreReported()
        {
            InitWith(ApexRaw, Apex);
            // The region and the firmware version are set before anyone listens, so these
            // keyboards are already waiting when the handlers are attached.
            StandInDevices.Find(Apex).Region = 2;
            StandInDevices.Find(ApexRaw).FirmwareVersion = "0.90";
            var asked = new List<int>();
            int fixes = 0;
            Action<int> onRegion = id => asked.Add(id);
            EventHandler onFix = (s, e) => fixes++;
            try
            {
                // A listener is asked at once about the keyboards already waiting.
                BLManager.RequestRegionInput += onRegion;
                BLManager.RequestApexRawFWUpdate += onFix;
                Assert.Equal(new[] { 0x1200 }, asked);
                // The old firmware version set on ApexRaw leads to one update request as soon as
                // the handler is attached.
                Assert.Equal(1, fixes);

                // A keyboard plugged in later without a region is asked when it arrives.
                StandInDevices.Find(Apex).Region = -1;
                StandInDevices.Disconnect(Apex);
                StandInDevices.Connect(Apex);
                Assert.Equal(new[] { 0x1200, 0x1202 }, asked);
                Assert.Equal(1, fixes);
            }
            finally
            {
                BLManager.RequestRegionInput -= onRegion;
                BLManager.RequestApexRawFWUpdate -= onFix;
            }
        }

        /// <summary>
        /// Saves <paramref name="settings"/> as a settings panel's Save gives them in a new profile of the only device,
        /// activates it and starts the engine again.
        /// </summary>
        /// <returns>the settings the device was sent, then those of the profile read after the restart</returns>
        private object[] SaveActivateAndRestart(string physicalID, object settings)
        {
            InitWith(physicalID);
            Guid device = BLManager.ConnectedDevices[0].ID;
            MasterProfile profile = MasterProfile.CreateMasterProfile(device);
            profile.Name = "Lit";
            profile.Profile.Settings = settings;
            Assert.True(profile.Save());
            profile.SetActive(true);
            // Read before the restart, so it shows what activating the profile sent to the device.
            object sent = StandInDevices.Find(physicalID).Settings;
            BLManager.Init();
            // Loads the profile again by ID, so the second value comes from storage, not from the
            // object saved above.
            return new[] { sent, new MasterProfile(profile.ID, device).Profile.Settings };
        }

        [Fact]
        public void GW2KBSettingsAreStoredSentToTheKeyboardAndKeptAfterARestart()
        {
            // The foreach casts each returned object; the asserts show the constructor's arguments
            // as intensity 5 and polling rate 0.
            foreach (GW2KBSettings settings in SaveActivateAndRestart(GW2KB, new GW2KBSettings(5, 0)))
            {
                Assert.Equal(new[] { 5, 0 }, new[] { settings.IlluminationIntensity, settings.PollingRate });
            }
        }

        [Fact]
        public void MSIGEColorSettingsAreStoredSentToTheKeyboardAndKeptAfterARestart()
        {
            MSIGEColorSettings edited = new MSIGEColorSettings();
            edited.Region = 3;
            edited.Layers[2].ColorMode = MSIGEColorColorModeEnum.msGamingMode;
            edited.Layers[2].GamingColor = System.Drawing.Color.FromArgb(9, 8, 7);
            foreach (MSIGEColorSettings settings in SaveActivateAndRestart(MSIGEColor, edited))
            {
                Assert.Equal(3, settings.Region);
                Assert.Equal(edited.Layers[2].ColorMode, settings.Layers[2].ColorMode);
                // Colors are compared through ToArgb, since Color equality also compares name and
                // known-color state, not only the channel values.
                Assert.Equal(System.Drawing.Color.FromArgb(9, 8, 7).ToArgb(), settings.Layers[2].GamingColor.ToArgb());
            }
        }

        [Fact]
        public void IXNORIXSleepLightingIsStoredSentToTheKeyboardAndKeptAfterARestart()
        {
            IXNORIXSettings edited = new IXNORIXSettings();
            edited.SleepLayer.ColorMode = IXNORIXColorModeEnum.Normal;
            edited.SleepLayer.Z7Color = System.Drawing.Color.FromArgb(200, 100, 50);
            // Checks the sleep layer's mode and color both in what was sent and in what was
            // stored.
            foreach (IXNORIXSettings settings in SaveActivateAndRestart(IXNORIX, edited))
            {
                Assert.Equal(IXNORIXColorModeEnum.Normal, settings.SleepLayer.ColorMode);
                Assert.Equal(System.Drawing.Color.FromArgb(200, 100, 50).ToArgb(), settings.SleepLayer.Z7Color.ToArgb());
            }
        }

        [Fact]
        public void RegionsAreListedAndTranslated()
        {
            InitWith();
            // Region 1 starts with the text "US" before any translation.
            KeyValuePair<int, string> us = BLManager.SSERegions.First(r => r.Key == 1);
            Assert.Equal("US", us.Value);
            Assert.Contains(BLManager.PELRAVELRegions, r => r.Key == 3);

            Guid usId = new Guid("ba4f7bd9-a536-4b01-8f55-db64c4104e5f");
            // The Guid is the key the "US" text is registered under, as the asserts below show.
            Translator.TranslateAllRegisteredObjects(new Dictionary<Guid, string> { { usId, "Etats-Unis" } });
            // SSERegions keeps its old text until RefreshSSERegionsTranslations is called.
            Assert.Equal("US", BLManager.SSERegions.First(r => r.Key == 1).Value);
            BLManager.RefreshSSERegionsTranslations();
            Assert.Equal("Etats-Unis", BLManager.SSERegions.First(r => r.Key == 1).Value);
        }

        [Fact]
        public void PluginsInThePluginFolderAreFoundByPhysicalID()
        {
            string plugins = Path.Combine(folder, "Plugins");
            Directory.CreateDirectory(plugins);
            // The test assembly, which holds FacadeTestPlugin, is copied in as a plug-in next to a
            // .dll file that is not an assembly.
            File.Copy(typeof(FacadeTestPlugin).Assembly.Location, Path.Combine(plugins, "TestPlugin.dll"));
            File.WriteAllText(Path.Combine(plugins, "Broken.dll"), "not an assembly");
            BLManager.PluginFolder = plugins;

            InitWith();

            // The plug-in is found under its lower-cased physical ID. It is the only entry, so the
            // broken file is skipped without Init failing.
            Assert.IsType<FacadeTestPlugin>(BLManager.Plugins["vid_1038&pid_1361"]);
            Assert.Single(BLManager.Plugins);
        }

        [Fact]
        public void DevicesRunTheirRecordedActiveProfileFromTheStartAndWhenPluggedIn()
        {
            InitWith(Apex, Sensei);
            // Each connected device gets a saved profile that is made active; the IDs keep the
            // list order Apex, Sensei.
            Guid[] active = BLManager.ConnectedDevices.Select(d =>
            {
                MasterProfile profile = MasterProfile.CreateMasterProfile(d.ID);
                Assert.True(profile.Save());
                profile.SetActive(true);
                return profile.ID;
            }).ToArray();

            // Started again with fresh devices, the mouse unplugged, then plugged in.
            InitWith(Apex);
            // After the restart Apex runs its recorded profile from the start, and Sensei gets its
            // own when it is plugged in afterwards.
            Assert.Equal(active[0], StandInDevices.Find(Apex).ActiveProfile);
            StandInDevices.Connect(Sensei);
            Assert.Equal(active[1], StandInDevices.Find(Sensei).ActiveProfile);
        }
    }
}
