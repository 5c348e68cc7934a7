using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using IxreRia.BLManager.Entities;
using IxreRia.Utils;
using Utilities;

namespace IxreRia.BLManager
{
    /// <summary>
    /// Switches profiles by the programs linked to them (MasterProfile.ActivationApps): every few seconds it looks at
    /// the running processes. When a program linked to a stored profile starts and that profile is not the one in use
    /// (UserSettings.LastSelectedProfile), it activates the profile on every connected device; when the program exits,
    /// it goes back to the profile in use before. Before a switch it asks the GUI to offer saving its edits
    /// (BLManager.OnOfferToSaveEvent), after it to reload its profile list (BLManager.OnReloadProfileCategoriesPanelEvent),
    /// both on the thread that started it.
    /// </summary>
    public static class ActivationWatcher
    {
        private const int Interval = 3000;
        private static readonly object sync = new object();
        private static Timer timer;
        private static SynchronizationContext context;
        private static Guid running;
        private static Guid switched;
        private static Guid previous;

        /// <summary>
        /// Starts (again) watching the programs; the GUI is told of switches on the calling thread's
        /// SynchronizationContext (directly when it has none).
        /// </summary>
        public static void Start()
        {
            lock (sync)
            {
                Stop();
                context = SynchronizationContext.Current;
                timer = new Timer(state => Check(), null, Interval, Interval);
            }
        }

        /// <summary>
        /// Stops watching and forgets what it switched.
        /// </summary>
        public static void Stop()
        {
            lock (sync)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
                context = null;
                running = switched = previous = Guid.Empty;
            }
        }

        /// <summary>
        /// Looks once at the running programs and switches the profile when a linked program started or exited since
        /// the last look (the timer calls it; a look still under way makes it return at once).
        /// </summary>
        public static void Check()
        {
            if (!Monitor.TryEnter(sync))
            {
                return;
            }
            try
            {
                List<MasterProfileFile> linked = ProfileStore.ReadHeaders().Where(h => h.ActivationApps.Count > 0).ToList();
                HashSet<string> programs = linked.Count > 0 ? RunningPrograms() : new HashSet<string>();
                MasterProfileFile started = linked.FirstOrDefault(h => h.ActivationApps.Any(a => programs.Contains(Path.GetFileNameWithoutExtension(a.Trim()))));
                Guid wanted = started != null ? started.ID : Guid.Empty;
                if (wanted == running)
                {
                    return;
                }
                running = wanted;
                Guid inUse = UserSettings.LastSelectedProfile;
                if (wanted != Guid.Empty && wanted != inUse)
                {
                    if (switched == Guid.Empty)
                    {
                        previous = inUse;
                    }
                    switched = wanted;
                    Activate(wanted);
                }
                else if (wanted == Guid.Empty && switched != Guid.Empty)
                {
                    // Back to the profile in use before, unless the user chose another one meanwhile.
                    Guid back = inUse == switched ? previous : Guid.Empty;
                    switched = previous = Guid.Empty;
                    if (back != Guid.Empty && (ProfileStore.Exists(back) || Device.FindByDefaultProfile(back) != null))
                    {
                        Activate(back);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Linked programs not checked: " + ex.Message);
            }
            finally
            {
                Monitor.Exit(sync);
            }
        }

        /// <summary>
        /// Names of the running processes (file names without extension).
        /// </summary>
        private static HashSet<string> RunningPrograms()
        {
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    names.Add(process.ProcessName);
                }
                catch (InvalidOperationException)
                {
                    // It exited meanwhile.
                }
                finally
                {
                    process.Dispose();
                }
            }
            return names;
        }

        /// <summary>
        /// Lets the GUI offer to save its edits first (and waits for it), then activates a profile on every connected
        /// device, records it as the last selected profile and tells the GUI.
        /// </summary>
        private static void Activate(Guid profileId)
        {
            Guid offered = UserSettings.LastSelectedProfile;
            SSUtil.RunOn(context, BLManager.OfferToSave, true);
            if (previous != Guid.Empty && previous == offered)
            {
                // Saving an edited default profile makes a copy, which is then the one to go back to.
                previous = UserSettings.LastSelectedProfile;
            }
            foreach (Guid deviceId in BLManager.ConnectedDevices.Select(d => d.ID).Distinct().ToList())
            {
                new MasterProfile(profileId, deviceId).SetActive(false);
            }
            UserSettings.LastSelectedProfile = profileId;
            SSUtil.RunOn(context, BLManager.ReloadProfileCategoriesPanel, false);
        }
    }
}
