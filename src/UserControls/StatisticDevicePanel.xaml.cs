/*
 * Shows a device picture with a list of labelled hotspots for one profile and, for some devices,
 * lays a colour-zone control over the list. InitProfile picks which zone control exists by
 * matching substrings of the device's PhysicalID, sets the border style, and, when the profile
 * changes, reads mappings, hotkey layers and custom triggers and rebuilds the list with
 * LoadMappingByLayout. That rebuild clears the shared StatDeviceHotSpots data object and refills
 * it from mappings, then hotkey layer 0, then custom triggers. The Load*ColorZones methods look up
 * the "listViewBack" grid inside the listbox template, which they only do after the listbox's
 * first Loaded event. On each skin change, LayoutUpdated gives every label one common width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using hotsp = IxreRia.BLManager.Entities;
using prf = IxreRia.BLManager.Entities.Profile;
using ct = IxreRia.BLManager.Entities.CustomTrigger;
using System.Collections.Generic;
using Localization;
using IxreRia.BLManager.Entities;
using System.Windows.Media;
using System.Globalization;
using IxreRia.Devices;
using IxreRia.BLManager;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for StatisticDevicePanel.xaml
    /// </summary>
    public partial class StatisticDevicePanel : UserControl
    {
        /// <summary>
        /// Resolved from Resources on every access, so LoadMappingByLayout and
        /// listboxsas1_LayoutUpdated both work on the same StatDeviceHotSpots instance held in its
        /// Data.
        /// </summary>
        internal ObjectDataProvider StatDeviceHotSpotList => (ObjectDataProvider)Resources["StatDeviceHotSpotList"];

        /// <summary>
        /// Skin value for which label widths were last computed. -1 marks the widths as stale.
        /// LoadMappingByLayout resets it after a rebuild, so the next layout pass measures the new
        /// labels.
        /// </summary>
        private int updatedSkin = -1;

        /// <summary>
        /// Each zone field is non-null only while InitProfile finds its PID substrings in the
        /// current device's PhysicalID. Null means the grid should hold no overlay of that kind.
        /// </summary>
        public Apex.ApexLargeZones apexColorZones;
        public LORVETIA.LORVETIALargeZones lorveTiaColorZones;
        public IXNORIX.IXNORIXLargeZones ixnoRixColorZones;
        public MSIGEMono.MSIGEMonoLargeZones pelravelGEMonoColorZones;
        public MSIGEColor.MSIGEColorLargeZones pelravelGEColorColorZones;
        public DALMERA.DALMERALargeZones dalmeRaColorZones;
        /// <summary>
        /// Set on the first Loaded event. Until then the listbox template has not built its Border
        /// and ScrollViewer, so the zone loaders skip the grid lookup.
        /// </summary>
        bool Listloaded = false;

        public StatisticDevicePanel()
        {
            this.InitializeComponent();
            // Checking btn1 and calling stretchFill1 directly start the listbox wrapped in the
            // uniform-stretch Viewbox, whatever the button handlers would do later.
            this.btn1.IsChecked = true;
            this.stretchFill1(this, null);
            // The zone overlay can only be attached once the template exists, so the first apex
            // load waits for this event.
            this.listboxsas.Loaded += new System.Windows.RoutedEventHandler(this.listboxsas_Loaded);
        }

        void listboxsas_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree. The flag keeps the
            // initial zone load to one time.
            if (!Listloaded)
            {
                Listloaded = true;
                LoadApexColorZones();
            }
        }

        public MainStatisticPanel parentPanel;

        /// <summary>
        /// Profile used now
        /// </summary>
        private prf currStatProfile;

        public Profile CurrStatProfile
        {
            get { return this.currStatProfile; }
        }

        /// <summary>
        /// Profile used until now
        /// </summary>
        public prf lastUsedProfile;

        /// <summary>
        /// List of current mappings
        /// </summary>
        public List<Mapping> mappLay;

        /// <summary>
        /// List of current Hotkeys
        /// </summary>
        private Dictionary<int, Mappings> hoKeyLay;

        /// <summary>
        /// List of CustomTriggers
        /// </summary>
        public List<CustomTrigger> cts;

        public DeviceType dType;
        /// <summary>
        /// Chooses the colour source in LoadMappingByLayout. When true, the action's raw colours
        /// are used. When false, the colours pass through GuiManager.GetValidColor.
        /// </summary>
        public bool hasStat = false;
        /// <summary>
        /// Becomes true after the first full load in InitProfile and is never reset here.
        /// </summary>
        public bool IsProfInitialized;

        /// <summary>
        /// With a null profile only the custom sort is reapplied. Otherwise the border style and
        /// zone controls are updated on every call, and the list is rebuilt only for a new profile
        /// instance or when forceReload is true.
        /// </summary>
        public void InitProfile(prf p, bool forceReload)
        {
            if (p != null)
            {
                // An exact, case-sensitive match on two IDs. The checks below lower-case the ID
                // and test with Contains instead.
                if ((p.Device.PhysicalID == "VID_1038&PID_1311") || (p.Device.PhysicalID == "VID_1038&PID_1330"))
                {
                    // set border in style
                    this.listboxsasBor.SetResourceReference(FrameworkElement.StyleProperty, "DeviceBackBorder");
                }
                else
                {
                    this.listboxsasBor.SetResourceReference(FrameworkElement.StyleProperty, "DeviceBackBorderNone");
                }
                
                // A matching device reuses an existing zone instance, so its state survives
                // repeated calls. For example, "VID_1038&PID_030B" lower-cases to contain
                // "pid_030b" and so keeps or creates ixnoRixColorZones, while every other zone
                // field is dropped.
                if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202"))
                {
                    if (apexColorZones == null)
                        apexColorZones = new Apex.ApexLargeZones();
                }
                else
                {
                    if (apexColorZones != null)
                    {
                        apexColorZones = null;
                        // Passing null is enough here: with the field already null, the loader
                        // takes its else branch and clears the grid, and that branch never reads
                        // settings.
                        LoadApexColorZones(null);
                    }
                }

                if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0303") || p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0304"))
                {
                    if (lorveTiaColorZones == null)
                        lorveTiaColorZones = new LORVETIA.LORVETIALargeZones();
                }
                else
                {
                    if (lorveTiaColorZones != null)
                    {
                        lorveTiaColorZones = null;
                        LoadLORVETIAColorZones(null);
                    }
                }

                if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_030b"))
                {
                    if (ixnoRixColorZones == null)
                        ixnoRixColorZones = new IXNORIX.IXNORIXLargeZones();
                }
                else
                {
                    if (ixnoRixColorZones != null)
                    {
                        ixnoRixColorZones = null;
                        LoadIXNORIXColorZones(null);
                    }
                }

                if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0305") || p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0306"))
                {
                    if (pelravelGEMonoColorZones == null)
                        pelravelGEMonoColorZones = new MSIGEMono.MSIGEMonoLargeZones();
                }
                else
                {
                    if (pelravelGEMonoColorZones != null)
                    {
                        pelravelGEMonoColorZones = null;
                        LoadMSIGEMonoColorZones(null);
                    }
                }

                if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0307") || p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0308"))
                {
                    if (pelravelGEColorColorZones == null)
                        pelravelGEColorColorZones = new MSIGEColor.MSIGEColorLargeZones();
                }
                else
                {
                    if (pelravelGEColorColorZones != null)
                    {
                        pelravelGEColorColorZones = null;
                        LoadMSIGEColorColorZones(null);
                    }
                }

                if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0309") || p.Device.PhysicalID.ToLowerInvariant().Contains("pid_030a"))
                {
                    if (dalmeRaColorZones == null)
                        dalmeRaColorZones = new DALMERA.DALMERALargeZones();
                }
                else
                {
                    if (dalmeRaColorZones != null)
                    {
                        dalmeRaColorZones = null;
                        LoadDALMERAColorZones(null);
                    }
                }

                this.dType = p.Device.DeviceType;
                // A reference comparison. Passing the same profile object again skips the costly
                // rebuild unless forceReload is set.
                if ((this.lastUsedProfile != p) || forceReload)
                {
                    this.lastUsedProfile = p;
                    // Images must hold at least one entry. The first image goes into the listbox
                    // Tag, and its height is cached in _height.
                    this.listboxsas.Tag = p.Device.DevicePicture.Images[0];
                    this._height = p.Device.DevicePicture.Images[0].Height;
                    if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202"))
                    {
                        // Apex devices read mappings for the layer reported by ComsManager,
                        // converted to int. All other devices use layer 0.
                        this.mappLay = p.GetMappings(Convert.ToInt32(BLManager.ComsManager.GetCurrentApexLayer()));
                    }
                    else
                    {
                        this.mappLay = p.GetMappings(0);
                    }
                    this.hoKeyLay = p.HotKeyLayers;
                    this.cts = p.CustomTriggers;
                    this.LoadMappingByLayout();
                    IsProfInitialized = true;
                }
            }
            
            // Runs even when p is null. The listbox's ItemsSource must have a default view of type
            // ListCollectionView, or this cast throws.
            ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(listboxsas1.ItemsSource);
            view.CustomSort = new HotspotComparer();
        }

        /// <summary>
        /// Walks listboxsas, taking child 0 (a Border) and then its child 0, and searches by name
        /// for the "listViewBack" grid. It then updates the zone data for the current apex layer
        /// and attaches or clears the overlay. Any exception is caught and dropped, leaving the
        /// overlay as it was.
        /// </summary>
        public void LoadApexColorZones(ApexSettings settings)
        {
            Grid grid = null;
            try
            {
                if (Listloaded)
                {
                    var border = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                    var scrollViewer = VisualTreeHelper.GetChild(border, 0);

                    grid = MainGuiWindow.FindVisualChildByName<Grid>(scrollViewer, "listViewBack");
                }

                if (apexColorZones != null)
                {
                    var zones = (Apex.ColorZonesLarge)apexColorZones.ColorsZoneListLarge.Data;
                    zones.ManualUpdate(BLManager.ComsManager.GetCurrentApexLayer(), settings);
                    // The control is added only to an empty grid, so repeated calls never add it
                    // twice. A grid already holding another overlay also gets nothing added.
                    if (grid != null && grid.Children.Count == 0)
                        grid.Children.Add(apexColorZones);
                }
                else
                {
                    if (grid != null)
                        grid.Children.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads settings from the main GUI's current profile, not lastUsedProfile. The "as" cast
        /// yields null when those settings are of another type, and that null is what reaches
        /// ManualUpdate.
        /// </summary>
        public void LoadApexColorZones()
        {
            if(GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings != null)
                LoadApexColorZones(GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings as ApexSettings);
        }

        /// <summary>
        /// Same lookup-and-attach sequence as the apex loader. The layer comes from
        /// GetCurrentLORVETIALayer.
        /// </summary>
        public void LoadLORVETIAColorZones(LORVETIASettings settings)
        {
            Grid grid = null;
            try
            {
                if (Listloaded)
                {
                    var border = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                    var scrollViewer = VisualTreeHelper.GetChild(border, 0);

                    grid = MainGuiWindow.FindVisualChildByName<Grid>(scrollViewer, "listViewBack");
                }

                if (lorveTiaColorZones != null)
                {
                    var zones = (LORVETIA.ColorZonesLarge)lorveTiaColorZones.ColorsZoneListLarge.Data;
                    zones.ManualUpdate(BLManager.ComsManager.GetCurrentLORVETIALayer(), settings);
                    if (grid != null && grid.Children.Count == 0)
                        grid.Children.Add(lorveTiaColorZones);
                }
                else
                {
                    if (grid != null)
                        grid.Children.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        public void LoadLORVETIAColorZones()
        {
            if (GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings != null)
                LoadLORVETIAColorZones(GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings as LORVETIASettings);
        }

        /// <summary>
        /// Same lookup-and-attach sequence as the apex loader. The layer comes from
        /// GetCurrentIXNORIXLayer.
        /// </summary>
        public void LoadIXNORIXColorZones(IXNORIXSettings settings)
        {
            Grid grid = null;
            try
            {
                if (Listloaded)
                {
                    var border = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                    var scrollViewer = VisualTreeHelper.GetChild(border, 0);

                    grid = MainGuiWindow.FindVisualChildByName<Grid>(scrollViewer, "listViewBack");
                }

                if (ixnoRixColorZones != null)
                {
                    var zones = (IXNORIX.ColorZonesLarge)ixnoRixColorZones.ColorsZoneListLarge.Data;
                    zones.ManualUpdate(BLManager.ComsManager.GetCurrentIXNORIXLayer(), settings);
                    if (grid != null && grid.Children.Count == 0)
                        grid.Children.Add(ixnoRixColorZones);
                }
                else
                {
                    if (grid != null)
                        grid.Children.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        public void LoadIXNORIXColorZones()
        {
            if (GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings != null)
                LoadIXNORIXColorZones(GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings as IXNORIXSettings);
        }

        public void LoadMSIGEMonoColorZones(MSIGEMonoSettings settings)
        {
            Grid grid = null;
            try
            {
                if (Listloaded)
                {
                    var border = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                    var scrollViewer = VisualTreeHelper.GetChild(border, 0);

                    grid = MainGuiWindow.FindVisualChildByName<Grid>(scrollViewer, "listViewBack");
                }

                if (pelravelGEMonoColorZones != null)
                {
                    var zones = (MSIGEMono.ColorZonesLarge)pelravelGEMonoColorZones.ColorsZoneListLarge.Data;
                    // Unlike the other loaders, this one asks for no current layer and always
                    // updates layer 0.
                    zones.ManualUpdate(0, settings);
                    if (grid != null && grid.Children.Count == 0)
                        grid.Children.Add(pelravelGEMonoColorZones);
                }
                else
                {
                    if (grid != null)
                        grid.Children.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        public void LoadMSIGEMonoColorZones()
        {
            if (GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings != null)
                LoadMSIGEMonoColorZones(GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings as MSIGEMonoSettings);
        }

        /// <summary>
        /// Same lookup-and-attach sequence as the apex loader. The layer comes from
        /// GetCurrentMSIGEColorLayer.
        /// </summary>
        public void LoadMSIGEColorColorZones(MSIGEColorSettings settings)
        {
            Grid grid = null;
            try
            {
                if (Listloaded)
                {
                    var border = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                    var scrollViewer = VisualTreeHelper.GetChild(border, 0);

                    grid = MainGuiWindow.FindVisualChildByName<Grid>(scrollViewer, "listViewBack");
                }

                if (pelravelGEColorColorZones != null)
                {
                    var zones = (MSIGEColor.ColorZonesLarge)pelravelGEColorColorZones.ColorsZoneListLarge.Data;
                    zones.ManualUpdate(BLManager.ComsManager.GetCurrentMSIGEColorLayer(), settings);
                    if (grid != null && grid.Children.Count == 0)
                        grid.Children.Add(pelravelGEColorColorZones);
                }
                else
                {
                    if (grid != null)
                        grid.Children.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        public void LoadMSIGEColorColorZones()
        {
            if (GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings != null)
                LoadMSIGEColorColorZones(GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings as MSIGEColorSettings);
        }

        /// <summary>
        /// Same lookup-and-attach sequence as the apex loader. The layer comes from
        /// GetCurrentDALMERALayer.
        /// </summary>
        public void LoadDALMERAColorZones(DALMERASettings settings)
        {
            Grid grid = null;
            try
            {
                if (Listloaded)
                {
                    var border = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                    var scrollViewer = VisualTreeHelper.GetChild(border, 0);

                    grid = MainGuiWindow.FindVisualChildByName<Grid>(scrollViewer, "listViewBack");
                }

                if (dalmeRaColorZones != null)
                {
                    var zones = (DALMERA.ColorZonesLarge)dalmeRaColorZones.ColorsZoneListLarge.Data;
                    zones.ManualUpdate(BLManager.ComsManager.GetCurrentDALMERALayer(), settings);
                    if (grid != null && grid.Children.Count == 0)
                        grid.Children.Add(dalmeRaColorZones);
                }
                else
                {
                    if (grid != null)
                        grid.Children.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        public void LoadDALMERAColorZones()
        {
            if (GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings != null)
                LoadDALMERAColorZones(GuiManager.Instance.MainGui.CurrentProfile.Profile.Settings as DALMERASettings);
        }
        
        /// <summary>
        /// Takes mappings for the given layout from the GUI's current profile, replaces mappLay,
        /// and rebuilds. hoKeyLay and cts keep their values from the last InitProfile.
        /// </summary>
        public void LoadMappingByLayout(int layout)
        {
            this.mappLay = GuiManager.Instance.MainGui.CurrentProfile.Profile.GetMappings(layout);
            this.LoadMappingByLayout();
        }

        /// <summary>
        /// Rebuilds the hotspot list from scratch each time, so callers never need to remove stale
        /// entries. The order of the added items follows the three sources, though the view's
        /// HotspotComparer may reorder them.
        /// </summary>
        public void LoadMappingByLayout()
        {
            StatDeviceHotSpots sasHotspotList = (StatDeviceHotSpots)this.StatDeviceHotSpotList.Data;
            sasHotspotList.Clear();
            // Forces listboxsas1_LayoutUpdated to remeasure, since the new labels may be wider or
            // narrower.
            updatedSkin = -1;
            if (this.mappLay != null)
            {
                foreach (Mapping mapping in this.mappLay)
                {
                    // Each mapping supplies its shape, its label position and the action name
                    // shown for its hotspot.
                    Hotspot hotspot = new Hotspot
                    {
                        Coordinates = mapping.Points,
                        Name = mapping.Action.Name,
                        LabelRectangle = mapping.LabelRectangle,
                        Id = mapping.HotspotID,
                    };

                    StatHotSpot sh = new StatHotSpot(hotspot);
                    if (hasStat)
                    {
                        sh.BackgroundColor = mapping.Action.BackgroundColor;
                        sh.ForegroundColor = mapping.Action.ForeColor;
                    }
                    else
                    {
                        sh.ForegroundColor = GuiManager.Instance.GetValidColor(mapping.Action.ForeColor, mapping, true);
                        sh.BackgroundColor = GuiManager.Instance.GetValidColor(mapping.Action.BackgroundColor, mapping, false);
                    }
                    sh.MyFontFamily = new System.Windows.Media.FontFamily(mapping.Action.FontFamily.Name);
                    sh.MyFontSize = mapping.Action.FontSize;
                    sh.MyFontStyle = GuiManager.FontStyleFromWF(mapping.Action.FontStyle);
                    sh.MyFontWeight = mapping.Action.FontWeight == IxreRia.BLManager.Entities.FontWeightEnum.Normal ? System.Windows.FontWeights.Normal : FontWeights.Bold;
                    // The label comes from the device picture's hotspot table, indexed by the
                    // mapping's HotspotID. The mapping's Parent must be a Profile, or the cast
                    // throws.
                    sh.HLabel = ((Profile)mapping.Parent).Device.DevicePicture.Hotspots[mapping.HotspotID].Name;

                    // Only mappings changed from the original are marked visible. Original ones
                    // keep the StatHotSpot default.
                    if (!mapping.IsOriginal)
                    {
                        sh.HsIsVisible = true;
                    }
                    sasHotspotList.Add(sh);
                }
            }
            if (hoKeyLay != null)
            {
                // Only hotkey layer 0 is shown, so the dictionary must contain key 0. Unlike the
                // mappings above, these entries get no HLabel and always use the raw action
                // colours.
                foreach (Mapping mapping in hoKeyLay[0])
                {
                    Hotspot hotspot = new Hotspot();

                    hotspot.Coordinates = mapping.Points;
                    hotspot.Name = mapping.Action.Name;
                    hotspot.LabelRectangle = mapping.LabelRectangle;
                    hotspot.Id = mapping.HotspotID;
                    // Hotkey mappings without coordinates have no area on the picture and are left
                    // out of the list.
                    if (hotspot.Coordinates != null)
                    {
                        StatHotSpot sh = new StatHotSpot(hotspot);
                        sh.BackgroundColor = mapping.Action.BackgroundColor;
                        sh.ForegroundColor = mapping.Action.ForeColor;
                        sh.MyFontFamily = new System.Windows.Media.FontFamily(mapping.Action.FontFamily.Name);
                        sh.MyFontSize = Convert.ToDouble(mapping.Action.FontSize);
                        sh.MyFontStyle = GuiManager.FontStyleFromWF(mapping.Action.FontStyle);
                        sh.MyFontWeight = mapping.Action.FontWeight == IxreRia.BLManager.Entities.FontWeightEnum.Normal ? System.Windows.FontWeights.Normal : FontWeights.Bold;

                        if (!mapping.IsOriginal)
                        {
                            sh.HsIsVisible = true;
                        }
                        sasHotspotList.Add(sh);
                    }
                }
            }

            if (cts != null)
            {
                // Custom triggers have no coordinates. Each one becomes a visible entry with a
                // fixed size-12 font, a WhiteSmoke foreground and the same localized label text.
                foreach (CustomTrigger cct in this.cts)
                {
                    StatHotSpot sh = new StatHotSpot(new Hotspot
                    {
                        Name = cct.Name,
                        Id = cct.ID,
                    });
                    sh.HsIsVisible = true;
                    sh.HLabel = new LString("{a34fd886-e93c-4bae-876e-6422332fff75}", "Command").Translated;
                    sh.MyFontSize = 12;
                    sh.ForegroundColor = GuiManager.ColorFromWPF(System.Windows.Media.Colors.WhiteSmoke);
                    sasHotspotList.Add(sh);
                }
            }

            // Refreshes only the apex overlay. The other zone controls are refreshed through their
            // own loaders.
            LoadApexColorZones();
        }

        public event EventHandler OnHotSpotSelected;

        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void keylist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Sets the selection on listboxsas, not listboxsas1. Following normal WPF behaviour, -1
        /// clears the selection.
        /// </summary>
        public void SelectKey(int i)
        {
            this.listboxsas.SelectedIndex = i;
        }
               
        /// <summary>
        /// Height of the first device image, cached by InitProfile whenever it rebuilds.
        /// </summary>
        public double _height;

        /// <summary>
        /// Takes the listbox border out of the Viewbox and puts it directly in spListbox, so it
        /// shows at natural size. The Viewbox is collapsed and emptied.
        /// </summary>
        private void stretchNone1(object sender, RoutedEventArgs e)
        {
            this.spListbox.Children.Remove(this.vb1);
            this.vb1.Visibility = Visibility.Collapsed;
            this.vb1.Child = null;
            this.spListbox.Children.Remove(this.listboxsasBor);
            this.spListbox.Children.Add(this.listboxsasBor);
            Grid.SetColumn(this.vb1, 0);
            this.vb1.Stretch = Stretch.None;
        }

        /// <summary>
        /// A WPF element may have only one parent, so vb1 and listboxsasBor are first removed from
        /// any panel and the Viewbox's child is cleared. Without this, re-parenting would throw.
        /// The Viewbox is then refilled and scales the border uniformly.
        /// </summary>
        private void stretchFill1(object sender, RoutedEventArgs e)
        {
            this.vb1.Visibility = Visibility.Visible;
            this.dpMain.Children.Remove(this.vb1);
            this.spListbox.Children.Remove(this.vb1);
            this.spListbox.Children.Remove(this.listboxsasBor);
            this.vb1.Child = null;
            this.vb1.Child = this.listboxsasBor;
            this.spListbox.Children.Add(this.vb1);
            Grid.SetColumn(this.vb1, 0);
            this.vb1.Stretch = Stretch.Uniform;
        }

        /// <summary>
        /// Runs on every layout pass but does work only when the skin differs from updatedSkin. For
        /// example, labels measuring 40 and 62 pixels give every entry an HLabelW of 72.
        /// </summary>
        private void listboxsas1_LayoutUpdated(object sender, EventArgs e)
        {
            if (updatedSkin != (int)GuiManager.currentSkin)
            {
                updatedSkin = (int)GuiManager.currentSkin;
                double d = 0;
                StatDeviceHotSpots sasHotspotList = (StatDeviceHotSpots)this.StatDeviceHotSpotList.Data;
                foreach (StatHotSpot sh in sasHotspotList)
                {
                    var hAux = MeasureString(sh.HLabel);
                    if (d < hAux.Width)
                        d = hAux.Width;
                }
                foreach (StatHotSpot sh in sasHotspotList)
                {
                    sh.HLabelW = d + 10; //10 for padding with 5 each side.
                }
                sasHotspotList = null;
            }
        }

        /// <summary>
        /// Measures with the default font settings of a new, unattached Label, not with each
        /// hotspot's own font, so the widths reflect plain Label text. Only the width is used by
        /// the caller.
        /// </summary>
        private Size MeasureString(string candidate)
        {
            Label l = new Label();
            l.Content = candidate;
            var formattedText = new FormattedText(
                candidate,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(l.FontFamily, l.FontStyle, l.FontWeight, l.FontStretch),
                l.FontSize,
                Brushes.Black);

            return new Size(formattedText.Width, formattedText.Height);
        }
    }
}
