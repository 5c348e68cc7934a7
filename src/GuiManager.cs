/*
 * Connects the static BLManager event source to a single WPF main window, which this class creates
 * lazily, keeps in mainGui and drops when the window closes. The constructor subscribes instance
 * handlers to BLManager and statistics-panel events; most of them do nothing while no window
 * exists and otherwise forward to the window or the statistics panel. Static members switch skins
 * by swapping merged resource dictionaries, show one dialog at a time, and run update checks on
 * background threads whose message boxes are marshalled to the UI dispatcher and awaited. Static
 * code reaches the current window through Instance, which the constructor sets.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Localization;
using IxreRia;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using IxreRia.DownloaderDB;
using IxreRia.DownloaderEngine;
using IxreRia.Utils;
using BrateNix.Settings;
using BrateNix.Properties;
using BrateNix.UserControls;
using Utilities;
using Action=IxreRia.BLManager.Entities.Action;
using Device=IxreRia.BLManager.Entities.Device;
using Profile=IxreRia.BLManager.Entities.Profile;
using Statistics=IxreRia.BLManager.Entities.Statistics;
using System.Windows.Shell;

#endregion

namespace BrateNix
{
    /// <summary>
    /// GUIManager keeps the MainGUIWindow class, manages the interconnection between
    /// business logic and the graphical user interface.
    /// </summary>
    public class GuiManager : IDisposable
    {
        /// <summary>
        /// Used as the polling interval, in milliseconds, of the wait loop in
        /// ShowResultMessageBoxFromOtherThread, so a waiting caller checks for an answer every 100
        /// ms.
        /// </summary>
        public const int maxTextLenght = 100;

        /// <summary>
        /// RunCheckForUpdateApplication calls this with false when the check found no update. It is
        /// not called when an update is found, when a save is in progress or when the check throws.
        /// </summary>
        public delegate void CallbackCheckFinished(bool found);
        
        /// <summary>
        /// Static event. The constructor subscribes GuiManager_OnShowSettings to it, which opens a
        /// settings dialog on the UI dispatcher.
        /// </summary>
        public static event EventHandler OnShowSettings;
        /// <summary>
        /// Raised by ApplySkin1 after the new skin dictionary is merged, with the applied GuiSkin
        /// value boxed as the sender.
        /// </summary>
        public static event EventHandler OnSkinChange;

        public delegate void StatisticsStatusChangedEventHandler(Boolean newStatus);
        /// <summary>
        /// Raised by the StatisticsActive setter with the new value every time the property is
        /// assigned.
        /// </summary>
        public event StatisticsStatusChangedEventHandler OnStatisticsStatusChange;

        /// <summary>
        /// Static, so each RunCheckForUpdateApplication call overwrites this reference with its
        /// newest worker thread.
        /// </summary>
        private static Thread checkForUpdateThread;  
        private static Thread checkForDBUpdateThread; //database check
        
        //Statistics
        private bool _statisticsActive;

        public static Boolean _CanRestore;

        /// <summary>
        /// Created once in the constructor and outlives main windows: MainGuiWindowInit hands this
        /// same panel to each new window.
        /// </summary>
        public MainStatisticPanel mainStatisticPanel;

        /// <summary>
        /// Null whenever no main window is open. MainGuiShow creates the window and mainGui_Closed
        /// sets the field back to null, which is why the handlers check it before use.
        /// </summary>
        private MainGuiWindow mainGui;

        /// <summary>
        /// Set by mainStatisticPanel_OnStatisticData: true when the event carries non-null
        /// EventArgs, which makes LoadStatToView read lifetime counts instead of regular counts.
        /// </summary>
        private bool lifeTStat;  //adding count statistic to percentage 21.3.2013

        /// <summary>
        /// Assigned in the constructor, so static helpers such as GetMainGuiFromInstance reach the
        /// most recently constructed GuiManager.
        /// </summary>
        public static GuiManager Instance;

        /// <summary>
        /// Set by ShowSettingsDialog so that ApplySkin1 can refresh that dialog's skin combo box
        /// and frame when the skin changes.
        /// </summary>
        private static SettingsDialog sd;

        /// <summary>
        /// Holds the last region dialog opened by ShowRegionalInputDialog.
        /// </summary>
        private static RegionInputWindow regionalWin;

        /// <summary>
        /// Event is triggered when the main graphical user interface gets closed. Use it to do some
        /// cleanup work.
        /// </summary>
        public static event EventHandler OnCloseWindow;

        /// <summary>
        /// Adapter that matches the BLManager event signature. The call blocks until the user
        /// answers on the UI thread.
        /// </summary>
        private WPFMessageBoxResult BLManager_OnShowResultMessageBoxFromOtherThreadEvent2(string message,
                                                                                          WPFMessageBoxButtons
                                                                                              buttons,
                                                                                          WPFMessageBoxImage image)
        {
            return ShowResultMessageBoxFromOtherThread(message, buttons, image);
        }

        private WPFMessageBoxResult BLManager_OnShowResultMessageBoxFromOtherThreadEvent(string message)
        {
            return ShowResultMessageBoxFromOtherThread(message);
        }

        private void BLManager_OnSelectHotSpotEvent(Mapping m)
        {
            SelectHotSpot(m);
        }

        private void BLManager_OnSelectActionEvent(Action action, bool forEdit)
        {
            SelectAction(action, forEdit);
        }

        private void BLManager_OnReloadProfileCategoriesPanelEvent()
        {
            ReloadProfileCategoriesPanel();
        }

        private void BLManager_OnReloadMappingsEvent(bool setForSave)
        {
            ReloadMappings(setForSave);
        }

        private void BLManager_OnReloadDeviceListEvent()
        {
            ReloadDeviceList();
        }

        private void BLManager_OnOfferToSaveEvent()
        {
            OfferToSave();
        }

        private void GMInit()
        {
            mainGui = null;
        }

        private void MainGuiWindowInit()
        {
            // Each show cycle gets a fresh window. The shared statistics panel is re-parented to
            // it, and its status bar is shown again if statistics were active before the previous
            // window closed.
            mainGui = new MainGuiWindow();
            // The constructor set parent while mainGui was still null, so the real parent is
            // assigned here.
            mainStatisticPanel.parent = mainGui;
            mainGui.mainStatisticPanel = mainStatisticPanel;
            if (_statisticsActive)
            {
                mainStatisticPanel.StatusBarShow();
            }
        }

        public void InitGui()
        {
            // Re-runs Init only on an existing window; with no window the call does nothing.
            if (mainGui != null)
            {
                mainGui.Init();
            }
        }

        /// <summary>
        /// Creates the main window if needed, shows it and applies the skin requested by newly connected devices.
        /// </summary>
        public void MainGuiShow(bool changeState, WindowState newState)
        {
            // First show: the window is built and initialised, and Closed is hooked so that the
            // reference is dropped when the user closes it.
            if (mainGui == null)
            {
                MainGuiWindowInit();
                if (mainGui != null)
                {
                    mainGui.Init();
                    mainGui.Closed += mainGui_Closed;
                }
            }
            else if (mainGui.WindowState == WindowState.Minimized)
            {
                // A minimized window is restored to Normal before the maximized check below.
                mainGui.WindowState = WindowState.Normal;
            }

            // A maximized window is left as it is, and everything below is skipped: activation,
            // device skin handling and the database check.
            if (mainGui.WindowState == WindowState.Maximized)
                return;

            mainGui.Activate();
            BLManager.IsGUIVisible = true;
            if (changeState)
                mainGui.WindowState = newState;

            // loading stays true from just before Show until after the skin and database-check
            // steps below.
            mainGui.userSets.loading = true;
            mainGui.Show();

            // Counts newly seen device families. A family counts only when it is connected and its
            // persisted flag is still false; the flag is then set, so the next show does not count
            // that family again.
            SkinRequestEnum requestedSkin = SkinRequestEnum.Default;
            int newDeviceCount = 0;
            if (!Properties.Settings.Default.D3device && BLManager.IsD3Connected)
            {
                newDeviceCount++;
                requestedSkin = SkinRequestEnum.D3;
                BLManager.GetHighestPriorityConnectedDevice(DeviceFamilyEnum.D3);
                // The class screen is queued at Background priority, so it runs after the
                // dispatcher's higher-priority work, including the rest of this method.
                mainGui.Dispatcher.BeginInvoke(new System.Action(mainGui.ShowClassScreen), DispatcherPriority.Background);
                Properties.Settings.Default.D3device = true;
            }
            if (!Properties.Settings.Default.WoWDevice && BLManager.IsWoWConnected)
            {
                newDeviceCount++;
                requestedSkin = SkinRequestEnum.WOW;
                BLManager.GetHighestPriorityConnectedDevice(DeviceFamilyEnum.WOW);
                Properties.Settings.Default.WoWDevice = true;
            }

            // A free-connected device forces the Default skin. Otherwise one new family gets its
            // own skin and two get WOW. Example: D3 and WoW both newly connected gives
            // newDeviceCount 2 and applies WOW. With no new family, nothing is applied and the
            // stored skin stays.
            if (BLManager.IsFreeConnected)
            {
                MainGuiApplySkin(SkinRequestEnum.Default);
            }
            else if (newDeviceCount == 1)
            {
                MainGuiApplySkin(requestedSkin);
            }
            else if (newDeviceCount == 2)
            {
                MainGuiApplySkin(SkinRequestEnum.WOW);
                Properties.Settings.Default.WoWDevice = true;
            }

            // Starts the database check on a background thread with this window as trayWindow, so
            // a successful update later closes the main window before rebooting.
            RunCheckForDBUpdate(false, MainGui);
            mainGui.userSets.loading = false;
        }

        public void MainGuiShow()
        {
            // Records GuiState 0 in the config file whenever the window is shown through this
            // overload.
            MainGuiShow(false, WindowState.Normal);
            ConfigClass.ConfData.GuiState = 0;
            ConfigClass.SaveConf();
        }


        /// <summary>
        /// These subscriptions to static BLManager events keep this instance reachable for as long
        /// as they stay registered.
        /// </summary>
        public GuiManager()
        {
            BLManager.OnOfferToSaveEvent += BLManager_OnOfferToSaveEvent;
            BLManager.OnReloadDeviceListEvent += BLManager_OnReloadDeviceListEvent;
            BLManager.OnReloadMappingsEvent += BLManager_OnReloadMappingsEvent;
            BLManager.OnReloadProfileCategoriesPanelEvent += BLManager_OnReloadProfileCategoriesPanelEvent;
            BLManager.OnSelectActionEvent += BLManager_OnSelectActionEvent;
            BLManager.OnSelectHotSpotEvent += BLManager_OnSelectHotSpotEvent;
            BLManager.OnShowResultMessageBoxFromOtherThreadEvent += BLManager_OnShowResultMessageBoxFromOtherThreadEvent;
            BLManager.OnShowResultMessageBoxFromOtherThreadEvent2 +=
                BLManager_OnShowResultMessageBoxFromOtherThreadEvent2;
            BLManager.OnSkinRequest += BLManager_OnSkinChangeRequest;

            BLManager.ApexLayerChanged += BLManager_ApexLayerChanged;
            BLManager.LORVETIALayerChanged += BLManager_LORVETIALayerChanged;
            BLManager.MSIGEMonoLayerChanged += BLManager_MSIGEMonoLayerChanged;
            BLManager.MSIGEColorLayerChanged += BLManager_MSIGEColorLayerChanged;
            BLManager.DALMERALayerChanged += BLManager_DALMERALayerChanged;
            BLManager.IXNORIXLayerChanged += BLManager_IXNORIXLayerChanged;

            OnShowSettings += GuiManager_OnShowSettings;
            Instance = this;
            mainStatisticPanel = new MainStatisticPanel();
            // mainGui is null at construction, so MainGuiWindowInit replaces this parent.
            mainStatisticPanel.parent = mainGui;
            mainStatisticPanel.OnStatisticData += mainStatisticPanel_OnStatisticData;
            mainStatisticPanel.OnStatisticViewChange += mainStatisticPanel_OnStatisticViewChange;
            mainStatisticPanel.OnStatisticsStatusChange += mainStatisticPanel_OnStatisticsStatusChange;
            BLManager.WoWWirelessBatteryStateChanged += BLManager_WoWWirelessBatteryStateChanged;
            BLManager.RequestRegionInput += BLManager_RequestRegionInput;

            BLManager.RequestApexRawFWUpdate += BLManager_RequestApexRawFWUpdate;
        }

        /// <summary>
        /// The layer-changed handlers share one pattern. With an open window, each moves its
        /// device's settings panel and the main device panel to the new layer and reloads the
        /// statistics mapping for that layer; without a window it does nothing.
        /// </summary>
        public void BLManager_ApexLayerChanged(uint layer)
        {
            if (mainGui != null)
            {
                if (mainGui.apexSettingsPanel != null)
                {
                    mainGui.apexSettingsPanel.SetActiveLayer(layer);
                }
                if (mainGui.mainDevicePanel != null)
                {
                    mainGui.ShowActiveLayer(layer);
                }
                if (mainStatisticPanel != null)
                {
                    // Convert.ToInt32 throws OverflowException for a uint above int.MaxValue.
                    // Layer 2, for example, loads layout 2.
                    mainStatisticPanel.statisticDevicePanel.LoadMappingByLayout(Convert.ToInt32(layer));
                }
            }
        }
        /// <summary>
        /// Same steps as the Apex handler, aimed at the LORVETIA settings panel.
        /// </summary>
        public void BLManager_LORVETIALayerChanged(uint layer)
        {
            if (mainGui != null)
            {
                if (mainGui.lorveTiaSettingsPanel != null)
                {
                    mainGui.lorveTiaSettingsPanel.SetActiveLayer(layer);
                }
                if (mainGui.mainDevicePanel != null)
                {
                    mainGui.ShowActiveLayer(layer);
                }
                if (mainStatisticPanel != null)
                {
                    mainStatisticPanel.statisticDevicePanel.LoadMappingByLayout(Convert.ToInt32(layer));
                }
            }
        }
        /// <summary>
        /// Same pattern, aimed at the color GE settings panel.
        /// </summary>
        public void BLManager_MSIGEColorLayerChanged(uint layer)
        {
            if (mainGui != null)
            {
                if (mainGui.pelravelGEColorSettingsPanel != null)
                {
                    mainGui.pelravelGEColorSettingsPanel.SetActiveLayer(layer);
                }
                if (mainGui.mainDevicePanel != null)
                {
                    mainGui.ShowActiveLayer(layer);
                }
                if (mainStatisticPanel != null)
                {
                    mainStatisticPanel.statisticDevicePanel.LoadMappingByLayout(Convert.ToInt32(layer));
                }
            }
        }
        /// <summary>
        /// Same pattern, aimed at the mono GE settings panel.
        /// </summary>
        public void BLManager_MSIGEMonoLayerChanged(uint layer)
        {
            if (mainGui != null)
            {
                if (mainGui.pelravelGEMonoSettingsPanel != null)
                {
                    mainGui.pelravelGEMonoSettingsPanel.SetActiveLayer(layer);
                }
                if (mainGui.mainDevicePanel != null)
                {
                    mainGui.ShowActiveLayer(layer);
                }
                if (mainStatisticPanel != null)
                {
                    mainStatisticPanel.statisticDevicePanel.LoadMappingByLayout(Convert.ToInt32(layer));
                }
            }
        }
        /// <summary>
        /// Same pattern, aimed at the DALMERA settings panel.
        /// </summary>
        public void BLManager_DALMERALayerChanged(uint layer)
        {
            if (mainGui != null)
            {
                if (mainGui.dalmeRaSettingsPanel != null)
                {
                    mainGui.dalmeRaSettingsPanel.SetActiveLayer(layer);
                }
                if (mainGui.mainDevicePanel != null)
                {
                    mainGui.ShowActiveLayer(layer);
                }
                if (mainStatisticPanel != null)
                {
                    mainStatisticPanel.statisticDevicePanel.LoadMappingByLayout(Convert.ToInt32(layer));
                }
            }
        }
        /// <summary>
        /// Same pattern, aimed at the IXNORIX settings panel.
        /// </summary>
        public void BLManager_IXNORIXLayerChanged(uint layer)
        {
            if (mainGui != null)
            {
                if (mainGui.ixnoRixSettingsPanel != null)
                {
                    mainGui.ixnoRixSettingsPanel.SetActiveLayer(layer);
                }
                if (mainGui.mainDevicePanel != null)
                {
                    mainGui.ShowActiveLayer(layer);
                }
                if (mainStatisticPanel != null)
                {
                    mainStatisticPanel.statisticDevicePanel.LoadMappingByLayout(Convert.ToInt32(layer));
                }
            }
        }
         
        /// <summary>
        /// Request input to be displayed, blocking gui load until answer
        /// very hacky.
        /// </summary>
        /// <param name="deviceID"></param>
        private void BLManager_RequestRegionInput(int deviceID)
        {
            // The dialog is shown modally through a synchronous dispatcher Invoke, so the thread
            // raising this event waits until the dialog closes.
            ShowRegionalInputDialog(deviceID);
        }

        private void BLManager_RequestApexRawFWUpdate(object sender, EventArgs e)
        {
            try
            {
                // Resolves the helper executable beside the entry assembly, not in the working
                // directory. Any failure, such as a missing file, is swallowed by the empty catch.
                string pathToCurrentExecutable = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

                string fixPath = Path.Combine(pathToCurrentExecutable, "SSEFix.exe");
                System.Diagnostics.Process.Start(fixPath, "/Z11");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Update battery state to main GUI
        /// </summary>
        private void BLManager_WoWWirelessBatteryStateChanged()
        {
            if (mainGui != null)
            {
                // Ignored when no window is open.
                mainGui.UpdateBatteryStatus();
            }
        }

        private void mainStatisticPanel_OnStatisticsStatusChange(Boolean newStatus)
        {
            // Going through the property raises OnStatisticsStatusChange as well as storing the
            // flag.
            StatisticsActive = newStatus;
        }

        private void mainStatisticPanel_OnStatisticViewChange(object sender, EventArgs e)
        {
            if (mainGui != null)
            {
                // Switches the window to the statistics panel and refreshes its buttons to match.
                mainGui.ManagePanels(GuiState.Statistics);
                mainGui.ManageGuiButtons();
            }
        }


        private void mainStatisticPanel_OnStatisticData(object sender, EventArgs e)
        {
            // The sender carries the Statistics object. A null sender is ignored, and a non-null
            // sender of another type makes the cast throw.
            if (sender != null)
            {
                // The EventArgs acts only as a flag: null selects regular counts, and any other
                // value selects lifetime counts.
                if (e == null)
                {
                    lifeTStat = false;
                }
                else
                {
                    lifeTStat = true;
                }
                Statistics stat = (Statistics)sender;
                LoadStatToView(stat);
            }
        }

        private void LoadStatToView(Statistics stat)
        {
            // Without a window there is no current device or profile to read, so nothing is
            // loaded.
            if (mainGui == null)
            {
                return;
            }

            if (stat != null)
            {
                mainStatisticPanel.statisticDevicePanel.hasStat = true;
                // The hot-spot list data is cast to StatDeviceHotSpots. Each entry is updated in
                // place, and the list boxes are refreshed at the end.
                StatDeviceHotSpots SDHS = (StatDeviceHotSpots)mainStatisticPanel.statisticDevicePanel.StatDeviceHotSpotList.Data;


                ////////////////////////////
                int maxCount = 0;
                // Counts are obtained in one of two ways. GameMOUSE devices look counts up by
                // hot-spot ID. Other devices first pair each StatHotSpot with the profile picture
                // hotspot of the same ID, then look counts up by physical ID, key and page.
                if (((Device)mainGui.deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.GameMOUSE) {
                    foreach (StatHotSpot SHS in SDHS) {
                        SHS.KeyPressCount = stat.GetActivationCount(SHS.ID);
                        if (SHS.KeyPressCount > maxCount) {
                            maxCount = SHS.KeyPressCount;
                        }
                    }
                }
                else
                {
                    IList<Hotspot> hsl = mainGui.CurrentProfile.Profile.Device.DevicePicture.Hotspots;
                    // For each picture hotspot, the first StatHotSpot with a matching ID receives
                    // it. StatHotSpots with no match keep their previous HotspotObj.
                    foreach (Hotspot hs in hsl)
                    {
                        foreach (StatHotSpot SHS in SDHS)
                        {
                            if (SHS.ID == hs.Id)
                            {
                                SHS.HotspotObj = hs;
                                break;
                            }
                        }
                    }
                    foreach (StatHotSpot SHS in SDHS)
                    {
                        // Entries without a hotspot object keep whatever KeyPressCount they
                        // already had and are left out of maxCount.
                        if ((SHS.HotspotObj != null))
                        {
                            if (lifeTStat)
                            {
                                SHS.KeyPressCount = stat.GetD3MLifeActivationCount(mainGui.CurrentProfile.Profile.Device.PhysicalID, SHS.HotspotObj.Key, SHS.HotspotObj.Page);
                            }
                            else
                            {

                                SHS.KeyPressCount = stat.GetActivationCount(mainGui.CurrentProfile.Profile.Device.PhysicalID, SHS.HotspotObj.Key, SHS.HotspotObj.Page);
                            }
                            if (SHS.KeyPressCount > maxCount)
                            {
                                maxCount = SHS.KeyPressCount;
                            }
                        }
                    }
               }
                
                ////////////////////////////
                foreach (StatHotSpot StH in SDHS)
                {
                    // Colouring pass: each count is scaled against maxCount, with negative counts
                    // treated as zero. Example: counts 20, 5 and -1 give maxCount 20, and
                    // ColorCalculator is called with (20, 20), (20, 5) and (20, 0).
                    int SHKeyP = 0;
                    if (StH.KeyPressCount < 0)
                    {
                        SHKeyP = 0;
                    }
                    else
                    {
                        SHKeyP = StH.KeyPressCount;
                    }
                    StH.BackgroundColor = mainStatisticPanel.ColorCalculator(maxCount, SHKeyP);
                    // Text is always white; only the background reflects the count.
                    StH.ForegroundColor = ColorFromWPF(Colors.White);
                    StH.HsIsVisible = true;
                }
                // The label shows the largest count, which is the top of the colour scale.
                mainStatisticPanel.lblmax.Content = maxCount.ToString();
                // Items.Refresh makes all three list boxes re-read the StatHotSpot objects changed
                // in place above.
                mainStatisticPanel.statisticDevicePanel.listboxsas.Items.Refresh();
                mainStatisticPanel.statisticDevicePanel.listboxsas1.Items.Refresh();
                mainStatisticPanel.statisticListViewPanel.listboxsas.Items.Refresh();
            }
        }

        public bool StatisticsActive
        {
            get { return _statisticsActive; }
            set
            {
                // Assigning the property raises OnStatisticsStatusChange every time, even when the
                // value is unchanged.
                _statisticsActive = value;
                OnStatisticsStatusChange(_statisticsActive);
            }
        }

        /// <summary>
        /// Default used until ApplySkin1 runs; after that it holds the last skin applied.
        /// </summary>
        public static GuiSkin currentSkin = GuiSkin.Black;

        public static event EventHandler UpdateContextMenuStatus;
        /// <summary>
        /// True only while AllowOneDialog is running its delegate. Both update checks return early
        /// while it is set.
        /// </summary>
        private static bool dialogShowing;

        public static bool DialogShowing
        {
            get { return dialogShowing; }
        }

        private void GuiManager_OnShowSettings(object sender, EventArgs e)
        {
            // Uses the main window's dispatcher when a window exists, otherwise this thread's.
            // Invoke blocks until the modal dialog closes.
            Dispatcher dis = GetCurrentDispatcher();
              dis.Invoke(new System.Action(delegate
                                   {
                                       // This local shadows the static sd field, so ApplySkin1
                                       // does not refresh this dialog. ShowSettingsDialog assigns
                                       // the static field instead.
                                       SettingsDialog sd = new SettingsDialog();
                                       sd.Owner = GetMainGuiFromInstance();
                                       sd.ShowInTaskbar = false;
                                       sd.Topmost = true;
                                       // Re-applies the saved skin through the instance method,
                                       // which also refreshes the main window frame.
                                       ApplySkin((GuiSkin) Properties.Settings.Default.GuiCurrentSkin);
                                       sd.ShowDialog();
                                   }));
        }


        public delegate void dialogMethod();

        public void ApplySkin(GuiSkin skin)
        {
            // The global dictionary swap comes first, so the main window is updated against the
            // new resources.
            ApplySkin1(skin);
            if (mainGui != null)
            {
                // Uses currentSkin rather than skin because ApplySkin1 may have replaced the
                // request with Black.
                mainGui.UpdateFrameSettings(currentSkin);
                mainGui.deviceListPanel.ExpandTreeNode();
                mainGui.profileCategoriesPanel.ExpandTreeNode();
                // Both side columns are capped at 150 after every skin change.
                mainGui.GridLeft.MaxWidth = 150;
                mainGui.GridRight.MaxWidth = 150;
                mainGui.UpdateBackground();
               
            }
        }

        public static void ApplySkin1(GuiSkin skin)
        {
            try
            {
                // A free-connected device overrides any request: Black is applied and saved.
                if (BLManager.IsFreeConnected)
                {
                    skin = GuiSkin.Black;
                }
                
                // Saved before loading, so the choice survives a restart even if loading the
                // dictionary below fails.
                Properties.Settings.Default.GuiCurrentSkin = (int) skin;
                Properties.Settings.Default.Save();

                currentSkin = skin;
                // Black is the fallback: any GuiSkin other than WOW or Diablo3 loads this path.
                String skinPath = "/BrateNix;component/Themes/BlackSkin.xaml";

                if (skin == GuiSkin.WOW)
                    skinPath = "/BrateNix;component/Themes/WOWSkin/WOWSkin.xaml";
                else if (skin == GuiSkin.Diablo3)
                    skinPath = "/BrateNix;component/Themes/DiabloSkin/Diablo3Skin.xaml";

                Uri uri = new Uri(skinPath, UriKind.Relative);
                // now, load the dictionary   
                ResourceDictionary rd = Application.LoadComponent(uri) as ResourceDictionary;
                // and apply it
                Collection<ResourceDictionary> dict = Application.Current.Resources.MergedDictionaries;
                // All merged dictionaries are removed before the new one is added, so afterwards
                // exactly one dictionary is merged.
                if (dict.Count > 0)
                {
                    dict.Clear();
                }
                dict.Add(rd);

                // Subscribers receive the applied skin as sender, which can differ from the
                // requested one after the Black override.
                if (OnSkinChange != null)
                    OnSkinChange(currentSkin, new EventArgs());

                // Only a settings dialog opened through ShowSettingsDialog is stored in sd. Its
                // frame is then updated through the CustomWindow reference.
                if (sd != null)
                {
                    sd.UpdateSkinComboBox();
                    CustomWindow win = sd;
                    if (win != null) win.UpdateFrameSettings(skin);
                }

             // After each skin switch, a full blocking collection runs twice around a finalizer
             // wait. The calling thread pauses for the whole time.
             GC.Collect(GC.MaxGeneration);
             GC.WaitForPendingFinalizers();
             GC.WaitForFullGCComplete();
             GC.Collect(GC.MaxGeneration);
              

            }
            catch (Exception ex)
            {
                // will likely CTD if an error occurred :(
                LogWriter.LogSystem(ex.ToString());
            }
           
        }

        private void BLManager_OnSkinChangeRequest(SkinRequestEnum skin)
        {
            // Without a window the request is dropped; MainGuiShow does its own device skin
            // handling when the window is next shown.
            if (mainGui == null) return;
            
            //Apply skin based on BLManagers request and user settings
            if (BLManager.IsFreeConnected)
            {
                MainGuiApplySkin(SkinRequestEnum.Default);
            }
            else
            {
                // A D3 or WOW request applies a skin only while its stored device flag is still
                // false. MainGuiApplySkin then sets the flag, so later requests of the same kind
                // are ignored. A Default request on a device that is not free-connected changes
                // nothing.
                if (skin == SkinRequestEnum.D3)
                {
                    if (!Properties.Settings.Default.D3device)
                     MainGuiApplySkin(skin);
                }
                else if (skin == SkinRequestEnum.WOW)
                {
                    if (!Properties.Settings.Default.WoWDevice)
                        MainGuiApplySkin(skin);
                }
            }
        }

         private void MainGuiApplySkin(SkinRequestEnum skin)
         {
            // Maps the request to a GuiSkin. The device flags are set in memory here and saved
            // when ApplySkin1 calls Settings.Save.
            switch (skin)
            {
                case SkinRequestEnum.Default:
                    ApplySkin(GuiSkin.Black);
                    break;
                case SkinRequestEnum.D3:
                    Properties.Settings.Default.D3device = true;
                    ApplySkin(GuiSkin.Diablo3);
                    break;
                case SkinRequestEnum.WOW:
                    Properties.Settings.Default.WoWDevice = true;
                    ApplySkin(GuiSkin.WOW);
                    break;
            }
         }

        /// <summary>
        /// Shows a result message box if a message box is not already shown. 
        /// </summary>
        /// <param name="what">The method to be invoked. NOTE: cross-thread communication is not allowed here.</param>
        public static void AllowOneDialog(dialogMethod what)
        {
            // A call made while another dialog is showing returns at once without running what, so
            // that dialog is skipped rather than queued.
            if (dialogShowing) return;
            try
            {
                dialogShowing = true;
                // Listeners are notified on entry and on exit, so they can read DialogShowing as
                // true and then as false.
                if (UpdateContextMenuStatus != null)
                    UpdateContextMenuStatus(null, EventArgs.Empty);
                if (what != null)
                    what();
            }
            catch (Exception ex)
            {
                //silently fail
                LogWriter.LogSystem(ex.ToString());
            }
            finally
            {
                // finally resets the flag even when what throws, so a failed dialog does not block
                // later ones.
                dialogShowing = false;
                if (UpdateContextMenuStatus != null)
                    UpdateContextMenuStatus(null, EventArgs.Empty);
            }
        }

        #region Update checks

        private static bool isChecking = false;

        public static void RunCheckForUpdateApplication(bool manual, CallbackCheckFinished onFinished)
        {
            try
            {
                // Nothing runs while a dialog is open through AllowOneDialog, so an automatic
                // check at that moment is skipped, not deferred.
                if (dialogShowing) return;
                if (isChecking) return;
                ThreadStart thStr = delegate()
                                          {
                                              try
                                              {
                                                  // A save in progress ends the check quietly;
                                                  // onFinished is not called in that case.
                                                  if (GetMainGuiFromInstance() != null && //if we're saving we don't want to have updates :)
                                                      GetMainGuiFromInstance().IsSaving)
                                                      return;

                                                  // CheckForEngineUpdate returns true when it found an
                                                  // update, so the callback only ever receives the
                                                  // no-update result.
                                                  if (!CheckForEngineUpdate(manual) &&
                                                      onFinished != null)
                                                      onFinished(false);
                                              }
                                              catch (Exception exx)
                                              {
                                                  LogWriter.LogSystem(exx.ToString());
                                                  // Errors reach the user only on a manual check;
                                                  // automatic checks only log them.
                                                  if (manual)
                                                      ShowResultMessageBoxFromOtherThread(new LString("{e867a684-fd63-4a01-92d8-f68c873773e6}",
                                                                                                      "Error occurred while checking for updates").Translated,
                                                                                          WPFMessageBoxButtons.OK,
                                                                                          WPFMessageBoxImage.Error);
                                              }
                                              finally
                                              {
                                                  isChecking = false;
                                              }
                                          };
                // Background STA thread: it does not keep the process alive at exit.
                checkForUpdateThread = new Thread(thStr);
                checkForUpdateThread.IsBackground = true;
                checkForUpdateThread.SetApartmentState(ApartmentState.STA);
                checkForUpdateThread.Start();
            }
            catch
            {
            }
        }

        //DATABASE update check - thread creation
        public static void RunCheckForDBUpdate(bool manual, System.Windows.Window trayWindow)
        {
            try
            {
                if (dialogShowing) return;
                if (isChecking) return;
                ThreadStart thStr = delegate()
                {
                    try
                    {
                        if (GetMainGuiFromInstance() != null && //if we're saving we don't want to have updates :)
                            GetMainGuiFromInstance().IsSaving)
                            return;

                        // CheckForDBUpdate does its UI work through synchronous dispatcher calls,
                        // so this worker waits for each dialog.
                        CheckForDBUpdate(manual, trayWindow);
                    }
                    catch (Exception exx)
                    {
                        LogWriter.LogSystem(exx.ToString());
                        if (manual)
                            ShowResultMessageBoxFromOtherThread(new LString("{e867a684-fd63-4a01-92d8-f68c873773e6}",
                                                                            "Error occurred while checking for updates").Translated,
                                                                WPFMessageBoxButtons.OK,
                                                                WPFMessageBoxImage.Error);
                    }
                    finally
                    {
                        isChecking = false;
                    }
                };
                checkForDBUpdateThread = new Thread(thStr);
                checkForDBUpdateThread.IsBackground = true;
                checkForDBUpdateThread.SetApartmentState(ApartmentState.STA);
                checkForDBUpdateThread.Start();
            }
            catch
            {
            }
        }

        private static bool CheckForEngineUpdate(bool manual)
        {
            // The result has three states. true offers the download, while both false and null
            // take the else branch.
            bool? updateAvailable = UpdateClient.NewUpdateAvailable(manual);

            if (updateAvailable == true)
            {
                // The prompt runs inside AllowOneDialog, so it is dropped if another dialog is
                // already open, but the method still returns true.
                AllowOneDialog(delegate
                                   {
                                       WPFMessageBoxResult res = ShowResultMessageBoxFromOtherThread(
                                           "A new version of SteelSeries Engine is available. Would you like to download it from our website?",
                                           WPFMessageBoxButtons.YesNo,
                                           WPFMessageBoxImage.Question);
                                       // On Yes, the download page is opened through Process.Start
                                       // with the system's default handler for the link.
                                       if (res == WPFMessageBoxResult.Yes)
                                           Process.Start("http://steelseries.example/g/steelseries-engine");
                                   });
                return true;
            }
            else
            {
                // Automatic checks stay silent when no update is reported.
                if (manual)
                {
                    ShowResultMessageBoxFromOtherThread(
                        new LString("{8817c74f-1159-452d-b122-21c326ad326d}",
                                    "Your SteelSeries Engine is up-to-date.").Translated,
                        WPFMessageBoxButtons.OK,
                        WPFMessageBoxImage.Information);
                }
            }

            return false;
        }


        private static void CheckForDBUpdate(bool manual, Window trayWindow)
        {
            // true offers the update, null means the check failed and false means there is nothing
            // new. The last two cases are reported only on a manual check.
            bool? rez = DBUpdateClient.NewUpdateAvailable(manual); //check for update

            if (rez == true)
            {
                AllowOneDialog(delegate
                {
                    WPFMessageBoxResult res = ShowResultMessageBoxFromOtherThread(
                        "New device/profile data is available. Do you want to update it now?",
                         WPFMessageBoxButtons.YesNo,
                         WPFMessageBoxImage.Question);
                    if (res == WPFMessageBoxResult.Yes)
                    {
                        // The update window has to be created on the UI thread, so it is built
                        // through the main window's dispatcher. The worker blocks until the window
                        // closes.
                        Dispatcher dis = GetCurrentDispatcher();
                        dis.Invoke(new System.Action(delegate
                        {
                            DBUpdateNotificationWindow window = new DBUpdateNotificationWindow();
                            window.Owner = GetMainGuiFromInstance();
                            bool? result = window.ShowDialog();
                            // Only a true result from ShowDialog restarts the app; false or null
                            // leave it running.
                            if (result == true)
                            {
                                ShowResultMessageBoxFromOtherThread(
                                    "Device / profile data update was succesfull. SteelSeries Engine will restart now.",
                                    WPFMessageBoxButtons.OK,
                                    WPFMessageBoxImage.None);

                                //Device/profile data was succesfully updated, close and reboot the app
                                if (window != null) window.Dispatcher.Invoke(new System.Action(() => window.Close()));
                                // trayWindow is closed before Reboot. When the check was started
                                // from MainGuiShow, trayWindow is the main window itself.
                                trayWindow.Dispatcher.Invoke(new System.Action(() => trayWindow.Close()));
                                DBUpdateClient.Reboot();
                            }
                        }));
                    }
                });
            }
            else
            {
                if (manual) //when checking for updates manually, you want a response, when checking updates on start-up, it is not necessary
                {
                    AllowOneDialog(delegate
                    {
                        // rez is null here when the check failed and false when there is nothing
                        // new.
                        if (rez == null)
                        {
                            ShowResultMessageBoxFromOtherThread(
                                new LString("{b3426b97-079a-41f6-91e3-88eb4e787622}", //Failed to check for update
                                            "Failed to check for update").Translated);
                        }
                        else
                        {
                            ShowResultMessageBoxFromOtherThread(
                                new LString("{b491a8ab-1759-4bfd-bdb5-dbadb1b13da5}",
                                            "Your database is up-to-date").Translated);
                        }
                    });
                }

            }

        }

        public static WPFMessageBoxResult ShowResultMessageBoxFromOtherThreadError(string message)
        {
            // Same as the one-argument overload but with the error icon.
            return ShowResultMessageBoxFromOtherThread(message, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Error);
        }

        /// <summary>
        /// Uses an OK button and the information icon.
        /// </summary>
        public static WPFMessageBoxResult ShowResultMessageBoxFromOtherThread(string message)
        {
            return ShowResultMessageBoxFromOtherThread(message, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Information);
        }

        public static WPFMessageBoxResult ShowResultMessageBoxFromOtherThread(string message, WPFMessageBoxButtons buttons, WPFMessageBoxImage image)
        {
            // Nullable so that the wait loop below can tell when the box has produced an answer.
            WPFMessageBoxResult? result = null;
            // Invoke is synchronous, so the box runs on the UI thread while this thread waits.
            // When called on the UI thread itself, the delegate runs directly.
            Dispatcher disp = GetCurrentDispatcher();
            disp.Invoke(new System.Action(() =>
                                       {
                                           try
                                           {
                                               // The box's owner is the main window, or null when
                                               // none is open.
                                               if (Application.Current != null)
                                                   result =
                                                       WPFMessageBox.Show(
                                                           GetMainGuiFromInstance(),
                                                           new LString("{0e25b10b-f36b-4bd6-b6ca-cf270700e109}",
                                                                       "Engine").Translated, message, buttons,
                                                           image);
                                           }
                                           catch (Exception ex)
                                           {
                                               // Assume OK
                                               LogWriter.LogSystem(ex.ToString());
                                               // A failure while showing the box counts as OK, so
                                               // callers waiting for an answer still get one.
                                               result = WPFMessageBoxResult.OK;
                                           }
                                       }));
           
            // Polls every maxTextLenght (100) milliseconds until result holds a value.
            while (result == null)
            {
                Thread.Sleep(maxTextLenght);
            }
            return result.Value;
        }

        public static MainGuiWindow GetMainGuiFromInstance()
        {
            // Null when no GuiManager has been built or when no window is open.
            if (Instance != null)
                return Instance.MainGui;
            return null;
        }

        #endregion

        #region Plugin Invocation Methods

        /// <summary>
        /// For callers that pass plain integers. Each int goes through its decimal string into
        /// Enum.Parse, so 0 becomes the member with value 0, and a number with no named member
        /// still parses to that numeric value.
        /// </summary>
        public WPFMessageBoxResult ShowResultMessageBoxFromOtherThread2(string message, int buttons, int image)
        {
            WPFMessageBoxButtons _buttons = (WPFMessageBoxButtons)Enum.Parse(typeof(WPFMessageBoxButtons), buttons.ToString());
            WPFMessageBoxImage _image = (WPFMessageBoxImage)Enum.Parse(typeof(WPFMessageBoxImage), image.ToString());
            return ShowResultMessageBoxFromOtherThread(message, _buttons, _image);
        }

        public static void ShowSettingsDialog()
        {
            // Blocks the caller until the settings dialog closes, since Invoke is synchronous and
            // ShowDialog is modal.
            Dispatcher dis = GetCurrentDispatcher();
            dis.Invoke(new System.Action(delegate
            {
                // Stored in the static field, so a skin change made while the dialog is open
                // updates it through ApplySkin1.
                sd = new SettingsDialog();
                sd.Owner = GetMainGuiFromInstance();
                sd.ShowInTaskbar = false;
                sd.Topmost = true;
                // The saved skin is applied again before showing. Because sd was just assigned,
                // the dialog is refreshed as well.
                ApplySkin1((GuiSkin)Properties.Settings.Default.GuiCurrentSkin);
                sd.ShowDialog();
            }));
        }

        public static void ShowRegionalInputDialog(int deviceID)
        {
            Dispatcher dis = GetCurrentDispatcher();
            dis.Invoke(new System.Action(delegate
            {
                regionalWin = new RegionInputWindow(deviceID);
                regionalWin.Owner = GetMainGuiFromInstance();
                regionalWin.ShowInTaskbar = false;
                regionalWin.Topmost = true;
                // Re-applies the saved skin. If the static sd still refers to an earlier settings
                // dialog, that dialog is refreshed too.
                ApplySkin1((GuiSkin)Properties.Settings.Default.GuiCurrentSkin);
                regionalWin.ShowDialog(); 
            }));
        }

        private static Dispatcher GetCurrentDispatcher()
        {
            // With no main window, falls back to the calling thread's dispatcher. On a worker
            // thread, Dispatcher.CurrentDispatcher creates a new dispatcher for that thread.
            Dispatcher dis = Dispatcher.CurrentDispatcher;
            if (GetMainGuiFromInstance() != null)
                dis = GetMainGuiFromInstance().Dispatcher;
            return dis;
        }

        #endregion

        private void mainGui_Closed(object sender, EventArgs e)
        {
            // Unhooking the handler and clearing the reference let the closed window be collected,
            // and they make the next MainGuiShow build a new window.
            if (mainGui != null)
                mainGui.Closed -= mainGui_Closed;
            if (mainGui != null)
                mainGui.ClearEditors();
            mainGui = null;
            // Tells the business layer that no window is visible.
            BLManager.IsGUIVisible = false;
            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();
            GC.WaitForFullGCComplete();
            GC.Collect(GC.MaxGeneration);
            // Raised last, after the reference is cleared, so handlers see GetMainGuiFromInstance
            // return null.
            if (OnCloseWindow != null) OnCloseWindow(null, EventArgs.Empty);
        }

        public MainGuiWindow MainGui
        {
            get { return mainGui; }
        }

        public void ReloadDeviceList()
        {
            // The device list is rebuilt in full on every reload.
            if (mainGui != null)
                mainGui.LoadDevicesAll(); // don't touch that!
            if (mainStatisticPanel != null)
                UpdateDevicesStatistics();
        }

        public void UpdateDevicesStatistics()
        {
        }

        /// <summary>
        /// Reloads the list of action categories.
        /// </summary>
        public void ReloadProfileCategoriesPanel()
        {
            if (mainGui != null)
            {
                // The editor panel is emptied after the categories reload.
                mainGui.LoadProfileCategoriesPanel(false);
                mainGui.ShowEditorInPanel(null);
            }
        }

        /// <summary>
        /// Receives a hot spot ID and reloads the hot spot having that ID. 
        /// </summary>
        /// <param name="Hid">Hot spot ID</param>
        /// <param name="reloadHotSpotsList">Indicates if the whole list should be reloaded</param>
        public void ReloadHotSpot(Guid Hid, bool reloadHotSpotsList)
        {
            if (mainGui != null)
            {
                // The selection is captured before anything reloads, so it can be restored at the
                // end.
                HotSpot currentHotSpot = mainGui.mainDevicePanel.CurrentHotSpot;
                // Pending editor input is saved before the hot-spot list may be rebuilt.
                mainGui.keyEditor.SaveData();
                if (reloadHotSpotsList)
                    mainGui.mainDevicePanel.InitProfile(mainGui.CurrentProfile.Profile, true);
                mainGui.mainDevicePanel.FindHotSpot(Hid);
                // Marks the profile as edited, so it counts as unsaved.
                mainGui.IsEdited = true;
                if (currentHotSpot != null)
                    mainGui.mainDevicePanel.SelectKey(currentHotSpot.ID);
            }
        }

        /// <summary>
        /// Selects an action given as parameter.
        /// </summary>
        /// <param name="action">The action to be selected.</param>
        public void SelectAction(Action action, bool forEdit)
        {
            if (mainGui != null)
            {
                mainGui.SelectAction(action, forEdit);
            }
        }

        /// <summary>
        /// Selects the hot spot the given mapping belongs to.
        /// </summary>
        /// <param name="m">The mapping to be selected</param>
        public void SelectHotSpot(Mapping m)
        {
            if (mainGui != null)
            {
                // -1 clears the current key selection before the hot spot that owns the mapping is
                // selected.
                mainGui.mainDevicePanel.SelectKey(-1);
                mainGui.mainDevicePanel.SelectKeyByHotspotID(m.HotspotID);
            }
        }

        /// <summary>
        /// Reloads the mappings displayed on our editors. Useful when processing an action changes 
        /// the current device.
        /// </summary>
        public void ReloadMappings(bool setForSave)
        {
            if (mainGui != null)
            {
                // Key editor data is saved only when a hot spot is selected.
                HotSpot currentHotSpot = mainGui.mainDevicePanel.CurrentHotSpot;
                if (currentHotSpot != null)
                    mainGui.keyEditor.SaveData();
                mainGui.ReloadMaping();
                mainGui.LoadActionCategoriesPanel();
                // Only callers passing true mark the profile as edited.
                if (setForSave) mainGui.IsEdited = true;
            }
        }

        /// <summary>
        /// Asks GUI if it's ok to save the current profile.
        /// </summary>
        internal void OfferToSave()
        {
            if (mainGui != null)
            {
                // The editor panel is emptied before the save prompt is shown.
                mainGui.ShowEditorInPanel(null);
                mainGui.AskForSave();
            }
        }

        #region Garbage Collection

        /// <summary>
        /// Performs application cleanup.
        /// </summary>
        public void Dispose()
        {
            // Only forces full collections with finalizer waits. It does not remove the BLManager
            // subscriptions made in the constructor.
            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();
            GC.WaitForFullGCComplete();
            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();
        }

        public static void ClearInstance()
        {
        }

        private void UnregisterEvents()
        {
            // Removes the reload, select, save and message-box subscriptions. The skin, layer,
            // battery, region and firmware subscriptions are not removed here.
            BLManager.OnOfferToSaveEvent -= BLManager_OnOfferToSaveEvent;
            BLManager.OnReloadDeviceListEvent -= BLManager_OnReloadDeviceListEvent;
            BLManager.OnReloadMappingsEvent -= BLManager_OnReloadMappingsEvent;
            BLManager.OnReloadProfileCategoriesPanelEvent -= BLManager_OnReloadProfileCategoriesPanelEvent;
            BLManager.OnSelectActionEvent -= BLManager_OnSelectActionEvent;
            BLManager.OnSelectHotSpotEvent -= BLManager_OnSelectHotSpotEvent;
            BLManager.OnShowResultMessageBoxFromOtherThreadEvent -= BLManager_OnShowResultMessageBoxFromOtherThreadEvent;
            BLManager.OnShowResultMessageBoxFromOtherThreadEvent2 -= BLManager_OnShowResultMessageBoxFromOtherThreadEvent2;
        }

        #endregion

        #region Helper Methods

        public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
        {
            // Copies the four 8-bit channels unchanged, so alpha is preserved in both directions.
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Drawing.FontStyle FontStyleFromWPF(System.Windows.FontStyle s)
        {
            // Both Oblique and Italic map to Italic; every other style becomes Regular.
            if (s == System.Windows.FontStyles.Oblique || s == System.Windows.FontStyles.Italic)
            {
                return System.Drawing.FontStyle.Italic;
            }
            return System.Drawing.FontStyle.Regular;
        }

        public static System.Windows.FontStyle FontStyleFromWF(System.Drawing.FontStyle s)
        {
            // Exact comparison on a flags value: Italic maps to Oblique, but Italic combined with
            // Bold gives Normal. A WPF Italic therefore comes back as Oblique after a round trip.
            if (s == System.Drawing.FontStyle.Italic)
                return System.Windows.FontStyles.Oblique;
            return System.Windows.FontStyles.Normal;
        }

        internal System.Drawing.Color GetValidColor(System.Drawing.Color color, Mapping mapping, bool p)
        {
            // With no window, the input color is returned unchanged. The same happens for a device
            // whose physical ID matches none of the checks below.
            if (mainGui != null)
            {
                // The branch is chosen by a substring test on the lower-cased physical ID. In each
                // branch, p true reads the stored key color for the current layout, the mapping's
                // page and its first HID value; p false returns gray.
                if (mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202"))
                {
                    if (p)
                    {
                        System.Nullable<System.Drawing.Color> col = mainGui.CurrentProfile.Profile.GetApexKeyColor(mainGui.mainDevicePanel.currentLayout, mapping.Page, mapping.HID[0]);
                        color = col.Value;
                    }
                    else
                    {
                        color = GuiManager.ColorFromWPF(System.Windows.Media.Colors.Gray);
                    }
                }
                else if (mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0303") || mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0304"))
                {
                    if (p)
                    {
                        // Same lookup, against the GT70 color table.
                        System.Nullable<System.Drawing.Color> col = mainGui.CurrentProfile.Profile.GetGT70KeyColor(mainGui.mainDevicePanel.currentLayout, mapping.Page, mapping.HID[0]);
                        color = col.Value;
                    }
                    else
                    {
                        color = GuiManager.ColorFromWPF(System.Windows.Media.Colors.Gray);
                    }
                }
                else if (mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0305") || mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0306"))
                {
                    if (p)
                    {
                        // Same lookup, against the mono GE color table.
                        System.Nullable<System.Drawing.Color> col = mainGui.CurrentProfile.Profile.GetGEMonoKeyColor(mainGui.mainDevicePanel.currentLayout, mapping.Page, mapping.HID[0]);
                        color = col.Value;
                    }
                    else
                    {
                        color = GuiManager.ColorFromWPF(System.Windows.Media.Colors.Gray);
                    }
                }
                else if (mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0307") || mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0308"))
                {
                    if (p)
                    {
                        // Same lookup, against the color GE table.
                        System.Nullable<System.Drawing.Color> col = mainGui.CurrentProfile.Profile.GetGEColorKeyColor(mainGui.mainDevicePanel.currentLayout, mapping.Page, mapping.HID[0]);
                        color = col.Value;
                    }
                    else
                    {
                        color = GuiManager.ColorFromWPF(System.Windows.Media.Colors.Gray);
                    }
                }
                else if (mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0309") || mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030a"))
                {
                    if (p)
                    {
                        // Same lookup, against the GS color table.
                        System.Nullable<System.Drawing.Color> col = mainGui.CurrentProfile.Profile.GetGSKeyColor(mainGui.mainDevicePanel.currentLayout, mapping.Page, mapping.HID[0]);
                        color = col.Value;
                    }
                    else
                    {
                        color = GuiManager.ColorFromWPF(System.Windows.Media.Colors.Gray);
                    }
                }
                else if (mainGui.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030b"))
                {
                    if (p)
                    {
                        // Same lookup against the GT72 table, written as a single expression.
                        color = mainGui.CurrentProfile.Profile.GetGT72KeyColor(mainGui.mainDevicePanel.currentLayout, mapping.Page, mapping.HID[0]).Value;
                    }
                    else
                    {
                        color = GuiManager.ColorFromWPF(System.Windows.Media.Colors.Gray);
                    }
                }
            }
            // Either the input color or the color chosen by a matching branch.
            return color;
        }

        #endregion
    }
}
