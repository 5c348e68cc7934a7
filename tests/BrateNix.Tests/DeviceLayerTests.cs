/*
 * Drives devices from StandInDevices through the CommunicationsManager, the HID key hook,
 * Statistics and the gamepad detector, and checks what each of them recorded. The constructor
 * writes a device list of five devices plus a comment line, then installs a fresh
 * CommunicationsManager as BLManager.ComsManager, so engine code that goes through BLManager uses
 * the same instance the tests query. Tests act on devices with Find(...).SendKey, SwitchLayer,
 * SendJoystick or property writes. Dispose turns measure mode off and clears the list file,
 * because both are static and would carry over to the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStandIn;
using IxreRia.Actions;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using IxreRia.CommunicationsManager;
using IxreRia.Devices;
using Xunit;
using Coms = IxreRia.CommunicationsManager.CommunicationsManager.CommunicationsManager;

namespace BrateNix.Tests
{
    [Collection("Engine")]
    public class DeviceLayerTests : IDisposable
    {
        private const string ApexRaw = "VID_1038&PID_1200";
        private const string Apex = "VID_1038&PID_1202";
        private const string DALMERA = "VID_1038&PID_0309";
        private const string WoWMouse = "VID_1038&PID_1330";
        private const string Free = "VID_21038&PID_1412";
        /// <summary>
        /// A new instance per test, shared with BLManager through the constructor.
        /// </summary>
        private readonly Coms coms;

        public DeviceLayerTests()
        {
            TestDataFolder.Connect(TestDataFolder.Create("devices"), "# test devices", ApexRaw + " keyboard", Apex, DALMERA, WoWMouse, Free);
            coms = new Coms();
            BLManager.ComsManager = coms;
        }

        public void Dispose()
        {
            // Measure mode is static; switching it off keeps joystick moves from reaching handlers
            // in later tests.
            FreeDetector.SetMesureMode(false);
            StandInDevices.ListFile = null;
        }

        [Fact]
        public void RegionSetThroughComsManagerIsStoredInTheKeyboardAndReadBack()
        {
            // The two keyboards start with different values before any region is written: 0 for
            // ApexRaw and -1 for Apex.
            Assert.Equal(0, coms.GetApexRawRegionID());
            Assert.Equal(-1, coms.GetApexRegionID());

            // With false as the second argument the region is written without a reconnect; the
            // call with true below is the one that produces disconnect and connect events.
            coms.SetApexRawRegionID(3, false);
            coms.SetApexRegionID(5, false);
            Assert.Equal(3, StandInDevices.Find(ApexRaw).Region);
            Assert.Equal(3, coms.GetApexRawRegionID());
            Assert.Equal(5, coms.GetApexRegionID());

            // With reconnect the keyboard restarts and keeps the region written into it.
            var events = new List<string>();
            // The handlers record the order in which devices go off and come back.
            System.Action<StandInDevice> off = d => events.Add("off " + d.PhysicalID);
            System.Action<StandInDevice> on = d => events.Add("on " + d.PhysicalID);
            StandInDevices.DeviceDisconnected += off;
            StandInDevices.DeviceConnected += on;
            try
            {
                coms.SetPELRAVELRegionID(7, true);
                coms.DisconnectApex();
            }
            finally
            {
                StandInDevices.DeviceDisconnected -= off;
                StandInDevices.DeviceConnected -= on;
            }
            // The region write with reconnect cycles DALMERA, then DisconnectApex cycles Apex;
            // each device is back before the next one goes.
            Assert.Equal(new[] { "off " + DALMERA, "on " + DALMERA, "off " + Apex, "on " + Apex }, events);
            // Both regions survive the reconnects: the value written with reconnect reads 7, and
            // Apex still reads the 5 written earlier.
            Assert.Equal(7, coms.GetPELRAVELRegionID());
            Assert.Equal(5, coms.GetApexRegionID());
        }

        [Fact]
        public void CurrentLayerIsThatOfTheAskedKeyboardFamily()
        {
            // Only the DALMERA device switches layer, so reading 0 for the other two families
            // shows that each query reads its own family's device.
            StandInDevices.Find(DALMERA).SwitchLayer(2);
            Assert.Equal(2u, coms.GetCurrentDALMERALayer());
            Assert.Equal(0u, coms.GetCurrentApexLayer());
            Assert.Equal(0u, coms.GetCurrentLORVETIALayer());
        }

        [Fact]
        public void RecordingPressAndReleaseWithDelaysGivesKeyDelayKey()
        {
            var hook = new KBHookManagerHIDs();
            var list = new ActionList();
            list.Add(new DelayAction(1));
            // The list is seeded with a delay, and the FirstKeyLogged handler clears it. The
            // result below holds no leading delay, so that seed is dropped when the first key is
            // logged.
            hook.StartAction = list;
            hook.DelayRecord = true;
            int first = 0;
            hook.FirstKeyLogged += (s, e) => { first++; list.Clear(); };
            StandInDevice keyboard = StandInDevices.Find(ApexRaw);

            // Sent before StartHook, so the key is not recorded, and the list still holds only the
            // seeded delay.
            keyboard.SendKey(7, 4, true);
            Assert.IsType<DelayAction>(Assert.Single(list));
            hook.StartHook();
            // A second press of a key already down, and a release of key 5 that was never pressed,
            // are not recorded. The press of key 6 after EndHook is not recorded either, so the
            // list ends as press, delay, release of key 4.
            keyboard.SendKey(7, 4, true);
            keyboard.SendKey(7, 4, true);
            keyboard.SendKey(7, 4, false);
            keyboard.SendKey(7, 5, false);
            hook.EndHook();
            keyboard.SendKey(7, 6, true);

            // FirstKeyLogged fires once, even though key 4 was pressed twice.
            Assert.Equal(1, first);
            Assert.Equal(3, list.Count);
            var press = Assert.IsType<KeyboardAction>(list[0]);
            Assert.IsType<DelayAction>(list[1]);
            var release = Assert.IsType<KeyboardAction>(list[2]);
            Assert.True(press.PressKey && press.HidPage == 7 && press.HidId == 4);
            Assert.False(release.PressKey);
            Assert.Equal(4, release.HidId);
        }

        [Fact]
        public void MouseButtonsAreRecordedOnlyInMouseMode()
        {
            var hook = new KBHookManagerHIDs();
            hook.StartAction = new ActionList();
            StandInDevice mouse = StandInDevices.Find(WoWMouse);
            hook.StartHook();

            // Page 9 is the mouse's button page; these presses are dropped until mouse mode is on.
            mouse.SendKey(9, 1, true);
            mouse.SendKey(9, 1, false);
            Assert.Empty(hook.StartAction);

            hook.SetMouseMode(true);
            mouse.SendKey(9, 2, true);
            mouse.SendKey(9, 2, false);
            hook.EndHook();

            // DelayRecord is not set here, and press plus release give exactly two actions with no
            // delay between them.
            Assert.Equal(2, hook.StartAction.Count);
            Assert.All(hook.StartAction, a => Assert.Equal(9, ((KeyboardAction)a).HidPage));
        }

        [Fact]
        public void StatisticsCountKeyPressesOnlyWhileRecording()
        {
            StandInDevice keyboard = StandInDevices.Find(ApexRaw);
            // This press comes before StartStatistics, so it is outside the session count.
            keyboard.SendKey(7, 4, true);
            var stat = new Statistics();
            // FinishStatistics hands its data over through OnStatisticsFinished; the handler
            // copies it into stat so it can be queried afterwards.
            EventHandler<IxreRia.CommunicationsManager.CommunicationsManager.StatisticsFinishedEventArgs> handler = (s, e) => stat.Data = e.StatisticsData;
            coms.OnStatisticsFinished += handler;

            Statistics.StartStatistics();
            keyboard.SendKey(7, 4, true);
            keyboard.SendKey(7, 4, false);
            keyboard.SendKey(7, 4, true);
            keyboard.SendKey(7, 5, true);
            StandInDevices.Find(WoWMouse).SendKey(9, 1, true);
            Statistics.FinishStatistics();
            coms.OnStatisticsFinished -= handler;
            keyboard.SendKey(7, 4, true);

            // The arguments are physical ID, key ID and page. Within the session key 4 was pressed
            // twice (the release does not count), key 5 once, and the mouse button once on the
            // mouse only.
            Assert.Equal(2, stat.GetActivationCount(ApexRaw, 4, 7));
            Assert.Equal(1, stat.GetActivationCount(ApexRaw, 5, 7));
            Assert.Equal(0, stat.GetActivationCount(ApexRaw, 1, 9));
            Assert.Equal(1, stat.GetActivationCount(WoWMouse, 1, 9));
            // The lifetime count of key 4 is 4: the presses before, during and after the session
            // all count.
            Assert.Equal(4, stat.GetD3MLifeActivationCount(ApexRaw, 4, 7));
            // A Statistics object whose Data was never set counts 0.
            Assert.Equal(0, new Statistics().GetActivationCount(ApexRaw, 4, 7));
        }

        [Fact]
        public void MouseAndKeyboardModeSwitchReachesTheGamepadAtOnceKeepingItsOtherSettings()
        {
            FREESettings profile = new FREESettings { LeftDeadZone = 30 };
            Guid profileID = Guid.NewGuid();
            // Applies a profile with a non-default dead zone, so the check below can see whether
            // the other settings survive the mode switch.
            coms.ApplyProfile(Free, profileID, profile);

            FREESettings.SetSSEModeDirectly(false);

            // Reads the settings the gamepad now runs: mode off, dead zone still 30, the same
            // active profile ID.
            FREESettings running = (FREESettings)StandInDevices.Find(Free).Settings;
            Assert.False(running.SSEMode);
            Assert.Equal(30, running.LeftDeadZone);
            Assert.Equal(profileID, StandInDevices.Find(Free).ActiveProfile);
            // The profile object passed to ApplyProfile keeps SSEMode true, so the direct switch
            // changed only the gamepad's running settings.
            Assert.True(profile.SSEMode);
        }

        [Fact]
        public void JoystickPositionsArePassedOnOnlyInMeasureMode()
        {
            var moves = new List<int[]>();
            // The handler's arguments are the device ID followed by two x, y pairs; only the pairs
            // are kept.
            System.Action<uint, int, int, int, int> handler = (id, x1, y1, x2, y2) => moves.Add(new[] { x1, y1, x2, y2 });
            FreeDetector.FreeJoystickMoved += handler;
            try
            {
                StandInDevice pad = StandInDevices.Find(Free);
                pad.SendJoystick(1, 2, 3, 4);
                FreeDetector.SetMesureMode(true);
                pad.SendJoystick(5, 6, 7, 8);
                FreeDetector.SetMesureMode(false);
                pad.SendJoystick(9, 9, 9, 9);
            }
            finally
            {
                FreeDetector.FreeJoystickMoved -= handler;
            }
            // Single fails unless exactly one move arrived: the one sent while measure mode was
            // on.
            Assert.Equal(new[] { 5, 6, 7, 8 }, moves.Single());
        }
    }
}
