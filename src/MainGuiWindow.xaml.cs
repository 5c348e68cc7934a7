/*
 * Runs the main configuration window. It builds the docked side panels (actions, devices,
 * profiles, tips), routes their events into the handlers here, and swaps the central area between
 * button mappings, custom triggers, settings, colors, properties, statistics and on-board
 * profiles. Picking a device rebuilds the profile tree. Picking a profile builds a MasterProfile,
 * loads its mappings into mainDevicePanel, fills the action tree and installs a settings editor
 * chosen by the device's physical ID. Edits from keyEditor and customEditor set IsEdited, which
 * ManageGuiButtons reads to enable saving, and AskForSave prompts before a profile or device
 * switch would discard pending changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ISSPlugin;
using Localization;
using IxreRia;
using IxreRia.Actions;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using IxreRia.CommunicationsManager;
using IxreRia.Devices;
using IxreRia.Utils;
using BrateNix.Apex;
using BrateNix.ApexRaw;
using BrateNix.Free;
using BrateNix.GW2KB;
using BrateNix.MSIGEColor;
using BrateNix.MSIGEMono;
using BrateNix.DALMERA;
using BrateNix.LORVETIA;
using BrateNix.IXNORIX;
using BrateNix.Properties;
using BrateNix.UserControls;
using Utilities;
using Action = IxreRia.BLManager.Entities.Action;
using Color = System.Windows.Media.Color;
using GridLeghtAnimation = BrateNix.UserControls.GridLeghtAnimation;
using TreeViewHelper = BrateNix.UserControls.TreeViewHelper;

namespace BrateNix {
    // MainWindow.xaml
    public partial class MainGuiWindow : CustomWindow {
        #region Constants

        /// <summary>
        /// Captions of the two device entries that LoadDevicesAll adds itself. ManagePanels
        /// compares the selected entry's caption against them to choose its no-keyset message.
        /// </summary>
        private const string ZboardBase = "Zboard Base";
        private const string ShiftBase = "Shift Base";
        /// <summary>
        /// Smallest editor row height the window keeps. ShowEditorInPanel only remembers a closing
        /// height of at least this many pixels, and sb_Completed applies it as GridEdit.MinHeight
        /// once the opening animation ends.
        /// </summary>
        private const double editorMinHeight = 200;

        #endregion

        #region Eventhet

        /// <summary>
        /// Raised by ManagePanels, with null arguments, every time the central tab is switched and
        /// before any panel is rebuilt.
        /// </summary>
        public event EventHandler OnTabsStateChange;

        #endregion

        #region Fields

        private BrateNix.UserControls.DockingManager docManager;
        /// <summary>
        /// Owns the four docked side panels. Its Loading flag is raised around the bulk adds in the
        /// constructor and the state restores in ManagePanels.
        /// </summary>
        private readonly DockManager dockManager;

        /// <summary>
        /// Edits one Action at a time: either a hotspot's mapped action or an entry picked in the
        /// action tree. currentEditObjType records which one, and GetResult hands back the Action
        /// being edited.
        /// </summary>
        public KeyboardTriggerActionCombinedEditorControl keyEditor = new KeyboardTriggerActionCombinedEditorControl();
        /// <summary>
        /// Edits the CustomTrigger selected in customTriggerPanel, together with the device
        /// plugin's editor that ShowCTEditor passes in.
        /// </summary>
        private CustomTriggerActionCombinedEditorControl customEditor = new CustomTriggerActionCombinedEditorControl();
        /// <summary>
        /// List of the profile's custom triggers. deviceListPanel_OnSelectDevice places it in
        /// CTriggerContainer for keyboard devices only.
        /// </summary>
        private readonly CustomTriggerPanel customTriggerPanel;
        private SelectClassPanel selectYourClassPanel;
        /// <summary>
        /// Shown by ManagePanels for the on-board profiles tab. UpdateBackground switches its two
        /// images according to the device.
        /// </summary>
        private readonly OnboardProfilesPanel onboardProfiles;
        public ActionCategoriesPanel actionCategoriesPanel;
        public ProfileCategoriesPanel profileCategoriesPanel;
        public DeviceListPanel deviceListPanel;
        public TipsPanel tipsPanel;
        /// <summary>
        /// Device settings panels. Each is built on first need in SelectProfile, then kept and
        /// reloaded for later profiles of the same device.
        /// </summary>
        public FreeSettingsPanel freeSettingsPanel;
        public ApexRawSettingsPanel apexRawSettingsPanel;
        public GW2KBSettingsPanel gW2KBSettingsPanel;
        public ApexSettingsPanel apexSettingsPanel;
        public LORVETIASettingsPanel lorveTiaSettingsPanel;
        public MSIGEMonoSettingsPanel pelravelGEMonoSettingsPanel;
        public MSIGEColorSettingsPanel pelravelGEColorSettingsPanel;
        public DALMERASettingsPanel dalmeRaSettingsPanel;
        public IXNORIXSettingsPanel ixnoRixSettingsPanel;
        /// <summary>
        /// ManagePanels adds this to the center for the Statistics tab and calls
        /// PrepareStatisticsPanel on it, so it must be set before that tab is opened.
        /// </summary>
        public MainStatisticPanel mainStatisticPanel;

        /// <summary>
        /// Menu panel wrappers made in Window_Loaded. Only panelDL is placed, into
        /// DevicesPanelDock, and only when that dock is still empty.
        /// </summary>
        private UIElementPanel panelAC;
        private UIElementPanel panelPC;
        private UIElementPanel panelDL;

        private bool isExpandedLeft = true;
        private bool isExpandedRight = true;
        /// <summary>
        /// Backing field of IsEdited. Writes normally go through the property, so profile loading
        /// can suppress them and the save buttons follow each change.
        /// </summary>
        private bool isEdited;
        public UserSetings userSets;
        public MainDevicePanel mainDevicePanel;

        /// <summary>
        /// Tracks the bottom grid so that CloseBottomGrid and ExpandBottomGrid play their
        /// storyboard only on a real state change.
        /// </summary>
        private bool isExpandedBottom;
        /// <summary>
        /// Single storyboard reused by AnimateEditPanel for every editor opening. Its children are
        /// rebuilt on each run, and sb_Completed, subscribed in the constructor, detaches the
        /// finished animation.
        /// </summary>
        private readonly Storyboard sb = new Storyboard();

        /// <summary>
        /// Number of profiles listed by the last LoadProfileCategoriesPanel run.
        /// </summary>
        private int lastProfileCount;
        /// <summary>
        /// Deferred reload requests. ManagePanels reloads the device mappings when the Buttons tab
        /// opens, or the statistics mappings when Statistics opens, then clears the matching flag
        /// so each request costs a single reload.
        /// </summary>
        internal bool doReoadMaping;
        internal bool doReoadStatMaping;
        /// <summary>
        /// Two-pass placement of the active-layer indicator. ShowActiveLayer records the layer and
        /// raises the flag; the next LayoutPanel layout pass calls it again, when the radio buttons
        /// have real positions, and then lowers the flag so the placement repeats only once.
        /// </summary>
        private bool setLayoutPopupFlag;
        private uint flagedLayer;
        /// <summary>
        /// Name of the tab radio button clicked last. rb_Click ignores a click on the same name,
        /// and every tab switch in ManagePanels blanks it so the next click always acts.
        /// </summary>
        private string oldrb = "";
        #endregion

        #region Properties

        public TextBlock StatusBar = new TextBlock();
        public Border flash = new Border();

        private int _count;
        /// <summary>
        /// Step counter bumped by FindAncestor while it climbs the visual tree. The mouse-move
        /// handler zeroes it after every lookup.
        /// </summary>
        private static int _count1;

        /// <summary>
        /// Editor row height to animate to when the editor opens. It starts at 200 and is replaced
        /// by the user's height whenever the editor closes at least editorMinHeight tall.
        /// </summary>
        private double _GridEditH = 200;
        /// <summary>
        /// Device last chosen in the device list, read by UpdateBackground. It is null when no
        /// device is connected.
        /// </summary>
        private Device currentDevice;

        /// <summary>
        /// Raised when the key editor's name box changes. CheckActionNames consumes it to make the
        /// name unique and re-sort the tree.
        /// </summary>
        private bool currActionNameChanged;

        /// <summary>
        /// Action captured on the first edit of an editor session. CheckActionNames renames this
        /// action if its name clashes with another.
        /// </summary>
        private Action currActionOnEdit;
        /// <summary>
        /// Tells whether keyEditor is editing an action opened from the tree (Action) or the
        /// mapping of a selected hotspot (HotSpot). Reset, first-edit promotion and button states
        /// differ between the two.
        /// </summary>
        private EditObjType currentEditObjType;

        /// <summary>
        /// Set when a first edit promotes an action into a new profile action. It is cleared on the
        /// next hotspot selection.
        /// </summary>
        private bool newActionCreated;
        private bool currHotSpotActionNameChange;

        /// <summary>
        /// Central tab currently shown. ManagePanels saves it to userSets unless it is the splash
        /// or no-device state, and ManageGuiButtons checks the matching radio button.
        /// </summary>
        public GuiState currentGuiState;

        /// <summary>
        /// Mapping of the hotspot open in keyEditor. Reset and restore-default both work on it, and
        /// it stays null until a hotspot is selected.
        /// </summary>
        private Mapping currentMapping;

        /// <summary>
        /// Action handed to keyEditor. For built-in or default actions it is a clone, so nothing
        /// shared changes until keyEditor_OnEdit promotes it; otherwise it is the profile's own
        /// action.
        /// </summary>
        private Action tmpAction;

        /// <summary>
        /// Fresh mapping prepared when the clicked hotspot shows a mapping from another layout.
        /// keyEditor_OnEdit adds it to the current layer only once the user actually edits.
        /// </summary>
        public Mapping tmpMaping;

        /// <summary>
        /// While true, ManagePanels returns at once, so the class-selection splash cannot be
        /// replaced until selectYourClassPanel_OnSelectClass clears the flag.
        /// </summary>
        private bool IsSelectYourClassPanelVisible;
        /// <summary>
        /// Set when a hotspot opens the editor. The next window layout pass re-enables listboxsas,
        /// which MDevPanels_OnHotSpotSelected disabled, and clears the flag.
        /// </summary>
        private bool ShowEditor;
        /// <summary>
        /// True while SelectProfile is loading a profile. The IsEdited setter ignores writes during
        /// that time, so filling the UI cannot mark the profile as changed.
        /// </summary>
        private bool _loadingProfile;
        public bool IsEditorOpen;
        private Guid userMasterProfileID;
        /// <summary>
        /// Profile loaded for the selected device. Most handlers dereference it without a check and
        /// expect a profile to be selected.
        /// </summary>
        public MasterProfile CurrentProfile;

        private Thread t;

        /// <summary>
        /// When true, SelectProfile resets the layout and hotkey layout to 0. The save handler
        /// clears it once, so a copy made from a default profile reopens on the same layer, and
        /// SelectProfile then sets it back.
        /// </summary>
        private bool IsCanresetLayout = true;
        /// <summary>
        /// True while the name box and activation app rows are filled from the profile, so their
        /// change handlers do not flag the profile as edited.
        /// </summary>
        public bool loading;
        /// <summary>
        /// Guards AskForSave against re-entry and tells the save handler that it was reached from a
        /// prompt. Profile deletion also raises it, so the reselection that follows does not
        /// prompt.
        /// </summary>
        private bool isSaving;
        public GuiSkin currentSkin;
        /// <summary>
        /// Set when the user types in the profile name box. Pressing Enter or losing focus then
        /// commits the name through UpdatetxtMPPropName.
        /// </summary>
        private bool txtMPPropNameTextChanged;
        /// <summary>
        /// Plugin settings editors keyed by device physical ID, one instance each, reused across
        /// profiles. RefreshPluginSettingsCache drops the entries of devices that are no longer
        /// connected.
        /// </summary>
        private readonly Dictionary<string, ISSSettingsEditor> _pluginsSettingsCache;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates and wires the child panels and editors, then builds userSets and docks the four
        /// side panels in the states saved there. ShowEditorInPanel and ManageGuiButtons run before
        /// any device or profile exists, while CurrentProfile is still null.
        /// </summary>
        public MainGuiWindow() {
            _pluginsSettingsCache = new Dictionary<string, ISSSettingsEditor>();

            InitializeComponent();

            // Translator.LanguageChanged is static, so OnClosed unsubscribes from it; otherwise
            // the event would keep this window reachable.
            Translator.LanguageChanged += OnTranslatorLanguageChanged;

            // The title comes from the translation table with the given fallback, and
            // OnTranslatorLanguageChanged sets it again after a language change.
            Title = new LString("ae16bfe8-0396-4170-8f1f-b56e6b3202fa", "ENGINE").Translated;
            sb.Completed += sb_Completed;

            // handledEventsToo is true, so the tip lookup also sees mouse moves that child
            // controls have already marked handled.
            AddHandler(MouseMoveEvent, new RoutedEventHandler(WindowLevel_MouseMoveEventHandler), true);

            customTriggerPanel = new CustomTriggerPanel();
            customTriggerPanel.OnEditCustomAction += customActionPanel_OnEditCustomAction;
            customTriggerPanel.OnNewCustomAction += customTriggerPanel_OnNewCustomAction;
            customTriggerPanel.OnRemoveCustomAction += customTriggerPanel_OnRemoveCustomAction;

            onboardProfiles = new OnboardProfilesPanel();

            tipsPanel = new TipsPanel();
            deviceListPanel = new DeviceListPanel();
            deviceListPanel.parent = this;
            // A NaN width and height leave the panel auto-sized by its container.
            deviceListPanel.Height = Double.NaN;
            deviceListPanel.Width = Double.NaN;
            deviceListPanel.OnSelectDevice += deviceListPanel_OnSelectDevice;

            actionCategoriesPanel = new ActionCategoriesPanel();
            actionCategoriesPanel.parent = this;
            actionCategoriesPanel.Height = Double.NaN;
            actionCategoriesPanel.Width = Double.NaN;
            actionCategoriesPanel.OnSelectAction += actionCategoriesPanel_OnSelectAction;
            actionCategoriesPanel.OnNewAction += actionCategoriesPanel_OnNewAction;
            // The panel's OnTreeViewMouseClick event is routed to the double-click handler, which
            // opens the action in keyEditor.
            actionCategoriesPanel.OnTreeViewMouseClick += actionCategoriesPanel_OnTreeViewMouseDoubleClick;
            actionCategoriesPanel.OnActionRename += actionCategoriesPanel_OnActionRename;
            actionCategoriesPanel.OnActionCreateCopy += actionCategoriesPanel_OnActionCreateCopy;
            actionCategoriesPanel.OnActionDelete += actionCategoriesPanel_OnActionDelete;

            profileCategoriesPanel = new ProfileCategoriesPanel();
            profileCategoriesPanel.parent = this;
            profileCategoriesPanel.Height = Double.NaN;
            profileCategoriesPanel.Width = Double.NaN;
            profileCategoriesPanel.OnButtonSaveProfile += profileCategoriesPanel_OnButtonSaveProfile;
            profileCategoriesPanel.OnSelectedProfileChangedSave += profileCategoriesPanel_OnSelectedProfileChangedSave;
            profileCategoriesPanel.OnTreeViewMouseDoubleClick += profileCategoriesPanel_OnTreeViewMouseDoubleClick;
            profileCategoriesPanel.OnNewProfile += profileCategoriesPanel_OnNewProfile;
            profileCategoriesPanel.OnRenameProfile += profileCategoriesPanel_OnRenameProfile;
            profileCategoriesPanel.OnChangeAppProfile += profileCategoriesPanel_OnChangeAppProfile;
            profileCategoriesPanel.OnProfileCreateCopy += profileCategoriesPanel_OnProfileCreateCopy;
            profileCategoriesPanel.OnProfileDelete += profileCategoriesPanel_OnProfileDelete;

            mainDevicePanel = new MainDevicePanel();
            mainDevicePanel.parent = this;
            mainDevicePanel.Height = Double.NaN;
            mainDevicePanel.Width = Double.NaN;
            mainDevicePanel.OnHotSpotSelected += MDevPanel_OnHotSpotSelected;
            mainDevicePanel.OnLayoutSelection += mainDevicePanel_OnLayoutSelection;
            mainDevicePanel.LayoutUpdated += mainDevicePanel_LayoutUpdated;
            mainDevicePanel.LayoutPanel.LayoutUpdated += LayoutPanel_LayoutUpdated;
            mainDevicePanel.OnCurrentHotSpot += mainDevicePanel_OnCurrentHotSpot;
            mainDevicePanel.chLeftHand.Click += chLeftHand_Click;
            mainDevicePanel.chGameMod.Click += chGameMod_Click;
            mainDevicePanel.panelID = 0;
            mainDevicePanel.OnJoystickModeChanged += mainDevicePanel_OnJoystickModeChanged;

            keyEditor.OnClose += KeyEditor_OnClose;
            keyEditor.Loaded += KeyEditor_Loaded;
            keyEditor.OnEdit += keyEditor_OnEdit;
            keyEditor.OnReset += keyEditor_OnReset;
            keyEditor.OnDefault += keyEditor_OnDefault;
            keyEditor.OnNameEdit += keyEditor_OnNameEdit;

            customEditor.OnApply += CustomEditor_OnApply;
            customEditor.OnClose += CustomEditor_OnClose;
            customEditor.OnDelete += CustomEditor_OnDelete;
            customEditor.Loaded += CustomEditor_Loaded;
            customEditor.OnEdit += customEditor_OnEdit;
            customEditor.OnReset += customEditor_OnReset;

            // Starts with nothing edited and the editor closed. Both calls refresh the buttons
            // while no device is loaded.
            IsEdited = false;
            ShowEditorInPanel(null);

            ManageGuiButtons();

            userSets = new UserSetings(this);

            dockManager = new DockManager(this);
            // Loading stays raised while the four panels are added and is lowered right after the
            // last one.
            dockManager.Loading = true;

            // Each panel starts in the dock state stored in userSets, cast from its stored integer
            // to State.
            State startGuiState = (State)userSets.ActionsMenuState;

            // Actions and Tips dock in the right group and Devices and Profiles in the left, each
            // with a translated caption and a Top or Bottom placement.
            dockManager.AddContent(actionCategoriesPanel, PanelsType.Actions, "Actions", new LString("4b1cacdb-f72c-4f47-a6ff-c5112e1b7af3", "Actions"), true, startGuiState, DockGroup.Right, Dock.Top);

            startGuiState = (State)userSets.DeviceMenuState;
            dockManager.AddContent(deviceListPanel, PanelsType.Devices, "Devices", new LString("030a4e51-130a-4f1a-ba39-f2861323a1e2", "Devices"), true, startGuiState, DockGroup.Left, Dock.Top);

            startGuiState = (State)userSets.ProfilesMenuState;
            dockManager.AddContent(profileCategoriesPanel, PanelsType.Profiles, "Profiles", new LString("e2361eec-66c1-484d-bc2d-6f6ceb597db6", "Profiles"), true, startGuiState, DockGroup.Left, Dock.Bottom);

            startGuiState = (State)userSets.TipsMenuState;
            dockManager.AddContent(tipsPanel, PanelsType.Tips, "Tips", new LString("a162f312-e4fa-4acd-a441-b8d91513887d", "Tips"), true, startGuiState, DockGroup.Right, Dock.Bottom);
            dockManager.Loading = false;

        }

        #endregion

        #region Events

        /// <summary>
        /// Second pass of ShowActiveLayer. It runs once after ShowActiveLayer set the flag, by
        /// which time the layout radio buttons have their final positions.
        /// </summary>
        private void LayoutPanel_LayoutUpdated(object sender, EventArgs e) {
            if(setLayoutPopupFlag) {
                ShowActiveLayer(flagedLayer);
                setLayoutPopupFlag = false;
            }
        }
        /// <summary>
        /// Forwards a joystick mode change only when the shown settings editor, the first child of
        /// ProfOptionContainer, is the free-device panel.
        /// </summary>
        private void mainDevicePanel_OnJoystickModeChanged(object sender, EventArgs e) {
            if(ProfOptionContainer.Children.Count > 0 && ProfOptionContainer.Children[0] is BrateNix.Free.FreeSettingsPanel) {
                ((FreeSettingsPanel)ProfOptionContainer.Children[0]).UpdateJoystickModes();
            }
        }
        /// <summary>
        /// Rebuilds both trees and the title, because their category names and captions are
        /// translated at the moment they are built.
        /// </summary>
        private void OnTranslatorLanguageChanged(object sender, EventArgs e) {
            LoadActionCategoriesPanel();
            LoadProfileCategoriesPanel(false);
            Title = new LString("ae16bfe8-0396-4170-8f1f-b56e6b3202fa", "ENGINE").Translated;
        }

        /// <summary>
        /// Runs on every mouse move. It finds the first element, from the pointer's element upward,
        /// that has a tip; swaps some tip IDs for device or mode variants; then fills the tips
        /// panel's text, image and link, hiding each part that has no content.
        /// </summary>
        private void WindowLevel_MouseMoveEventHandler(object sender, RoutedEventArgs e) {
            var originalSource = e.OriginalSource as UIElement;
            if(originalSource == null) {
                return;
            }

            // FindAncestor stops at the first element whose translation ID has a tip. When no such
            // element exists, the tips panel keeps the tip it showed before.
            var element = VisualTreeHelperExtensions.FindAncestor<UIElement>(originalSource);

            if(element != null) {

                string tip = GetTipString1(element);

                if(tip != null) {
                    // The next three checks share one tip ID. A device whose physical ID contains
                    // "pid_03" or "pid_1202" gets a replacement ID. For example,
                    // "VID_1038&PID_0303" lowercases to a string containing "pid_03", matches, and
                    // the later checks no longer see the shared ID.
                    if(tip != null && tip.Equals("380d5198-ff43-4fc8-8fbc-a124cffeee01") && CurrentProfile!=null && CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_03")) {
                        tip = "94a3cfb8-9591-493d-9a79-4bb46236bd96";
                    }

                    if(tip != null && tip.Equals("380d5198-ff43-4fc8-8fbc-a124cffeee01") && CurrentProfile != null && CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202")) {
                        tip = "d9113a05-c46d-4740-ac54-0926ba1bc282";
                    }

                    // If the shared ID survived and the device is none of pid_1200, pid_1202 or
                    // pid_1204, the handler returns and leaves the previous tip shown.
                    if(tip != null && tip.Equals("380d5198-ff43-4fc8-8fbc-a124cffeee01") && CurrentProfile != null && (!CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1200")
                    && !CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202") && !CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1204"))) {
                        return;
                    }

                    // This tip is swapped for its variant on the pid_1200, pid_1202 and pid_1204
                    // devices.
                    if(tip != null && tip.Equals("988fc482-cdb6-4f68-8ff0-2f95949ef08e") && CurrentProfile!=null) {

                        if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1200") || CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202") || CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1204")) {
                            tip = "380d5198-ff43-4fc8-8fbc-a124cffeee03";
                        }
                    }

                    // For this tip on a free device, the mode picks the text. The two
                    // joystick-mouse modes and the two 8-way modes each get a variant. None sets
                    // an empty tip, which hides the text, image and link below.
                    if(tip != null && tip.Equals("4cdb13e8-b9e3-4c16-95be-28852edd0003") && mainDevicePanel.freeDeviceModes!=null ) {

                        if(mainDevicePanel.freeDeviceModes.FreeBtnTypeSet == FreeBtnType.LJoyMouse || mainDevicePanel.freeDeviceModes.FreeBtnTypeSet == FreeBtnType.RJoyMouse) {
                            tip = "4cdb13e8-b9e3-4c16-95be-28852edd0005";
                        }else if(mainDevicePanel.freeDeviceModes.FreeBtnTypeSet == FreeBtnType.LJoy8 || mainDevicePanel.freeDeviceModes.FreeBtnTypeSet == FreeBtnType.RJoy8) {
                            tip = "4cdb13e8-b9e3-4c16-95be-28852edd0004";
                        }else if(mainDevicePanel.freeDeviceModes.FreeBtnTypeSet == FreeBtnType.None) {
                            tip = "";
                        }

                    }

                    string tipText = null;
                    string tipImage = null;
                    string tipLink = null;
                    // Guid parsing requires the tip to be in GUID form. The values reaching here
                    // come from Guid.ToString or from the literals above.
                    if(!string.IsNullOrEmpty(tip)) {
                        tipText = SSTips.GetSSTipsText(new Guid(tip));
                        tipImage = SSTips.GetSSTipsImage(new Guid(tip));
                        tipLink = SSTips.GetSSTipsLink(new Guid(tip));
                    }

                    if(tipText != null) {
                        tipsPanel.NavigateToTip(tipText);
                        tipsPanel.rTextBox.Visibility = Visibility.Visible;
                    } else {
                        // With no text, an empty string is still navigated to, which clears the
                        // previous tip before the box is collapsed.
                        tipsPanel.NavigateToTip("");
                        tipsPanel.rTextBox.Visibility = Visibility.Collapsed;
                    }

                    if(tipImage != null) {
                        // The image reference is loaded as a URI. When there is no image, the
                        // image control is collapsed instead.
                        tipsPanel.tipImage.Source = new BitmapImage(new Uri(tipImage)); ;
                        tipsPanel.tipImage.Visibility = Visibility.Visible;
                    }else {
                        tipsPanel.tipImage.Visibility = Visibility.Collapsed;
                    }

                    if(tipLink != null) {
                        // The link caption is optional. Without one, the previous caption stays
                        // while the target URI changes.
                        string linkText = SSTips.GetSSTipsLinkName(new Guid(tip));
                        if(linkText != null) {
                            System.Windows.Documents.Run run = new System.Windows.Documents.Run(linkText);
                            tipsPanel.tipLink.Inlines.Clear();
                            tipsPanel.tipLink.Inlines.Add(run);
                        }
                        tipsPanel.tipLink.NavigateUri = new Uri(tipLink);
                        tipsPanel.tipLinkName.Visibility = Visibility.Visible;
                        tipsPanel.tipLinkBack.Visibility = Visibility.Visible;
                    } else {
                        tipsPanel.tipLinkName.Visibility = Visibility.Collapsed;
                        tipsPanel.tipLinkBack.Visibility = Visibility.Collapsed;
                    }
                }

            }

            // Clears the step count left by FindAncestor, ready for the next mouse move.
            _count1 = 0;
        }

        /// <summary>
        /// Returns the element's translation ID as a string only when the ID is set and SSTips has
        /// a tip for it, otherwise null. It is static so the nested FindAncestor can call it.
        /// </summary>
        private static string GetTipString1(DependencyObject c) {
            var id = Translator.GetTID(c);
            System.Windows.Shapes.Path p = c as System.Windows.Shapes.Path;
            

            if(id != Guid.Empty && SSTips.IsTipAvailable(id)) {
                return id.ToString();
            }
            return null;
        }

        //NOT USED
        private string GetTipString(FrameworkElement c) {
            if(c == null) {
                return null;
            }
            _count1++;
            var id = Translator.GetTID(c);
            if(id != Guid.Empty) {
                var tip = id.ToString();
                if(tip != null) {
                    return tip;
                }
            }

            return GetTipString(c.Parent as FrameworkElement);
        }

        /// <summary>
        /// Plays the GridIn resource storyboard and records the bottom grid as closed. Nothing
        /// happens when the grid is already closed.
        /// </summary>
        private void CloseBottomGrid() {
            if(isExpandedBottom) {
                var s = (Storyboard)FindResource("GridIn");
                s.Begin(this);
                isExpandedBottom = false;
            }
        }

        /// <summary>
        /// Mirror of CloseBottomGrid, using the GridOut storyboard.
        /// </summary>
        private void ExpandBottomGrid() {
            if(!isExpandedBottom) {
                var s = (Storyboard)FindResource("GridOut");
                s.Begin(this);
                isExpandedBottom = true;
            }
        }

        /// <summary>
        /// Restores the current hotspot's mapping to its default action and marks the mapping dirty
        /// and original. It then repaints the hotspot and reselects it with null arguments, so the
        /// editor reopens on the restored action.
        /// </summary>
        private void keyEditor_OnDefault(object sender, EventArgs e) {
            if(currentMapping != null) {
                var key = (Action)keyEditor.GetResult();
                // The mapping holds its own DefaultAction, so restoring is a reference swap and
                // the action being edited is left as it was.
                currentMapping.Action = currentMapping.DefaultAction;
                currentMapping.IsDirty = true;
                currentMapping.IsOriginal = true;
                if(mainDevicePanel.CurrentHotSpot != null) {
                    mainDevicePanel.CurrentHotSpot.RestoreMappToOriginal = true;
                    mainDevicePanel.CurrentHotSpot.AplyNewValues(currentMapping.Action);
                }
                // Null event args mark this as a programmatic reselect.
                // MDevPanel_OnHotSpotSelected then runs the usage-notice check before it reopens
                // the editor.
                MDevPanel_OnHotSpotSelected(currentMapping, null);

                var data = actionCategoriesPanel.FindAction(key, false);
                if(data!=null) {

                    bool delete = false;
                    foreach (int actIndex in CurrentProfile.Profile.Layers.Keys) {
                        for(int i = 0; i<CurrentProfile.Profile.Layers[actIndex].Count; i++) {
                            Mapping map = (Mapping)CurrentProfile.Profile.Layers[actIndex][i];
                            if(map.Action.ID == key.ID) {
                                delete = true;
                                break;
                            }
                        }
                    }
                    if(!delete && CurrentProfile.Profile.HotKeyLayers != null) {
                        foreach(KeyValuePair<int, string> kvp in CurrentProfile.Profile.GetHotKeyAlternators()) {
                            foreach(Mapping map in (List<IxreRia.BLManager.Entities.Mapping>)CurrentProfile.Profile.HotKeyLayers[kvp.Key]) {
                                if(map.Action != null && map.Action.ID == key.ID) {
                                    delete = true;
                                }
                            }
                        }
                    }
                }
            }
            // The profile is marked changed even when no mapping was selected.
            IsEdited = true;
            ManageGuiButtons();
        }

        /// <summary>
        /// Undoes edits in keyEditor. For tree edits, the profile resets the action and the editor
        /// restarts on it. For hotspot edits, a fresh mapping is dropped, while a saved mapping is
        /// reset and its action is pushed to every mapping that shares it. A fresh profile action
        /// that nothing references any more is then removed entirely.
        /// </summary>
        private void keyEditor_OnReset(object sender, EventArgs e) {
            var key = (Action)keyEditor.GetResult();
            // Cleared first so the reset action no longer counts as changed.
            key.IsDirty = false;
            if(currentEditObjType == EditObjType.Action) {
                CurrentProfile.Profile.ResetAction(key);
                keyEditor.StartEdit(key, true, null);
            } else if(currentMapping != null) {
                // A fresh mapping is taken out of its layer, and the hotspot falls back to the
                // layer-0 mapping with the same HotspotID, looked up as a list index. Hotkey and
                // normal layer sets are handled separately.
                if(currentMapping.IsFresh) {
                    if(currentMapping.IsHotKey) {
                        (CurrentProfile.Profile.HotKeyLayers[currentMapping.Alternator] as List<Mapping>).Remove(currentMapping);
                        currentMapping = CurrentProfile.Profile.HotKeyLayers[0][currentMapping.HotspotID];
                    } else {
                        (CurrentProfile.Profile.Layers[currentMapping.Alternator] as List<Mapping>).Remove(currentMapping);
                        currentMapping = CurrentProfile.Profile.Layers[0][currentMapping.HotspotID];
                    }
                } else {
                    
                    // A saved mapping is restored by the profile. Then every mapping in the same
                    // layer set that shares its action ID receives the restored action object and
                    // is marked dirty, so all keys bound to that action show the same data.
                    CurrentProfile.Profile.ResetMapping(currentMapping);

                    if(currentMapping.IsHotKey) {
                        foreach(int actIndex in CurrentProfile.Profile.HotKeyLayers.Keys) {
                            foreach (Mapping map in CurrentProfile.Profile.HotKeyLayers[actIndex]) {
                                if(map.Action.ID == currentMapping.Action.ID) {
                                    map.Action = currentMapping.Action;
                                    map.IsDirty = true;
                                    map.Action.IsDirty = true;
                                }
                            }
                        }
                    } else {
                        foreach(int actIndex in CurrentProfile.Profile.Layers.Keys) {
                            foreach(Mapping map in CurrentProfile.Profile.Layers[actIndex]) {
                                if(map.Action.ID == currentMapping.Action.ID) {
                                    map.Action = currentMapping.Action;
                                    map.IsDirty = true;
                                    map.Action.IsDirty = true;
                                }
                            }
                        }
                    }

                    // Repaints every hotspot that shows the action being reset.
                    List<HotSpot> list = mainDevicePanel.FindSpotsForAction(key);
                    foreach (HotSpot spot in list) {
                        spot.AplyNewValues(spot.MappingObj.Action);
                    }

                    // Refreshes the action's tree entry with the restored values, if the action is
                    // listed.
                    SomeDataObject data = actionCategoriesPanel.FindAction(currentMapping.Action, false);
                    if(data!=null) {
                        data.AplyNewValues(currentMapping.Action);
                    }
                }

                // Requires a current hotspot. The hotspot is rebound to whichever mapping the
                // branches above left in currentMapping.
                mainDevicePanel.CurrentHotSpot.MappingObj = currentMapping;
               
                SomeDataObject data2 = actionCategoriesPanel.FindAction(key,false);
                // Only a fresh action that is no longer in the built-in state is a removal
                // candidate. It is dropped from the profile and the tree when no mapping in the
                // normal or hotkey layers still uses its ID.
                if(data2!=null && key.State != ActionStateEnum.Action && key.IsFresh) {
                    bool delete = false;
                    foreach (int actIndex in CurrentProfile.Profile.Layers.Keys) {
                        foreach(Mapping map in CurrentProfile.Profile.Layers[actIndex]) {
                            if (map.Action.ID == key.ID) {
                                delete = true;
                                break;
                            }
                        }
                        if(delete) {
                            break;
                        }
                    }

                    if (!delete && CurrentProfile.Profile.HotKeyLayers != null) {
                        foreach(int actIndex in CurrentProfile.Profile.HotKeyLayers.Keys) {
                            foreach(Mapping map in CurrentProfile.Profile.HotKeyLayers[actIndex]) {
                                if (map.Action.ID == key.ID) {
                                    delete = true;
                                    break;
                                }
                            }
                            if (delete) {
                                break;
                            }
                        }
                    }

                    if(!delete) {
                        CurrentProfile.Profile.Actions.Remove(key);
                        actionCategoriesPanel.DeleteTreeViewItem(data2);
                    }
                }
                // Reopens the editor on the reset mapping through the same path as a programmatic
                // hotspot click.
                MDevPanel_OnHotSpotSelected(currentMapping, null);
            }
        }

        private void UpdateAction(Action action) {

        }
        /// <summary>
        /// Gate in front of MDevPanels_OnHotSpotSelected. Null args mean a programmatic reselect:
        /// with the editor open the mapping is loaded first, then the usage notice is checked, and
        /// a refusal closes the editor and clears the key selection. Otherwise the final call loads
        /// the mapping.
        /// </summary>
        private void MDevPanel_OnHotSpotSelected(object sender, EventArgs e) {
            if(e == null) {
                if(IsEditorOpen) {
                    MDevPanels_OnHotSpotSelected(sender, e);
                }

                if(!showWoWWarning()) {
                    if(IsEditorOpen) {
                        ShowEditorInPanel(null);
                    }
                    mainDevicePanel.SelectKey(-1);
                    return;
                } 
            }
            MDevPanels_OnHotSpotSelected(sender, e);
        }

        /// <summary>
        /// Rebuilds the custom trigger list from the profile and restores a selection. selInd 2
        /// selects the last item, 3 selects the item that was selected before the rebuild, and any
        /// other value is used directly as the index. With 4 triggers after an add, selInd 2
        /// selects index 3. CanEdit is off during the rebuild and the selection.
        /// </summary>
        public void LoadCustomAction(int selInd) {
            int tmpInd = customTriggerPanel.SelIndex;
            if(CurrentProfile != null) {
                customTriggerPanel.CanEdit = false;
                // The bound collection is cleared and refilled, passing each trigger to
                // ManualUpdate as its own item.
                var data = (CustomActions)customTriggerPanel.CustomActionDataContext.Data;
                data.Clear();
                List<CustomTrigger> ctList = CurrentProfile.Profile.CustomTriggers;
                if(ctList != null) {
                    foreach(var item in ctList) {
                        data.ManualUpdate(item.ID, null, item.Name, item.Name, item);
                    }
                }
                if(selInd == 2) {
                    customTriggerPanel.SelectItem(customTriggerPanel.CustomActionPanelListBox.Items.Count - 1);
                } else if(selInd == 3) {
                    customTriggerPanel.SelectItem(tmpInd);
                } else {
                    customTriggerPanel.SelectItem(selInd);
                }
                customTriggerPanel.CanEdit = true;
            }
        }

        /// <summary>
        /// Appends a trigger with a new ID, a translated default name and an empty action list,
        /// creating the list on first use. It then rebuilds the panel and selects the new last
        /// item.
        /// </summary>
        private void customTriggerPanel_OnNewCustomAction(object sender, EventArgs e) {
            if(CurrentProfile != null) {
                if(CurrentProfile.Profile.CustomTriggers == null)
                    CurrentProfile.Profile.CustomTriggers = new List<CustomTrigger>();
                CurrentProfile.Profile.CustomTriggers.Add(new CustomTrigger { ID = Guid.NewGuid(), Name = new LString("eaff0ef4-4af5-4011-b6f5-5453385cb4de", "NewCustomTrigger").Translated, Action = new ActionList() });
                IsEdited = true;
                LoadCustomAction(2);
                ManageGuiButtons();
            }
        }

        /// <summary>
        /// Removes the selected trigger and rebuilds the list, passing -1 as the selection.
        /// </summary>
        private void customTriggerPanel_OnRemoveCustomAction(object sender, EventArgs e) {
            if(CurrentProfile != null && CurrentProfile.Profile.CustomTriggers != null && customTriggerPanel.SelCustomAction != null) {
                CurrentProfile.Profile.CustomTriggers.Remove(customTriggerPanel.SelCustomAction);
                IsEdited = true;
                LoadCustomAction(-1);
                ManageGuiButtons();
            }
        }

        private void customActionPanel_OnEditCustomAction(object sender, EventArgs e) {
            CustomTrigger ct = customTriggerPanel.SelCustomAction;
            ShowCTEditor(ct);
        }

        private void simpleDevicePanel_OnCurrentHotSpot(object sender, EventArgs e) {
            mdevpanelCHupdate();
        }

        private void mainDevicePanel_OnCurrentHotSpot(object sender, EventArgs e) {
            sdevpanelCHupdate();
        }

        private void sdevpanelCHupdate() {
        }

        private void mdevpanelCHupdate() {
        }

        /// <summary>
        /// Handles a device choice; LoadDevicesAll also calls it with null arguments. The profile
        /// tree is rebuilt first, which may prompt to save and selects a profile. Then the device
        /// ID is stored as the last selected, device-type panels are toggled, any settings editor
        /// is saved and removed, and the custom trigger panel is added for keyboards only.
        /// </summary>
        private void deviceListPanel_OnSelectDevice(object sender, EventArgs e) {
            LoadProfileCategoriesPanel(false);
            Device dev = (Device)deviceListPanel.currentDevice.Obj;
            bool doScale = deviceListPanel.currentDevice.DoScale;
            UserSettings.LastSelectedDevice = dev.ID;
            currentDevice = dev;

            // MX devices show the top and bottom strips and scale the image according to the
            // entry's DoScale. Other devices hide the strips and always scale.
            if(dev.DeviceType == DeviceType.MXDevice) {
                mainDevicePanel.SPTop.Visibility = Visibility.Visible;
                mainDevicePanel.BBottom.Visibility = Visibility.Visible;

                mainDevicePanel.ScaleDeviceImage(doScale);
            } else {
                mainDevicePanel.SPTop.Visibility = Visibility.Collapsed;
                mainDevicePanel.BBottom.Visibility = Visibility.Collapsed;
                mainDevicePanel.ScaleDeviceImage(true);
            }

            // Mouse and free devices refresh the on-board profile data and use the second list
            // item style.
            if(dev.DeviceType == DeviceType.MouseDevice || dev.DeviceType == DeviceType.FreeDevice) {
                OBProfiles.Instance.Update();
                mainDevicePanel.listboxsas.ItemContainerStyle = (Style)mainDevicePanel.FindResource("ListBoxItemStyle2");
            } else {
                mainDevicePanel.listboxsas.ItemContainerStyle = (Style)mainDevicePanel.FindResource("ListBoxItemStyle");
            }

            // Pending settings are written to the profile before the container is emptied, so
            // switching devices does not drop them.
            if(CTriggerContainer.Children.Count > 0) {
                SaveSetingsEditorToProfile();
                CTriggerContainer.Children.Clear();
            }
            if(dev.DeviceType == DeviceType.KeyboardDevice) {
                CTriggerContainer.Children.Add(customTriggerPanel);
            }
            mainDevicePanel.UpdateLayout();
            mainDevicePanel.SelectKey(-1);
            ManageGuiButtons();
            
            UpdateBackground();
            
            if(keyEditor != null) {
                keyEditor.SetApexControlVisibility();
            }

        }
        /// <summary>
        /// Resets the window decoration and then, only under the SteelSkin skin, shows a
        /// device-specific background image matched on the physical ID. Each branch returns after
        /// applying its image. If the device returns no bitmap, the branch falls through and the
        /// decoration stays hidden.
        /// </summary>
        public void UpdateBackground() {

            customDeviceBorder.Visibility = Visibility.Collapsed;
            onboardProfiles.imgMLG.Visibility = Visibility.Collapsed;

            onboardProfiles.imgSendei.Visibility = Visibility.Visible;
            mlgBorder.Visibility = Visibility.Collapsed;

            if(currentDevice == null) {
                return;
            }


            // The on-board panel's image swap depends only on the device, not on the skin.
            if(currentDevice.PhysicalID == "VID_1038&PID_136B") {
                onboardProfiles.imgMLG.Visibility = Visibility.Visible;
                onboardProfiles.imgSendei.Visibility = Visibility.Collapsed;
            }

            // Exact IDs are compared case-sensitively, while the "pid_136d", "pid_1204" and
            // "pid_1380" branches match a substring of the lowercased ID.
            if(GuiManager.currentSkin == GuiSkin.SteelSkin) {
                CustomDeviceBackgImgGrid.Children.Clear();
                Bitmap bmp = null;
                if(currentDevice.PhysicalID == "VID_1038&PID_136B") {
                    bmp = currentDevice.GetCustomDeviceData(CustomDeviceDataTypeEnum.BackgroundImage) as Bitmap;
                    if(bmp != null) {
                        mlgBorder.Background = ImageBrushFromBitmap(bmp, true);
                        mlgBorder.Visibility = Visibility.Visible;
                        return;
                    }
                } else if(currentDevice.PhysicalID == "VID_1038&PID_1376") {
                    bmp = currentDevice.GetCustomDeviceData(CustomDeviceDataTypeEnum.ApexMLGSkinImage) as Bitmap;
                    if(bmp != null) {
                        CustomDeviceBackgImgGrid.Background = ImageBrushFromBitmap(bmp,false);
                        // Each image gets its own fixed grid size and alignment; this one is 2000
                        // by 1598, centered at the top.
                        CustomDeviceBackgImgGrid.Width = 2000;
                        CustomDeviceBackgImgGrid.Height = 1598;
                        CustomDeviceBackgImgGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        CustomDeviceBackgImgGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                        customDeviceBorder.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0x17, 0x17, 0x17));
                        customDeviceBorder.Visibility = Visibility.Visible;
                        return;
                    }
                } else if(currentDevice.PhysicalID.ToLowerInvariant().Contains("pid_136d") || currentDevice.PhysicalID.ToLowerInvariant().Contains("pid_1204")) {
                    bmp = currentDevice.GetCustomDeviceData(CustomDeviceDataTypeEnum.Apex400ImageMLG) as Bitmap;
                    if(bmp != null) {
                        CustomDeviceBackgImgGrid.Background = ImageBrushFromBitmap(bmp, false);
                        CustomDeviceBackgImgGrid.Width = 1024;
                        CustomDeviceBackgImgGrid.Height = 768;
                        CustomDeviceBackgImgGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        CustomDeviceBackgImgGrid.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

                        customDeviceBorder.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0x28, 0x28, 0x28));
                        customDeviceBorder.Visibility = Visibility.Visible;
                        return;
                    }
                } else if(currentDevice.PhysicalID == "VID_1038&PID_1374") {
                    bmp = currentDevice.GetCustomDeviceData(CustomDeviceDataTypeEnum.Apex350ImageMLG) as Bitmap;
                    if(bmp != null) {
                        CustomDeviceBackgImgGrid.Background = ImageBrushFromBitmap(bmp,false);
                        CustomDeviceBackgImgGrid.Width = 1012;
                        CustomDeviceBackgImgGrid.Height = 1220;
                        CustomDeviceBackgImgGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        CustomDeviceBackgImgGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                        customDeviceBorder.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0x17, 0x17, 0x17));
                        customDeviceBorder.Visibility = Visibility.Visible;
                        return;
                    }

                } else if(currentDevice.PhysicalID.ToLowerInvariant().Contains("pid_1380")) {
                    bmp = currentDevice.GetCustomDeviceData(CustomDeviceDataTypeEnum.ApexRawImageMLG) as Bitmap;
                    if (bmp != null) {
                        CustomDeviceBackgImgGrid.Background = ImageBrushFromBitmap(bmp, false);
                        CustomDeviceBackgImgGrid.Width = 1024;
                        CustomDeviceBackgImgGrid.Height = 768;
                        CustomDeviceBackgImgGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        CustomDeviceBackgImgGrid.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

                        customDeviceBorder.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0x28, 0x28, 0x28));
                        customDeviceBorder.Visibility = Visibility.Visible;
                        return;
                    }
                } else if(currentDevice.PhysicalID == "VID_1038&PID_136F") {
                    // This device has no image. The grid shrinks to 10 by 10 and only a black
                    // border is shown.
                    CustomDeviceBackgImgGrid.Width = 10;
                    CustomDeviceBackgImgGrid.Height = 10;
                    CustomDeviceBackgImgGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    CustomDeviceBackgImgGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                    customDeviceBorder.Background = new SolidColorBrush(Colors.Black);
                    customDeviceBorder.Visibility = Visibility.Visible;
                    return;
                }
            }
        }

        /// <summary>
        /// Converts a GDI+ bitmap into a WPF ImageBrush by encoding it as PNG in memory and
        /// decoding that into a BitmapImage. A null bitmap gives an empty brush.
        /// </summary>
        private ImageBrush ImageBrushFromBitmap(Bitmap bmp,bool tile) {
            ImageBrush image = new ImageBrush();
            var skinImg = bmp;
            if(skinImg != null) {
                MemoryStream ms = new MemoryStream();
                skinImg.Save(ms, ImageFormat.Png);
                var source = new BitmapImage();
                source.BeginInit();
                // A new stream over the bytes is used because, after Save, the first stream's
                // position is at its end, where BitmapImage would find no data.
                source.StreamSource = new MemoryStream(ms.ToArray());
                source.EndInit();
                if(source != null) {
                    image.ImageSource = source;

                    // A tiled brush keeps the image at its pixel size and repeats it. The viewport
                    // equals one image in absolute units, for example 64 by 64 for a 64 by 64
                    // pixel bitmap.
                    if(tile) {
                        image.Stretch = Stretch.None;
                        image.TileMode = TileMode.Tile;
                        image.ViewportUnits = BrushMappingMode.Absolute;
                        image.Viewport = new Rect(0, 0, source.PixelWidth, source.PixelHeight);
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Only raises a flag. The uniqueness check waits for CheckActionNames, so renaming does
        /// not run on every keystroke.
        /// </summary>
        private void keyEditor_OnNameEdit(object sender, EventArgs e) {
            currActionNameChanged = true;
        }

        /// <summary>
        /// Moves a renamed action, given as sender, to a new node in the Custom Actions category.
        /// If its old node was the one open for editing, the editor restarts on it; otherwise the
        /// current hotspot is deselected and reselected to refresh its label. The tree is then
        /// rebuilt and the category expanded.
        /// </summary>
        private void actionCategoriesPanel_OnActionRename(object sender, EventArgs e) {
            if(sender!=null) {
                Action act = (Action)sender;
                if(act!=null) {
                    SomeDataObject sdoOld = actionCategoriesPanel.FindAction(act, false);
                    SomeDataObject sdoCustomCategory = actionCategoriesPanel.FindCategory(new LString("{6f56a5a8-ed12-43b3-933a-e6d5e3018ee4}", "Custom Actions").Translated, true);
                    SomeDataObject sdo = actionCategoriesPanel.CreateAndAddNode(sdoCustomCategory.Id, act);
                    sdo.AplyNewValues(act);

                    if(sdoOld != null) {
                        actionCategoriesPanel.DeleteTreeViewItem(sdoOld);
                        if(sdoOld.UserNodeDP) {
                            sdo.UserNodeDP = true;
                            // The editor mode depends on whether the action's lists form a single
                            // action.
                            bool at = act.ActionLists.IsSingleAction();
                            ShowEditorInPanel(keyEditor);
                            keyEditor.StartEdit(act, at, null);
                            currentEditObjType = EditObjType.Action;
                            mainDevicePanel.SelectKey(-1);
                        } else {
                            HotSpot spot = mainDevicePanel.CurrentHotSpot;
                            if(spot != null) {
                                mainDevicePanel.SelectKey(-1);
                                mainDevicePanel.SelectKey(spot);
                            }
                        }
                    }

                    LoadActionCategoriesPanel();
                    actionCategoriesPanel.ExpandCat(sdoCustomCategory.Id);
                }
                IsEdited = true;
                ManageGuiButtons();
            }
        }

        /// <summary>
        /// Deletes the action behind a tree node after confirmation. Every normal-layer mapping
        /// that uses it is either removed, when fresh, or replaced by the profile's UpdateMapping
        /// result. Hotkey layers are searched only if no normal mapping used it. Hotspots on the
        /// shown layout or on layer 0 are rebound and, when selected, reselected.
        /// </summary>
        private void actionCategoriesPanel_OnActionDelete(object sender, EventArgs e) {
            // Pending name checks run before the tree is changed.
            CheckActionNames();
            if(sender != null) {
                var treeItem = sender as SomeDataObject;
                if(treeItem != null) {
                    var act = treeItem.Obj as ProfileAction;
                    if(act != null && WPFMessageBox.Show(this, "", new LString("{40220156-9917-46d8-b6d9-196ab6adbee5}", "Delete Action '").Translated + " " + act.Name + "' ?", WPFMessageBoxButtons.YesNo, WPFMessageBoxImage.Question) == WPFMessageBoxResult.Yes) {
                        IsEdited = true;
                        if(treeItem.UserNodeDP) {
                            // The editor is closed when it shows the node being deleted.
                            ShowEditorInPanel(null);
                        }
                        actionCategoriesPanel.DeleteTreeViewItem(treeItem);
                        act.IsDeleted = true;
                        bool deleted = false;
                        foreach (int actIndex in CurrentProfile.Profile.Layers.Keys) {
                            for(int i = 0; i < CurrentProfile.Profile.Layers[actIndex].Count; i++) {
                                Mapping map = (Mapping)CurrentProfile.Profile.Layers[actIndex][i];
                                if(map.Action.ID == act.ID) {
                                    deleted = true;
                                    if(map.IsFresh) {
                                        (CurrentProfile.Profile.Layers[map.Alternator] as List<Mapping>).Remove(map);
                                        // Steps back one index, because removing the mapping
                                        // shifts the next one into position i.
                                        i--;
                                        if(actIndex == mainDevicePanel.currentLayout || actIndex == 0) {
                                            var spot = mainDevicePanel.FindSpotForMapObjHspotID(map.HotspotID);
                                            if(spot != null) {
                                                spot.MappingObj = CurrentProfile.Profile.Layers[0][map.HotspotID];
                                                // Deselecting and then selecting again forces the
                                                // editor to load the rebound mapping.
                                                if(mainDevicePanel.CurrentHotSpot != null && spot.MappingObj.HotspotID == mainDevicePanel.CurrentHotSpot.MappingObj.HotspotID) {
                                                    mainDevicePanel.SelectKey(-1);
                                                    mainDevicePanel.SelectKey(spot);
                                                }
                                            }
                                        }
                                    } else {
                                        // A saved mapping is handed to the profile by reference,
                                        // and the returned mapping replaces it on the hotspot.
                                        var mpL = CurrentProfile.Profile.UpdateMapping(ref map);
                                        if(actIndex == mainDevicePanel.currentLayout || actIndex == 0) {
                                            HotSpot spot = mainDevicePanel.FindSpotForMapObjHspotID(mpL.HotspotID);
                                            if(spot != null) {
                                                spot.MappingObj = mpL;
                                                mpL.IsDirty = true;
                                            }
                                            if(spot != null && mainDevicePanel.listboxsas.SelectedIndex != -1 && mainDevicePanel.CurrentHotSpot != null && spot.MappingObj.HotspotID == mainDevicePanel.CurrentHotSpot.MappingObj.HotspotID) {
                                                mainDevicePanel.SelectKey(-1);
                                                mainDevicePanel.SelectKey(spot);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        // Hotkey mappings keep their entry but lose the action: the action is
                        // flagged deleted and cleared, and the mapping is marked original and
                        // dirty.
                        if(!deleted && CurrentProfile.Profile.HotKeyLayers != null) {
                            foreach(KeyValuePair<int, string> kvp in CurrentProfile.Profile.GetHotKeyAlternators()) {
                                foreach(Mapping map in (List<IxreRia.BLManager.Entities.Mapping>)CurrentProfile.Profile.HotKeyLayers[kvp.Key]) {
                                    if(map.Action != null && map.Action.ID == act.ID) {
                                        map.Action.IsDeleted = true;
                                        map.Action = null;
                                        map.IsOriginal = true;
                                        map.IsDirty = true;
                                        if(kvp.Key == mainDevicePanel.hkCurrentLayout) {
                                            var spot = mainDevicePanel.FindSpotForMapObjHspotID(map.HotspotID);
                                            if(spot != null) {
                                                spot.MappingObj = CurrentProfile.Profile.HotKeyLayers[map.Alternator][map.HotspotID];
                                                if(mainDevicePanel.CurrentHotSpot != null && spot.MappingObj.HotspotID == mainDevicePanel.CurrentHotSpot.MappingObj.HotspotID) {
                                                    mainDevicePanel.SelectKey(-1);
                                                    mainDevicePanel.SelectKey(spot);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Rebuilt even after a refusal, which restores the tree to the profile's
                    // state.
                    LoadActionCategoriesPanel();
                    ManageGuiButtons();
                }
            }
        }

        /// <summary>
        /// Locates an action's tree node and, when forEdit is set, opens it in the editor through
        /// the double-click handler with null args, which skips the usage notice.
        /// </summary>
        public void SelectAction(Action action,bool forEdit) {
            SomeDataObject sdo = actionCategoriesPanel.FindAction(action, true);
            if(sdo!=null) {
                if(forEdit) {
                    actionCategoriesPanel_OnTreeViewMouseDoubleClick(sdo, null);
                }
            }
        }
        /// <summary>
        /// Opens a tree action in keyEditor. Null args skip the usage notice, and reopening the
        /// action that is already open is ignored. A default action is cloned as a fresh
        /// built-in-state copy, so edits go to the clone until keyEditor_OnEdit promotes it;
        /// profile actions are edited in place.
        /// </summary>
        private void actionCategoriesPanel_OnTreeViewMouseDoubleClick(object sender, EventArgs e) {
            CheckActionNames();
            if(sender != null) {
                var data = (SomeDataObject)sender;
                tmpAction = null;
                if(data.DataType == NodeType.Child) {
                    if(e!=null && !showWoWWarning()) {
                        return;
                    }
                    var action = (Action)data.Obj;
                    // ActionLastInView together with UserNodeDP and an open editor means this same
                    // node is already being edited.
                    if(userSets.ActionLastInView == data.UUID && IsEditorOpen && data.UserNodeDP) {
                        return;
                    }
                    actionCategoriesPanel.CleanTreeSelection();
                    data.UserNodeDP = true;
                    userSets.ActionLastInView = data.UUID;

                    var keyResult = (Action)keyEditor.GetResult();
                    
                    if(data.IsDefault) {
                        tmpAction = action.Clone();
                        tmpAction.IsFresh = true;
                        tmpAction.State = ActionStateEnum.Action;
                    } else {
                        tmpAction = action;
                    }
                    
                    bool single = tmpAction.ActionLists.IsSingleAction();
                    ShowEditorInPanel(keyEditor);
                    keyEditor.StartEdit(tmpAction, single, null);
                    currentEditObjType = EditObjType.Action;
                    mainDevicePanel.SelectKey(-1);
                }
            }
        }

        private void actionCategoriesPanel_OnSelectAction(object sender, EventArgs e) {

        }

        /// <summary>
        /// Duplicates a profile action. The clone gets a new ID, the profile-action state and the
        /// dirty and fresh flags, is added and opened, and is then given a unique name. Nothing
        /// happens when the 300-action limit is reached.
        /// </summary>
        private void actionCategoriesPanel_OnActionCreateCopy(object sender, EventArgs e) {
            if (ActionCountAlert()) {
                return;
            }
            CheckActionNames();
            if(sender != null) {
                SomeDataObject sdo = (SomeDataObject)sender;
                ProfileAction origAction = (ProfileAction)sdo.Obj;
                Action pAction;

                pAction = origAction.Clone();
                pAction.ID = Guid.NewGuid();
                pAction.State = ActionStateEnum.ProfileAction;
                pAction.IsDirty = true;
                pAction.IsFresh = true;

                AddNewAction(pAction,true);

                if(CurrentProfile != null) {
                    pAction.Name = CurrentProfile.Profile.GetUniqueActionName(pAction.Name.Trim(), pAction.ID, 100);
                }

                IsEdited = true;
            }
        }

        /// <summary>
        /// Adds an action to the profile and as a node under Custom Actions. With select, it opens
        /// in the editor through the double-click handler. Otherwise it is only scrolled into view
        /// and remembered as the last action in view, leaving the editor on whatever it shows.
        /// </summary>
        private void AddNewAction(Action action,bool select) {
            CurrentProfile.Profile.Actions.Add(action);

            SomeDataObject customActionsCategory = actionCategoriesPanel.FindCategory(new LString("{6f56a5a8-ed12-43b3-933a-e6d5e3018ee4}", "Custom Actions").Translated, true);
            SomeDataObject sdo = actionCategoriesPanel.CreateAndAddNode(customActionsCategory.Id, action);
            actionCategoriesPanel.currentAction = sdo;
            sdo.AplyNewValues(action);

            if(select) {
                actionCategoriesPanel.SelectNode(sdo);
                actionCategoriesPanel_OnTreeViewMouseDoubleClick(sdo, null);
            } else {
                TreeViewHelper.BringIntoViewItem(actionCategoriesPanel.ActionsTreeView, sdo);

                userSets.ActionLastInView = sdo.UUID;
            }
        }

        /// <summary>
        /// Counts the profile's non-deleted profile actions. At 300 or more it shows a limit
        /// message, closes the key editor and returns true so callers stop. With 299 actions a new
        /// one is allowed, making 300, and the next attempt is refused.
        /// </summary>
        private bool ActionCountAlert() {
            bool cancel = false;
            if (CurrentProfile != null) {
                int count = 0;
                foreach (var item in CurrentProfile.Profile.Actions){
                    if(((Action)item).State == ActionStateEnum.ProfileAction && !((Action)item).IsDeleted) {
                        count++;
                    }
                }
                if(count >= 300) {
                    WPFMessageBox.Show(this, new LString("{0e25b10b-f36b-4bd6-b6ca-cf270700e109}", "Engine").Translated, "You are only allowed to create up to 300 macros per profile", "", "", WPFMessageBoxButtons.Ok, WPFMessageBoxImage.Exclamation, out WPFMessageBox.myCheckBoxResult);
                    cancel = true;
                    KeyEditor_OnClose(this, null);
                }
            }
            return cancel;
        }

        /// <summary>
        /// Creates an empty profile action, adds it to the profile and under Custom Actions, gives
        /// it a unique name, sorts the category and opens it. Passing the real args lets the usage
        /// notice appear.
        /// </summary>
        private void actionCategoriesPanel_OnNewAction(object sender, EventArgs e) {
            if (ActionCountAlert()) {
                return;
            }
            CheckActionNames();
            var action = new ProfileAction();
            // Both the press and the release lists start with LastEditorIndex 3.
            action.ActionLists.press.LastEditorIndex = 3;
            action.ActionLists.release.LastEditorIndex = 3;
            CurrentProfile.Profile.Actions.Add(action);
            action.IsDirty = true;
            action.State = ActionStateEnum.ProfileAction;
            action.IsFresh = true;
            IsEdited = true;

            SomeDataObject customActionsCategory = actionCategoriesPanel.FindCategory(new LString("{6f56a5a8-ed12-43b3-933a-e6d5e3018ee4}", "Custom Actions").Translated, true);

            SomeDataObject tnode = actionCategoriesPanel.CreateAndAddNode(customActionsCategory.Id, action,false);
            tnode.AplyNewValues(action);
            if(CurrentProfile != null) {
                action.Name = CurrentProfile.Profile.GetUniqueActionName(action.Name.Trim(), action.ID, 100);
            }
            actionCategoriesPanel.SortDataListChilder(customActionsCategory.Id);
            actionCategoriesPanel.RefreshItems();

            actionCategoriesPanel.currentAction = tnode;
            actionCategoriesPanel.SelectNode(tnode);
            actionCategoriesPanel_OnTreeViewMouseDoubleClick(tnode, e);
        }

        /// <summary>
        /// Reloads mappings for the newly chosen layout and reselects the hotspot with the same
        /// HotspotID, so the same key stays selected.
        /// </summary>
        private void mainDevicePanel_OnLayoutSelection(object sender, EventArgs e) {
			HotSpot cs = mainDevicePanel.CurrentHotSpot;
			ReloadMaping();
			if(cs != null) {
				mainDevicePanel.SelectKey(mainDevicePanel.FindSpotForMapObjHspotID(cs.MappingObj.HotspotID));
			}
		}

        /// <summary>
        /// Rebuilds the tree without selecting, then selects the new profile as a user action.
        /// </summary>
        private void profileCategoriesPanel_OnNewProfile(object sender, EventArgs e) {
            LoadProfileCategoriesPanel(true);
            SelectProfile(profileCategoriesPanel.FindProfileByID(profileCategoriesPanel.currentProfileID),true);
        }

        private void profileCategoriesPanel_OnRenameProfile(object sender, EventArgs e) {
            if(sender != null) {
                SomeDataObject sdo = sender as SomeDataObject;
            }
        }

        /// <summary>
        /// Opens the chosen profile on the Properties tab and focuses the last activation app row,
        /// which is the empty entry that LoadActivationApps appends.
        /// </summary>
        private void profileCategoriesPanel_OnChangeAppProfile(object sender, EventArgs e) {
            SomeDataObject Sdo = sender as SomeDataObject;
            if(Sdo != null) {
                SelectProfile(Sdo);
                rbProp.IsChecked = true;
                ManagePanels(GuiState.Properties);
                // Blanked so the next tab click is not ignored as a repeat.
                oldrb = "";
                if(StackpanelActApp.Children.Count > 0) {

                
                ActivationApp actApp = (ActivationApp)StackpanelActApp.Children[StackpanelActApp.Children.Count - 1];
                actApp.SetFocus();

                }
            }
        }

        /// <summary>
        /// Only profile nodes are selected, not category nodes, and a double-click counts as a user
        /// action.
        /// </summary>
        private void profileCategoriesPanel_OnTreeViewMouseDoubleClick(object sender, EventArgs e) {
            SomeDataObject Sdo = sender as SomeDataObject;
            if(Sdo != null) {
                if (Sdo.DataType == NodeType.Child) {
                    SelectProfile(Sdo,true);
                }
            }
        }

        /// <summary>
        /// Copies a profile. For the loaded profile, the copy is made from the loaded
        /// MasterProfile, then saved, reloaded and selected. For any other node,
        /// MasterProfile.CreateCopy works from IDs, returns the new ID and writes the final name
        /// into name; the UI switches to that copy only when real args are given.
        /// </summary>
        private void profileCategoriesPanel_OnProfileCreateCopy(object sender, EventArgs e) {
            if(sender != null) {
                SomeDataObject sdo = sender as SomeDataObject;
                ProfileInfoStruct pis = new ProfileInfoStruct();
                if(sdo != null) {
                    if(sdo.UserNodeDP) {
                        CurrentProfile.CreateCopy();
                        CurrentProfile.Save();
                        CurrentProfile.Profile.ReloadProfile();

                        pis.ID = CurrentProfile.ID;
                        pis.Name = CurrentProfile.Name;
                        pis.State = ProfileStateEnum.Profile;
                        profileCategoriesPanel.CreateAndAddNode(1, pis);
                        profileCategoriesPanel.currentProfileID = CurrentProfile.ID;
                        LoadProfileCategoriesPanel(true);
                        SelectProfile(profileCategoriesPanel.FindProfileByID(CurrentProfile.ID), true);
                    } else {
                        string name = sdo.Caption;
                        Guid newid = MasterProfile.CreateCopy(sdo.UUID, deviceListPanel.currentDevice.UUID, ref name);
                        pis.ID = newid;
                        pis.Name = name;
                        pis.State = ProfileStateEnum.Profile;
                        SomeDataObject nSdo = profileCategoriesPanel.CreateAndAddNode(1, pis);
                        nSdo.AplyNewValues(pis);
                        if(e != null) {
                            profileCategoriesPanel.currentProfileID = newid;
                            LoadProfileCategoriesPanel(true);
                            SelectProfile(nSdo,true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a profile after confirmation. isSaving stays raised throughout, so the save
        /// prompt inside SelectProfile is skipped. Deleting the loaded profile selects the first
        /// remaining one, or rebuilds an empty tree, and clears the edited flag; deleting another
        /// profile only removes its node.
        /// </summary>
        private void profileCategoriesPanel_OnProfileDelete(object sender, EventArgs e) {
            isSaving = true;
            SomeDataObject sdo = sender as SomeDataObject;
            if(sdo != null) {
                var pis = (ProfileInfoStruct)sdo.Obj;
                if(WPFMessageBox.Show(this, "", new LString("{705b0c3f-fbaa-40a4-a40f-fea8dadcd6d2}", "Delete Profile '").Translated + pis.Name + "' ?", WPFMessageBoxButtons.YesNo, WPFMessageBoxImage.Question) == WPFMessageBoxResult.Yes) {
                    if(MasterProfile.Delete(pis.ID)) {
                        if(profileCategoriesPanel.currentProfileID == pis.ID) {
                            profileCategoriesPanel.DeleteTreeViewItem(sdo);
							SomeDataObject firstProfile = profileCategoriesPanel.GetFirstInTheList();
							if(firstProfile != null) {
								SelectProfile(firstProfile, false);
							} else {
								LoadProfileCategoriesPanel(false);
							}
                            IsEdited = false;
                        } else {
                            profileCategoriesPanel.DeleteTreeViewItem(sdo);
                        }
                    }
                }
            }
            isSaving = false;
        }

        private void profileCategoriesPanel_OnSelectedProfileChangedSave(object sender, EventArgs e) {
        }

        /// <summary>
        /// Saves the loaded profile. Null args come from AskForSave and skip the final UI refresh.
        /// Layout and mouse checks may stop the save, and a default profile is copied so the save
        /// writes a custom profile. Afterwards the device region may be pushed, which ends the
        /// handler early.
        /// </summary>
        private void profileCategoriesPanel_OnButtonSaveProfile(object sender, EventArgs e) {

            // For IDs containing "pid_03", the region stored in the matching settings type is
            // compared with the device's region. If they differ and the user answers Yes, the
            // device region is changed, pending edits are dropped and nothing is saved. A No
            // continues with the save.
            if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_03")) {
                // Stays 0 for "pid_03" devices that are not listed below.
                byte curMSIregionID = 0;
                if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0303") || CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0304")) {
                    LORVETIASettings ms = CurrentProfile.Profile.Settings as LORVETIASettings;
                    curMSIregionID = ms.Region;
                } else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0305") || CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0306")) {
                    MSIGEMonoSettings ms = CurrentProfile.Profile.Settings as MSIGEMonoSettings;
                    curMSIregionID = ms.Region;
                } else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0307") || CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0308")) {
                    MSIGEColorSettings ms = CurrentProfile.Profile.Settings as MSIGEColorSettings;
                    curMSIregionID = ms.Region;
                } else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0309") || CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030a")) {
                    DALMERASettings ms = CurrentProfile.Profile.Settings as DALMERASettings;
                    curMSIregionID = ms.Region;
                } else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030b")) {
                    IXNORIXSettings ms = CurrentProfile.Profile.Settings as IXNORIXSettings;
                    curMSIregionID = ms.Region;
                }


                byte regionID = BLManager.ComsManager.GetPELRAVELRegionID();
                if(regionID != curMSIregionID && WPFMessageBox.Show(this, "", new LString("2f7fb6f6-0f45-4008-9362-769ac0732c61", "You are about to change your keyboard layout. All changes made to current profile will be lost. Do you want to proceed with layout change?").Translated, WPFMessageBoxButtons.YesNo, WPFMessageBoxImage.Question) == WPFMessageBoxResult.Yes) {
                    IsEdited = false;
                    BLManager.ComsManager.SetPELRAVELRegionID(curMSIregionID,true);
                    return;
                }
            }

            // A mouse profile without a left-click mapping needs confirmation. On a No during a
            // prompt-driven save, the backing flag is cleared directly so the same prompt does not
            // repeat.
            if(CurrentProfile.Profile.Device.DeviceType == DeviceType.MouseDevice && !CurrentProfile.IsLeftClickPresentInMapping) {
                WPFMessageBoxResult rez = WPFMessageBox.Show(this, new LString("{0e25b10b-f36b-4bd6-b6ca-cf270700e109}", "Engine").Translated, new LString("ef35b1a1-fa59-4838-b4b9-35732d477708", "The Left Mouse button is not mapped in this profile. Are you sure you want to save it?").Translated, WPFMessageBoxButtons.YesNo, WPFMessageBoxImage.Exclamation);
                if(rez != WPFMessageBoxResult.Yes) {
                    if(e == null) {
                        isEdited = false;
                    }
                    return;
                }
            }

            CheckActionNames();
            userSets.SaveExpandedActionCategories();
            

            SaveSetingsEditorToProfile();
            SaveActivationApps();
            // Keeping the ID from before the save shows later whether CreateCopy gave the profile
            // a new identity.
            Guid Id = CurrentProfile.ID;
            // Unsaved editor content is written into the profile before saving.
            if(keyEditor.IsEdited) {
                keyEditor.SaveData();
            }

            // A default profile is copied before saving, and the copy takes a new ID.
            if(CurrentProfile.State == ProfileStateEnum.Default) {
                CurrentProfile.CreateCopy();
            }

            bool saveResult = CurrentProfile.Save();

            // On a failed save the edited flag stays set, so the user can retry.
            if(!saveResult) {
                return;
            }

            IsEdited = false;
            // For pid_1200 and pid_1202 devices, the saved region is sent to the device when it
            // differs, and the handler returns. The setter's second argument is true in both
            // cases.
            if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1200")) {
                ApexRawSettings ars = CurrentProfile.Profile.Settings as ApexRawSettings;
                byte cur_regID = BLManager.ComsManager.GetApexRawRegionID();
                if(cur_regID != ars.Region) {
                    BLManager.ComsManager.SetApexRawRegionID(ars.Region,true);
                    return;
                }
            } else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202")) {
                ApexSettings apexSettings = CurrentProfile.Profile.Settings as ApexSettings;
                int cur_apexReg = BLManager.ComsManager.GetApexRegionID();
                // A result of -1 from GetApexRegionID ends the save with a disconnect.
                if(cur_apexReg == -1) {
                    BLManager.ComsManager.DisconnectApex();
                    return;
                }
                if(cur_apexReg != apexSettings.Region) {
                    BLManager.ComsManager.SetApexRegionID(apexSettings.Region,true);
                    return;
                }
            }
            

            // A changed ID means a default profile was saved as a copy, so the tree is rebuilt
            // around it. For a button save the copy is selected with the layer kept. During
            // AskForSave only the last-selected ID is stored, because the caller goes on with its
            // own switch.
            if(CurrentProfile.ID != Id) {

                profileCategoriesPanel.currentProfileID = CurrentProfile.ID;
                LoadProfileCategoriesPanel(true);
                if(!isSaving) {
                    IsCanresetLayout = false;
                    SelectProfile(profileCategoriesPanel.FindProfileByID(CurrentProfile.ID), true);
                }else {
                    UserSettings.LastSelectedProfile = CurrentProfile.ID;
                }

            } else {

                // An unchanged ID reloads the saved profile and calls SetActive(true) on it.
                CurrentProfile.Profile.ReloadProfile();
                CurrentProfile.SetActive(true);
            }
            // A button save refreshes the mappings, name, activation apps, action tree and
            // built-in settings panels from the saved data.
            if(e != null) {
                ReloadMaping();
                loading = true;
                txtMPPropName.Text = CurrentProfile.Name;
                LoadActivationApps();
                loading = false;
                LoadActionCategoriesPanel();
                if(freeSettingsPanel != null) {
                    freeSettingsPanel.Load(CurrentProfile.Profile.Settings);
                }
                if(apexRawSettingsPanel != null) {
                    apexRawSettingsPanel.Load(CurrentProfile.Profile.Settings);
                }
                if(gW2KBSettingsPanel != null) {
                    gW2KBSettingsPanel.Load(CurrentProfile.Profile.Settings);
                }
            }
            // Both editors are ended and the editor area is closed after every completed save.
            ManageGuiButtons();
            keyEditor.Deactivate();
            customEditor.Deactivate();
            EditorClose(true);
        }



        private void masterProfilePanel_OnContextMenuOpening(object sender, EventArgs e) {
        }

        /// <summary>
        /// Copies the new name into the profile name box when a user profile exists, and marks the
        /// profile edited.
        /// </summary>
        private void masterProfilePanel_OnNameChange(object sender, EventArgs e) {
            EditBox tb = sender as EditBox;
            if(IxreRia.BLManager.BLManager.UserProfile != null) {
                txtMPPropName.Text = tb.NewText.ToString();
            }
            IsEdited = true;
            ManageGuiButtons();

        }

        /// <summary>
        /// Renames the loaded profile from the edit box and marks it edited.
        /// </summary>
        private void mpProfilesPanel_OnNameChange(object sender, EventArgs e) {
            EditBox tb = (EditBox)sender;
            if(CurrentProfile != null) {
                CurrentProfile.Name = tb.NewText.ToString();
            }
            IsEdited = true;
            ManageGuiButtons();
        }

        /// <summary>
        /// Resets the custom trigger being edited and restarts the editor on it with the device
        /// plugin's editor. A trigger left without actions gets an empty list and the default name.
        /// </summary>
        private void customEditor_OnReset(object sender, EventArgs e) {
            CustomTrigger ct = customEditor.GetResult();

            ct.ResetCustomTrigger();
            var plg = FindEditor(CurrentProfile.Profile.Device.PhysicalID);
            if(ct.Action == null) {
                ct.Action = new ActionList();
                ct.Name = "NewCustomTrigger";
            }
            customEditor.StartEdit(ct, plg);
            mainDevicePanel.listboxsas.Items.Refresh();
        }

        private void customEditor_OnEdit(object sender, EventArgs e) {
            IsEdited = true;
            ManageGuiButtons();
        }

        /// <summary>
        /// Handles every change in keyEditor. Reset notifications are ignored, and any other edit
        /// saves the editor data at once. Only the first edit of a session promotes built-in
        /// actions into uniquely named profile actions, installs a mapping prepared for another
        /// layer, and sets the reset and restore buttons.
        /// </summary>
        private void keyEditor_OnEdit(object sender, EventArgs e) {
            if(e is KeyboardTriggerActionCombinedEditorControl.EditorIsResetEventArgs) {
                return;
            }
            keyEditor.SaveData();

            if(keyEditor.firstOnEdit) {
                Action action = (Action)keyEditor.GetResult();
                action.IsDirty = true;
                currActionOnEdit = action;
                if(currentEditObjType == EditObjType.Action) {
                    // A fresh built-in clone opened from the tree becomes a new profile action
                    // with a new ID and a unique name, added under Custom Actions without being
                    // selected. At the 300-action limit, the alert closes the editor and the
                    // action stays in the built-in state.
                    if(action.IsFresh && action.State == ActionStateEnum.Action && !ActionCountAlert()) {
                        action.State = ActionStateEnum.ProfileAction;
                        action.ID = Guid.NewGuid();
                        SetNewActionName(action);
                        SomeDataObject sdo = new SomeDataObject(-1);
                        sdo.AplyNewValues(action);
                        newActionCreated = true;
                        AddNewAction(action, false);
                    }
                } else {
                    // For a hotspot, a built-in action becomes a profile action, and only a fresh
                    // one is renamed and added to the tree.
                    if(action.State == ActionStateEnum.Action && !ActionCountAlert()) {
                        action.State = ActionStateEnum.ProfileAction;
                        if(action.IsFresh) {
                            SetNewActionName(action);
                            // A mapping prepared for another layer becomes the hotspot's mapping
                            // and joins the current layer's list here, at the first real edit.
                            if(tmpMaping != null) {
                                mainDevicePanel.CurrentHotSpot.MappingObj = tmpMaping;
                                (CurrentProfile.Profile.Layers[tmpMaping.Alternator] as List<Mapping>).Add(tmpMaping);
                                currentMapping = tmpMaping;
                            } else {


                                currentMapping.IsDirty = true;
                                currentMapping.IsDeleted = false;
                                // Without a current hotspot there is nothing to repaint, so the
                                // handler stops before adding the action.
                                if(mainDevicePanel.CurrentHotSpot == null) {
                                    mdevpanelCHupdate();
                                }
                                if(mainDevicePanel.CurrentHotSpot == null) {
                                    return;
                                }
                                mainDevicePanel.CurrentHotSpot.AplyNewValues(action);
                            }

                            SomeDataObject sdo = new SomeDataObject(-1);
                            sdo.AplyNewValues(action);
                            newActionCreated = true;
                            AddNewAction(action, false);
                        }
                    }
                }
                // Restore is enabled for hotspot edits. Reset is enabled for hotspots whose mapped
                // action is saved, and for any dirty action that is not fresh.
                IsEdited = true;
                keyEditor.firstOnEdit = false;
                keyEditor.SetRestoreBtnState(false);
                keyEditor.resetBtn.IsEnabled = false;

                if(currentEditObjType == EditObjType.HotSpot) {
                    if(!currentMapping.Action.IsFresh) {
                        keyEditor.resetBtn.IsEnabled = true;
                    }
                    keyEditor.SetRestoreBtnState(true);
                }

                if(action.IsDirty && !action.IsFresh) {
                    keyEditor.resetBtn.IsEnabled = true;
                }
                ManageGuiButtons();

            }
        }

        /// <summary>
        /// Sets a unique name in the editor and on the action. ignoreFireOnEdit is raised around
        /// the text change so keyEditor does not re-enter OnEdit.
        /// </summary>
        private void SetNewActionName(Action action) {
            keyEditor.ignoreFireOnEdit = true;
            string uniqueName = CurrentProfile.Profile.GetUniqueActionName(keyEditor.triggerName.Text, action.ID, 100);
            keyEditor.triggerName.Text = uniqueName;
            action.Name = keyEditor.triggerName.Text;
            keyEditor.ignoreFireOnEdit = false;
        }

        private bool UpdateHotSpots(Action action) {
            bool ret = false;
            List<HotSpot> list = mainDevicePanel.FindSpotsForAction(action);
            if(list != null) {
                foreach(var spot in list) {
                    if(mainDevicePanel != null && mainDevicePanel.CurrentHotSpot != null && spot.MappingObj.HotspotID == mainDevicePanel.CurrentHotSpot.MappingObj.HotspotID) {
                        ret = true;
                    }

                    spot.AplyNewValues(action);
                }
            }
            return ret;
        }

        private void mpProfilesPanel_OnApplyProfile(object sender, EventArgs e) {
            IxreRia.BLManager.BLManager.UserProfile.SetActive();
        }

        /// <summary>
        /// Writes the non-deleted, non-empty activation app paths, in row order, to the loaded
        /// profile, replacing its list.
        /// </summary>
        private void SaveActivationApps() {
            List<string> list = new List<string>();
            foreach(ActivationApp item in StackpanelActApp.Children) {
                if(!item.IsDeleted && item.txtMPActApp.Text.Length > 0) {
                    list.Add(item.txtMPActApp.Text);
                }

            }
            if(CurrentProfile != null) {
                CurrentProfile.ActivationApps = list;
            }
        }



        #endregion

        #region Methods

        private void devicesAllPanel_OnDevicesAllPanelChanged(object sender, EventArgs e) {
            ManageGuiButtons();
        }

        /// <summary>
        /// Rebuilds the tab strip for the selected device. Pending settings are saved first, then
        /// every tab is hidden and its column set to auto, and the tabs for the device type are
        /// shown with star columns sharing the width. The save and reset buttons follow IsEdited,
        /// and the radio for currentGuiState is checked.
        /// </summary>
        public void ManageGuiButtons() {

            // Needs CurrentProfile whenever a settings editor is shown.
            SaveSetingsEditorToProfile();


            profileCategoriesPanel.btnSaveProfile.IsEnabled = false;
            profileCategoriesPanel.btnResetProfile.IsEnabled = false;

            rbButtons.Visibility = System.Windows.Visibility.Collapsed;
            rbCustomT.Visibility = System.Windows.Visibility.Collapsed;
            rbOnBoardProf.Visibility = System.Windows.Visibility.Collapsed;
            rbProp.Visibility = System.Windows.Visibility.Collapsed;
            rbSettings.Visibility = System.Windows.Visibility.Collapsed;
            rbColors.Visibility = System.Windows.Visibility.Collapsed;
            rbStat.Visibility = System.Windows.Visibility.Collapsed;

            tabcol0.Width = GridLength.Auto;
            tabcol1.Width = GridLength.Auto;
            tabcol2.Width = GridLength.Auto;
            tabcol3.Width = GridLength.Auto;
            tabcol4.Width = GridLength.Auto;
            tabcol5.Width = GridLength.Auto;

            if(deviceListPanel.currentDevice != null && deviceListPanel.currentDevice.Obj != null) {
                if(((Device)deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.KeyboardDevice) {
                    tabcol0.Width = GridLength.Auto;
                    rbButtons.Visibility = System.Windows.Visibility.Visible;
                    tabcol1.Width = new GridLength(1.0, GridUnitType.Star);
                    rbCustomT.Visibility = System.Windows.Visibility.Visible;
                    tabcol3.Width = new GridLength(1.0, GridUnitType.Star);
                    rbSettings.Visibility = System.Windows.Visibility.Visible;
                    tabcol4.Width = new GridLength(1.0, GridUnitType.Star);
                    rbProp.Visibility = System.Windows.Visibility.Visible;
                    tabcol5.Width = new GridLength(1.0, GridUnitType.Star);
                    rbStat.Visibility = System.Windows.Visibility.Visible;
                } else if(((Device)deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.MXDevice) {
                    // An MX entry with an empty UUID gets no tabs; ManagePanels shows a no-keyset
                    // message for it instead.
                    if(!deviceListPanel.currentDevice.UUID.Equals(Guid.Empty)) {
                        tabcol0.Width = GridLength.Auto;
                        rbButtons.Visibility = System.Windows.Visibility.Visible;
                        tabcol4.Width = new GridLength(1.0, GridUnitType.Star);
                        rbProp.Visibility = System.Windows.Visibility.Visible;
                        tabcol5.Width = new GridLength(1.0, GridUnitType.Star);
                        rbStat.Visibility = System.Windows.Visibility.Visible;

                        // Whether the Settings and Colors tabs appear depends on substrings of the
                        // lowercased physical ID.
                        if(((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_1200") || ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_1204")) {
                            tabcol3.Width = new GridLength(1.0, GridUnitType.Star);
                            rbSettings.Visibility = System.Windows.Visibility.Visible;
                        }
                        if(((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_1202")) {
                            tabcol3.Width = new GridLength(1.0, GridUnitType.Star);
                            rbSettings.Visibility = System.Windows.Visibility.Visible;
                            tabcol2.Width = new GridLength(1.0, GridUnitType.Star);
                            rbColors.Visibility = System.Windows.Visibility.Visible;
                        }
                        if(((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_0303") ||
                        ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_0304") ||
                        ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_0307") ||
                        ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_0308") ||
                        ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_0309") ||
                        ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_030a") ||
                        ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_030b")) {
                            tabcol3.Width = new GridLength(1.0, GridUnitType.Star);
                            rbSettings.Visibility = System.Windows.Visibility.Visible;
                            tabcol2.Width = new GridLength(1.0, GridUnitType.Star);
                            rbColors.Visibility = System.Windows.Visibility.Visible;
                        }
                        if(((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_0305") || ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_0306")) {
                            tabcol3.Width = new GridLength(1.0, GridUnitType.Star);
                            rbSettings.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                } else if(((Device)deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.MouseDevice) {
                    tabcol0.Width = GridLength.Auto;
                    rbButtons.Visibility = System.Windows.Visibility.Visible;


                    if(CurrentProfile != null) {
                        // Only these two exact mouse IDs have an on-board profiles tab. For other
                        // mice, a saved OnBoardProfiles state falls back to Buttons.
                        if(CurrentProfile.Profile.Device.PhysicalID == "VID_1038&PID_1361" || CurrentProfile.Profile.Device.PhysicalID == "VID_1038&PID_136B") {
                            tabcol2.Width = new GridLength(1.0, GridUnitType.Star);
                            rbOnBoardProf.Visibility = System.Windows.Visibility.Visible;
                        } else {
                            if(currentGuiState == GuiState.OnBoardProfiles) {
                                currentGuiState = GuiState.Buttons;
                            }
                        }
                    }

                    tabcol3.Width = new GridLength(1.0, GridUnitType.Star);
                    rbSettings.Visibility = System.Windows.Visibility.Visible;
                    tabcol4.Width = new GridLength(1.0, GridUnitType.Star);
                    rbProp.Visibility = System.Windows.Visibility.Visible;
                    tabcol5.Width = new GridLength(1.0, GridUnitType.Star);
                    rbStat.Visibility = System.Windows.Visibility.Visible;
                } else if(((Device)deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.HeadsetDevice) {
                    // Headsets show only Settings, in an auto-width column, and Properties.
                    tabcol3.Width = GridLength.Auto;
                    rbSettings.Visibility = System.Windows.Visibility.Visible;
                    tabcol4.Width = new GridLength(1.0, GridUnitType.Star);
                    rbProp.Visibility = System.Windows.Visibility.Visible;
                } else if(((Device)deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.FreeDevice) {
                    tabcol0.Width = GridLength.Auto;
                    rbButtons.Visibility = System.Windows.Visibility.Visible;
                    
                    if(CurrentProfile != null && currentGuiState == GuiState.OnBoardProfiles) {
                        currentGuiState = GuiState.Buttons;
                    }

                    tabcol3.Width = new GridLength(1.0, GridUnitType.Star);
                    rbSettings.Visibility = System.Windows.Visibility.Visible;
                    tabcol4.Width = new GridLength(1.0, GridUnitType.Star);
                    rbProp.Visibility = System.Windows.Visibility.Visible;
                    tabcol5.Width = new GridLength(1.0, GridUnitType.Star);
                }

            }

            if(IsEdited) {
                profileCategoriesPanel.btnSaveProfile.IsEnabled = true;
                profileCategoriesPanel.btnResetProfile.IsEnabled = true;
            }
            if(currentGuiState == GuiState.Buttons) {
                rbButtons.IsChecked = true;
            } else if(currentGuiState == GuiState.CustomTriggers) {
                rbCustomT.IsChecked = true;
            } else if(currentGuiState == GuiState.OnBoardProfiles) {
                rbOnBoardProf.IsChecked = true;
            } else if(currentGuiState == GuiState.Colors) {
                rbColors.IsChecked = true;
            } else if(currentGuiState == GuiState.Properties) {
                rbProp.IsChecked = true;
            } else if(currentGuiState == GuiState.Settings) {
                rbSettings.IsChecked = true;
            } else if(currentGuiState == GuiState.Statistics) {
                rbStat.IsChecked = true;
            }
        }

        /// <summary>
        /// Opens a trigger in customEditor together with the device's plugin editor. A null trigger
        /// does nothing.
        /// </summary>
        private void ShowCTEditor(CustomTrigger ct) {
            if(ct != null) {
                ShowEditorInPanel(customEditor);
                var plg = FindEditor(CurrentProfile.Profile.Device.PhysicalID);

                customEditor.StartEdit(ct, plg);
            }
        }

        /// <summary>
        /// Looks up the device plugin by physical ID and asks it for an editor.
        /// </summary>
        private ISSEditor FindEditor(string p) {
            return BLManager.Plugins[p].GetEditor();
        }

        /// <summary>
        /// Returns null when no plugin serves the ID, otherwise the cached settings editor.
        /// </summary>
        private ISSSettingsEditor FindProfileSettingsEditor(string p) {
            ISSSettingsEditor pl = null;
            if(BLManager.Plugins.Keys.Contains(p)) {
                pl = GetCachedSettingsEditor(p);
            }
            return pl;
        }

        private void CustomEditor_Loaded(object sender, RoutedEventArgs e) {
        }

        private void CustomEditor_OnDelete(object sender, EventArgs e) {

        }

        /// <summary>
        /// Closing and applying both save pending settings first, through EditorClose and
        /// ApplytTrigger.
        /// </summary>
        private void CustomEditor_OnClose(object sender, EventArgs e) {
            EditorClose(customEditor.IsEdited);
        }

        private void CustomEditor_OnApply(object sender, EventArgs e) {
            ApplytTrigger(false, true);
        }

        private void KeyEditor_Loaded(object sender, RoutedEventArgs e) {

        }

        /// <summary>
        /// Closes keyEditor. It runs pending name checks, clears the tree selection, hides the
        /// editor, drops the current hotspot and lifts the free panel's height cap. ManagePanels
        /// calls it on every tab switch.
        /// </summary>
        private void KeyEditor_OnClose(object sender, EventArgs e) {	
			CheckActionNames();
			actionCategoriesPanel.CleanTreeSelection();
			EditorClose(keyEditor.IsEdited);
            mainDevicePanel.CurrentHotSpot = null;
            mainDevicePanel.gbFREE.MaxHeight = Double.PositiveInfinity;
        }

        /// <summary>
        /// Saves pending settings, hides the editor area (which also commits pending editor data)
        /// and clears the hotspot selection. It always returns true.
        /// </summary>
        private bool EditorClose(bool _isEdited) {
            SaveSetingsEditorToProfile();
            ShowEditorInPanel(null);
            mainDevicePanel.SelectKey(-1);
            return true;
        }

        /// <summary>
        /// Inverts each color channel against 255 and keeps alpha, so (255, 40, 200, 0) becomes
        /// (255, 215, 55, 255).
        /// </summary>
        public System.Windows.Media.Color ColorInvert(Color colorIn) {
            return Color.FromArgb(colorIn.A, (byte)(Colors.White.R - colorIn.R), (byte)(Colors.White.G - colorIn.G), (byte)(Colors.White.B - colorIn.B));
        }


        /// <summary>
        /// Saves settings, optionally closes the editor and reloads the mappings, refreshes the
        /// buttons, and always returns true.
        /// </summary>
        private bool ApplytTrigger(bool closeDialog, bool reloadMapping) {
            SaveSetingsEditorToProfile();
            if(closeDialog) {
                ShowEditorInPanel(null);
                mainDevicePanel.SelectKey(-1);
            }
            if(reloadMapping) {
                ReloadMaping();
            }
            ManageGuiButtons();
            return true;
        }


        /// <summary>
        /// Unsubscribes from the static language event before the base close logic runs.
        /// </summary>
        protected override void OnClosed(EventArgs e) {
            Translator.LanguageChanged -= OnTranslatorLanguageChanged;
            base.OnClosed(e);
        }

        private void _OnCloseButton(object sender, RoutedEventArgs e) {
            Close();
        }

        private void _OnMaxButton(object sender, RoutedEventArgs e) {
            WindowState = (WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
        }
        private void _OnMinButton(object sender, RoutedEventArgs e) {
            WindowState = WindowState.Minimized;
        }
        private void _OnConfigButtons(object sender, RoutedEventArgs e) {
        }

        private void _ToggleGlass(object sender, RoutedEventArgs e) {
        }

        private void masterProfilePanel_OnNewMasterProfile(object sender, EventArgs e) {
            AddNewMasterProfileToPanel();


        }

        /// <summary>
        /// Prompts to save, empties the central panels and marks the new state as edited.
        /// </summary>
        private void AddNewMasterProfileToPanel() {
            AskForSave();

            ClearGuiPanels();
            IsEdited = true;
            ManageGuiButtons();
        }

        /// <summary>
        /// Removes the device panel from the layout area, closes the editor, saves and drops the
        /// settings editor, and empties the trigger grid.
        /// </summary>
        private void ClearGuiPanels() {
            
            layoutContentPanel.Children.Clear();
            ShowEditorInPanel(null);
            mainDevicePanel.SelectKey(-1);
            if(ProfOptionContainer.Children.Count > 0) {
                SaveSetingsEditorToProfile();
                ProfOptionContainer.Children.Clear();
            }
            mainDevicePanel.CTGrid.Children.Clear();
        }

        /// <summary>
        /// Writes the shown settings editor's state into the profile when it reports changes and a
        /// valid state, then reloads the editor from the stored settings so both match. The first
        /// child of ProfOptionContainer must implement ISSSettingsEditor.
        /// </summary>
        private void SaveSetingsEditorToProfile() {
            if(ProfOptionContainer.Children.Count > 0) {
                var settingsEdit = (ISSSettingsEditor)ProfOptionContainer.Children[0];
                if(settingsEdit.IsEdited() && settingsEdit.IsValidSaveState()) {
                    CurrentProfile.Profile.Settings = settingsEdit.Save();
                    settingsEdit.Load(CurrentProfile.Profile.Settings);
                }
            }
        }

        /// <summary>
        /// Runs the name check that keyEditor_OnNameEdit deferred. The action being edited gets a
        /// unique name if its name clashes, and the Custom Actions children are re-sorted by
        /// lowercased caption with AlphanumComparer. It does nothing when no name changed.
        /// </summary>
        private void CheckActionNames() {
            if(currActionNameChanged) {

                if(CurrentProfile != null && currActionOnEdit != null) {
                    // The trimmed name is checked, with 100 passed to GetUniqueActionName as at
                    // every other call.
                    string uniqueName = CurrentProfile.Profile.GetUniqueActionName(currActionOnEdit.Name.Trim(), currActionOnEdit.ID, 100);
                    if(uniqueName != currActionOnEdit.Name) {
                        currActionOnEdit.Name = uniqueName;
                    }
                }
                currActionNameChanged = false;
                SomeDataObject TreeViewItem = actionCategoriesPanel.FindCategory(new LString("{6f56a5a8-ed12-43b3-933a-e6d5e3018ee4}", "Custom Actions").Translated, true);
                TreeViewItem.Children.Sort(SomeDataObject => SomeDataObject.Caption.ToLowerInvariant(), new AlphanumComparer());
            }
        }

        /// <summary>
        /// Loads a hotspot's mapping, passed as sender, into keyEditor. A mapping on the shown
        /// layout, or a hotkey mapping, is edited directly, with built-in actions cloned under a
        /// new ID. A mapping inherited from another layer gets a fresh mapping for the current
        /// layout with a cloned action, added to that layer only on the first edit.
        /// </summary>
        private void MDevPanels_OnHotSpotSelected(object sender, EventArgs e) {

            CheckActionNames();
            if(newActionCreated) {
                newActionCreated = false;
            }

            Mapping cm = sender as Mapping;
            currentMapping = cm;
            tmpMaping = null;
            tmpAction = null;

            if(cm.Alternator == mainDevicePanel.currentLayout || cm.IsHotKey) {
                if(cm.Action.State == ActionStateEnum.Action) {
                    tmpAction = cm.Action.Clone();
                    tmpAction.ID = Guid.NewGuid();
                    tmpAction.IsFresh = true;
                    tmpAction.State = ActionStateEnum.Action;
                } else {
                    tmpAction = cm.Action;
                }
            }else {
                // For example, with layout 2 shown and a key inherited from layer 0, tmpMaping is
                // created with Alternator 2 while layer 2's list stays unchanged.
                tmpMaping = CreateEmptyMaping(cm);
                tmpAction = cm.Action.Clone();
                tmpAction.ID = Guid.NewGuid();
                tmpAction.IsFresh = true;
                tmpAction.State = ActionStateEnum.Action;
                tmpMaping.Action = tmpAction;    
            }


            actionCategoriesPanel.ClearSelectedItem();
            keyEditor.StartEdit(tmpAction, false, cm);

            currentEditObjType = EditObjType.HotSpot;
            actionCategoriesPanel.CleanTreeSelection();
            // Real event args mean a user click, which counts as an edit.
            if(e != null) {
                IsEdited = true;
				ManageGuiButtons();
			}
            ShowEditor = true;
            // Stays disabled until CustomWindow_LayoutUpdated re-enables it after the editor is
            // shown.
            mainDevicePanel.listboxsas.IsEnabled = false;
            ShowEditorInPanel(keyEditor);
        }

        /// <summary>
        /// Creates a fresh, dirty, non-original mapping with a new ID on the current layout. When a
        /// template is given, its identity, geometry and default action are copied.
        /// </summary>
        public ProfileMapping CreateEmptyMaping(Mapping mp) {
            ProfileMapping pMap = new ProfileMapping();
            pMap.ID = Guid.NewGuid();
            pMap.IsOriginal = false;
            pMap.IsFresh = true;
            if(mp != null) {
                pMap.Parent = mp.Parent;
                pMap.HotspotID = mp.HotspotID;
                pMap.HID = mp.HID;
                pMap.LabelRectangle = mp.LabelRectangle;
                pMap.Page = mp.Page;
                pMap.Points = mp.Points;
                pMap.Type = mp.Type;
                pMap.DefaultAction = mp.DefaultAction;
            }
            pMap.Alternator = mainDevicePanel.currentLayout;
            pMap.IsDirty = true;
            return pMap;
        }

        /// <summary>
        /// Builds a fresh, dirty profile action with the given name and a single empty onPress
        /// list.
        /// </summary>
        public ProfileAction CreateEmptyAction(string name) {
            ProfileAction pAction = new ProfileAction();
            pAction.Name = name;
            pAction.ActionLists = new ActionListCollection();
            ActionList list = new ActionList();
            ActionListCollection coll = new ActionListCollection();

            pAction.ActionLists.Add(ActionListCollection.ActionListType.onPress, list);
            pAction.State = ActionStateEnum.ProfileAction;
            pAction.IsFresh = true;
            pAction.IsDirty = true;
            return pAction;
        }

        /// <summary>
        /// Rebuilds the activation app rows from the loaded profile and adds a trailing empty row
        /// whose CountInd is its 1-based position, so three stored apps give a blank row 4.
        /// </summary>
        private void LoadActivationApps() {
            StackpanelActApp.Children.Clear();


            if(IxreRia.BLManager.BLManager.UserProfile != null) {
                var act = CurrentProfile.ActivationApps;
                if(act != null && act.Count > 0) {
                    foreach(string item in act) {
                        AddItem(StackpanelActApp.Children, item);
                    }
                }
                var aa = new ActivationApp();
                aa.OnActivationAppChange += actApp1_OnActivationAppChnge;
                StackpanelActApp.Children.Add(aa);
                aa.CountInd = StackpanelActApp.Children.Count;
            }
        }

        /// <summary>
        /// Reloads the profile into the device panel under a wait cursor. Keyboard profiles rebuild
        /// the custom trigger list first, with no selection. It does nothing without a profile.
        /// </summary>
        public void ReloadMaping() {
            if (CurrentProfile != null) {
                var oldCursor = Cursor;
                Cursor = System.Windows.Input.Cursors.Wait;
                if (CurrentProfile.Profile.Device.DeviceType == DeviceType.KeyboardDevice) {
                    LoadCustomAction(-1);
                }

                mainDevicePanel.InitProfile(CurrentProfile.Profile, true);
                mainDevicePanel.LoadMappingByLayout();
                Cursor = oldCursor;
            }
        }

        private void mpProfilesPanel_Bt_Click(object sender, RoutedEventArgs e) {
            if(CurrentProfile != null) {
                ReloadMaping();
                mainDevicePanel.SelectKey(-1);
            } else {
                ReloadMaping();
            }
        }

        private void OnClosing(object sender, EventArgs e) {

        }

        private void OnMenuItemClick(object sender, RoutedEventArgs e) {
            // The button's Tag holds the relative path of the skin dictionary.
            Button tb = (Button)sender;
            string t = tb.Tag as string;
            ApplySkinFromMenuItem(t);
        }

        /// <summary>
        /// Loads a skin resource dictionary and makes it the application's only merged dictionary.
        /// The load comes first, so on a failure the error is logged and the current skin remains.
        /// </summary>
        private void ApplySkinFromMenuItem(string skinDictPath) {
            try {
                Uri uri = new Uri(skinDictPath, UriKind.Relative);
                ResourceDictionary resDict = Application.LoadComponent(uri) as ResourceDictionary;
                System.Collections.ObjectModel.Collection<ResourceDictionary> merged = Application.Current.Resources.MergedDictionaries;
                if(merged.Count > 0) {
                    merged.Clear();
                }
                merged.Add(resDict);
            } catch(Exception ex) {
                LogWriter.LogSystem(ex.ToString());
            }
        }

        /// <summary>
        /// Finishes setup once the window exists. It applies the saved skin, builds the menu
        /// wrappers, checks the saved tab, loads the devices (which selects a device and profile)
        /// and restores the saved size and position unless the window is maximized.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {

            txtMPPropName.MaxLength = GuiManager.maxTextLenght;

            GridLengthConverter converter = new GridLengthConverter();
            _ = (GridLength)converter.ConvertFromString("0");

            GuiManager.Instance.ApplySkin((GuiSkin)userSets.GuiSkin);

            panelAC = new UIElementPanel(new menuPanel());

            panelPC = new UIElementPanel(new menuPanel());
            panelDL = new UIElementPanel(new menuPanel());

            // The saved tab is checked against the device list as it stands before the devices
            // load; SelectProfile checks it again.
            currentGuiState = GetValidGuiState((GuiState)userSets.GuiStateLast);

            LoadDevicesAll();

            if(DevicesPanelDock.Children.Count == 0) {
                DevicesPanelDock.Children.Add(panelDL);
            }
            if(WindowState != WindowState.Maximized) {
                // userSets.loading is raised while the bounds are applied and then restored to its
                // earlier value.
                bool loadingLast = userSets.loading;
                userSets.loading = true;
                this.Height = userSets.WindowHeight;
                this.Width = userSets.WindowWidth;
                this.Top = userSets.WindowTop;
                this.Left = userSets.WindowLeft;
                userSets.loading = loadingLast;
            }
        }

        public void StatusBarShow(string barTxt) {
            StatusBarText = barTxt;
        }

        /// <summary>
        /// Switches the central area to a tab state. It returns while the class splash is up.
        /// Otherwise it raises OnTabsStateChange, restores the dock panels, stores the state,
        /// closes the key editor and refreshes the tabs, then fills centerPanel for NoDevice, a
        /// keyset-less entry, Statistics, the splash, or one of the profile containers.
        /// </summary>
        public void ManagePanels(GuiState state) {
            if(IsSelectYourClassPanelVisible) {
                return;
            }
            currentGuiState = state;

            if(OnTabsStateChange != null) {
                OnTabsStateChange.Invoke(this, null);
            }
            dockManager.Loading = true;

            dockManager.RestoreStateAllPanels();

            CheckActionNames();
            GridLengthConverter converter = new GridLengthConverter();
            // The splash and no-device states are not saved as the last tab.
            if(state != GuiState.SplashScreen && state != GuiState.NoDevice) {
                userSets.GuiStateLast = (int)currentGuiState;
            }
            MainBorder.Visibility = System.Windows.Visibility.Visible;
            centerPanel.Children.Clear();

            GridEdit.MinHeight = 0;
            KeyEditor_OnClose(this, null);
            ManageGuiButtons();

            txtNoDeviceMesage.Visibility = Visibility.Hidden;

            // With no device, every dock panel is hidden and the editor row is collapsed to 0.
            if(state == GuiState.NoDevice) {
                dockManager.SetStateAllPanels(State.Hiden);
                DGrid.RowDefinitions[1].Height = (GridLength)converter.ConvertFromString("0");
                txtNoDeviceMesage.Visibility = Visibility.Visible;
                txtNoDeviceMesage.Text = new LString("1040205a-0e57-4668-b853-387860b7e4c6", "Please connect a SteelSeries Engine - compatible device to start.").Translated;
            } else if(deviceListPanel.currentDevice.UUID.Equals(Guid.Empty)) {
                dockManager.SetPanelsStateByPanelType(PanelsType.Actions, State.Hiden);
                txtNoDeviceMesage.Visibility = Visibility.Visible;

                if(deviceListPanel.currentDevice.Caption == ShiftBase) {
                    txtNoDeviceMesage.Text = new LString("{dc4a5f34-c729-429e-a193-3e99cc75a576}", "Shift Base: No keyset present.").Translated;
                }
                if(deviceListPanel.currentDevice.Caption == ZboardBase) {
                    txtNoDeviceMesage.Text = new LString("{dc4a5f34-c729-429e-a193-3e99cc75a576}", "Zboard Base: No keyset present.").Translated;
                }

                DGrid.RowDefinitions[1].Height = (GridLength)converter.ConvertFromString("0");
            } else if(state == GuiState.Statistics) {
                rbStat.IsChecked = true;
                oldrb = "";
                // The statistics mappings reload only when doReoadStatMaping asked for it.
                if(doReoadStatMaping) {
                    mainStatisticPanel.statisticDevicePanel.LoadMappingByLayout();
                    doReoadStatMaping = false;
                }
                dockManager.SetPanelsStateByPanelType(PanelsType.Actions, State.Hiden);
                DGrid.RowDefinitions[1].Height = (GridLength)converter.ConvertFromString("0");
                if(CurrentProfile != null) {
                    centerPanel.Children.Add(mainStatisticPanel);
                    mainStatisticPanel.PrepareStatisticsPanel();
                } else {
                    WPFMessageBox.Show(this, new LString("{022ac90f-ec3a-461c-931b-b2601834eb43}", "Select profile!").Translated);
                }
            } else if(state == GuiState.SplashScreen) {
                // The class panel is shown inside a Viewbox of at most 944 by 620, and
                // IsSelectYourClassPanelVisible then blocks further switches.
                DGrid.RowDefinitions[1].Height = (GridLength)converter.ConvertFromString("0");
                if(selectYourClassPanel != null) {
                    Viewbox v = new Viewbox();
                    v .MaxHeight = 620;
                    v.MaxWidth = 944;
                    centerPanel.Children.Add(v);
                    v.Child = selectYourClassPanel;
                    MainBorder.Visibility = System.Windows.Visibility.Hidden;
                    IsSelectYourClassPanelVisible = true;
                }
            } else {
                Device dev = (Device)deviceListPanel.currentDevice.Obj;
                if(state != GuiState.Buttons) {
                    dockManager.SetPanelsStateByPanelType(PanelsType.Actions, State.Hiden);
                }

                // FreeDetector measure mode is on only while the Settings tab is shown.
                if(state == GuiState.Settings) {
                    FreeDetector.SetMesureMode(true);
                }else {
                    FreeDetector.SetMesureMode(false);
                }

                // All containers are collapsed first, and only the chosen one is made visible and
                // added.
                layoutContainer.Visibility = System.Windows.Visibility.Collapsed;
                CTriggerContainer.Visibility = System.Windows.Visibility.Collapsed;
                propertiesContainer.Visibility = System.Windows.Visibility.Collapsed;
                ProfOptionContainer.Visibility = System.Windows.Visibility.Collapsed;

                if (state == GuiState.Buttons) {
				    if(doReoadMaping) {
					    ReloadMaping();
					    doReoadMaping = false;
				    }
				    rbButtons.IsChecked = true;
					oldrb = "";
					layoutContainer.Visibility = System.Windows.Visibility.Visible;
					centerPanel.Children.Add(layoutContainer);
                } else if(state == GuiState.CustomTriggers) {
					CTriggerContainer.Visibility = System.Windows.Visibility.Visible;
					rbCustomT.IsChecked = true;
					oldrb = "";
					centerPanel.Children.Add(CTriggerContainer);
                } else if(state == GuiState.Properties) {
					propertiesContainer.Visibility = System.Windows.Visibility.Visible;
					rbProp.IsChecked = true;
					oldrb = "";
					centerPanel.Children.Add(propertiesContainer);
                } else if(state == GuiState.Settings) {
					rbSettings.IsChecked = true;
					ProfOptionContainer.Visibility = System.Windows.Visibility.Visible;
					oldrb = "";
					centerPanel.Children.Add(ProfOptionContainer);
                } else if(state == GuiState.OnBoardProfiles) {
                    centerPanel.Children.Add(onboardProfiles);
                } else if(state == GuiState.Colors) {
					rbColors.IsChecked = true;
					ProfOptionContainer.Visibility = System.Windows.Visibility.Visible;
					oldrb = "";
					centerPanel.Children.Add(ProfOptionContainer);
				}
				
            }
            dockManager.Loading = false;
        }

        

        /// <summary>
        /// Edited state of the loaded profile. Writes are dropped while a profile loads, and each
        /// accepted write refreshes the tabs and save buttons.
        /// </summary>
        public bool IsEdited {
            get { return isEdited; }
            set {
                if (!_loadingProfile) {
                    isEdited = value;
                    ManageGuiButtons();
                }
            }
        }

        /// <summary>
        /// Shows editor in the edit row, or closes the row when editor is null. Before the swap,
        /// edits pending in either editor are saved into the profile and mark it edited, so closing
        /// does not lose them.
        /// </summary>
        public void ShowEditorInPanel(UIElement editor) {
            CheckActionNames();
            if(CurrentProfile != null) {
                if(keyEditor.IsEdited) {
                    keyEditor.SaveData();
                    IsEdited = true;
                }
                if(customEditor.IsEdited) {
                    customEditor.SaveData();
                    IsEdited = true;
                }
                ManageGuiButtons();
            }
            // Recorded before clearing, so swapping editors inside an already open row skips the
            // opening animation.
            bool isVisible = BEdit.Visibility == Visibility.Visible;
            ClearGrid(DGrid, BEdit);
            BEdit.Children.Clear();
            BEdit.Visibility = System.Windows.Visibility.Collapsed;
            EditSplitter.Visibility = System.Windows.Visibility.Collapsed;
            GridEdit.MinHeight = 0;
            if(editor == null) {
                // Remembers the user's height only if it is at least editorMinHeight. Closing at
                // 320 stores 320, and the next open animates from 0 to 320; closing at 150 keeps
                // the old value.
                if(GridEdit.ActualHeight >= editorMinHeight) {
                    _GridEditH = GridEdit.ActualHeight;
                }
                IsEditorOpen = false;
                DGrid.RowDefinitions[1].Height = GridLength.Auto;
                return;
            }
            IsEditorOpen = true;
            BEdit.Children.Add(editor);
            DGrid.Children.Add(BEdit);
            BEdit.Visibility = System.Windows.Visibility.Visible;
            EditSplitter.Visibility = System.Windows.Visibility.Visible;

            // Opening from closed animates the row, while replacing an editor in an open row sets
            // the minimum height at once.
            if(!isVisible) {
                AnimateEditPanel();
            } else {
                GridEdit.MinHeight = editorMinHeight;
            }
        }

        private void mainDevicePanel_LayoutUpdated(object sender, EventArgs e) {
        }

        /// <summary>
        /// Re-enables the button list on the first layout pass after a hotspot opened the editor.
        /// </summary>
        private void CustomWindow_LayoutUpdated(object sender, EventArgs e) {
            if(ShowEditor) {
                mainDevicePanel.listboxsas.IsEnabled = true;
                ShowEditor = false;
            }
        }

        private void Yield(long ticks) {
            var until = (DateTime.Now.AddTicks(ticks)).Ticks;
            while(DateTime.Now.Ticks < until) {
                Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback((x) => null), null);
            }
        }

        /// <summary>
        /// Removes el from grid if it is there, and logs any exception.
        /// </summary>
        private void ClearGrid(System.Windows.Controls.Grid grid, UIElement el) {
            try {
                if(grid.Children.Contains(el)) {
                    grid.Children.Remove(el);
                }
            } catch(Exception ex) {
                LogWriter.LogSystem(ex.ToString());
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Rebuilds the device list from the connected devices. A null list leaves a placeholder
        /// entry, no profile and the NoDevice state. Otherwise stale cached editors are dropped,
        /// one node per device is added with an icon by type, battery icons are set, base entries
        /// are appended, and the last selected device, or the fallback, is selected.
        /// </summary>
        public void LoadDevicesAll() {
            deviceListPanel.ClearDeviceTree();
            List<DeviceInfoStruct> dev = BLManager.ConnectedDevices;
            if(dev == null) {
                deviceListPanel.currentDevice = new SomeDataObject(0);
                CurrentProfile = null;
                ManagePanels(GuiState.NoDevice);
                currentDevice = null;
            }

            if(dev != null) {
                RefreshPluginSettingsCache(dev);
                bool selected = false;
                SomeDataObject newDev = null;
                var cat = new Category();
                cat.Name = new LString("{030a4e51-130a-4f1a-ba39-f2861323a1e2}", "Devices").Translated;
                foreach (var item in dev) {
                    SomeDataObject sdo = deviceListPanel.CreateAndAddNode(-1, new Device((item).ID));
                    // The first connected device is the fallback selection.
                    if(!selected) {
                        newDev = sdo;
                        selected = true;
                    }

                    // Icon index by type: 1 for a mouse, 2 for a keyboard or headset, 4 for a free
                    // device, 3 for anything else.
                    if(item.DeviceType == DeviceType.MouseDevice) {
                        sdo.ImageNameDP = 1;
                    } else if(item.DeviceType == DeviceType.KeyboardDevice || item.DeviceType == DeviceType.HeadsetDevice) {
                        sdo.ImageNameDP = 2;
                    } else if(item.DeviceType == DeviceType.FreeDevice) {
                        sdo.ImageNameDP = 4;
                    } else {
                        sdo.ImageNameDP = 3;
                    }
                    sdo.DoScale = true;
                }
                UpdateBatteryStatus();
                // Base entries are synthetic MX devices sharing one physical ID. Each one added
                // replaces the fallback, so a connected base wins over the first device.
                if(BLManager.IsShiftBaseConnected()) {
                    Device dev1 = new Device();
                    dev1.DeviceType = DeviceType.MXDevice;
                    dev1.Name = ShiftBase;
                    dev1.PhysicalID = "VID_1038&PID_1100";
                    SomeDataObject sdo = deviceListPanel.CreateAndAddNode(-1, dev1);
                    newDev = sdo;
                    sdo.ImageNameDP = 3;
                }

                if(BLManager.IsZboardBaseConnected()) {
                    Device dev1 = new Device();
                    dev1.DeviceType = DeviceType.MXDevice;
                    dev1.Name = ZboardBase;
                    dev1.PhysicalID = "VID_1038&PID_1100";
                    SomeDataObject sdo = deviceListPanel.CreateAndAddNode(-1, dev1);
                    newDev = sdo;
                    sdo.ImageNameDP = 3;
                }

                if(newDev != null) { 
                    bool start = false;
                    // The remembered device is preferred, and when it is found, SetActive(false)
                    // is called on the loaded profile before the new selection.
                    if(!UserSettings.LastSelectedDevice.Equals(Guid.Empty)) {
                        start = deviceListPanel.FindDevice(UserSettings.LastSelectedDevice);
                        if(CurrentProfile != null) {
                            if(start) {
                                
                                CurrentProfile.SetActive(false);
                            }
                        }
                    }
                    if(!start) {
                        start = deviceListPanel.FindDevice(newDev.UUID);
                    }
                    if(start) { 
                        // Null args mark the call as coming from device loading.
                        deviceListPanel_OnSelectDevice(null, null);
                    }
                }else {
                    // When there are no entries at all, the window ends in the NoDevice state.
                    deviceListPanel.currentDevice = new SomeDataObject(0);
                    CurrentProfile = null;
                    ManagePanels(GuiState.NoDevice);
                    currentDevice = null;
                }
            }
            // Runs in every case, so the background follows the new device or its absence.
            UpdateBackground();
            
            if(keyEditor!= null) {
                keyEditor.SetApexControlVisibility();
            }
        }

        /// <summary>
        /// Sets battery icons for two exact device IDs from the wireless mode and status. On-pad
        /// and not-on-pad use 0 to 4, charging with the pad off uses 5 to 9, with the pad on 10 to
        /// 14, and the unknown state 15. Within a range, empty is the base, then charging +1,
        /// critical +2, low +3, full +4. For example, pad on with low battery gives 13.
        /// </summary>
        public void UpdateBatteryStatus() {
            if(deviceListPanel != null && deviceListPanel._dataList.Count > 0) {
                foreach(SomeDataObject item in deviceListPanel._dataList) {
                    Device dev = (Device)item.Obj;
                    if(dev.PhysicalID == "VID_1038&PID_1330" || dev.PhysicalID == "VID_1038&PID_1332") {
                        if(BLManager.ComsManager.WoWWirelessBatteryMode == BateryChargerModeEnum.MouseOnPad) {
                            if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryEmpty) {
                                item.BatteryIconDP = 0;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryCritical) {
                                item.BatteryIconDP = 2;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryLow) {
                                item.BatteryIconDP = 3;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryFull) {
                                item.BatteryIconDP = 4;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryCharging) {
                                item.BatteryIconDP = 1;
                            }
                        } else if(BLManager.ComsManager.WoWWirelessBatteryMode == BateryChargerModeEnum.MouseChargingByPadOff) {
                            if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryEmpty) {
                                item.BatteryIconDP = 5;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryCritical) {
                                item.BatteryIconDP = 7;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryLow) {
                                item.BatteryIconDP = 8;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryFull) {
                                item.BatteryIconDP = 9;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryCharging) {
                                item.BatteryIconDP = 6;
                            }
                        } else if(BLManager.ComsManager.WoWWirelessBatteryMode == BateryChargerModeEnum.MouseChargingByPadOn) {
                            if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryEmpty) {
                                item.BatteryIconDP = 10;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryCritical) {
                                item.BatteryIconDP = 12;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryLow) {
                                item.BatteryIconDP = 13;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryFull) {
                                item.BatteryIconDP = 14;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryCharging) {
                                item.BatteryIconDP = 11;
                            }

                        } else if(BLManager.ComsManager.WoWWirelessBatteryMode == BateryChargerModeEnum.MouseNotOnPad) {
                            if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryEmpty) {
                                item.BatteryIconDP = 0;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryCritical) {
                                item.BatteryIconDP = 2;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryLow) {
                                item.BatteryIconDP = 3;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryFull) {
                                item.BatteryIconDP = 4;
                            } else if(BLManager.ComsManager.WoWWirelessBatteryStatus == BateryStatusEnum.BatteryCharging) {
                                item.BatteryIconDP = 1;
                            }
                        } else if(BLManager.ComsManager.WoWWirelessBatteryMode == BateryChargerModeEnum.EnteredUnknownState) {
                            item.BatteryIconDP = 15;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops cached settings editors whose physical ID no connected device has. It iterates a
        /// snapshot of the keys, so removing entries does not disturb the loop. Editors for new
        /// devices are created later, on demand.
        /// </summary>
        private void RefreshPluginSettingsCache(List<DeviceInfoStruct> conDevs) {

            var storedDeviceIds = _pluginsSettingsCache.Select(x => x.Key).ToList();

            for(int i = 0; i < storedDeviceIds.Count; i++) {
                bool foundMatch = false;
                foreach (var device in conDevs) {
                    if(device.PhysicalID == storedDeviceIds[i]) {
                        foundMatch = true;
                        break;
                    }
                }
                if(!foundMatch) {
                    _pluginsSettingsCache.Remove(storedDeviceIds[i]);
                }
            }


        }

        /// <summary>
        /// Rebuilds the profile tree. It prompts to save and closes the editor first, then fills
        /// the Default and Custom Profiles categories from MasterProfile and makes the first listed
        /// profile the fallback current node. With isNew false it also selects the last used
        /// profile; with true the caller selects.
        /// </summary>
        public void LoadProfileCategoriesPanel(bool isNew) {
            AskForSave();
            ShowEditorInPanel(null);
            SomeDataObject sel = null;
            bool selectionMade = false;

            Guid tmp = Guid.Empty;
            List<ProfileInfoStruct> list = new List<IxreRia.BLManager.ProfileInfoStruct>();
            Guid devID = deviceListPanel.currentDevice.UUID;
            list = MasterProfile.GetMasterProfilesForConnectedDevices();

            tmp = profileCategoriesPanel.currentProfile == null ? Guid.Empty : profileCategoriesPanel.currentProfile.UUID;

            profileCategoriesPanel.ClearNodes();

            // The categories exist only when at least one profile is listed, and the custom one
            // starts collapsed.
            if(list.Count > 0) {
                SomeDataObject catDef = CreateDefaultProfilesCategorySdo();
                SomeDataObject catCust = CreateCustomProfilesCategorySdo();

                foreach (var item in list) {
                    if (item.State == ProfileStateEnum.Default) {
                        var newSdo = profileCategoriesPanel.CreateAndAddNode(catDef.Id, item);
                        if(!selectionMade) {
                            sel = newSdo;
                            selectionMade = true;
                        }
                    } else if(item.State == ProfileStateEnum.Profile) {
                        var newSdo = profileCategoriesPanel.CreateAndAddNode(catCust.Id, item);
                        if(!selectionMade) {
                            sel = newSdo;
                            selectionMade = true;
                        }
                    }
                }
            }
            profileCategoriesPanel.currentProfile = sel;
            if(!isNew) {
                SelectProfile(null, false);
            }
            lastProfileCount = list.Count();
        }

        private SomeDataObject CreateDefaultProfilesCategorySdo() {
            return this.CreateCategorySdo("{664ae48a-6cc7-490c-8554-b5329b990000}", "Default Profiles");
        }

        private SomeDataObject CreateCustomProfilesCategorySdo() {
            SomeDataObject sdo = this.CreateCategorySdo("{4d3da809-6dd2-4620-b1d1-4b14ad875a27}", "Custom Profiles");
            sdo.IsCollapsed = true;
            return sdo;
        }

        private SomeDataObject CreateCategorySdo(string nameGuidString, string nameTranslateString) {
            Category cat = new Category();
            var translation = new LString(nameGuidString, nameTranslateString);
            cat.Name = translation.Translated;
            return profileCategoriesPanel.CreateCategory(cat);
        }

        /// <summary>
        /// Returns the last profile from the user settings, else the tree's current node, else
        /// Guid.Empty.
        /// </summary>
        private Guid GetLastUsedProfileID() {
            Guid uuid = UserSettings.LastSelectedProfile;
            if(uuid == Guid.Empty && profileCategoriesPanel != null && profileCategoriesPanel.currentProfile != null) {
                uuid = profileCategoriesPanel.currentProfile.UUID;
            }
            return uuid;
        }



        double GetDuration(double before) {
            return DateTime.Now.TimeOfDay.TotalMilliseconds - before;
        }

        private void Switcher()
        {
            bool b = false;
            while (true)
            {
                if (b)
                {
                    Dispatcher.Invoke(new System.Action(() =>
                {
                    SomeDataObject so = new SomeDataObject(0);
                    so.UUID = new Guid("{79ba4493-1727-4cdb-aadb-1441dfc4f707}");
                    SelectProfile(so);
                }));
                }
                else
                {
                    Dispatcher.Invoke(new System.Action(() =>
                {
                    SomeDataObject so = new SomeDataObject(0);
                    so.UUID = new Guid("{09b3f372-5aba-4c82-af82-6c2a9ba9c019}");
                    SelectProfile(so);
                }));
                }
                b = !b;
                Thread.Sleep(3000);
            }
        }

        public void SelectProfile(SomeDataObject sDO) {
            SelectProfile(sDO, false);
        }
        /// <summary>
        /// Loads a profile and rebuilds the UI around it. The node is resolved again by ID from the
        /// tree, with null meaning the last used profile; an unknown ID keeps the tree's current
        /// node. Then the mappings, options, action tree, settings editor, layout tabs and central
        /// tab are set, and full garbage collections run at the end.
        /// </summary>
        public void SelectProfile(SomeDataObject sDO, bool userInteraction) {
                // Prompts about unsaved changes before anything is replaced.
                AskForSave();
            if(sDO == null) {
                sDO = profileCategoriesPanel.FindProfileByID(GetLastUsedProfileID());
            } else {
                sDO = profileCategoriesPanel.FindProfileByID(sDO.UUID);
            }
            if(sDO == null) {
                sDO = profileCategoriesPanel.currentProfile;
            } else {
                profileCategoriesPanel.currentProfile = sDO;
            }

            // A device entry with an empty UUID loads no profile, but the tail still refreshes the
            // layouts, tabs and panels.
            if (deviceListPanel.currentDevice.UUID.Equals(Guid.Empty)) {
                CurrentProfile = null;
                sDO = null;
            }
            if(sDO != null) {
                var oldCursor = Cursor;
                Cursor = System.Windows.Input.Cursors.Wait;
                profileCategoriesPanel.CleanTreeSelection(); 
                // Layer indices reset to 0 unless a save asked to keep them, and the flag is
                // re-armed right after.
                if(IsCanresetLayout) {
                    mainDevicePanel.currentLayout = 0;
                    mainDevicePanel.hkCurrentLayout = 0;
                }
				IsCanresetLayout = true;
                if(sDO.DataType == NodeType.Child) {
                    // Raised so loading cannot mark the profile edited, and lowered at the end of
                    // the block.
                    _loadingProfile = true;
                    sDO.UserNodeDP = true;
                    profileCategoriesPanel.SelectNode(sDO);
                    // A new MasterProfile is built for another profile, another device or any user
                    // action, and SetActive is called when the user chose it or the profile
                    // changed. Reselecting the same profile programmatically keeps the loaded
                    // object and skips SetActive.
                    if(CurrentProfile == null || CurrentProfile.ID != sDO.UUID || CurrentProfile.Profile.DeviceID != deviceListPanel.currentDevice.UUID|| userInteraction) {
                        bool allowOpenSettings = userInteraction;
                        if(CurrentProfile == null || CurrentProfile.ID != sDO.UUID) {
                            allowOpenSettings = true;
                        }
                        CurrentProfile = new MasterProfile(sDO.UUID, deviceListPanel.currentDevice.UUID);
                        if(CurrentProfile != null) {
                            if(allowOpenSettings) {
                                CurrentProfile.SetActive(userInteraction);

                            }
                        }
                    }
                    // loading mutes the name box and activation app change handlers while they are
                    // filled.
                    loading = true;
                    BLManager.UserProfile = CurrentProfile;
                    txtMPPropName.Text = CurrentProfile.Name;
                    LoadActivationApps();
                    loading = false;


                    ReloadMaping();
                    if(!layoutContentPanel.Children.Contains(mainDevicePanel)) {
                        layoutContentPanel.Children.Add(mainDevicePanel);
                    }
                    mainDevicePanel.chLeftHand.Visibility = Visibility.Hidden;
                    if(CurrentProfile != null && CurrentProfile.Profile.IfCanBeLeftHanded) {
                        mainDevicePanel.chLeftHand.Visibility = Visibility.Visible;
                        mainDevicePanel.chLeftHand.IsChecked = CurrentProfile.Profile.IsLeftHanded;
                    }

                    mainDevicePanel.chGameMod.Visibility = Visibility.Hidden;
                    mainDevicePanel.listboxsas.IsEnabled = true;
                    mainDevicePanel.listboxsas1.IsEnabled = true;
                    // Game mode disables both button lists while it is on.
                    if(CurrentProfile != null && CurrentProfile.Profile.IfCanBeInGameMode) {
                        mainDevicePanel.chGameMod.Visibility = Visibility.Visible;
                        mainDevicePanel.chGameMod.IsChecked = CurrentProfile.Profile.IsInGameMode;
                        if (mainDevicePanel.chGameMod.IsChecked == true) {
                            mainDevicePanel.listboxsas.IsEnabled = false;
                            mainDevicePanel.listboxsas1.IsEnabled = false;
                        }
                    }
                   

                    mainDevicePanel.gblistboxsas1.Visibility = Visibility.Collapsed;
                    mainDevicePanel.gbFREE.Visibility = Visibility.Collapsed;
                    if(((Device)deviceListPanel.currentDevice.Obj).DeviceType==DeviceType.MouseDevice) {
                        mainDevicePanel.gblistboxsas1.Visibility = Visibility.Visible;
                    } else if(((Device)deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.FreeDevice) {
                        mainDevicePanel.gbFREE.Visibility = Visibility.Visible;
                    }
					mainDevicePanel.SelectKey(-1);
					ShowEditorInPanel(null);
					LoadActionCategoriesPanel();
					
                    // The previous settings editor is saved and removed before another one is
                    // placed.
                    if(ProfOptionContainer.Children.Count > 0) {
                        SaveSetingsEditorToProfile();
                        ProfOptionContainer.Children.Clear();
                    }


                    // A registered plugin provides the editor, cached per physical ID. Otherwise a
                    // built-in panel is picked by physical ID, created and subscribed once, and
                    // loaded with the profile settings cast to its type. Devices with no editor
                    // hide the Settings tab.
                    if(BLManager.Plugins.ContainsKey(CurrentProfile.Profile.Device.PhysicalID)) {
                        rbSettings.Visibility = Visibility.Visible;
                        var settingsPlug = GetCachedSettingsEditor(CurrentProfile.Profile.Device.PhysicalID);
                        if(settingsPlug != null) {
                            ProfOptionContainer.Children.Add((UIElement)settingsPlug);
                            settingsPlug.OnStateChange += settings_OnStateChange;
                            settingsPlug.Load(CurrentProfile.Profile.Settings);
                        }
                    } else if(CurrentProfile.Profile.Device.PhysicalID == "VID_21038&PID_1412") {
                        FREESettings freeSettings = CurrentProfile.Profile.Settings as FREESettings;
                        if(freeSettings != null) {
                            mainDevicePanel.ApplyFreeSettings(freeSettings);
                        }
                        if(freeSettingsPanel == null) {
                            freeSettingsPanel = new FreeSettingsPanel();
                            freeSettingsPanel.OnStateChange += settings_OnStateChange;
                        }

                        ProfOptionContainer.Children.Add(freeSettingsPanel);
                        freeSettingsPanel.Load(CurrentProfile.Profile.Settings);
                    } else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1200")) {
                        _  = CurrentProfile.Profile.Settings as ApexRawSettings;
                        if(apexRawSettingsPanel == null) {
                            apexRawSettingsPanel = new ApexRawSettingsPanel();
                            apexRawSettingsPanel.OnStateChange += settings_OnStateChange;
                        }
                        ProfOptionContainer.Children.Add(apexRawSettingsPanel);
                        apexRawSettingsPanel.Load(CurrentProfile.Profile.Settings);
                    }else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1204")) {
                        _ = CurrentProfile.Profile.Settings as ApexRawSettings;
                        if(gW2KBSettingsPanel == null) {
                            gW2KBSettingsPanel = new GW2KBSettingsPanel();
                            gW2KBSettingsPanel.OnStateChange += settings_OnStateChange;
                        }
                        ProfOptionContainer.Children.Add(gW2KBSettingsPanel);
                        gW2KBSettingsPanel.Load(CurrentProfile.Profile.Settings);
                    } else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_1202")) {
                        ApexSettings apexSettings = CurrentProfile.Profile.Settings as ApexSettings;
                        if(apexSettingsPanel == null) {
                            apexSettingsPanel = new ApexSettingsPanel(this);
                            apexSettingsPanel.OnStateChange += settings_OnStateChange;
                        }
                        ProfOptionContainer.Children.Add(apexSettingsPanel);
                        apexSettingsPanel.Load(apexSettings);
                    }else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0303") ||
                        CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0304")) {
                        LORVETIASettings pelravelSettings = CurrentProfile.Profile.Settings as LORVETIASettings;
                        if(lorveTiaSettingsPanel == null) {
                            lorveTiaSettingsPanel = new LORVETIASettingsPanel(this);
                            lorveTiaSettingsPanel.OnStateChange += settings_OnStateChange;
                        }
                        ProfOptionContainer.Children.Add(lorveTiaSettingsPanel);
                        lorveTiaSettingsPanel.Load(pelravelSettings);
                    }else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0305") ||
                        CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0306")) {
                        MSIGEMonoSettings pelravelSettings = CurrentProfile.Profile.Settings as MSIGEMonoSettings;
                        if(pelravelGEMonoSettingsPanel == null) {
                            pelravelGEMonoSettingsPanel = new MSIGEMonoSettingsPanel(this);
                            pelravelGEMonoSettingsPanel.OnStateChange += settings_OnStateChange;
                        }
                        ProfOptionContainer.Children.Add(pelravelGEMonoSettingsPanel);
                        pelravelGEMonoSettingsPanel.Load(pelravelSettings);
                    }
                    else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0307") ||
                        CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0308")) {
                        MSIGEColorSettings pelravelSettings = CurrentProfile.Profile.Settings as MSIGEColorSettings;
                        if(pelravelGEColorSettingsPanel == null) {
                            pelravelGEColorSettingsPanel = new MSIGEColorSettingsPanel(this);
                            pelravelGEColorSettingsPanel.OnStateChange += settings_OnStateChange;
                        }
                        ProfOptionContainer.Children.Add(pelravelGEColorSettingsPanel);
                        pelravelGEColorSettingsPanel.Load(pelravelSettings);
                    }else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_0309") ||
                        CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030a")) {
                        DALMERASettings pelravelSettings = CurrentProfile.Profile.Settings as DALMERASettings;
                        if(dalmeRaSettingsPanel == null) {
                            dalmeRaSettingsPanel = new DALMERASettingsPanel(this);
                            dalmeRaSettingsPanel.OnStateChange += settings_OnStateChange;
                        }
                        ProfOptionContainer.Children.Add(dalmeRaSettingsPanel);
                        dalmeRaSettingsPanel.Load(pelravelSettings);
                    }else if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_030b")) {
                        IXNORIXSettings pelravelSettings = CurrentProfile.Profile.Settings as IXNORIXSettings;
                        if(ixnoRixSettingsPanel == null) {
                            ixnoRixSettingsPanel = new IXNORIXSettingsPanel(this);
                            ixnoRixSettingsPanel.OnStateChange += settings_OnStateChange;
                        }
                        ProfOptionContainer.Children.Add(ixnoRixSettingsPanel);
                        ixnoRixSettingsPanel.Load(pelravelSettings);
                    } else {
                        rbSettings.Visibility = Visibility.Collapsed;
                    }

                    if(mainDevicePanel != null) {
                        // The active-layer indicator is shown only for physical IDs containing
                        // "pid_03".
                        if(CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_03")) {
                            mainDevicePanel.btnActiveLayerInd.Visibility = Visibility.Visible;
                        }else {
                            mainDevicePanel.btnActiveLayerInd.Visibility = Visibility.Hidden;
                        }
                    }

                }
                Cursor = oldCursor;
                _loadingProfile = false;
            }
            ManageLayouts();
            ManageGuiButtons();
            ManagePanels(GetValidGuiState(currentGuiState));
            // Collecting, waiting for finalizers and collecting again means objects released by
            // finalizers of the old profile are reclaimed too.
            System.GC.Collect(System.GC.MaxGeneration);
            System.GC.WaitForPendingFinalizers();
            System.GC.WaitForFullGCComplete();
            System.GC.Collect(System.GC.MaxGeneration);
        }

        /// <summary>
        /// Returns the cached editor for a physical ID, creating it from the plugin on first use. A
        /// plugin must exist for that ID.
        /// </summary>
        private ISSSettingsEditor GetCachedSettingsEditor(string physicalId) {
            ISSSettingsEditor settingsPlug;
            if(!_pluginsSettingsCache.TryGetValue(physicalId,out settingsPlug)) {
                settingsPlug = BLManager.Plugins[physicalId].GetSettingsEditor();
                _pluginsSettingsCache.Add(physicalId,settingsPlug);
            }
            return settingsPlug;
        }

        /// <summary>
        /// Any settings editor change marks the profile edited.
        /// </summary>
        private void settings_OnStateChange(object sender, EventArgs e) {
            IsEdited = true;
            ManageGuiButtons();
        }

        /// <summary>
        /// Moves the active-layer indicator under a layer's radio button. Child 0 of LayoutPanel is
        /// the layouts label, so layer n is child n+1. The indicator's left margin is the button's
        /// X minus 16, so an X of 120 gives 104. A button at X 0 is skipped, and the flag makes the
        /// next layout pass repeat the placement.
        /// </summary>
        public void ShowActiveLayer(uint layer) {
            uint index = 0;
            foreach (var item in mainDevicePanel.LayoutPanel.Children) {
                if (index == layer+1) {
                    RadioButton rb = item as RadioButton;
                    if (rb == null) {
                        break;
                    }
                    System.Windows.Point p = rb.TransformToAncestor(mainDevicePanel.LayoutPanel).Transform(new System.Windows.Point(0, 0));
                    if(p.X > 0) {
                        double xPos = p.X - 23 + 7;
                        mainDevicePanel.btnActiveLayerInd.Margin = new System.Windows.Thickness(xPos, 0.0,0.0,0.0);
                    }
                    break;
                }
                index++;
            }
            setLayoutPopupFlag = true;
            flagedLayer = layer;
            
        }

        /// <summary>
        /// Rebuilds the layout radio buttons from the profile's alternators and, for entries whose
        /// physical ID contains "pid_1100", the hotkey layout buttons as well. It then places the
        /// layer indicator on layer 0.
        /// </summary>
        private void ManageLayouts() {
            mainDevicePanel.LayoutPanel.Children.Clear();
            if (CurrentProfile != null) {
                mainDevicePanel.LayoutPanel.Children.Add(mainDevicePanel.lblDeviceLayouts);
				Dictionary<int, string> alternators = CurrentProfile.Profile.Alternators;
				// Alternators are read by index from 0 to Count-1, so their keys must run
				// contiguously from 0.
				for(int i = 0; i < alternators.Count; i++) {
					RadioButton rb = new RadioButton();
					rb.Tag = i;
					rb.Content = alternators[i];
					// The current button is checked before Checked is subscribed, so building the
					// buttons does not trigger a reload.
					if (i == mainDevicePanel.currentLayout) {
						rb.IsChecked = true;
					}
					rb.Checked += rb_Checked;
					rb.Foreground = System.Windows.Media.Brushes.WhiteSmoke;
					rb.Margin = new Thickness(5, 4, 10, 0);
					mainDevicePanel.LayoutPanel.Children.Add(rb);
				}

                if (CurrentProfile.Profile.Device.PhysicalID.ToLowerInvariant().Contains("pid_03")) {
                    mainDevicePanel.LayoutPanel.Children.Add(mainDevicePanel.lblPELRAVELLayers);
                }

                //Hotkey layout
                mainDevicePanel.HotKeyLayoutPanel.Children.Clear();

                if(deviceListPanel.currentDevice!=null && ((Device)deviceListPanel.currentDevice.Obj).PhysicalID.ToLowerInvariant().Contains("pid_1100")) {
                    mainDevicePanel.HotKeyLayoutPanel.Children.Add(mainDevicePanel.lblHotKey);
                    Dictionary<int, string> hotKeyAlternators = CurrentProfile.Profile.GetHotKeyAlternators();
                    for(int i = 0; i < hotKeyAlternators.Count; i++) {
                        RadioButton rb = new RadioButton();
                        rb.Tag = i;
                        rb.Content = hotKeyAlternators[i];
                        if(i == mainDevicePanel.hkCurrentLayout) {
                            rb.IsChecked = true;
                        }
                        rb.Checked += hkrb_Checked;
                        rb.Foreground = System.Windows.Media.Brushes.WhiteSmoke;
                        rb.Margin = new Thickness(5, 4, 10, 0);

                        mainDevicePanel.HotKeyLayoutPanel.Children.Add(rb);
                    }
                }
            }

            ShowActiveLayer(0);

        }


        /// <summary>
        /// Stores the previous layout, reads the new one from the button's Tag, and reloads the
        /// mappings while keeping the selected key.
        /// </summary>
        private void rb_Checked(object sender, RoutedEventArgs e) {
            mainDevicePanel.oldLayout = mainDevicePanel.currentLayout;
            mainDevicePanel.currentLayout = (int)((RadioButton)sender).Tag;
            mainDevicePanel_OnLayoutSelection(sender, e);
        }

        /// <summary>
        /// Same as rb_Checked, for the hotkey layouts.
        /// </summary>
        private void hkrb_Checked(object sender, RoutedEventArgs e) {
            mainDevicePanel.hkOldLayout = mainDevicePanel.hkCurrentLayout;
            mainDevicePanel.hkCurrentLayout = (int)((RadioButton)sender).Tag;
            mainDevicePanel_OnLayoutSelection(sender, e);
        }

        /// <summary>
        /// Rebuilds the action tree from the loaded profile with Macros, keyboard and mouse single
        /// keys, and Custom Actions, each category only when it has entries. Deleted custom actions
        /// are left out, and that category collapses when none remain. Saved tree parameters are
        /// restored at the end.
        /// </summary>
        public void LoadActionCategoriesPanel() {
            if (CurrentProfile == null) {
                return;
            }
            actionCategoriesPanel.ClearActions();

            //ADD Macros
            var cat = new Category();
            cat.Name = new LString("{664ae48a-6cc7-490c-8554-b5329b992111}", "Macros").Translated;
            List<Action> actList = CurrentProfile.Profile.GetMacroActions();
            if(actList.Count > 0) {
                SomeDataObject sdo = actionCategoriesPanel.CreateCategory(cat);
                AddActionList(sdo, actList);
            }

            //ADD SingleKeys
            SomeDataObject sdoNull = null;
            actList.Clear();
            cat.Name = "Keyboard Single Keys";
            actList = CurrentProfile.Profile.GetSingleKeyKeyboardActions(); ;
            if(actList.Count > 0) {
                sdoNull = actionCategoriesPanel.CreateCategory(cat);
                AddActionList(sdoNull, actList);
            }

            //ADD SingleKeys
            sdoNull = null;
            actList.Clear();
            cat.Name = "Mouse Single Keys";
            actList = CurrentProfile.Profile.GetSingleKeyMouseActions(); ;
            if(actList.Count > 0) {
                sdoNull = actionCategoriesPanel.CreateCategory(cat);
                AddActionList(sdoNull, actList);
            }

            //ADD COMPLEX
            sdoNull = null;
            actList.Clear();
            cat.Name = new LString("{6f56a5a8-ed12-43b3-933a-e6d5e3018ee4}", "Custom Actions").Translated;
            actList = CurrentProfile.Profile.GetCustomActions();

            if(actList.Count > 0) {
                SomeDataObject sdo = actionCategoriesPanel.CreateCategory(cat);
                List<Action> newList = new List<Action>();
                foreach(var item in actList) {
                    if(!item.IsDeleted) {
                        newList.Add(item);
                    }
                }
                AddActionList(sdo, newList);
                sdo.IsCollapsed = sdo.Children.Count == 0;
            }
            actionCategoriesPanel.LoadSavedParams();

        }

        /// <summary>
        /// Adds actions under a category in list order, passing focused true for the last one only.
        /// </summary>
        private void AddActionList(SomeDataObject sdo, List<Action> list) {
            for(int i = 0; i < list.Count; i++) {
                Action act = list[i];
                bool focused = i == (list.Count - 1);
                var s = actionCategoriesPanel.CreateAndAddNode(sdo.Id, act,focused);
            }
        }

        

        

        internal void Init() {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lets other code see whether a save prompt or a profile deletion is in progress.
        /// </summary>
        public bool IsSaving{
            get {
                return isSaving;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prompts to save, stores -1 as the window GuiState in the config, and empties the center
        /// before the window closes.
        /// </summary>
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e) {
            AskForSave();
            ConfigClass.ConfData.GuiState = -1;
            ConfigClass.SaveConf();
            centerPanel.Children.Clear();
        }

        /// <summary>
        /// Offers to save the loaded profile when it is edited. isSaving blocks re-entry, so the
        /// tree rebuild below, which calls AskForSave again, returns at once. Yes saves with null
        /// args; No rebuilds the tree without reselecting and clears the edited flag.
        /// </summary>
        public void AskForSave() {
            CheckActionNames();
            if(IsEdited) {
                if(isSaving) {
                    return;
                }
                isSaving = true;
                if (CurrentProfile != null) {
                    if(WPFMessageBox.Show(this, "", new LString("{3abcc63c-df7a-48fc-ba01-e0aa1d119146}", "Save Changes to Profile '").Translated + CurrentProfile.Name + "'?", WPFMessageBoxButtons.YesNo, WPFMessageBoxImage.Question) == WPFMessageBoxResult.Yes) {
                        profileCategoriesPanel_OnButtonSaveProfile(null, null);
                    } else {
                        LoadProfileCategoriesPanel(true);
                        IsEdited = false;
                    }
                }
                isSaving = false;
            }
        }

        private void OnShowConfigClick(object sender, RoutedEventArgs e) {
        }

        private void OnShowStatisticClick(object sender, RoutedEventArgs e) {
        }

        private void txtMPPropName_TextChanged(object sender, TextChangedEventArgs e) {
            // Only user typing counts; text set while loading is ignored.
            if(!loading) {
                txtMPPropNameTextChanged = true;
            }
        }

        private void ManageActApp(object val) {
            ActivationApp aa = (ActivationApp)val;
            if(aa == null) {
                return;
            }
            if(StackpanelActApp.Children.Count == aa.CountInd) {
                var a = new ActivationApp();
                a.OnActivationAppChange += actApp1_OnActivationAppChnge;
                StackpanelActApp.Children.Add(a);
                a.CountInd = StackpanelActApp.Children.Count;
            } else if(StackpanelActApp.Children.Count - 1 == aa.CountInd && aa.txtMPActApp.Text.Length == 0) {
                StackpanelActApp.Children.RemoveAt(StackpanelActApp.Children.Count - 1);
            }
        }

        private void tabMain_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            SaveSetingsEditorToProfile();
        }

        /// <summary>
        /// Ignored while the rows are being filled; otherwise marks the profile edited.
        /// </summary>
        private void actApp1_OnActivationAppChnge(object sender, EventArgs e) {
            if(loading) {
                return;
            }
            IsEdited = true;
            ManageGuiButtons();
        }

        /// <summary>
        /// Shows the last valid tab again.
        /// </summary>
        private void OnDisplayTalriRoConfig(object sender, ExecutedRoutedEventArgs e) {
            ManagePanels(GetValidGuiState(currentGuiState));
            ManageGuiButtons();
        }

        /// <summary>
        /// Closes the editor and shows the Statistics tab.
        /// </summary>
        private void OnDisplayTalriRoStat(object sender, ExecutedRoutedEventArgs e) {
            EditorClose(true);
            ManagePanels(GuiState.Statistics);
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element whose Name equals name,
        /// checking each child before its descendants. A name match of another type returns null at
        /// once, without searching further.
        /// </summary>
        public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject {
            for(int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++) {
                var child = VisualTreeHelper.GetChild(parent, i);
                string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                if(controlName == name) {
                    return child as T;
                }
                T result = FindVisualChildByName<T>(child, name);
                if(result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Opens the fixed web page with the system's default handler.
        /// </summary>
        private void OnDisplayTalriRoRss(object sender, ExecutedRoutedEventArgs e) {
            System.Diagnostics.Process.Start("http://steelseries.example/about/#press-releases");
        }
        private void CustomWindow_Activated(object sender, EventArgs e) {
        }

        /// <summary>
        /// Expands every node of the profile tree.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            TreeViewHelper.ExpandAll(profileCategoriesPanel.ProfilesTreeView);
        }
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            System.Windows.Forms.FontDialog fdlg = new System.Windows.Forms.FontDialog();
            fdlg.ShowDialog();
        }

        /// <summary>
        /// Restores the saved bounds when the window returns to Normal, then stores and saves the
        /// new state. The state is written to the config unless minimized, so a minimized state is
        /// never stored there.
        /// </summary>
        private void CustomWindow_StateChanged(object sender, EventArgs e) {
            if(WindowState == WindowState.Normal) {
                this.Height = userSets.WindowHeight;
                this.Width = userSets.WindowWidth;
                this.Top = userSets.WindowTop;
                this.Left = userSets.WindowLeft;
            }
            userSets.WindowState = WindowState;
            if(userSets != null) {
                userSets.Save();
            }
            if(WindowState != WindowState.Minimized) {
                ConfigClass.ConfData.GuiState = (int)WindowState;
                ConfigClass.SaveConf();
            }
        }

        /// <summary>
        /// F1 opens the user guide PDF in the executable's folder with its default application. A
        /// missing file or handler is logged.
        /// </summary>
        private void CustomWindow_KeyDown(object sender, KeyEventArgs e) {
            if(e.Key == Key.F1) {
                try {
                    var fileName = "SteelSeriesEngine_UserGuide.pdf";
                    var executingFile = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    var location = Path.Combine(executingFile.DirectoryName, fileName);
                    System.Diagnostics.Process.Start(location);
                } catch(Exception ex) {
                    LogWriter.LogSystem(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Switches tabs by the clicked radio button's name after saving settings, and a click on
        /// the tab clicked last does nothing. Drag and drop onto the profile tree is allowed only
        /// on the on-board profiles tab.
        /// </summary>
        private void rb_Click(object sender, RoutedEventArgs e) {
            RadioButton rb = (RadioButton)sender;
            SaveSetingsEditorToProfile();
            profileCategoriesPanel.ProfilesTreeView.AllowDrop = false;
            if(rb.Name != oldrb) {
                if(rb.Name == "rbButtons") {
                    ManagePanels(GuiState.Buttons);
                } else if(rb.Name == "rbCustomT") {
                    ManagePanels(GuiState.CustomTriggers);
                } else if(rb.Name == "rbColors") {
                    ManagePanels(GuiState.Colors);
                } else if(rb.Name == "rbSettings") {
                    ManagePanels(GuiState.Settings);
                } else if(rb.Name == "rbStat") {
                    ManagePanels(GuiState.Statistics);
                } else if(rb.Name == "rbProp") {
                    ManagePanels(GuiState.Properties);
                }else if(rb.Name == "rbOnBoardProf") {
                    profileCategoriesPanel.ProfilesTreeView.AllowDrop = true;
                    ManagePanels(GuiState.OnBoardProfiles);
                }
                
            }
            oldrb = rb.Name;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e) {
            System.Diagnostics.Process.Start("http://steelseries.example/about/#press-releases");
        }

        /// <summary>
        /// Creates the class panel once and shows it as the splash state, which locks tab
        /// switching.
        /// </summary>
        public void ShowClassScreen() {
            if(selectYourClassPanel == null) {
                selectYourClassPanel = new SelectClassPanel();
                selectYourClassPanel.OnSelectClass += selectYourClassPanel_OnSelectClass;
            }
            ManagePanels(GuiState.SplashScreen);
        }

        /// <summary>
        /// Unlocks tab switching first, since ManagePanels ignores calls while the splash is up. It
        /// then loads the preset profile for the chosen class by its fixed ID, shows a valid tab
        /// and releases the class panel.
        /// </summary>
        private void selectYourClassPanel_OnSelectClass(object sender, EventArgs e) {
            IsSelectYourClassPanelVisible = false;

            D3Class selectedClass = (D3Class)sender;
            if(selectedClass == D3Class.Wizard) {
                SelectProfile(profileCategoriesPanel.FindProfileByID(new Guid("555217a0-a204-40da-928c-67f20645d455")), true);
            } else if(selectedClass == D3Class.WitchDoctor) {
                SelectProfile(profileCategoriesPanel.FindProfileByID(new Guid("2d7b418c-a6f0-4779-bceb-e8a9ca8449e3")), true);
            } else if(selectedClass == D3Class.DemonHunter) {
                SelectProfile(profileCategoriesPanel.FindProfileByID(new Guid("345c04fa-6a57-4dc4-ad40-0ae9c72970f8")), true);
            } else if(selectedClass == D3Class.Barbarian) {
                SelectProfile(profileCategoriesPanel.FindProfileByID(new Guid("fabab1b1-c229-41d1-8ab3-fc592495b5d6")), true);
            } else if(selectedClass == D3Class.Monk) {
                SelectProfile(profileCategoriesPanel.FindProfileByID(new Guid("301d7f00-601a-4369-92de-ea167efb5cd6")), true);
            }

            MainBorder.Visibility = Visibility.Visible;
            ManagePanels(GetValidGuiState(currentGuiState));
            if(selectYourClassPanel != null) {
                selectYourClassPanel.OnSelectClass -= selectYourClassPanel_OnSelectClass;
                selectYourClassPanel = null;
            }
        }

        /// <summary>
        /// Stores the game mode flag in the profile, locks both button lists while it is on, and
        /// closes the editor.
        /// </summary>
        private void chGameMod_Click(object sender, RoutedEventArgs e) {
            IsEdited = true;
            CurrentProfile.Profile.IsInGameMode = (bool)mainDevicePanel.chGameMod.IsChecked;
            if (mainDevicePanel.chGameMod.IsChecked == true) {
                mainDevicePanel.listboxsas.IsEnabled = false;
                mainDevicePanel.listboxsas1.IsEnabled = false;
            } else {
                mainDevicePanel.listboxsas.IsEnabled = true;
                mainDevicePanel.listboxsas1.IsEnabled = true;
            }
            ManageGuiButtons();
            EditorClose(true);
        }

        /// <summary>
        /// Stores left-handedness in the profile and in the hotspot data, then closes the editor.
        /// </summary>
        private void chLeftHand_Click(object sender, RoutedEventArgs e) {
            IsEdited = true;
            CurrentProfile.Profile.IsLeftHanded = mainDevicePanel.chLeftHand.IsChecked.Value;
            ManageGuiButtons();

            DeviceHotSpots deviceHotSpots = (DeviceHotSpots)mainDevicePanel.DeviceHotSpotList.Data;
            deviceHotSpots.IsLeftHand = CurrentProfile.Profile.IsLeftHanded;
            deviceHotSpots = null;
            EditorClose(true);
        }

        /// <summary>
        /// Releases the window's references to both editors.
        /// </summary>
        internal void ClearEditors() {
            keyEditor = null;
            customEditor = null;

        }

        /// <summary>
        /// Maps a requested tab to one the selected device supports. Keyboards allow Buttons,
        /// Custom Triggers, Settings, Properties and Statistics; MX devices Buttons, Properties and
        /// Statistics; headsets Properties and Settings, falling back to Settings; mice Buttons,
        /// On-board profiles, Properties, Settings and Statistics. Other types and rejected states
        /// give Buttons, and no device gives NoDevice.
        /// </summary>
        private GuiState GetValidGuiState(GuiState state) {
            GuiState s1 = GuiState.Buttons;
            GuiState s2 = GuiState.Buttons;
            GuiState s3 = GuiState.Buttons;
            GuiState s4 = GuiState.Buttons;
            GuiState s5 = GuiState.Settings;
            Device dev = null;
            if(deviceListPanel.currentDevice != null) {
                dev = (Device)deviceListPanel.currentDevice.Obj;
            }

            if(dev == null) {
                s1 = GuiState.NoDevice;
            } else if(dev.DeviceType == DeviceType.KeyboardDevice) {
                if(state == GuiState.Buttons || state == GuiState.CustomTriggers || state == GuiState.Settings || state == GuiState.Properties || state == GuiState.Statistics) {
                    s1 = state;
                } else {
                    s1 = s2;
                }
            } else if(dev.DeviceType == DeviceType.MXDevice) {
                if(state == GuiState.Buttons || state == GuiState.Properties || state == GuiState.Statistics) {
                    s1 = state;
                } else {
                    s1 = s3;
                }
            } else if(dev.DeviceType == DeviceType.HeadsetDevice) {
                if(state == GuiState.Properties || state == GuiState.Settings) {
                    s1 = state;
                } else {
                    s1 = s5;
                }

            } else if(dev.DeviceType == DeviceType.MouseDevice) {
                // For example, a mouse asked for Custom Triggers gets Buttons.
                if(state == GuiState.Buttons || state == GuiState.OnBoardProfiles || state == GuiState.Properties || state == GuiState.Settings || state == GuiState.Statistics) {
                    s1 = state;
                } else {
                    s1 = s4;
                }
            }
            return s1;
        }

        private void txtMPPropName_KeyDown(object sender, KeyEventArgs e) {
            // Enter commits a changed name.
            if(e.Key == Key.Return && txtMPPropNameTextChanged) {
                UpdatetxtMPPropName();
            }
        }

        private void txtMPPropName_LostFocus(object sender, RoutedEventArgs e) {
            // Losing focus commits a changed name.
            if(txtMPPropNameTextChanged) {
                UpdatetxtMPPropName();
            }
        }

        /// <summary>
        /// Commits the profile name box. A non-empty, changed name is trimmed, made unique among
        /// master profiles, stored on the profile and its tree node, and marks the profile edited;
        /// "  Work  " becomes "Work" or a unique variant of it. An empty name restores the old one
        /// and shows an error. The profile tree is re-sorted either way.
        /// </summary>
        public void UpdatetxtMPPropName() {
            txtMPPropNameTextChanged = false;
            if(txtMPPropName.Text.Trim().Length != 0) {
                if(CurrentProfile != null && txtMPPropName.Text.Trim() != CurrentProfile.Name) {
                    txtMPPropName.Text = BLManager.GetUniqueMasterProfileName(txtMPPropName.Text.Trim(), 100);
                    CurrentProfile.Name = txtMPPropName.Text;
                    if(profileCategoriesPanel.currentProfile != null) {
                        ProfileInfoStruct pis = (ProfileInfoStruct)profileCategoriesPanel.currentProfile.Obj;
                        pis.Name = txtMPPropName.Text;
                        profileCategoriesPanel.currentProfile.AplyNewValues(pis);
                    }
                    IsEdited = true;
                    ManageGuiButtons();
                }
            } else {
                if(CurrentProfile != null) {
                    txtMPPropName.Text = CurrentProfile.Name;
                }
                GuiManager.ShowResultMessageBoxFromOtherThread(new LString("{d0319c59-8c9c-4f67-8f73-2eb16a74ff50}", "Profile name can't be empty.").Translated, WPFMessageBoxButtons.Ok, WPFMessageBoxImage.Error);

            }
            profileCategoriesPanel.SortDataListChilder();
        }

        /// <summary>
        /// Animates the editor row height from 0 to the remembered height over 200 ms. HoldEnd
        /// keeps the final height until sb_Completed removes the animation, after which the user
        /// can drag the splitter.
        /// </summary>
        public void AnimateEditPanel() {

            sb.Children.Clear();
            GridLeghtAnimation gv = new GridLeghtAnimation();
            gv.BeginTime = TimeSpan.FromMilliseconds(0);
            gv.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            gv.From = new GridLength(0, GridUnitType.Pixel);
            gv.To = new GridLength(_GridEditH, GridUnitType.Pixel);

            sb.Children.Add(gv);

            Storyboard.SetTargetName(gv, "GridEdit");
            Storyboard.SetTargetProperty(gv, new PropertyPath(RowDefinition.HeightProperty));
            sb.FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd;
            sb.Begin(this);
        }

        /// <summary>
        /// Detaches the finished animation from the row height and sets the row's minimum height.
        /// </summary>
        private void sb_Completed(object sender, EventArgs e) {
            GridEdit.BeginAnimation(RowDefinition.HeightProperty, null);
            GridEdit.MinHeight = editorMinHeight;
        }

        /// <summary>
        /// Animates both side columns with the GridL and GridR resource storyboards, reusing each
        /// one's first animation. Closing goes from the saved widths to 0, and opening goes from 0
        /// to the saved widths.
        /// </summary>
        public void AnimateSidePanels(bool left, bool right, bool close) {
            GridLengthConverter converter = new GridLengthConverter();
            Storyboard sBL = this.FindResource("GridL") as System.Windows.Media.Animation.Storyboard;
            Storyboard sBR = this.FindResource("GridR") as System.Windows.Media.Animation.Storyboard;
            GridLeghtAnimation gLAL = (GridLeghtAnimation)(sBL.Children[0]);
            GridLeghtAnimation gLAR = (GridLeghtAnimation)(sBR.Children[0]);
            if(close) {
                gLAL.To = (GridLength)converter.ConvertFromString("0");
                gLAL.From = (GridLength)converter.ConvertFromString(userSets.LeftPanelWidth.ToString());
                gLAR.To = (GridLength)converter.ConvertFromString("0");
                gLAR.From = (GridLength)converter.ConvertFromString(userSets.RightPanelWidth.ToString());
            } else {
                gLAL.From = (GridLength)converter.ConvertFromString("0");
                gLAL.To = (GridLength)converter.ConvertFromString(userSets.LeftPanelWidth.ToString());
                gLAR.From = (GridLength)converter.ConvertFromString("0");
                gLAR.To = (GridLength)converter.ConvertFromString(userSets.RightPanelWidth.ToString());
            }
            sBL.Begin();
            sBR.Begin();

            gLAL = null;
            gLAR = null;
            sBL = null;
            sBR = null;
        }



        private void Storyboard_Completed(object sender, EventArgs e) {
        }

        /// <summary>
        /// After the left animation, the Statistics tab collapses both side columns and the left
        /// splitter, while other tabs get fixed widths of 263 and 87.
        /// </summary>
        private void Storyboard_Completed_L(object sender, EventArgs e) {
            GridLengthConverter converter = new GridLengthConverter();
            if(currentGuiState == GuiState.Statistics) {
                DGrid.ColumnDefinitions[0].Width = (GridLength)converter.ConvertFromString("0");
                DGrid.ColumnDefinitions[2].Width = (GridLength)converter.ConvertFromString("0");
                GridLeft.MinWidth = 0;
                LeftSplitter.Visibility = System.Windows.Visibility.Collapsed;
                GridRight.MinWidth = 0;
            } else {
                DGrid.ColumnDefinitions[0].Width = (GridLength)converter.ConvertFromString("263");
                DGrid.ColumnDefinitions[2].Width = (GridLength)converter.ConvertFromString("87");
            }
        }

        private void Storyboard_Completed_R(object sender, EventArgs e) {

        }

        private void AddSplitter(bool add) {
            if(DGrid.Children.Contains(RightSplitter)) {
                DGrid.Children.Remove(RightSplitter);
            } else {
                DGrid.Children.Add(RightSplitter);
            }
        }

        /// <summary>
        /// Adds every executable found under a chosen folder as an activation app, unless its path
        /// is already listed. A trailing empty row is removed first and appended again at the end,
        /// so it stays last; if the last row holds a path, no empty row is added. Errors are
        /// logged.
        /// </summary>
        private void selectFolderBtn_Click(object sender, RoutedEventArgs e) {
            var fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.ShowNewFolderButton = false;
            System.Windows.Forms.DialogResult result = fbd.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK) {
                try {
                    List<string> current = GetCurrentItems();
                    var dic = MakeDictionary(current);
                    bool ed = false;
                    DirectoryInfo root = new DirectoryInfo(fbd.SelectedPath);
                    List<string> lst = new List<string>();
                    // The search starts at depth 0 of the chosen root.
                    DirectorySearch.GetExecutableFileNames(ref lst, root, 0);
                    ActivationApp lastItem = GetLastItem(StackpanelActApp.Children);
                    if(lastItem != null) {
                        if(!String.IsNullOrEmpty(lastItem.AppPath)) {
                            lastItem = null;
                        } else {
                            RemoveItem(StackpanelActApp.Children, lastItem);
                        }
                    }
                    foreach(var item in lst) {
                        if(!dic.ContainsKey(item)) {
                            ed = true;
                            IsEdited = true;
                            AddItem(StackpanelActApp.Children, item);
                        }
                    }
                    if(lastItem!=null) {
                        AddItem(StackpanelActApp.Children, "");
                    }
                    if(ed) {
                        ManageGuiButtons();
                    }
                    myScroll.UpdateLayout();
                    myScroll.ScrollToVerticalOffset(StackpanelActApp.ActualHeight);
                } catch(Exception ex) {
                    LogWriter.LogSystem(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds a lookup of the given paths, in which duplicates collapse into one key.
        /// </summary>
        private Dictionary<string, string> MakeDictionary(List<string> items) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (var item in items) {
                dic[item] = "";
            }
            return dic;
        }

        /// <summary>
        /// Paths of all rows, empty ones included.
        /// </summary>
        private List<string> GetCurrentItems() {
            List<string> list = new List<string>();
            foreach (ActivationApp item in StackpanelActApp.Children) {
                list.Add(item.AppPath);
            }
            return list;
        }

        /// <summary>
        /// Returns the last row, or null for a null or empty collection. Every child must be an
        /// ActivationApp.
        /// </summary>
        private ActivationApp GetLastItem(System.Windows.Controls.UIElementCollection uIElementCollection) {
            if(uIElementCollection == null) {
                return null;
            }
            if(uIElementCollection.Count <= 0) {
                return null;
            }
            return (ActivationApp)uIElementCollection[uIElementCollection.Count-1];
        }

        private void RemoveItem(System.Windows.Controls.UIElementCollection uIElementCollection,ActivationApp app) {
            uIElementCollection.Remove(app);
            UpdateCountIDS(uIElementCollection);
        }

        /// <summary>
        /// Renumbers CountInd to each row's 1-based position, so removing row 2 of 4 leaves rows
        /// numbered 1 to 3.
        /// </summary>
        private void UpdateCountIDS(System.Windows.Controls.UIElementCollection uIElementCollection) {
            for(int i = 0; i < uIElementCollection.Count; i++) {
                ((ActivationApp)uIElementCollection[i]).CountInd = i + 1;
            }
        }

        /// <summary>
        /// Adds a row for the path and renumbers the rows. Removing the handler before adding it
        /// keeps exactly one subscription.
        /// </summary>
        private void AddItem(System.Windows.Controls.UIElementCollection uIElementCollection, string path) {
            var a = new ActivationApp();
            a.AppPath = path;
            a.OnActivationAppChange -= actApp1_OnActivationAppChnge;
            a.OnActivationAppChange += actApp1_OnActivationAppChnge;
            StackpanelActApp.Children.Add(a);
            UpdateCountIDS(uIElementCollection);
        }

        /// <summary>
        /// Adds an empty row numbered by its position and scrolls to the bottom so the row is
        /// visible.
        /// </summary>
        private void addNewAppBtn_Click(object sender, RoutedEventArgs e) {
            ActivationApp aa = new ActivationApp();
            aa.OnActivationAppChange += actApp1_OnActivationAppChnge;
            StackpanelActApp.Children.Add(aa);
            aa.CountInd = StackpanelActApp.Children.Count;
            myScroll.UpdateLayout();
            myScroll.ScrollToVerticalOffset(StackpanelActApp.ActualHeight);
        }

        /// <summary>
        /// Saves the user and config settings on every resize.
        /// </summary>
        private void CustomWindow_SizeChanged(object sender, SizeChangedEventArgs e) {
            if(userSets != null) {
                userSets.Save();
            }
            ConfigClass.SaveConf();
        }

        /// <summary>
        /// Shows the usage notice for two exact device IDs and returns whether the user agreed;
        /// other devices, or a notice already turned off, return true. A Yes with the checkbox
        /// ticked turns the notice off.
        /// </summary>
        public bool showWoWWarning() {

            if(((Device)deviceListPanel.currentDevice.Obj).PhysicalID != "VID_1038&PID_1311" && ((Device)deviceListPanel.currentDevice.Obj).PhysicalID != "VID_1038&PID_1330") {
                return true;
            }

            bool show = Properties.Settings.Default.ShowWoWNotice;
            if(show) {
                bool checkResult = true;
                var result = WPFMessageBox.Show(this, new LString("82DFAA08-6766-41d6-9566-F9E57BAAD27B", "Important notice").Translated, new LString("93C45D48-99EE-411a-BCB6-013FF3E79D81", "Users and owners of the World of Warcraft MMO Gaming Mouse are responsible for how they use the device within World of Warcraft.  SteelSeries and Blizzard Entertainment do not condone or support any actions or inappropriate implementations with any of the features of this mouse or its software that violates the rules set forth by Blizzard Entertainment and the World of Warcraft Terms of Use Agreement, such as the prohibition against automating gameplay. For more information, please review the World of Warcraft Terms of Use at http://www.worldofwarcraft.com/legal/termsofuse.html").Translated, null,
                    new LString("686B8CCB-CB27-4c3d-94DD-96C0DC80B77B", "Don't show it again.").Translated
                                , WPFMessageBoxButtons.YesNo, WPFMessageBoxImage.Warning, out checkResult);
                if(checkResult && result == WPFMessageBoxResult.Yes) {
                    Properties.Settings.Default.ShowWoWNotice = false;
                }
                return (result == WPFMessageBoxResult.Yes);
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Holds the tip lookup used by the mouse-move handler.
        /// </summary>
        public static class VisualTreeHelperExtensions {
            // method for finding first ancestor of specified type (or inherited) from the 
            // dependencyObject

            public static T FindAncestor<T>(DependencyObject dependencyObject) where T : class {
                // Starting with the object itself, climbs the visual parents until GetTipString1
                // finds a tip, counting the steps in _count1. It returns that element as T, or
                // null when the chain ends or the type does not match.
                DependencyObject target = dependencyObject;
                if(target != null && GetTipString1(target) == null) {
                    do {
                        _count1++;
                        target = VisualTreeHelper.GetParent(target);
                    } while(target != null && GetTipString1(target) == null);
                }

                return target as T;
            }
        }
    }// end of class MW
}
