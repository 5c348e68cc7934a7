/*
 * Checks that ActivationWatcher.Check switches to the profile whose ActivationApps names a running
 * program and goes back to the earlier profile once that program is gone. Each test stops the
 * watcher, builds a fresh data folder with two devices connected without the engine, and saves
 * profiles through Stored. It then calls Check itself and reads the result from
 * UserSettings.LastSelectedProfile, from each device's active profile ID and from the reload or
 * offer-to-save events. Every event handler is detached in a finally block, so a failed test
 * leaves no handler behind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DeviceStandIn;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using IxreRia.Utils;
using Xunit;

namespace BrateNix.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so these tests never change the
    /// static engine state alongside the other "Engine" test classes.
    /// </summary>
    [Collection("Engine")]
    public class ActivationWatcherTests : IDisposable
    {
        private const string Sensei = "VID_1038&PID_1361";
        private const string Apex = "VID_1038&PID_1202";
        private readonly string folder;
        private readonly List<Device> devices;

        public ActivationWatcherTests()
        {
            // Stops any watcher left running by an earlier test before this test's folder and
            // devices are set up.
            ActivationWatcher.Stop();
            folder = TestDataFolder.Create("watcher");
            devices = TestDataFolder.ConnectWithoutEngine(folder, Sensei, Apex);
        }

        public void Dispose()
        {
            // Clearing the list file detaches StandInDevices from this test's folder, so the next
            // test does not see these devices.
            StandInDevices.ListFile = null;
        }

        private Guid Dev(string physicalID)
        {
            // Single throws if the physical ID is not connected, or is connected more than once.
            return devices.Single(d => d.PhysicalID == physicalID).ID;
        }

        private MasterProfile Stored(string physicalID, string name, params string[] apps)
        {
            // The profile is saved but not activated, and its ActivationApps list is empty when no
            // apps are passed; the assert fails the test if Save returns false.
            MasterProfile profile = MasterProfile.CreateMasterProfile(Dev(physicalID));
            profile.Name = name;
            profile.ActivationApps = apps.ToList();
            Assert.True(profile.Save());
            return profile;
        }

        [Fact]
        public void ALinkedProgramActivatesItsProfileWhileItRunsThenThePreviousOneComesBack()
        {
            MasterProfile before = Stored(Sensei, "Desktop");
            before.SetActive(true);
            // A copy of sleep under a name of its own stands for the linked game.
            string program = "bnx" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The profile is linked by the file name with ".exe", while the running process is
            // looked up by name without it. The switch asserted below shows that Check matches the
            // two.
            MasterProfile game = Stored(Apex, "Game", program + ".exe");
            string path = Path.Combine(folder, program);
            // The file name of the copy becomes its process name, which is what Check and
            // GetProcessesByName see.
            File.Copy(File.Exists("/bin/sleep") ? "/bin/sleep" : "/usr/bin/sleep", path);
            int reloads = 0;
            // Counts OnReloadProfileCategoriesPanelEvent; each profile switch is expected to raise
            // it once.
            System.Action onReload = () => reloads++;
            BLManager.OnReloadProfileCategoriesPanelEvent += onReload;
            Process process = Process.Start(path, "30");
            try
            {
                // Waits up to 50 × 100 ms = 5 s for the new process to be listed by name, since
                // Start can return before that.
                for (int i = 0; i < 50 && Process.GetProcessesByName(program).Length == 0; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                ActivationWatcher.Check();
                // One reload, and "Game" is now active on Sensei as well, not only on Apex, which
                // owns the profile.
                Assert.Equal(1, reloads);
                Assert.Equal(game.ID, UserSettings.LastSelectedProfile);
                Assert.Equal(game.ID, MasterProfile.GetActiveProfileID(Dev(Sensei)));
                Assert.Equal(game.ID, MasterProfile.GetActiveProfileID(Dev(Apex)));

                // The user picks another profile while the program runs: nothing changed, so no switch.
                before.SetActive(true);
                ActivationWatcher.Check();
                Assert.Equal(before.ID, UserSettings.LastSelectedProfile);
                // "Game" is made active again, so the program's exit is checked from the state the
                // watcher's own switch left.
                game.SetActive(true);

                process.Kill();
                process.WaitForExit();
                ActivationWatcher.Check();
                // The second reload comes from switching back after the program is gone, and
                // "Desktop" is restored on Apex too.
                Assert.Equal(2, reloads);
                Assert.Equal(before.ID, UserSettings.LastSelectedProfile);
                Assert.Equal(before.ID, MasterProfile.GetActiveProfileID(Dev(Apex)));
            }
            finally
            {
                BLManager.OnReloadProfileCategoriesPanelEvent -= onReload;
                // Kills the program if an assert failed before the Kill above.
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
        }

        [Fact]
        public void ALinkedProgramsSwitchFirstOffersToSaveTheEditedProfile()
        {
            MasterProfile before = Stored(Sensei, "Desktop");
            before.SetActive(true);
            // The test's own process stands for the linked game, already running.
            MasterProfile game = Stored(Sensei, "Game", Process.GetCurrentProcess().ProcessName + ".exe");
            Guid activeWhenOffered = Guid.Empty;
            // Records which profile is active on Sensei at the moment the offer to save is raised.
            System.Action onOffer = () => activeWhenOffered = MasterProfile.GetActiveProfileID(Dev(Sensei));
            BLManager.OnOfferToSaveEvent += onOffer;
            try
            {
                ActivationWatcher.Check();
            }
            finally
            {
                BLManager.OnOfferToSaveEvent -= onOffer;
            }
            // The offer came while "Desktop" was still active, so it comes before the switch,
            // which has happened once Check returns.
            Assert.Equal(before.ID, activeWhenOffered);
            Assert.Equal(game.ID, MasterProfile.GetActiveProfileID(Dev(Sensei)));
        }
    }
}
