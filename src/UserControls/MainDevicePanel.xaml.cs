/*
 * Shows a device picture with hotspot items taken from the DeviceHotSpots collection in the
 * DeviceHotSpotList resource, and lets the user select hotspots, drag mappings or actions between
 * them, switch layers, scale the picture and edit joystick modes. The parent window calls
 * InitProfile first, which picks the mappings for currentLayout, the background and the per-device
 * helpers (zone grids, FreeDeviceModes). LoadMappingByLayout then refills the hotspot collection
 * from mappLay and hoKeyLay, sets the view's sort and filter, and loads or clears the zone grid.
 * Selection changes report the chosen mapping through OnHotSpotSelected, and drops swap or replace
 * actions and mark mappings dirty for SaveHotSpotData. The two calls share currentLayout,
 * hkCurrentLayout, mappLay, hoKeyLay, mapWasOrig, Listloaded and freeChangesNonInteractive, so
 * InitProfile must run before LoadMappingByLayout, and parent must be set before the list is
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;
using IxreRia.BLManager.Entities;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using IxreRia.Devices;
using BrateNix.Apex;
using BrateNix.LORVETIA;
using BrateNix.IXNORIX;
using BrateNix.MSIGEMono;
using BrateNix.MSIGEColor;
using IxreRia.BLManager;
using BrateNix.DALMERA;
using IxreRia;
using System.Windows.Documents;
using Action = IxreRia.BLManager.Entities.Action;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for MainDevicePanel.xaml
    /// </summary>
    public partial class MainDevicePanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Every use casts Data to DeviceHotSpots. LoadMappingByLayout refills that collection, and
        /// the hotspot searches, the auto-corner pass and the label-width pass all read it, so they
        /// see every hotspot, including those the view filters out.
        /// </summary>
        internal ObjectDataProvider DeviceHotSpotList => (ObjectDataProvider)Resources["DeviceHotSpotList"];
        internal Label lblPELRAVELLayers = new Label();


        #region private variables

        /// <summary>
        /// True while InitializeComponent runs and while ScaleDeviceImage works. The layer radio
        /// handlers and the stretchNone1 and stretchFill1 handlers return at once while it is set,
        /// so Checked events raised by code are not treated as user choices.
        /// </summary>
        private bool loading = true;
        /// <summary>
        /// With 0, InitProfile uses the first image of the device picture as the background. Any
        /// other value uses the Background2 image packaged with the application.
        /// </summary>
        public int panelID;
        public MainGuiWindow parent;
        /// <summary>
        /// Set by the rbL handlers. It chooses which layer's mappings InitProfile loads, and in
        /// drops it is compared with Mapping.Alternator to tell whether a mapping belongs to the
        /// layer being shown.
        /// </summary>
        public int currentLayout;
        /// <summary>
        /// Starts at -1 so that it differs from any layer index, and InitProfile compares it with
        /// currentLayout to decide whether to reload mappings.
        /// </summary>
        public int oldLayout = -1;
        /// <summary>
        /// Key into hoKeyLay for the hot key mappings that LoadMappingByLayout appends. Drops also
        /// use it as the layer of any mapping whose IsHotKey is set.
        /// </summary>
        public int hkCurrentLayout;
        public int hkOldLayout = -1;
        private Profile currentProfile;
        /// <summary>
        /// Mappings of currentLayout, taken from Profile.GetMappings in InitProfile.
        /// LoadMappingByLayout and SaveHotSpotData iterate it.
        /// </summary>
        public List<Mapping> mappLay;

        /// <summary>
        /// Profile.HotKeyLayers, captured when the profile changes. LoadMappingByLayout reads the
        /// entry for hkCurrentLayout, so that key must exist.
        /// </summary>
        private Dictionary<int, Mappings> hoKeyLay;
        /// <summary>
        /// IDs of mappings that were original before SwitchMapping gave them another action. A
        /// later swap can restore such a mapping to original when it receives its default action
        /// back. The list is cleared whenever InitProfile loads a different or forced profile.
        /// </summary>
        private readonly ObservableCollection<Guid> mapWasOrig = new ObservableCollection<Guid>();

        /// <summary>
        /// Each zone control exists only while the current profile's physical ID contains that
        /// family's PID substring. InitProfile creates or drops it, and the matching Load method
        /// places it in the listViewBack grid or clears that grid when it is null.
        /// </summary>
        public ApexLargeZones apexColorZones;
        public LORVETIALargeZones lorveTiaColorZones;
        public IXNORIXLargeZones ixnoRixColorZones;
        public MSIGEMonoLargeZones msiGEMonoColorZones;
        public MSIGEColorLargeZones msiGEColorColorZones;
        public DALMERALargeZones dalmeRaColorZones;
        /// <summary>
        /// Exists only while the profile's physical ID equals the one exact string tested in
        /// InitProfile. Its PropertyChanged event drives the device image, the hotspot filter and
        /// the auto-corner checkbox.
        /// </summary>
        public FreeDeviceModes freeDeviceModes;
        /// <summary>
        /// Set while InitProfile or ApplyFreeSettings change controls from code. The combo box,
        /// toggle and checkbox handlers still write settings then, but do not mark the parent as
        /// edited.
        /// </summary>
        private bool freeChangesNonInteractive;

        /// <summary>
        /// Recorded on the preview mouse-down so that HotSpot_MouseMove can measure how far the
        /// pointer moved before it starts a drag.
        /// </summary>
        private System.Windows.Point startPoint;
        /// <summary>
        /// The mapping under the pressed hotspot, or null. It is cleared on mouse-up and as soon as
        /// a drag starts, so one press starts at most one drag.
        /// </summary>
        private Mapping dragWhichMapping;

        #endregion

        /// <summary>
        /// loading becomes false only after InitializeComponent, so radio Checked events raised
        /// while the XAML loads do not change the layer. The GuiManager events are static and are
        /// removed again in UnregisterEvents when the window closes.
        /// </summary>
        public MainDevicePanel()
        {
            InitializeComponent();
            GuiManager.OnSkinChange += new EventHandler(GuiManager_OnSkinChange);
            GuiManager.OnCloseWindow += new EventHandler(GuiManager_OnCloseWindow);
            this.loading = false;
            listboxsas.Loaded += new RoutedEventHandler(listboxsas_Loaded);
        }

        /// <summary>
        /// Reset to false by InitProfile when the profile changes, and set true by
        /// listboxsas_Loaded. The settings overloads of the Load zone methods look up the
        /// listViewBack grid only while it is true.
        /// </summary>
        bool Listloaded = false;

        /// <summary>
        /// Needs parent.CurrentProfile.Profile to be set. The lowercase physical ID is tested
        /// against each family's PID substrings in turn. The first branch that matches sets
        /// Listloaded, so later branches skip, and that branch clears the grid and loads its zone
        /// control. If no family matches, nothing happens.
        /// </summary>
        private void listboxsas_Loaded(Object sender, RoutedEventArgs e)
        {
            if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202"))
            {
                if (!Listloaded)
                {
                    // The flag must be set before the load call, because
                    // LoadApexColorZones(ApexSettings) searches for the grid only while Listloaded
                    // is true. Without it the zone control would never be added. The same order
                    // holds in the branches below.
                    Listloaded = true;
                    ClearlistViewBack();
                    LoadApexColorZones();
                }
            }
            if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0303") ||
                parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0304"))
            {
                if (!Listloaded)
                {
                    Listloaded = true;
                    ClearlistViewBack();
                    LoadLORVETIAColorZones();
                }
            }
            if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0305") ||
                parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0306"))
            {
                if (!Listloaded)
                {
                    Listloaded = true;
                    ClearlistViewBack();
                    LoadMSIGEMonoColorZones();
                }
            }
            if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0307") ||
                parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0308"))
            {
                if (!Listloaded)
                {
                    Listloaded = true;
                    ClearlistViewBack();
                    LoadMSIGEColorColorZones();
                }
            }
            if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0309") ||
                parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030a"))
            {
                if (!Listloaded)
                {
                    Listloaded = true;
                    ClearlistViewBack();
                    LoadDALMERAColorZones();
                }
            }
            if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030b"))
            {
                if (!Listloaded)
                {
                    Listloaded = true;
                    ClearlistViewBack();
                    LoadIXNORIXColorZones();
                }
            }
        }

        /// <summary>
        /// Removing a delegate built from the same target and method detaches the earlier
        /// subscription. Without this, the static events would keep calling this panel after its
        /// window closes.
        /// </summary>
        void UnregisterEvents()
        {
            GuiManager.OnSkinChange -= new EventHandler(GuiManager_OnSkinChange);
            GuiManager.OnCloseWindow -= new EventHandler(GuiManager_OnCloseWindow);
        }

        void GuiManager_OnCloseWindow(object sender, EventArgs e)
        {
            UnregisterEvents();
        }

        /// <summary>
        /// The sender carries the new GuiSkin. InitProfile also calls this directly with
        /// GuiManager.currentSkin after it places listboxsas1. One skin value selects the D3 item
        /// style and panel. Every other skin uses the default pair, and for the exact free-device
        /// ID the item style is then replaced.
        /// </summary>
        void GuiManager_OnSkinChange(object sender, EventArgs e)
        {
            GuiSkin newSkin = (GuiSkin)sender;

            if (newSkin == GuiSkin.Diablo3)
            {
                this.listboxsas1.ItemContainerStyle = this.Resources["ListBoxItemStyleD3"] as System.Windows.Style;
                this.listboxsas1.ItemsPanel = this.Resources["myItemsPanelTemplate1D3"] as System.Windows.Controls.ItemsPanelTemplate;
            }
            else
            {
                this.listboxsas1.ItemContainerStyle = this.Resources["ListBoxItemStyle1"] as System.Windows.Style;
                this.listboxsas1.ItemsPanel = this.Resources["myItemsPanelTemplate1"] as System.Windows.Controls.ItemsPanelTemplate;

                if (this.parent.CurrentProfile != null && this.parent.CurrentProfile.Profile != null && this.parent.CurrentProfile.Profile.Device.PhysicalID == "VID_21038&PID_1412")
                {
                    this.listboxsas1.ItemContainerStyle = this.Resources["ListBoxItemStyleFree"] as System.Windows.Style;
                }
            }
        }

        /// <summary>
        /// Visits only the mappings in mappLay, and saves a mapping when either it or its action is
        /// dirty. mappLay is assigned in InitProfile, so call this after it.
        /// </summary>
        public void SaveHotSpotData()
        {
            foreach (Mapping m in mappLay)
            {
                if (m.Action.IsDirty || m.IsDirty)
                {
                    m.Save(true);
                }
            }
        }


        /// <summary>
        /// Depth-first search: each child is checked before its own subtree is searched, and the
        /// search then moves to the next sibling. It returns the first element of the requested
        /// type, or null if there is none.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                //child is thing
                if (child != null && child is childItem)
                    return (childItem)child;

                //child isn´t thing, look there
                childItem childOfChild = FindVisualChild<childItem>(child);
                if (childOfChild != null)
                    return childOfChild;
            }

            return null;
        }

        /// <summary>
        /// Resets the free-device hosting, chooses the border style, and reloads mappings when the
        /// profile, the layer or forceInit changes. It also refreshes the background and the hot
        /// key layers on a profile change, hosts listboxsas1 for the device type, reapplies the
        /// skin, and creates or drops the zone controls. A null p only clears the hosts and the
        /// filter.
        /// </summary>
        public void InitProfile(Profile p, bool forceInit)
        {
            freeChangesNonInteractive = true;
            // listboxsas1 can have only one logical parent. It is detached from both hosts here so
            // that the branch below can add it to the group box or to freeGrid without a parent
            // conflict.
            gblistboxsas1.Content = null;
            freeGrid.Children.Clear();
            VirtualBack.Children.Clear();
            // With 0, HotSpotFilter keeps only hotspots whose HotSpotType is 0, until
            // SetHotspotsFilter sets another value.
            _freeFilterSet = 0;

            if (p != null)
            {
                if (p.Device.PhysicalID == "VID_1038&PID_1311" || p.Device.PhysicalID == "VID_1038&PID_1330")
                {
                    listboxsasBor.SetResourceReference(Border.StyleProperty, "DeviceBackBorder");
                }
                else
                {
                    listboxsasBor.SetResourceReference(Border.StyleProperty, "DeviceBackBorderNone");
                }

                // For example, with the same profile and a layer change from 0 to 2, the mappings
                // reload but the background, hot key layers and mapWasOrig stay. A new profile or
                // forceInit also refreshes those.
                if (p != currentProfile || oldLayout != currentLayout || forceInit)
                {
                    mappLay = p.GetMappings(currentLayout);
                    oldLayout = currentLayout;

                    if (p != currentProfile || forceInit)
                    {
                        // Lets the next Loaded event of listboxsas reload the zone grid for the
                        // new profile.
                        Listloaded = false;

                        hoKeyLay = p.HotKeyLayers;
                        mapWasOrig.Clear();
                        currentProfile = p;

                        if (panelID == 0)   //background image
                        {
                            listboxsas.Tag = p.Device.DevicePicture.Images[0];
                        }
                        else   //Other window device image
                        {
                            String str = "pack://application:,,,/BrateNix;component/Themes/Images/Background2.PNG";
                            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
                            bitmap.BeginInit();
                            bitmap.UriSource = new Uri(str, UriKind.RelativeOrAbsolute);
                            bitmap.EndInit();
                            listboxsas.Tag = bitmap;
                        }
                    }
                }

                // The exact free-device ID gets a new FreeDeviceModes on every call. Checking
                // rbBtn runs rbBtn_Checked with the new object in place, and the auto-corner
                // checkbox stays hidden until a joystick tab is chosen.
                if (p.Device.PhysicalID == "VID_21038&PID_1412")
                {
                    freeDeviceModes = new FreeDeviceModes();
                    freeDeviceModes.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(freeDeviceModes_PropertyChanged);

                    rbBtn.IsChecked = true;
                    chAutoCorners.IsChecked = false;
                    chAutoCorners.Visibility = Visibility.Hidden;

                    // ApplyFreeSettings needs freeDeviceModes, which is why it runs only after
                    // that object is created above.
                    FREESettings s = p.Settings as FREESettings;
                    if (s!=null)
                    {
                        ApplyFreeSettings(s);

                        if (parent.freeSettingsPanel!=null)
                            parent.freeSettingsPanel.Load(s);
                    }

                    // Picks the picture image whose index is the FreeBtnTypeSet value. The list is
                    // then moved into the free-device grid.
                    SetDeviceImage(freeDeviceModes.FreeBtnTypeSet);
                    freeGrid.Children.Add(listboxsas1);
                }
                else
                {
                    // For other devices the list lives in the group box. Any FreeDeviceModes left
                    // from a free-device profile is unsubscribed and dropped, which turns the
                    // free-tab radio handlers into no-ops.
                    gblistboxsas1.Content = listboxsas1;
                    if(freeDeviceModes != null)
                    {
                        freeDeviceModes.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(freeDeviceModes_PropertyChanged);
                        freeDeviceModes = null;
                    }
                }

                // Reapplied here because listboxsas1 may have just moved, and because the exact-ID
                // style override depends on the profile that has just been loaded.
                GuiManager_OnSkinChange(GuiManager.currentSkin, null);
            }
            freeChangesNonInteractive = false;

            if (p == null)
                return;

            //Apex devices color zones
            if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202"))
            {
                // An existing zone control is kept when the new profile is in the same family. A
                // profile of another family nulls it, so LoadApexColorZones then clears the grid
                // instead. The blocks below follow the same rule for the other families.
                if (apexColorZones == null)
                {
                    apexColorZones = new ApexLargeZones();
                }
            }
            else if (apexColorZones != null)
            {
                apexColorZones = null;
            }

            //MSI color zones
            if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0303") ||
                p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0304"))
            {
                if (lorveTiaColorZones == null)
                {
                    lorveTiaColorZones = new LORVETIALargeZones();
                }
            }
            else if (lorveTiaColorZones != null)
            {
                lorveTiaColorZones = null;
            }
            if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_030b"))
            {
                if (ixnoRixColorZones == null)
                {
                    ixnoRixColorZones = new IXNORIXLargeZones();
                }
            }
            else if (ixnoRixColorZones != null)
            {
                ixnoRixColorZones = null;
            }
            if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0305") ||
                p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0306"))
            {
                if (msiGEMonoColorZones == null)
                {
                    msiGEMonoColorZones = new MSIGEMonoLargeZones();
                }
            }
            else if (msiGEMonoColorZones != null)
            {
                msiGEMonoColorZones = null;
            }
            if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0307") ||
                p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0308"))
            {
                if (msiGEColorColorZones == null)
                {
                    msiGEColorColorZones = new MSIGEColorLargeZones();
                }
            }
            else if (msiGEColorColorZones != null)
            {
                msiGEColorColorZones = null;
            }
            if (p.Device.PhysicalID.ToLowerInvariant().Contains("pid_0309") ||
                p.Device.PhysicalID.ToLowerInvariant().Contains("pid_030a"))
            {
                if (dalmeRaColorZones == null)
                {
                    dalmeRaColorZones = new DALMERALargeZones();
                }
            }
            else if (dalmeRaColorZones != null)
            {
                dalmeRaColorZones = null;
            }
        }

        /// <summary>
        /// Pushes stored settings into the controls while freeChangesNonInteractive is set. Setting
        /// SelectedItem raises the combo handlers, which write the item's tag value back into the
        /// settings without marking the parent edited. A stored value outside the three enum
        /// members leaves the combo selection unchanged but is still assigned to the mode.
        /// freeDeviceModes must not be null.
        /// </summary>
        public void ApplyFreeSettings(FREESettings settings)
        {
            freeChangesNonInteractive = true;
            FREESettings s =settings;
            if (s != null)
            {
                MouseKeyboardModeToggleButton.IsChecked = s.SSEMode;

                switch ((FreeConstants.DirectionalAdjustmentModeEnum)(s.LeftJoystickType))
                {
                    case FreeConstants.DirectionalAdjustmentModeEnum.FourDir:
                        CmbLJoy.SelectedItem = cmbiL4dir;
                        break;
                    case FreeConstants.DirectionalAdjustmentModeEnum.EightDir:
                        CmbLJoy.SelectedItem = cmbiL8dir;
                        break;
                    case FreeConstants.DirectionalAdjustmentModeEnum.Mouse:
                        CmbLJoy.SelectedItem = cmbiLMouse;
                        break;
                }
                // Changing this mode raises PropertyChanged on freeDeviceModes, which in turn
                // raises OnJoystickModeChanged.
                freeDeviceModes.FreeLeftJoyModeSet = (FreeConstants.DirectionalAdjustmentModeEnum)s.LeftJoystickType;

                switch ((FreeConstants.DirectionalAdjustmentModeEnum)(s.RightJoystickType))
                {
                    case FreeConstants.DirectionalAdjustmentModeEnum.FourDir:
                        CmbRJoy.SelectedItem = cmbiR4dir;
                        break;
                    case FreeConstants.DirectionalAdjustmentModeEnum.EightDir:
                        CmbRJoy.SelectedItem = cmbiR8dir;
                        break;
                    case FreeConstants.DirectionalAdjustmentModeEnum.Mouse:
                        CmbRJoy.SelectedItem = cmbiRMouse;
                        break;
                }
                freeDeviceModes.FreeRightJoyModeSet = (FreeConstants.DirectionalAdjustmentModeEnum)s.RightJoystickType;
            }

            freeChangesNonInteractive = false;
        }

        /// <summary>
        /// Sorts each hotspot into a group for HotSpotFilter, working from the picture hotspot
        /// whose Id equals the mapping's HotspotID. Types 1–4 become 1, 5–8 become 2, 11–14 become
        /// 4, 15–18 become 5, and 0 stays 0; any other type leaves HotSpotType unchanged. For
        /// example, picture type 13 gives HotSpotType 4. It returns early if either list is empty.
        /// </summary>
        void PrepareFreeHotspots()
        {
            DeviceHotSpots dhs = (DeviceHotSpots)DeviceHotSpotList.Data;
            List<Hotspot> spots = parent.CurrentProfile.Profile.Device.DevicePicture.Hotspots;

            if ((dhs.Count == 0) || (spots.Count == 0))
                return;

            foreach (Hotspot hotspot in spots)
            {
                foreach (HotSpot spot in dhs)
                {
                    if (spot.MappingObj.HotspotID == hotspot.Id)
                    {
                        switch ((int)hotspot.Type)
                        {
                            case 0: //not defined
                                spot.HotSpotType = 0;
                                break;
                            case 1:  //stick not pressed
                            case 2:
                            case 3:
                            case 4:
                                spot.HotSpotType = 1;
                                break;
                            case 5:  //stick pressed
                            case 6:
                            case 7:
                            case 8:
                                spot.HotSpotType = 2;
                                break;
                            case 11:  //thumb stick not pressed
                            case 12:
                            case 13:
                            case 14:
                                spot.HotSpotType = 4;
                                break;
                            case 15:  //thumb stick pressed
                            case 16:
                            case 17:
                            case 18:
                                spot.HotSpotType = 5;
                                break;
                        }

                        // Only the first collection entry with a matching HotspotID is updated for
                        // each picture hotspot.
                        break;
                    }                    
                }
            }
            dhs = null;
            spots = null;
        }

        int _freeFilterSet = 0;
        /// <summary>
        /// With _freeFilterSet at LJoy8, types 1 and 2 pass; with RJoy8, types 4 and 5 pass. For
        /// any other value a hotspot passes only when its HotSpotType equals the integer value of
        /// _freeFilterSet, so a filter of 0 keeps only type 0. Every item must be a HotSpot.
        /// </summary>
        bool HotSpotFilter(object item)
        {
            Boolean res = false;

            HotSpot hs = item as HotSpot;
            if (_freeFilterSet == (int)FreeBtnType.LJoy8)
            {
                res = hs.HotSpotType == 2 || hs.HotSpotType == 1;
            }
            else if (_freeFilterSet == (int)FreeBtnType.RJoy8)
            {
                res = hs.HotSpotType == 5 || hs.HotSpotType == 4;
            }
            else
            {
                res = hs.HotSpotType == _freeFilterSet;
            }

            return res;
        }

        /// <summary>
        /// A change of FreeBtnTypeSet swaps the image, filter and auto corners, stores the current
        /// tab in user settings, closes the editor and clears the selection. A joystick mode change
        /// is forwarded through OnJoystickModeChanged. A tab change only refreshes the auto
        /// corners.
        /// </summary>
        void freeDeviceModes_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("FreeBtnTypeSet"))
            {
                FreeDeviceModes fdm = sender as FreeDeviceModes;
                if (fdm != null)
                {
                    SetDeviceImage(fdm.FreeBtnTypeSet);
                    SetHotspotsFilter(fdm.FreeBtnTypeSet);
                    SetFreeAutoCorners(fdm.FreeBtnTypeSet);

                    // LoadMappingByLayout reads this stored value back to check the matching tab
                    // radio button after a reload.
                    Properties.Settings.Default.FreeTabSet = (int)fdm.FreeDeviceTabSet;
                    Properties.Settings.Default.Save();
                }

                parent.ShowEditorInPanel(null);
                SelectKey(-1);
            }
            else if (e.PropertyName.Equals("FreeLeftJoyModeSet") || e.PropertyName.Equals("FreeRightJoyModeSet"))
            {
                if (OnJoystickModeChanged != null)
                    OnJoystickModeChanged(this, new EventArgs());
            }
            else if (e.PropertyName.Equals("FreeDeviceTabSet"))
            {
                FreeDeviceModes fdp = sender as FreeDeviceModes;
                if (fdp != null)
                {
                    SetFreeAutoCorners(fdp.FreeBtnTypeSet);
                }
            }
        }

        /// <summary>
        /// The checkbox is shown only for the LJoy8 and RJoy8 tabs, and shows that side's saved
        /// flag; it is touched only when the profile has FREESettings. The spot pass always runs,
        /// using the checkbox's current state. Only type 2 spots on LJoy8, or type 5 spots on
        /// RJoy8, become auto corners while the box is checked; every other spot is cleared.
        /// </summary>
        private void SetFreeAutoCorners(FreeBtnType freeBtnType)
        {
            if (parent.CurrentProfile.Profile != null)
            {
                FREESettings s = parent.CurrentProfile.Profile.Settings as FREESettings;
                if (s != null)
                {
                    if (freeBtnType == FreeBtnType.LJoy8)
                    {
                        chAutoCorners.Visibility = Visibility.Visible;
                        chAutoCorners.IsChecked = s.LeftJoystickAutoCorners;
                    }
                    else if (freeBtnType == FreeBtnType.RJoy8)
                    {
                        chAutoCorners.Visibility = Visibility.Visible;
                        chAutoCorners.IsChecked = s.RightJoystickAutoCorners;
                    }
                    else
                    {
                        chAutoCorners.Visibility = Visibility.Hidden;
                    }
                }
            }

            DeviceHotSpots dhs = (DeviceHotSpots)DeviceHotSpotList.Data;
            if (dhs.Count == 0)
                return;

            foreach (HotSpot spot in dhs)
            {
                if ((freeBtnType == FreeBtnType.LJoy8 && spot.HotSpotType == 2) && (chAutoCorners.IsChecked == true))
                {
                    spot.FreeAutoCorner = true;
                }
                else if ((freeBtnType == FreeBtnType.RJoy8 && spot.HotSpotType == 5) && (chAutoCorners.IsChecked == true))
                {
                    spot.FreeAutoCorner = true;
                }
                else
                {
                    spot.FreeAutoCorner = false;
                }
            }
        }

        /// <summary>
        /// Assigning Filter makes the collection view refresh, so the new _freeFilterSet takes
        /// effect immediately. Nothing happens if listboxsas1 has no default view.
        /// </summary>
        private void SetHotspotsFilter(FreeBtnType freeBtnType)
        {
            _freeFilterSet = (int)freeBtnType;

            System.Windows.Data.ListCollectionView view = (System.Windows.Data.ListCollectionView)CollectionViewSource.GetDefaultView(listboxsas1.ItemsSource);
            if (view != null)
                view.Filter = HotSpotFilter;
        }

        /// <summary>
        /// The enum's integer value is used directly as an image index, so the device picture needs
        /// an image for every FreeBtnType value used. Nothing changes when there is no current
        /// profile.
        /// </summary>
        private void SetDeviceImage(FreeBtnType freeBtnType)
        {
            int index = (int)freeBtnType;
            if (parent.CurrentProfile.Profile != null)
            {
                listboxsas.Tag = parent.CurrentProfile.Profile.Device.DevicePicture.Images[index];
            }
        }

        #region ApexLargeZones

        //this function will load apex Zone grid
        public void LoadApexColorZones(ApexSettings settings)
        {
            Grid listView = null;

            if (Listloaded)
            {
                Border bor = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                DependencyObject DO = VisualTreeHelper.GetChild(bor, 0);
                listView = MainGuiWindow.FindVisualChildByName<Grid>(DO, "listViewBack");
            }

            if (apexColorZones != null)
            {
                Apex.ColorZonesLarge czl = (Apex.ColorZonesLarge)apexColorZones.ColorsZoneListLarge.Data;
                czl.ManualUpdate((uint)currentLayout, settings);

                if (listView != null)
                {
                    if (listView.Children.Count == 0)
                    {
                        listView.Children.Add(apexColorZones);
                    }
                }
            }
            else
            {
                if (listView != null)
                {
                    listView.Children.Clear();
                }
            }
        }

        /// <summary>
        /// Case-insensitive, this matches the same IDs as the ToLowerInvariant tests elsewhere. The
        /// as cast yields null when the settings have a different type, and that null is passed on
        /// to the overload.
        /// </summary>
        public void LoadApexColorZones()
        {
            if (parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_1202", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                if (parent.CurrentProfile.Profile.Settings != null)
                {
                    LoadApexColorZones(parent.CurrentProfile.Profile.Settings as ApexSettings);
                }
            }
        }

        /// <summary>
        /// The template lookup is wrapped in a catch because VisualTreeHelper.GetChild throws when
        /// the requested child does not exist, for example before the template is applied. In that
        /// case no grid is found and nothing is cleared.
        /// </summary>
        public void ClearlistViewBack()
        {
            Grid listView = null;
            try
            {
                Border bor = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                DependencyObject DO = VisualTreeHelper.GetChild(bor, 0);
                listView = MainGuiWindow.FindVisualChildByName<Grid>(DO, "listViewBack");
            }
            catch (Exception)
            {
                
            }

            if (listView != null)
            {
                listView.Children.Clear();
            }
        }
        #endregion

        #region LORVETIALargeZones

        //this function will load MSI GT70 device Zone grid
        public void LoadLORVETIAColorZones(LORVETIASettings settings)
        {
            Grid listView = null;

            if (Listloaded)
            {
                Border bor = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                DependencyObject DO = VisualTreeHelper.GetChild(bor, 0);
                listView = MainGuiWindow.FindVisualChildByName<Grid>(DO, "listViewBack");
            }

            if (lorveTiaColorZones != null)
            {
                LORVETIA.ColorZonesLarge czl = (LORVETIA.ColorZonesLarge)lorveTiaColorZones.ColorsZoneListLarge.Data;
                czl.ManualUpdate((uint)currentLayout, settings);

                if (listView != null)
                {
                    if (listView.Children.Count == 0)
                    {
                        listView.Children.Add(lorveTiaColorZones);
                    }
                }
            }
            else
            {
                if (listView != null)
                {
                    listView.Children.Clear();
                }
            }
        }

        /// <summary>
        /// Matches either of two PID substrings case-insensitively. Nothing happens when the
        /// profile has no settings.
        /// </summary>
        public void LoadLORVETIAColorZones()
        {
            if (parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_0303", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_0304", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                if (parent.CurrentProfile.Profile.Settings != null)
                {
                    LoadLORVETIAColorZones(parent.CurrentProfile.Profile.Settings as LORVETIASettings);
                }
            }
        }
        #endregion

        #region IXNORIXLargeZones

        //this function will load MSI GT72 device Zone grid
        public void LoadIXNORIXColorZones(IXNORIXSettings settings)
        {
            Grid listView = null;

            if (Listloaded)
            {
                Border bor = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                DependencyObject DO = VisualTreeHelper.GetChild(bor, 0);
                listView = MainGuiWindow.FindVisualChildByName<Grid>(DO, "listViewBack");
            }

            if (ixnoRixColorZones != null)
            {
                IXNORIX.ColorZonesLarge czl = (IXNORIX.ColorZonesLarge)ixnoRixColorZones.ColorsZoneListLarge.Data;
                czl.ManualUpdate((uint)currentLayout, settings);

                if (listView != null)
                {
                    if (listView.Children.Count == 0)
                    {
                        listView.Children.Add(ixnoRixColorZones);
                    }
                }
            }
            else
            {
                if (listView != null)
                {
                    listView.Children.Clear();
                }
            }
        }

        public void LoadIXNORIXColorZones()
        {
            if (parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_030b", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                if (parent.CurrentProfile.Profile.Settings != null)
                {
                    LoadIXNORIXColorZones(parent.CurrentProfile.Profile.Settings as IXNORIXSettings);
                }
            }
        }
        #endregion

        #region MSIGEMonoLargeZones

        //this function will load MSI GE Mono device Zone grid
        public void LoadMSIGEMonoColorZones(MSIGEMonoSettings settings)
        {
            Grid listView = null;

            if (Listloaded)
            {
                Border bor = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                DependencyObject DO = VisualTreeHelper.GetChild(bor, 0);
                listView = MainGuiWindow.FindVisualChildByName<Grid>(DO, "listViewBack");
            }

            if (msiGEMonoColorZones != null)
            {
                MSIGEMono.ColorZonesLarge czl = (MSIGEMono.ColorZonesLarge)msiGEMonoColorZones.ColorsZoneListLarge.Data;
                czl.ManualUpdate((uint)currentLayout, settings);

                if (listView != null)
                {
                    if (listView.Children.Count == 0)
                    {
                        listView.Children.Add(msiGEMonoColorZones);
                    }
                }
            }
            else
            {
                if (listView != null)
                {
                    listView.Children.Clear();
                }
            }
        }

        public void LoadMSIGEMonoColorZones()
        {
            if (parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_0305", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_0306", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                if (parent.CurrentProfile.Profile.Settings != null)
                {
                    LoadMSIGEMonoColorZones(parent.CurrentProfile.Profile.Settings as MSIGEMonoSettings);
                }
            }
        }
        #endregion

        #region MSIGEColorLargeZones

        //this function will load MSI GE Color device Zone grid
        public void LoadMSIGEColorColorZones(MSIGEColorSettings settings)
        {
            Grid listView = null;

            if (Listloaded)
            {
                Border bor = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                DependencyObject DO = VisualTreeHelper.GetChild(bor, 0);
                listView = MainGuiWindow.FindVisualChildByName<Grid>(DO, "listViewBack");
            }

            if (msiGEColorColorZones != null)
            {
                MSIGEColor.ColorZonesLarge czl = (MSIGEColor.ColorZonesLarge)msiGEColorColorZones.ColorsZoneListLarge.Data;
                czl.ManualUpdate((uint)currentLayout, settings);

                if (listView != null)
                {
                    if (listView.Children.Count == 0)
                    {
                        listView.Children.Add(msiGEColorColorZones);
                    }
                }
            }
            else
            {
                if (listView != null)
                {
                    listView.Children.Clear();
                }
            }
        }

        public void LoadMSIGEColorColorZones()
        {
            if (parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_0307", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_0308", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                if (parent.CurrentProfile.Profile.Settings != null)
                {
                    LoadMSIGEColorColorZones(parent.CurrentProfile.Profile.Settings as MSIGEColorSettings);
                }
            }
        }
        #endregion

        #region DALMERALargeZones

        //this function will load MSI GS device Zone grid
        public void LoadDALMERAColorZones(DALMERASettings settings)
        {
            Grid listView = null;

            if (Listloaded)
            {
                Border bor = (Border)VisualTreeHelper.GetChild(listboxsas, 0);
                DependencyObject DO = VisualTreeHelper.GetChild(bor, 0);
                listView = MainGuiWindow.FindVisualChildByName<Grid>(DO, "listViewBack");
            }

            if (dalmeRaColorZones != null)
            {
                DALMERA.ColorZonesLarge czl = (DALMERA.ColorZonesLarge)dalmeRaColorZones.ColorsZoneListLarge.Data;
                czl.ManualUpdate((uint)currentLayout, settings);

                if (listView != null)
                {
                    if (listView.Children.Count == 0)
                    {
                        listView.Children.Add(dalmeRaColorZones);
                    }
                }
            }
            else
            {
                if (listView != null)
                {
                    listView.Children.Clear();
                }
            }
        }

        public void LoadDALMERAColorZones()
        {
            if (parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_0309", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                parent.CurrentProfile.Profile.Device.PhysicalID.IndexOf("pid_030a", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                if (parent.CurrentProfile.Profile.Settings != null)
                {
                    LoadDALMERAColorZones(parent.CurrentProfile.Profile.Settings as DALMERASettings);
                }
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the hotspot collection from mappLay and then the hot key layer. It applies the
        /// free-device grouping, sort and filter, restores the saved free tab, and loads the zone
        /// grid of the matching family or clears it. Resetting updatedSkin to -1 makes the next
        /// layout pass measure the labels of the new hotspots.
        /// </summary>
        public void LoadMappingByLayout()
        {
            DeviceHotSpots dhs = (DeviceHotSpots)DeviceHotSpotList.Data;
            dhs.Clear();
            dhs.IsLeftHand = false;
            updatedSkin = -1;
            if (mappLay != null)
            {
                foreach (Mapping m in mappLay)
                {
                    //Get its mirrored value
                    if ((parent.CurrentProfile != null) && (parent.CurrentProfile.Profile.IfCanBeLeftHanded))
                    {
                        Mapping mir = null;
                        Guid mirID = parent.CurrentProfile.Profile.GetMirroredMappingID(m.ID);
                        foreach (Mapping maa in mappLay)
                        {
                            if (maa.ID == mirID)
                            {
                                mir = maa;
                                break;
                            }
                        }

                        dhs.ManualUpdate(m, mir);
                    }
                    else
                    {
                        dhs.ManualUpdate(m, false);
                    }
                }

                // IsLeftHand is set only after every hotspot is added. Profiles that cannot be
                // left-handed keep the false set above.
                if ((parent.CurrentProfile != null) && (parent.CurrentProfile.Profile.IfCanBeLeftHanded))
                {
                    dhs.IsLeftHand = parent.CurrentProfile.Profile.IsLeftHanded;
                }
            }
           
            if (hoKeyLay != null)
            {
                // The dictionary indexer requires hkCurrentLayout to be a key of hoKeyLay, and the
                // value must be a List<Mapping> for this cast to succeed.
                List<Mapping> lhk = (List<Mapping>)hoKeyLay[hkCurrentLayout];

                foreach (Mapping m in lhk)
                {
                    dhs.ManualUpdate(m, false);
                }
            }

            PrepareFreeHotspots();

            // Items are ordered by HotspotComparer and filtered by the current _freeFilterSet.
            // Refresh applies both to the rebuilt collection.
            ListCollectionView lview = (ListCollectionView)CollectionViewSource.GetDefaultView(listboxsas.ItemsSource);
            lview.CustomSort = new HotspotComparer();
            lview.Filter = HotSpotFilter;
            lview.Refresh();

            // Checking a radio button runs its Checked handler, which only updates freeDeviceModes
            // when it exists. For other devices this only sets the radio state.
            if (Properties.Settings.Default.FreeTabSet == (int)FreeDeviceTabMode.Button)
            {
                rbBtn.IsChecked = true;
            }
            else if ((int)FreeDeviceTabMode.LeftJoy == Properties.Settings.Default.FreeTabSet)
            {
                rbLJoy.IsChecked = true;
            }
            else if ((int)FreeDeviceTabMode.RightJoy == Properties.Settings.Default.FreeTabSet)
            {
                rbRJoy.IsChecked = true;
            }

            if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202"))
            {
                LoadApexColorZones();
            }
            //MSI color zones
            else if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0303") ||
                parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0304"))
            {
                LoadLORVETIAColorZones();
            }
            else if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0305") ||
                parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0306"))
            {
                LoadMSIGEMonoColorZones();
            }
            else if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0307") ||
                parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0308"))
            {
                LoadMSIGEColorColorZones();
            }
            else if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0309") ||
                parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030a"))
            {
                LoadDALMERAColorZones();
            }
            else if (parent.CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030b"))
            {
                LoadIXNORIXColorZones();
            }
            else
            {
                ClearlistViewBack();
            }
        }


        /// <summary>
        /// OnHotSpotSelected is raised with the selected mapping as sender, and with the selection
        /// arguments only after a drop. OnLayoutSelection is raised with null arguments after a
        /// layer change, and OnJoystickModeChanged after a joystick mode change.
        /// </summary>
        public event EventHandler OnHotSpotSelected;
        public event EventHandler OnLayoutSelection;
        public event EventHandler OnCurrentHotSpot;
        public event EventHandler OnJoystickModeChanged;


        private HotSpot currHS;
        /// <summary>
        /// Set from the list selection and cleared by SelectKey(int) or by an empty selection.
        /// </summary>
        public HotSpot CurrentHotSpot
        {
            get { return currHS; }
            set { currHS = value; }
        }

        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Copies the index selected in listboxsas1 onto listboxsas, which then raises its own
        /// selection handlers. Because the copy is by index, it selects the item at the same
        /// position in listboxsas.
        /// </summary>
        private void keylist_SelectionChanged1(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.Primitives.Selector lb = sender as System.Windows.Controls.Primitives.Selector;
            if ((lb.SelectedItem != null) && (listboxsas.SelectedIndex != listboxsas1.SelectedIndex))
            {
                listboxsas.SelectedIndex = listboxsas1.SelectedIndex;
            }
            lb = null;
        }

        /// <summary>
        /// Forwards only non-null selections. A cleared selection here leaves CurrentHotSpot
        /// unchanged.
        /// </summary>
        private void keylist_SelectionChanged0(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.Primitives.Selector lb = sender as System.Windows.Controls.Primitives.Selector;
            if (lb.SelectedItem != null)
                keylist_SelectionChanged(sender, e);
            lb = null;
        }

        /// <summary>
        /// Runs while Huck(true) keeps it attached to listboxsas. After a drop, FromDrag makes it
        /// pass the event arguments once and then reset the flag. Otherwise null is passed, which
        /// lets the receiver tell a drop-made selection from a click.
        /// </summary>
        private void keylist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.Primitives.Selector lb = sender as System.Windows.Controls.Primitives.Selector;

            if (lb.SelectedItem != null)
            {
                CurrentHotSpot = lb.SelectedItem as HotSpot;
                if (fromDrag)
                {
                    OnHotSpotSelected(currHS.MappingObj, e);
                    fromDrag = false;
                }
                else
                {
                    OnHotSpotSelected(currHS.MappingObj, null);
                }
            }
            else
            {
                CurrentHotSpot = null;
            }
            lb = null;
        }

        private bool fromDrag = false;
        public bool FromDrag
        {
            get { return fromDrag; }
            set { fromDrag = value; }
        }

        private void ListViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void ListViewItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// -1 clears both lists. CurrentHotSpot is nulled afterwards because the selection handlers
        /// may have changed it during the index changes.
        /// </summary>
        public void SelectKey(int i)
        {
            listboxsas1.SelectedIndex = i;
            listboxsas.SelectedIndex = i;
            CurrentHotSpot = null;
        }

        /// <summary>
        /// A null argument leaves the selection as it is.
        /// </summary>
        public void SelectKey(HotSpot HS)
        {
            if (HS != null)
                listboxsas.SelectedItem = HS;
        }

        /// <summary>
        /// Matches the hotspot's own ID. The index counts positions in listboxsas.Items, which
        /// follow the view's sort and filter. No match leaves the selection unchanged.
        /// </summary>
        public void SelectKey(Guid id)
        {
            Int32 i = 0;
            foreach (HotSpot spot in listboxsas.Items)
            {
                if (spot.ID == id)
                {
                    listboxsas.SelectedIndex = i;
                    break;
                }
                i++;
            }
        }

        //This should be used after action change
        public void SelectKeyByHotspotID(Guid id)
        {
            Int32 i = 0;
            foreach (HotSpot spot in listboxsas.Items)
            {
                if (spot.MappingObj.HotspotID == id)
                {
                    listboxsas.SelectedIndex = i;
                    break;
                }
                i++;
            }
        }

        /// <summary>
        /// Searches only the items shown by listboxsas, so a hotspot hidden by the filter gives
        /// null.
        /// </summary>
        public HotSpot FindHotSpot(Guid Hid)
        {
            HotSpot RetVal = null;

            foreach (HotSpot spot in listboxsas.Items)
            {
                if (spot.ID == Hid)
                {
                    RetVal = spot;
                    break;
                }
            }

            return RetVal;
        }


        #region drag -drop
        /// <summary>
        /// Starts a drag only while the left button is down, a source mapping was recorded, and the
        /// pointer has moved past the system drag distance on either axis. For example, with a
        /// threshold of 4, a move of (3, 5) starts a drag because Y exceeds it. The source is
        /// cleared before DoDragDrop, which returns only when the drag ends; any exception is
        /// logged.
        /// </summary>
        private void HotSpot_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Point mousePos = e.GetPosition(null);
            System.Windows.Vector diff = startPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Grid grd = sender as Grid;

                // Check for drag-threshold
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    if (dragWhichMapping != null)
                    {
                        DataObject data1 = new DataObject("hotspot", dragWhichMapping); // Initialize the drag & drop operation
                        dragWhichMapping = null;
                        try
                        {
                            DragDrop.DoDragDrop(grd, data1, DragDropEffects.Move);
                        }
                        catch (Exception ex)
                        {
                            LogWriter.LogSystem(ex.ToString()); 
                        }    
                    }
                }
            }
        }

        /// <summary>
        /// Returns current itself when it already has type T; otherwise it walks parent links up to
        /// the root and returns null when no ancestor matches.
        /// </summary>
        static T FindAnchestor<T>(DependencyObject current)
    where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }


        /// <summary>
        /// A "hotspot" payload exchanges actions between the source and target mappings. A
        /// "free_action" payload puts the dragged action on the target. The drop is cancelled when
        /// parent.showWoWWarning returns false, and it does nothing when data or mappings are
        /// missing or both mappings refer to the same picture hotspot.
        /// </summary>
        private void HotSpot_Drop(object sender, DragEventArgs e)
        {
            if (!parent.showWoWWarning())
            {
                return;
            }

            if (e.Data == null)
                return;

            //Control of hotspot mapping drop
            if (e.Data.GetDataPresent("hotspot"))
            {
                Grid grd = sender as Grid;

                Mapping ma = e.Data.GetData("hotspot") as Mapping; //Contains source mapping
                Mapping mc = grd.Tag as Mapping;  //contains target mapping

                #region check values
                //If either mapping is null then nothing
                if (ma == null)
                {
                    return;
                }

                if (mc == null)
                {
                    return;
                }

                //If either action mapping is null then nothing
                if (ma.Action == null)
                {
                    return;
                }

                if (mc.Action == null)
                {
                    return;
                }
                #endregion check values

                // Each side's layer is the hot key layer when IsHotKey is set, otherwise the
                // normal layer shown.
                Int32 maL = 0;
                Int32 mcL = 0;

                if (ma.IsHotKey)
                {
                    maL = hkCurrentLayout;
                }
                else
                {
                    maL = currentLayout;
                }

                if (mc.IsHotKey)
                {
                    mcL = hkCurrentLayout;
                }
                else
                {
                    mcL = currentLayout;
                }

                //Are mapping values different
                if (ma.HotspotID != mc.HotspotID)
                {
                    // When either mapping's Alternator differs from its shown layer, the mapping
                    // objects are handled in this branch. When both already belong to the shown
                    // layers, SwitchMapping swaps the actions in place.
                    if ((maL != ma.Alternator) || (mcL != mc.Alternator))
                    {
                        DeviceHotSpots dhs = (DeviceHotSpots)DeviceHotSpotList.Data;

                        //Get spot from source mapping
                        Mapping ma1 = ma;
                        // A non-hotkey source from another layer is replaced by a copy from
                        // parent.CreateEmptyMaping that carries its action. The copy is added to
                        // the layer at its own Alternator only when the target's action ID is not
                        // Guid.Empty.
                        if (!ma.IsHotKey && (ma.Alternator != maL))
                        {
                            //Create new mapping
                            ma1 = parent.CreateEmptyMaping(ma);
                            ma1.Action = ma.Action;

                            if (mc.Action.ID != Guid.Empty)
                                parent.CurrentProfile.Profile.Layers[ma1.Alternator].Add(ma1);
                        }

                        //find default hotspot for maping
                        HotSpot hs_ma = dhs.FindHotSpot(ma);
                     
                        //get dest mapping
                        Mapping mc1 = mc;
                        // The target gets the same treatment, but its copy is always added to the
                        // profile layer.
                        if (!mc.IsHotKey && (mc.Alternator != mcL))
                        {    
                            //Create new mapping
                            mc1 = parent.CreateEmptyMaping(mc);
                            mc1.Action = mc.Action;

                            parent.CurrentProfile.Profile.Layers[mc1.Alternator].Add(mc1);
                        }

                        //find default hotspot for maping
                        HotSpot hs_mc = dhs.FindHotSpot(mc);    

                        // The source's action is kept here before ma1.Action is overwritten,
                        // because it is the value the target receives.
                        Action a1 = ma1.Action;

                        if (ma.IsHotKey)
                        {
                            a1.IsDirty = true;
                        }

                        //copy action 
                        if (mc.Action.ID != Guid.Empty)
                        {
                            //action.Macro value can be null at start;
                            ma1.Action = mc.Action;

                            if (mc.IsHotKey)
                            {
                                ma1.Action.IsDirty = true;
                            }
                            ma1.IsOriginal = false;
                            ma1.IsDirty = true;
                        }

                        mc1.Action = a1;
                        mc1.IsOriginal = false;
                        mc1.IsDirty = true;


                        // The source hotspot is pointed at the new mapping when its shown action
                        // differs, or when the target is not a hot key.
                        if ((hs_ma.MappingObj.Action.ID != ma1.Action.ID) || (!mc1.IsHotKey))
                        {
                            hs_ma.MappingObj = ma1;
                        }

                        hs_mc.MappingObj = mc1;

                        // FromDrag makes the selection change that follows pass its event
                        // arguments to OnHotSpotSelected.
                        FromDrag = true;
                        listboxsas.SelectedValue = hs_mc;
                    }
                    else
                    {                        
                        FromDrag = true;
                        // Clearing the index first makes the selection that follows raise
                        // SelectionChanged even when the target is already at that index.
                        listboxsas.SelectedIndex = -1;
                        SelectKey(SwitchMapping(ma, mc));
                    }
                }
            }
            else if (e.Data.GetDataPresent("free_action")) //Control of free action (changing calculation type) drop
            {
                Grid grd = sender as Grid;
                Action a = e.Data.GetData("free_action") as Action;

                Mapping ds = grd.Tag as Mapping;  //contains target mapping
                if (a == null)
                {
                    return;
                }
                if (ds == null)
                {
                    return;
                }
                if (ds.Action == null)
                {
                    return;
                }

                // A target from another layer is not edited. A new mapping with the dropped action
                // is added to the profile layer, and the target's hotspot is pointed at it.
                if ((currentLayout != ds.Alternator))
                {
                    DeviceHotSpots dhs = (DeviceHotSpots)DeviceHotSpotList.Data;

                    Mapping mnew = parent.CreateEmptyMaping(ds);
                    mnew.Action = a;
                    parent.CurrentProfile.Profile.Layers[mnew.Alternator].Add(mnew);

                    HotSpot spot = dhs.FindHotSpot(ds);        //find default hotspot for drop position 
                    spot.MappingObj = mnew;

                    FromDrag = true;
                    listboxsas.SelectedIndex = -1;
                    listboxsas.SelectedValue = spot;

                    return;
                }

                // On the shown layer the mapping is edited in place: it gets the action, becomes
                // dirty and not original, its hotspot redraws through AplyNewValues, and any
                // deleted mark is cleared.
                ds.Action = a;
                ds.IsDirty = true;
                ds.IsOriginal = false;

                DeviceHotSpots d = (DeviceHotSpots)DeviceHotSpotList.Data;
                HotSpot s = d.FindHotSpot(ds);
                s.AplyNewValues(ds.Action);
                ds.IsDeleted = false;
                
                FromDrag = true;
                listboxsas.SelectedIndex = -1;
                listboxsas.SelectedValue = s;
            }
        }


        /// <summary>
        /// Finds the visible hotspots of ma and mc, then exchanges their actions. It returns the
        /// target hotspot, or null when either hotspot is not shown or an exception is logged.
        /// </summary>
        HotSpot SwitchMapping(Mapping ma, Mapping mc)
        {
            HotSpot found = null;
            try
            {
                HotSpot sourceSpot = null, targetSpot = null;
                Int32 found_hotspots = 0;
                Int32 i = 0;

                foreach (HotSpot spot in listboxsas.Items)
                {
                    if (spot.MappingObj.ID == ma.ID)
                    {
                        //Changing spot
                        sourceSpot = spot;
                        found_hotspots++;
                    }
                    else if (spot.MappingObj.ID == mc.ID)
                    {
                        targetSpot = spot;
                        found_hotspots++;
                    }

                    i++;

                    //If we have found both, changing one and the changing to one we exit
                    if (found_hotspots >= 2)
                    {
                        Action a1 = ma.Action;

                        if (ma.IsHotKey)
                        {
                            a1.IsDirty = true;
                        }

                        Boolean restored = false;

                        // An original mapping's ID is moved to the end of mapWasOrig; removing it
                        // first avoids a duplicate entry. Example: A is original with default X
                        // and holds X, B holds Y. A swap gives A the action Y, records A, and
                        // marks A dirty.
                        if (ma.IsOriginal)
                        {
                            mapWasOrig.Remove(ma.ID);
                            mapWasOrig.Add(ma.ID);
                            ma.IsDirty = true;
                        }
                        else
                        {
                            // Swapping back gives A the action X. If X equals A's DefaultAction
                            // and X's state is Default, A is restored: it is not dirty, becomes
                            // original again, and its ID leaves the list.
                            Int32 index = mapWasOrig.IndexOf(ma.ID);

                            if (index != -1)
                            {
                                if ((ma.DefaultAction.ID == mc.Action.ID) && (mc.Action.State == ActionStateEnum.Default))
                                {
                                    ma.IsDirty = false;
                                    ma.IsOriginal = true;
                                    mapWasOrig.RemoveAt(index);
                                    restored = true;
                                }
                                else
                                {
                                    ma.IsDirty = true;
                                }
                            }
                            else
                            {
                                ma.IsDirty = true;
                            }
                        }

                        ma.Action = mc.Action;
                        // The restored flag is set only for the duration of AplyNewValues, so the
                        // hotspot can treat this refresh as a return to the original mapping.
                        sourceSpot.RestoreMappToOriginal = restored;
                        sourceSpot.AplyNewValues(ma.Action);
                        sourceSpot.RestoreMappToOriginal = false;

                        // The target goes through the same tracking, comparing its default with
                        // the source's former action a1.
                        restored = false;
                        if (mc.IsOriginal)
                        {
                            mapWasOrig.Remove(mc.ID);
                            mapWasOrig.Add(mc.ID);
                            mc.IsDirty = true;
                        }
                        else
                        {
                            Int32 index = mapWasOrig.IndexOf(mc.ID);
                            if (index != -1)
                            {
                                if ((mc.DefaultAction.ID == a1.ID) && (a1.State == ActionStateEnum.Default))
                                {
                                    mc.IsDirty = false;
                                    mc.IsOriginal = true;
                                    mapWasOrig.RemoveAt(index);
                                    restored = true;
                                }
                                else
                                {
                                    mc.IsDirty = true;
                                }
                            }
                            else
                            {
                                mc.IsDirty = true;
                            }
                        }

                        mc.Action = a1;
                        targetSpot.RestoreMappToOriginal = restored;
                        targetSpot.AplyNewValues(mc.Action);
                        targetSpot.RestoreMappToOriginal = false;

                        found = targetSpot;

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.LogWriter.LogSystem(ex.ToString());
            }

            return found;
        }

        /// <summary>
        /// Removes the spot and inserts it again at the same index, so its position in the
        /// collection is unchanged. Nothing happens when no spot holds that mapping.
        /// </summary>
        void Reinsert(DeviceHotSpots dhs, Mapping ma)
        {
            HotSpot spot = FindSpotByMapping(dhs, ma);
            if (spot != null)
            {
                Int32 index = dhs.IndexOf(spot);
                dhs.RemoveAt(index);
                dhs.Insert(index, spot);
            }
        }

        /// <summary>
        /// Compares mapping objects by reference, not by ID, and returns the first match or null.
        /// </summary>
        static HotSpot FindSpotByMapping(DeviceHotSpots dhs, Mapping ma)
        {
            HotSpot found = null;
            foreach (HotSpot spot in dhs)
            {
                if (spot.MappingObj == ma)
                {
                    found = spot;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Payloads in neither of the two formats are refused. Handled stops the event from
        /// travelling on.
        /// </summary>
        private void HotSpot_DragEnter(object sender, DragEventArgs e)
        {
            if (!HasDragData(e))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The grid's Tag mapping becomes the drag source unless its action ID equals Guid.Empty.
        /// The start point is recorded on every press, whether or not a source was found.
        /// </summary>
        private void HotSpot_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grd = sender as Grid;
            if (grd.Tag != null)
            {
                dragWhichMapping = grd.Tag as Mapping;
                if (dragWhichMapping != null)
                {
                    if (dragWhichMapping.Action.ID == Guid.Empty)
                    {
                        dragWhichMapping = null;
                    }
                }
            }
            startPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Clears the source on release, so moving the pointer after a click without dragging does
        /// not start a drag.
        /// </summary>
        private void HotSpot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragWhichMapping = null;
        }

        private void HotSpot_DragOver(object sender, DragEventArgs e)
        {
            if (!HasDragData(e))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only the "hotspot" and "free_action" formats are accepted, and HotSpot_Drop handles only
        /// these two.
        /// </summary>
        static Boolean HasDragData(DragEventArgs e)
        {
            Boolean DragInProgress = false;

            if ((e.Data.GetDataPresent("hotspot")) ||
                (e.Data.GetDataPresent("free_action")))
            {
                DragInProgress = true;
            }

            return DragInProgress;
        }

        private void HotSpot_DragLeave(object sender, DragEventArgs e)
        {
            if (!HasDragData(e))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Holds the result of the last FindSpotsForAction call.
        /// </summary>
        public List<HotSpot> findSpots = new List<HotSpot>();

        /// <summary>
        /// find spots from collection where mapping action is the same
        /// this method does not find all hotspots because some are not visible on this pane
        /// fot finding all spots where action is mapped look at DataBaseLoad.LoadActionsData();
        /// </summary>
        public List<HotSpot> FindSpotsForAction(Action action)
        {
            // Searches the whole collection, so it also finds spots hidden by the filter, which
            // FindHotSpot does not. Spots without a mapping are skipped.
            List<HotSpot> found = new List<HotSpot>();

            DeviceHotSpots dhs = (DeviceHotSpots)DeviceHotSpotList.Data;
            foreach (HotSpot spot in dhs)
            {
                if (spot.MappingObj != null)
                {
                    if (spot.MappingObj.Action.ID == action.ID)
                    {
                        found.Add(spot);
                    }
                }
            }

            findSpots = found;
            return found;
        }

        /// <summary>
        /// Matches the mapping's HotspotID and returns the first match or null.
        /// </summary>
        public HotSpot FindSpotForMapObjHspotID(Guid uuid)
        {
            HotSpot found = null;

            DeviceHotSpots dhs = (DeviceHotSpots)DeviceHotSpotList.Data;
            foreach (HotSpot spot in dhs)
            {
                if (spot.MappingObj != null)
                {
                    if (spot.MappingObj.HotspotID == uuid)
                    {
                        found = spot;
                        break;
                    }
                }
            }

            return found;
        }

        #region layer changing
        /// <summary>
        /// Records the previous layer and raises OnLayoutSelection with null arguments. When
        /// InitProfile then runs, oldLayout differs from currentLayout and the mappings reload. For
        /// example, going from layer 2 to layer 0 sets oldLayout 2 and currentLayout 0.
        /// </summary>
        private void rbL0_Checked(object sender, RoutedEventArgs e)
        {
            if (loading)
            {
                return;
            }
            oldLayout = currentLayout;
            currentLayout = 0;
            OnLayoutSelection(null, null);
        }

        /// <summary>
        /// Same as rbL0_Checked for layer 1.
        /// </summary>
        private void rbL1_Checked(object sender, RoutedEventArgs e)
        {
            if (loading)
            {
                return;
            }
            oldLayout = currentLayout;
            currentLayout = 1;
            OnLayoutSelection(null, null);
        }

        /// <summary>
        /// Same as rbL0_Checked for layer 2.
        /// </summary>
        private void rbL2_Checked(object sender, RoutedEventArgs e)
        {
            if (loading)
            {
                return;
            }
            oldLayout = currentLayout;
            currentLayout = 2;
            OnLayoutSelection(null, null);
        }

        /// <summary>
        /// Same as rbL0_Checked for layer 3.
        /// </summary>
        private void rbL3_Checked(object sender, RoutedEventArgs e)
        {
            if (loading)
            {
                return;
            }
            oldLayout = currentLayout;
            currentLayout = 3;
            OnLayoutSelection(null, null);
        }

        /// <summary>
        /// Same as rbL0_Checked for layer 4.
        /// </summary>
        private void rbL4_Checked(object sender, RoutedEventArgs e)
        {
            if (loading)
            {
                return;
            }
            oldLayout = currentLayout;
            currentLayout = 4;
            OnLayoutSelection(null, null);
        }

        /// <summary>
        /// Same as rbL0_Checked for layer 5.
        /// </summary>
        private void rbL5_Checked(object sender, RoutedEventArgs e)
        {
            if (loading)
            {
                return;
            }
            oldLayout = currentLayout;
            currentLayout = 5;
            OnLayoutSelection(null, null);
        }
        #endregion layer changing


        #region ScaleDeviceImage
        /// <summary>
        /// These four handlers set the viewbox stretch directly, ignore the loading flag, and do
        /// not store any choice.
        /// </summary>
        private void stretchNone(object sender, RoutedEventArgs e)
        {
            vb1.Stretch = System.Windows.Media.Stretch.None;
        }

        private void stretchFill(object sender, RoutedEventArgs e)
        {
            vb1.Stretch = System.Windows.Media.Stretch.Fill;
        }

        private void stretchUni(object sender, RoutedEventArgs e)
        {
            vb1.Stretch = System.Windows.Media.Stretch.Uniform;
        }

        private void stretchUniFill(object sender, RoutedEventArgs e)
        {
            vb1.Stretch = System.Windows.Media.Stretch.UniformToFill;
        }

        /// <summary>
        /// Moves listboxsas.Bor into the viewbox vb1 when b is true, or back into dbImg when b is
        /// false, then checks the matching button. loading is set so that the button's handler does
        /// not run and write DoScale back. Each element is first removed from dpMain and dbImg,
        /// because it can have only one parent when it is added again.
        /// </summary>
        public void ScaleDeviceImage(bool b)
        {
            this.loading = true;
                
            if (b)
            {
                vb1.Visibility = Visibility.Visible;
                this.dpMain.Children.Remove(this.vb1);
                this.dbImg.Children.Remove(this.vb1);
                this.dbImg.Children.Remove(this.listboxsasBor);
                this.vb1.Child = null;
                this.vb1.Child = this.listboxsasBor;
                this.dbImg.Children.Add(this.vb1);
                vb1.Stretch = System.Windows.Media.Stretch.Uniform;
                btn2.IsChecked = true;
            }
            else
            {
                this.dbImg.Children.Remove(this.vb1);
                this.dbImg.Children.Remove(this.listboxsasBor);
                vb1.Visibility = Visibility.Hidden;
                this.vb1.Child = null;
                this.dbImg.Children.Add(this.listboxsasBor);
                vb1.Stretch = System.Windows.Media.Stretch.None;
                btn1.IsChecked = true;
            }

            this.loading = false;
        }

        /// <summary>
        /// The user's choice to turn scaling off: the unscaled branch of ScaleDeviceImage, after
        /// which the choice is stored on the parent's current device.
        /// </summary>
        private void stretchNone1(object sender, RoutedEventArgs e)
        {
            if (loading)
            {
                return;
            }
            this.dbImg.Children.Remove(this.vb1);
            this.dbImg.Children.Remove(this.listboxsasBor);

            vb1.Visibility = Visibility.Hidden;
            this.vb1.Child = null;
            this.dbImg.Children.Add(this.listboxsasBor);
            vb1.Stretch = System.Windows.Media.Stretch.None;

            this._scaled = false;
            parent.deviceListPanel.currentDevice.DoScale = this._scaled;
        }

        /// <summary>
        /// The user's choice to turn scaling on: the scaled branch of ScaleDeviceImage, after which
        /// the choice is stored on the parent's current device.
        /// </summary>
        private void stretchFill1(object sender, RoutedEventArgs e)
        {
            if (loading)
            {
                return;
            }
            vb1.Visibility = Visibility.Visible;
            this.dpMain.Children.Remove(this.vb1);
            this.dbImg.Children.Remove(this.vb1);
            this.dbImg.Children.Remove(this.listboxsasBor);
            this.vb1.Child = null;
            this.vb1.Child = this.listboxsasBor;
            this.dbImg.Children.Add(this.vb1);
            vb1.Stretch = System.Windows.Media.Stretch.Uniform;

            this._scaled = true;
            parent.deviceListPanel.currentDevice.DoScale = this._scaled;
        }

        /// <summary>
        /// Last scaling choice made by the user through stretchNone1 or stretchFill1.
        /// </summary>
        public bool _scaled = false;
        #endregion ScaleDeviceImage

        #region MainDevicePanel_OnHotKeyChanged

        /// <summary>
        /// true attaches keylist_SelectionChanged to listboxsas, and false detaches it. Two true
        /// calls in a row attach it twice, so calls should alternate.
        /// </summary>
        internal void Huck(bool p)
        {
            if (p)
            {
                listboxsas.SelectionChanged += new SelectionChangedEventHandler(keylist_SelectionChanged);
            }
            else
            {
                listboxsas.SelectionChanged -= new SelectionChangedEventHandler(keylist_SelectionChanged);
            }
        }

        #endregion MainDevicePanel_OnHotKeyChanged

        /// <summary>
        /// The sender must be a ListViewItem whose DataContext is a HotSpot. The flag set here is
        /// cleared again when the pointer leaves.
        /// </summary>
        private void LItemGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            ListViewItem lvi = (sender as ListViewItem);
            HotSpot lit = lvi.DataContext as HotSpot;
            lit.UserMouseOver = true;
            lvi = null;
            lit = null;
        }

        private void LItemGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            ListViewItem lvi = (sender as ListViewItem);
            HotSpot lit = lvi.DataContext as HotSpot;
            lit.UserMouseOver = false;
            lvi = null;
            lit = null;
        }

        private void listboxsas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps both side group boxes at least as tall as the scaled picture.
        /// </summary>
        private void vb1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            gblistboxsas1.MinHeight = vb1.ActualHeight;
            gbFREE.MinHeight = vb1.ActualHeight;
        }

        /// <summary>
        /// Skin value whose labels were last measured. The layout pass re-measures whenever the
        /// current skin differs from it, which happens after a skin change or after
        /// LoadMappingByLayout resets it to -1. It finds the widest label and gives every spot that
        /// width plus 10. For example, labels 42.5 and 61 wide give every spot 71.
        /// </summary>
        Int32 updatedSkin = -1;
        private void listboxsas1_LayoutUpdated(object sender, EventArgs e)
        {
            if (updatedSkin != (Int32)GuiManager.currentSkin)
            {
                updatedSkin = (Int32)GuiManager.currentSkin;

                Double max = 0;
                DeviceHotSpots dhs = (DeviceHotSpots)DeviceHotSpotList.Data;
                foreach (HotSpot spot in dhs)
                {
                    Size sz = MeasureString(spot.HLabel);
                    if (max < sz.Width)
                    {
                        max = sz.Width;
                    }    
                }
                foreach (HotSpot spot in dhs)
                {
                    spot.HLabelW = max + 10;
                }
                dhs = null;
            }
        }

        /// <summary>
        /// A new Label only supplies the default font family, style, weight, stretch and size. The
        /// text is measured with the current culture, laid out left to right.
        /// </summary>
        Size MeasureString(string candidate)
        {
            Label l = new Label();
            l.Content = candidate;
            var formattedText = new FormattedText(candidate,
                System.Globalization.CultureInfo.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(l.FontFamily, l.FontStyle, l.FontWeight, l.FontStretch),
                l.FontSize,
                Brushes.Black);

            return new Size(formattedText.Width, formattedText.Height);
        }

        #region FreeTabChange
        /// <summary>
        /// These three handlers change the tab only while a FreeDeviceModes exists, so they do
        /// nothing for other devices.
        /// </summary>
        private void rbBtn_Checked(object sender, RoutedEventArgs e)
        {
            if (freeDeviceModes != null)
                freeDeviceModes.FreeDeviceTabSet = FreeDeviceTabMode.Button;
        }

        private void rbLJoy_Checked(object sender, RoutedEventArgs e)
        {
            if (freeDeviceModes != null)
                freeDeviceModes.FreeDeviceTabSet = FreeDeviceTabMode.LeftJoy;
        }

        private void rbRJoy_Checked(object sender, RoutedEventArgs e)
        {
            if (freeDeviceModes != null)
                freeDeviceModes.FreeDeviceTabSet = FreeDeviceTabMode.RightJoy;
        }
        #endregion FreeTabChange

        /// <summary>
        /// The item's Tag must be integer text, which is parsed and stored as LeftJoystickType. The
        /// parent is marked edited only for user changes. The mode on freeDeviceModes is updated
        /// even when the profile has no FREESettings.
        /// </summary>
        private void CmbLJoy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
            {
                if (cmb.SelectedItem != null)
                {
                    if (((ComboBoxItem)cmb.SelectedItem).Tag != null)
                    {
                        int intCmbVal = Convert.ToInt32(((ComboBoxItem)cmb.SelectedItem).Tag.ToString().Trim());

                        if (parent != null && parent.CurrentProfile != null && parent.CurrentProfile.Profile != null)
                        {
                            FREESettings s = parent.CurrentProfile.Profile.Settings as FREESettings;
                            if (s != null)
                            {
                                s.LeftJoystickType = intCmbVal;

                                if (!freeChangesNonInteractive)
                                {
                                    parent.IsEdited = true;
                                    parent.ManageGuiButtons();
                                }
                            }
                        }

                        if (freeDeviceModes != null)
                            freeDeviceModes.FreeLeftJoyModeSet = (FreeConstants.DirectionalAdjustmentModeEnum)intCmbVal;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of CmbLJoy_SelectionChanged for the right joystick.
        /// </summary>
        private void CmbRJoy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;

            if (cmb != null)
            {
                if (cmb.SelectedItem != null)
                {
                    if (((ComboBoxItem)cmb.SelectedItem).Tag != null)
                    {
                        int intCmbVal = Convert.ToInt32(((ComboBoxItem)cmb.SelectedItem).Tag.ToString().Trim());

                        if (parent != null && parent.CurrentProfile != null && parent.CurrentProfile.Profile != null)
                        {
                            FREESettings s = parent.CurrentProfile.Profile.Settings as FREESettings;
                            if (s != null)
                            {
                                s.RightJoystickType = intCmbVal;

                                if (!freeChangesNonInteractive)
                                {
                                    parent.IsEdited = true;
                                    parent.ManageGuiButtons();
                                }
                            }
                        }

                        if (freeDeviceModes != null)
                            freeDeviceModes.FreeRightJoyModeSet = (FreeConstants.DirectionalAdjustmentModeEnum)intCmbVal;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the toggle state as SSEMode and also passes it to
        /// FREESettings.SetSSEModeDirectly. The parent is marked edited only when the change comes
        /// from the user.
        /// </summary>
        private void MouseKeyboardModeToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton mkbtglbtn = sender as ToggleButton;
            if (mkbtglbtn != null)
            {
                if (parent != null && parent.CurrentProfile != null && parent.CurrentProfile.Profile != null)
                {
                    FREESettings s = parent.CurrentProfile.Profile.Settings as FREESettings;
                    if (s != null)
                    {
                        s.SSEMode = (Boolean)mkbtglbtn.IsChecked;
                        FREESettings.SetSSEModeDirectly(s.SSEMode);

                        if (!freeChangesNonInteractive)
                        {
                            parent.IsEdited = true;
                            parent.ManageGuiButtons();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// intCmbVal equals SelectedIndex. A chosen preset remaps the current profile, the parent
        /// reloads its mappings and is marked edited, and the index is reset to -1. That reset
        /// re-enters this handler with -1, which skips the remap. Every call ends by closing the
        /// editor and clearing the selection.
        /// </summary>
        private void cmbFreePresets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
            {
                int intCmbVal = Convert.ToInt32(cmb.SelectedIndex.ToString().Trim());
                if (intCmbVal >= 0)
                {   // Valid ComboBox selected index
                    FREEPresets.RemapByPreset(currentProfile, intCmbVal);
                    parent.ReloadMaping();
                    parent.IsEdited = true;
                    cmbFreePresets.SelectedIndex = -1;
                }
            }

            // Reset edit display with this mapping.
            {
                parent.ShowEditorInPanel(null);
                SelectKey(-1);
            }
        }

        /// <summary>
        /// On the left or right joystick tab, the checkbox state is saved to that side's setting
        /// and the highlight is recomputed. On other tabs nothing is saved. Checking the box closes
        /// the editor and clears the selection, and the parent is marked edited unless the change
        /// comes from code.
        /// </summary>
        private void chAutoCorners_Click(object sender, RoutedEventArgs e)
        {

            if ((freeDeviceModes != null) && (parent != null)
                && (parent.CurrentProfile != null) && (parent.CurrentProfile.Profile != null))
            {
                CheckBox chk = sender as CheckBox;

                FREESettings s = parent.CurrentProfile.Profile.Settings as FREESettings;

                if (s != null)
                {
                    if (freeDeviceModes.FreeDeviceTabSet == FreeDeviceTabMode.LeftJoy)
                    {
                        s.LeftJoystickAutoCorners = (Boolean)chk.IsChecked;
                        SetFreeAutoCorners(FreeBtnType.LJoy8);
                    }
                    else if (freeDeviceModes.FreeDeviceTabSet == FreeDeviceTabMode.RightJoy)
                    {
                        s.RightJoystickAutoCorners = (Boolean)chk.IsChecked;
                        SetFreeAutoCorners(FreeBtnType.RJoy8);
                    }

                    if (chk.IsChecked == true)
                    {
                        parent.ShowEditorInPanel(null);
                        SelectKey(-1);
                    }

                    if (!freeChangesNonInteractive)
                    {
                        parent.IsEdited = true;
                        parent.ManageGuiButtons();
                    }
                }

            }
        }
    }
}
