/*
 * Shows profiles as a two-level tree: header (category) nodes sit under an invisible root, and
 * profile nodes sit under the headers. Every node is also kept in a flat list, which is used for
 * lookups by UUID or Id, so each add or remove has to update both the tree and the list. Selecting
 * a node before the TreeView has loaded is deferred through the loaded/reload flags and replayed
 * when the tree's Loaded event fires. Context-menu commands either run locally (rename, import,
 * export, print) or are passed on as events to the owning window in parent. Dropping "mouseOBP"
 * data onto the tree downloads that content into an existing profile or into a newly created one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using IxreRia;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using Microsoft.Win32;
using IxreRia.Utils;
using Utilities;
using System.Xml.Serialization;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for ProfileCategoriesPanel.xaml
    /// </summary>
    public partial class ProfileCategoriesPanel : UserControl
    {
        #region Members

        /// <summary>
        /// Invisible root node. Its Children collection is the TreeView's ItemsSource, so its
        /// direct children are the header rows.
        /// </summary>
        private readonly SomeDataObject _dataRoot;
        /// <summary>
        /// Flat list of every header and profile node, in the order they were added.
        /// CreateAndAddNode indexes into it by position. Callers here pass 0 for default-state
        /// profiles and 1 for the rest, which relies on the first two entries being header nodes.
        /// </summary>
        private readonly ObservableCollection<SomeDataObject> _dataList;
        /// <summary>
        /// Toggle used by ProfilesTreeView_ContextMenuOpening so that only one TreeViewItem picks
        /// the menu for each opening. The handler explains how it flips.
        /// </summary>
        private bool cm = true;
        /// <summary>
        /// Id given to the next node created. ClearNodes resets it to 0 and each node creation
        /// increments it, so Ids are unique only within one load of the tree.
        /// </summary>
        private int _currentId;
        /// <summary>
        /// Owning window. It must be set before the new-profile, import, print, rename, reset or
        /// drop handlers run, because they all dereference it.
        /// </summary>
        public MainGuiWindow parent;
        /// <summary>
        /// Node last chosen through SelectNode, FindAction, JumpToNode or a DP-mode rename. The
        /// layout and load handlers re-select it.
        /// </summary>
        public SomeDataObject currentProfile = null;
        /// <summary>
        /// Reference point for treeView_DragOver's 10-unit movement threshold.
        /// </summary>
        private Point _lastMouseDown;

        #endregion

        #region Constructors

        /// <summary>
        /// Binds the tree to the root's child collection once. Later adds and removes on that same
        /// collection therefore show in the tree without rebinding.
        /// </summary>
        public ProfileCategoriesPanel()
        {
            InitializeComponent();

            _dataRoot = new SomeDataObject(0);
            _dataList = new ObservableCollection<SomeDataObject>();

            ProfilesTreeView.ItemsSource = _dataRoot.Children;
            // During construction IsLoaded is false, so ClearNodes leaves loaded false and any
            // SelectNode call made before the tree loads is deferred.
            ClearNodes();
        }

        #endregion

        /// <summary>
        /// UUID of currentProfile. New-profile creation and reset also set it, so the node can be
        /// found again after the tree is rebuilt.
        /// </summary>
        public Guid currentProfileID = Guid.Empty;

        #region Methods

        /// <summary>
        /// Set by SelectNode when the tree is not loaded yet; ProfilesTreeView_Loaded consumes it
        /// and clears it again.
        /// </summary>
        private bool reload;
        /// <summary>
        /// True once the TreeView has loaded. Only then can TreeViewHelper.SelectItem find item
        /// containers.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Subscribes a one-shot LayoutUpdated handler. The next layout pass re-selects
        /// currentProfile once item containers have been generated.
        /// </summary>
        public void ExpandTreeNode() {
            LayoutUpdated += new EventHandler(ProfileCategoriesPanel_LayoutUpdated);
        }

        void ProfileCategoriesPanel_LayoutUpdated(object sender, EventArgs e) {
            // Unsubscribes first so the handler runs only once. Removing a new delegate instance
            // works because delegates compare equal by target and method.
            LayoutUpdated -= new EventHandler(ProfileCategoriesPanel_LayoutUpdated);
            if (currentProfile != null) {
                SelectNode(currentProfile);
            }
        }

        /// <summary>
        /// i indexes the flat _dataList, not the root's children. The new node is appended under
        /// that entry, the siblings are re-sorted by lowercase caption so case does not affect
        /// order, and the node is recorded in the flat list with the next Id.
        /// </summary>
        public SomeDataObject CreateAndAddNode(int i, ProfileInfoStruct p)
        {

            SomeDataObject sdo = new SomeDataObject(_currentId);
            sdo.AplyNewValues(p);

            _dataList[i].Children.Add(sdo);
            _dataList[i].Children.Sort(rec => rec.Caption.ToLowerInvariant(), new AlphanumComparer());
            // A header is marked collapsed only when it has no children. Right after an add this
            // is always false.
            _dataList[i].IsCollapsed = _dataList[i].Children.Count == 0;

            _dataList.Add(sdo);

            _currentId++;

            return sdo;
        }

        private void Addcategory(object sender, RoutedEventArgs e)
        {
            CreateCategory(null);
        }

        /// <summary>
        /// With a null category, the header gets the localized default caption and no Obj or UUID.
        /// With a category, it takes that category's name, object and ID. Headers are appended to
        /// the root, so they keep creation order and are not sorted.
        /// </summary>
        public SomeDataObject CreateCategory(Category c)
        {
            SomeDataObject sdo = new SomeDataObject(_currentId);
            sdo.Caption = new Localization.LString("{e2361eec-66c1-484d-bc2d-6f6ceb597db6}", "PROFILES").Translated;
            sdo.DataType = NodeType.Header;
            sdo.IsDefault = false;
            sdo.IsHeader = true;

            if (c != null)
            {
                sdo.Caption = c.Name;
                sdo.Obj = c;
                sdo.UUID = c.ID;
            }

            // Added to both the tree and the flat list, which keeps FindProfileByID and
            // DeleteTreeViewItem consistent with what is displayed.
            _dataRoot.Children.Add(sdo);
            _dataList.Add(sdo);

            _currentId++;

            return sdo;
        }

        /// <summary>
        /// Empties the tree and the flat list and restarts Ids at 0. It re-reads IsLoaded so that
        /// selection is deferred correctly if the tree has not loaded yet.
        /// </summary>
        public void ClearNodes()
        {
            _dataRoot.Children.Clear();
            _dataList.Clear();
            _currentId = 0;
            loaded = ProfilesTreeView.IsLoaded;
        }

        public event EventHandler OnButtonSaveProfile;

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Forwards the save button to OnButtonSaveProfile subscribers, with this control as
            // sender.
            OnButtonSaveProfile(this, e);
        }

        public event EventHandler OnSelectedProfileChangedSave;

        private void ProfilesTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Passes the TreeView as sender rather than this control.
            OnSelectedProfileChangedSave(sender, e);
        }

        public event EventHandler OnTreeViewMouseDoubleClick;

        private void ProfilesTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void ProfilesTreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        public event EventHandler OnNewProfile;

        private void btnNewProfile_Click(object sender, RoutedEventArgs e)
        {
            // Runs only when at least one device is connected. It asks the parent to handle
            // unsaved changes before anything new is created.
            if (IxreRia.BLManager.BLManager.ConnectedDevices.Count > 0)
            {
                parent.AskForSave();
                
                MasterProfile prof =
                    MasterProfile.CreateMasterProfile(parent.deviceListPanel.currentDevice.UUID);
                prof.Name = new Localization.LString("{b1202b78-be95-4563-9323-6337c77c16c5}", "New Profile").Translated;
                prof.State = ProfileStateEnum.UserState;
                // Records the new ID so the caller handling OnNewProfile can find and select the
                // node after the tree is reloaded.
                currentProfileID = prof.ID;

                prof.Save();

                // Raised after Save, with null event args. MenuItem_Click also reaches this method
                // for miNewProfile, passing null sender and args.
                OnNewProfile(this, null);
            }
        }

        /// <summary>
        /// Scans the flat list in order and selects the first profile node whose Obj, read as a
        /// Profile, has the same ProfileID. Header nodes are skipped, so the cast is applied only
        /// to profile nodes. A null profile does nothing.
        /// </summary>
        public void FindAction(Profile profile)
        {
            if (profile != null)
            {
                foreach (SomeDataObject item in _dataList)
                {
                    if (item.DataType == NodeType.Child)
                    {
                        Profile prof = (Profile)item.Obj;
                        if (prof.ProfileID == profile.ProfileID)
                        {
                            currentProfile = item;
                            SelectNode(item);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first profile node with the given UUID, or null if there is none. A header
        /// with the same UUID is never returned, and the lookup only sees nodes present since the
        /// last ClearNodes.
        /// </summary>
        public SomeDataObject FindProfileByID(Guid catID)
        {
            SomeDataObject result = null;

            foreach (SomeDataObject item in _dataList)
            {
                if ((item.DataType == NodeType.Child) && (item.UUID == catID))
                {
                    result = item;

                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Expands every realized tree item, then marks the flat-list node with the same Id as
        /// mySdo as UserNodeDP and makes it current. Matching is by Id, not by reference.
        /// </summary>
        public void JumpToNode(SomeDataObject mySdo)
        {
            ExpandRecursively(ProfilesTreeView, true);

            foreach (SomeDataObject item in _dataList)
            {
                if (item.Id == mySdo.Id)
                {
                    item.UserNodeDP = true;
                    currentProfile = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the three highlight flags on every node. treeView_Drop calls this before handling
        /// a drop.
        /// </summary>
        public void CleanTreeSelection()
        {
            foreach (SomeDataObject item in _dataList)
            {
                item.UserNodeDP = false;
                item.DriverNode = false;
                item.UserMouseOver = false;
            }
        }

        /// <summary>
        /// Depth-first and bottom-up: child containers are processed, last index first, before the
        /// container itself. ContainerFromIndex returns null for items without a generated
        /// container, so their subtrees are skipped. Only TreeViewItem containers get IsExpanded
        /// set, not the TreeView.
        /// </summary>
        public void ExpandRecursively(ItemsControl itemsControl, bool expand)
        {
            ItemContainerGenerator itemGenerator = itemsControl.ItemContainerGenerator;
            for (int i = itemsControl.Items.Count - 1; i >= 0; i--)
            {
                ItemsControl childControl = itemGenerator.ContainerFromIndex(i) as ItemsControl;
                if (childControl != null)
                {
                    ExpandRecursively(childControl, expand);
                }
            }
            TreeViewItem item = itemsControl as TreeViewItem;
            if (item != null)
            {
                item.IsExpanded = expand;
            }
        }

        /// <summary>
        /// Replays a selection that SelectNode deferred because it came before the tree loaded.
        /// reload is cleared first, so the replay happens once.
        /// </summary>
        private void ProfilesTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            loaded = true;
            if (reload) {
                reload = false;
                if (currentProfile != null) {
                    SelectNode(currentProfile);
                }
            }
           
        }
        private void ProfilesTreeView_LayoutUpdated(object sender, EventArgs e)
        {
            
        }

        private void ProfilesTreeView_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            
        }

        public void ProfilesTreeView_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void ProfilesTreeView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// This handler runs on TreeViewItems and the event bubbles from a profile item to its
        /// header item. On a profile item, cm goes from true to false and the profile menu is
        /// chosen; the header item then sees false, restores true and changes nothing. On a header
        /// item, which has no item ancestor, cm is restored right away.
        /// </summary>
        private void ProfilesTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
       
        {

            if (cm)
            {
                cm = false;
                currentCMtvItem = null;

                TreeViewItem t = (TreeViewItem)sender;
                SomeDataObject res = t.Header as SomeDataObject;

                // The flat-list node is preferred. A header is not found by FindProfileByID, so
                // the header node itself becomes the context target.
                currentCMtvItem = FindProfileByID(res.UUID);

                if (currentCMtvItem == null)
                {
                    currentCMtvItem = res;
                }

                // Default and user profiles get different menus from the tree's resources. Their
                // item names differ by the "Def" suffix that MenuItem_Click checks.
                if (res.DataType == NodeType.Child)
                {
                    //CONTEXT MENU
                    if (res.IsDefault)
                    {

                        ProfilesTreeView.ContextMenu = ProfilesTreeView.Resources["DefaultProfileCM"] as ContextMenu;
                    }
                    else
                    {

                        ProfilesTreeView.ContextMenu = ProfilesTreeView.Resources["UserProfileCM"] as ContextMenu;
                    }
                }
                else
                {
                    //CONTEXT MENU
                    ProfilesTreeView.ContextMenu = ProfilesTreeView.Resources["ProfileCategoryCM"] as ContextMenu;
                    cm = true;
                }
            }
            else {
                cm = true;  
            }
        }

        public EventHandler OnRenameProfile;
        public EventHandler OnChangeAppProfile;
        public EventHandler OnProfileCreateCopy;
        public EventHandler OnProfileDelete;

        /// <summary>
        /// Dispatches on MenuItem.Name. Names ending in "Def" belong to the default-profile menu.
        /// The print check is a separate if, so a print item is also tested against the else-if
        /// chain but matches none of it.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem MI = (MenuItem)sender;

            if (MI.Name.Equals("miPrint") || MI.Name.Equals("miPrintDef")) {
                DoPrint();
            }

            if (MI.Name.Equals("miNewProfile"))
            {
                btnNewProfile_Click(null, null);
            }
            else if (MI.Name.Equals("miActivateDef") || MI.Name.Equals("miActivate"))
            {
                // Activation reuses the double-click event, with the context-menu node as sender.
                OnTreeViewMouseDoubleClick(currentCMtvItem, e);
            }
            else if (MI.Name.Equals("miRenameDef") || MI.Name.Equals("miRename"))
            {
                DoEditByClick(currentCMtvItem);
            }
            else if (MI.Name.Equals("miChangeAppDef") || MI.Name.Equals("miChangeApp"))
            {
                if (OnChangeAppProfile != null)
                {
                    OnChangeAppProfile(currentCMtvItem, null);
                }
            }
            else if (MI.Name.Equals("miCreateCopyDef") || MI.Name.Equals("miCreateCopy"))
            {
                if (OnProfileCreateCopy != null)
                    OnProfileCreateCopy(currentCMtvItem, e);
            }
            else if (MI.Name.Equals("miDeleteDef") || MI.Name.Equals("miDelete"))
            {
                if ((currentCMtvItem != null) && (OnProfileDelete != null))
                    OnProfileDelete(currentCMtvItem, null);
            }
            else if (MI.Name.Equals("miExport"))
            {
                DoExport(currentCMtvItem);
            }
            else if (MI.Name.Equals("miImportDef") || MI.Name.Equals("miImport"))
            {
                DoImport();
            }
        }

        /// <summary>
        /// Imports a profile.
        /// </summary>
        private void DoImport()
        {
            // Reads the whole chosen file into memory and hands the bytes to MasterProfile.Import,
            // which reports the new profile's ID through its out parameter. Any exception while
            // reading or importing shows the same failure message as a false return.
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.AddExtension = true;
            ofd.DefaultExt = ".ssf";
            ofd.CheckFileExists = true;
            ofd.Multiselect = false;
            ofd.Filter = new Localization.LString("{e02105a7-2c8b-435e-a180-953b3e8038de}", "SteelSeries Export File (*.ssf)|*.ssf|All files (*.*)|*.*").Translated;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    MemoryStream ms = new MemoryStream();
                    // FileShare.ReadWrite lets the file be opened even when another process holds
                    // it open for writing.
                    using (FileStream fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        SSUtil.CopyStream(fs, ms);
                    }
                    ms.Seek(0, SeekOrigin.Begin);

                    Guid id = Guid.Empty;
                    if (MasterProfile.Import(ms.ToArray(), out id))
                    {
                        // The tree is rebuilt before the lookup because the imported profile gets
                        // a node only during that reload.
                        parent.LoadProfileCategoriesPanel(true);

                        this.parent.SelectProfile(FindProfileByID(id));

                        GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{cccdcb5a-ff89-42f9-9736-a6b905b2561d}", "Profile imported succesfully.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Information);
                    }
                    else
                    {
                        GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{b38ed2be-1d63-454c-9d2e-f9f8989af470}", "Profile import failed.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Error);
                    }
                }
                catch
                {
                    GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{b38ed2be-1d63-454c-9d2e-f9f8989af470}", "Profile import failed.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Exports a profile.
        /// </summary>
        /// <param name="obj">Profile item.</param>
        private void DoExport(SomeDataObject obj)
        {
            // Obj is cast to ProfileInfoStruct, so this expects a profile node; header nodes carry
            // a Category or nothing. Characters that are invalid in file names are removed from
            // the profile name to build the suggested name, e.g. "My:Profile?" becomes
            // "MyProfile.ssf".
            ProfileInfoStruct pi = (ProfileInfoStruct)obj.Obj;

            string fileName = pi.Name;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(c.ToString(), "");
            }

            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.AddExtension = true;
            sfd.DefaultExt = ".ssf";
            sfd.FileName = fileName + ".ssf";
            sfd.Filter = new Localization.LString("{e02105a7-2c8b-435e-a180-953b3e8038de}", "SteelSeries Export File (*.ssf)|*.ssf|All files (*.*)|*.*").Translated;

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // Exported bytes are looked up by profile ID. FileMode.Create overwrites an
                    // existing file at the chosen path.
                    byte[] data = MasterProfile.Export(pi.ID);

                    using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        MemoryStream ms = new MemoryStream(data);
                        ms.Seek(0, SeekOrigin.Begin);
                        
                        SSUtil.CopyStream(ms, fs);
                        
                        fs.Flush();

                        // The success message is shown only after the copy and flush have finished
                        // without throwing.
                        GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{1c465a33-c7d9-4f80-9ab1-d0c2ff77cd69}", "Profile exported succesfully.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Information);
                    }
                }
                catch
                {
                    GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{a3634317-3fde-42c5-8370-9a211f7e15e6}", "Profile export failed.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Prints a profile.
        /// </summary>
        private void DoPrint() {
            // Builds an offscreen device panel for the context-menu profile on the current device,
            // scales it into a Viewbox, writes it to a temporary XPS file and shows that file in a
            // modal preview window.
            System.Windows.Controls.PrintDialog printDialog = new PrintDialog();
            Size sz = new System.Windows.Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
            String tempPath = Path.Combine(System.IO.Path.GetTempPath(), Path.GetRandomFileName());
            // Clears any file already at the random path so the XpsDocument starts empty.
            // File.Delete does not throw when the file does not exist.
            File.Delete(tempPath);

            Viewbox viewBox = new Viewbox ();
            // Width and height come from the printable height and width swapped, giving landscape
            // proportions to match the fixed page in ReturnFixedDoc.
            viewBox.Width = sz.Height;
            viewBox.Height = sz.Width;

            MainDevicePanel mdp = new MainDevicePanel();
            MasterProfile mp = new MasterProfile(this.currentCMtvItem.UUID, this.parent.deviceListPanel.currentDevice.UUID);
            mdp.parent = this.parent;
            mdp.gblistboxsas1.Visibility = Visibility.Collapsed;
            mdp.gbFREE.Visibility = Visibility.Collapsed;
            // Both option groups are collapsed first. Only the one that matches the current
            // device's type is made visible again.
            if (((Device)this.parent.deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.Apex)
            {
                mdp.gblistboxsas1.Visibility = Visibility.Visible;
            }
            else if (((Device)this.parent.deviceListPanel.currentDevice.Obj).DeviceType == DeviceType.FreeSensei)
            {
                mdp.gbFREE.Visibility = Visibility.Visible;
            }
            // The profile is loaded and mapped before UpdateLayout, and the top and bottom bars
            // are hidden so only the device area is printed.
            mdp.InitProfile(mp.Profile, true);
            mdp.LoadMappingByLayout();
            mdp.UpdateLayout();
            mdp.SPTop.Visibility = Visibility.Collapsed;
            mdp.BBottom.Visibility = Visibility.Collapsed;

            viewBox.Child = mdp;
            // Forces measure and arrange so the panel has a size before it is written to XPS.
            viewBox.UpdateLayout();
            
            FixedDocument doc = ReturnFixedDoc(viewBox);

            // The preview reads its document sequence from this open package, so the package is
            // closed only after the modal preview returns.
            System.Windows.Xps.Packaging.XpsDocument xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(tempPath, System.IO.FileAccess.ReadWrite);
            System.Windows.Xps.XpsDocumentWriter writer = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(xpsDocument);
            writer.Write(doc);

            #region PrintPreviewWindow
            PrintPreview printPreview = new PrintPreview() { Owner = this.parent, Document = xpsDocument.GetFixedDocumentSequence() };
            printPreview.ShowDialog();
            #endregion

            xpsDocument.Close();
            // Detaches the panel from the Viewbox once the preview is done.
            viewBox.Child = null;
        }

        /// <summary>
        /// Wraps the element in a one-page FixedDocument. The page is 1122.24 × 793.92
        /// device-independent units (1/96 inch each), i.e. 11.69 × 8.27 inches, which is A4 in
        /// landscape. The element must not already have a visual parent, or adding it to the page
        /// throws.
        /// </summary>
        public FixedDocument ReturnFixedDoc(UIElement ctrl)
        {
            FixedDocument fixedDoc = new FixedDocument();

            PageContent pageContent = new PageContent();

            FixedPage fixedPage = new FixedPage();
            fixedPage.Width = 1122.24;
            fixedPage.Height = 793.92;
            
            fixedPage.Children.Add(ctrl);
           
            ((IAddChild)pageContent).AddChild(fixedPage);

            fixedDoc.Pages.Add(pageContent);

            return fixedDoc;
        }

        /// <summary>
        /// The item to edit comes from currentCMtvItem. The method searches realized top-level
        /// containers and then their realized children, comparing each data item by reference, then
        /// starts editing in the first EditBox inside that container's visual tree.
        /// </summary>
        private void DoEditByClick(Object mpl)
        {
            ItemsControl parent = ProfilesTreeView;
            Object item = currentCMtvItem;
            TreeViewItem found;

            TreeViewItem foundContainer = null;
            bool foundit = false;

            foreach (object i in parent.Items){
                // Get the TreeViewItem associated with the iterated object model  
                TreeViewItem tvi = parent.ItemContainerGenerator.ContainerFromItem(i) as TreeViewItem;

                if (tvi != null){
                    if (tvi.Items.Count > 0){
                        TreeViewItem tvi2 = tvi;

                        foreach (object i2 in tvi2.Items){
                            foundContainer = tvi2.ItemContainerGenerator.ContainerFromItem(i2) as TreeViewItem;

                            // Reference equality works because currentCMtvItem comes from the flat
                            // list, whose entries are the same objects bound in the tree.
                            if ((i2 == item) && (foundContainer != null))
                            {
                                foundit = true;
                                break;
                            }
                        }
                    }
                }

                if (foundit) {
                    break;
                }
            }

            found = foundContainer;

            ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(found);

            EditBox itemLabel = this.FindVisualChild<EditBox>(found);

            // Marks edit mode so that a second F2 press in ProfilesTreeView_KeyDown only clears
            // the flag. itemLabel_OnTextChange clears it when the edit is committed.
            inEditMod = true;
            itemLabel.StartEdit();
        }

        /// <summary>
        /// Pre-order depth-first search: each child is checked and then searched before its next
        /// sibling, so the first match in that order is returned. Returns null when nothing
        /// matches.
        /// </summary>
        private TChildItem FindVisualChild<TChildItem>(DependencyObject obj) where TChildItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is TChildItem)
                    return (TChildItem)child;
                else
                {
                    TChildItem childOfChild = FindVisualChild<TChildItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first profile under the first header, or null when there are no headers or
        /// the first header is empty.
        /// </summary>
        public SomeDataObject GetFirstInTheList()
        {
            SomeDataObject n = null;

            if (_dataRoot.Children.Count != 0)
            {
                if (_dataRoot.Children[0].Children.Count != 0)
                {
                    n = _dataRoot.Children[0].Children[0];
                }
            }
            return n;
        }

        /// <summary>
        /// Always records the node and its UUID. It selects in the tree immediately only if the
        /// tree has loaded; otherwise reload makes ProfilesTreeView_Loaded do it. A null node is
        /// ignored.
        /// </summary>
        public void SelectNode(SomeDataObject sdo)
        {
            if (sdo != null)
            {
                currentProfile = sdo;
                currentProfileID = sdo.UUID;

                if (loaded) {
                    TreeViewHelper.SelectItem(ProfilesTreeView, sdo);
                } else {
                    reload = true;
                }
            }
        }

        /// <summary>
        /// Removes the node from the root (when it is a header) and from every header's children,
        /// and re-evaluates each header's collapsed state. It also drops the node from the flat
        /// list. Only two levels are searched.
        /// </summary>
        internal void DeleteTreeViewItem(SomeDataObject sdo)
        {
            _dataRoot.Children.Remove(sdo);

            foreach (SomeDataObject item in _dataRoot.Children)
            {
                item.Children.Remove(sdo);

                item.IsCollapsed = item.Children.Count == 0;
            }
            _dataList.Remove(sdo);
        }

        /// <summary>
        /// Busy-waits while pumping the dispatcher at Background priority. Each Invoke lets
        /// higher-priority queued work such as layout and rendering run first. Ticks are 100 ns, so
        /// 10,000 ticks keep this loop going for about 1 ms.
        /// </summary>
        private void Yield(long ticks)
        {
            long endTicks;
            endTicks = (DateTime.Now.AddTicks(ticks)).Ticks;

            while (DateTime.Now.Ticks < endTicks)
            {
                Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate { return null; }), null);
            }
        }

        #endregion

        /// <summary>
        /// Container that was last clicked, F2-pressed or dropped on.
        /// </summary>
        TreeViewItem currTvi;

        /// <summary>
        /// Node that context-menu commands, rename, print and export act on. It is set by
        /// context-menu opening, left click, F2 and drop.
        /// </summary>
        private SomeDataObject currentCMtvItem = null;

        private bool inEditMod = false;


        /// <summary>
        /// Commit handler for the EditBox. Trimmed text that is empty restores the caption and
        /// warns the user; text equal to the current caption does nothing. Otherwise the node is
        /// removed and re-added under a header, with one of three behaviours depending on IsDefault
        /// and UserNodeDP.
        /// </summary>
        private void itemLabel_OnTextChange(object sender, EventArgs e)
        {
            EditBox edtcntr = sender as EditBox;

            if (edtcntr != null && currentCMtvItem != null)
            {
                if (edtcntr.NewText.ToString().Trim().Length != 0)
                {
                    if (edtcntr.NewText.ToString().Trim() != currentCMtvItem.Caption)
                    {
                        ProfileInfoStruct p = (ProfileInfoStruct)currentCMtvItem.Obj;

                        // The requested name is made unique among master profiles before it is
                        // used.
                        string uniqueName = IxreRia.BLManager.BLManager.GetUniqueMasterProfileName(edtcntr.NewText.ToString().Trim(), 100);
                       
                            // The node is removed first because it is re-created under its header
                            // by CreateAndAddNode, which also re-sorts the siblings.
                            DeleteTreeViewItem(currentCMtvItem);

                            // Default profile outside DP mode: a node built from p before its name
                            // changes is re-added, then the new name is applied to the removed
                            // node and passed to OnProfileCreateCopy subscribers.
                            if (currentCMtvItem.IsDefault && !currentCMtvItem.UserNodeDP)
                            {

                                // Index 0 is used for default-state profiles and 1 for others,
                                // i.e. the first two entries of the flat list.
                                if (p.State == ProfileStateEnum.Default)
                                    CreateAndAddNode(0, p);
                                else
                                    CreateAndAddNode(1, p);

                                p.Name = uniqueName;
                                currentCMtvItem.AplyNewValues(p);

                                OnProfileCreateCopy(currentCMtvItem, null);
                            }
                            else if (currentCMtvItem.UserNodeDP)
                            {
                                //we are in DP mode

                                p.Name = uniqueName;

                                SomeDataObject sdone;

                                if (p.State == ProfileStateEnum.Default)
                                    sdone = CreateAndAddNode(0, p);
                                else
                                    sdone = CreateAndAddNode(1, p);

                                // In DP mode the re-created node inherits the DP flag and becomes
                                // current. The new name goes into the parent's name box, and
                                // nothing is persisted here.
                                sdone.UserNodeDP = true;
                                currentProfile = sdone;

                                parent.txtMPPropName.Text = uniqueName;
                                parent.UpdatetxtMPPropName();


                            }
                            else if (!currentCMtvItem.UserNodeDP)
                            {
                                p.Name = uniqueName;

                                if (p.State == ProfileStateEnum.Default)
                                    CreateAndAddNode(0, p);
                                else
                                    CreateAndAddNode(1, p);

                                // Outside DP mode for a non-default profile, the rename is stored
                                // immediately under the profile's ID.
                                IxreRia.BLManager.Entities.Profile.RenameProfile(p.ID, p.Name);
                            }
                    }
                }
                else
                {
                    edtcntr.NewText = currentCMtvItem.Caption;

                    GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{d0319c59-8c9c-4f67-8f73-2eb16a74ff50}", "Profile name can't be empty.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Exclamation);
                }
            }
            // Edit mode ends after every commit, including rejected and unchanged ones.
            inEditMod = false;
        }

        /// <summary>
        /// Re-sorts the children of every header with the same key and comparer as
        /// CreateAndAddNode, for use after captions change outside that method.
        /// </summary>
        public void SortDataListChilder()
        {
            foreach (SomeDataObject item in _dataList.Where(x => x.DataType == NodeType.Header))
            {
                item.Children.Sort(rec => rec.Caption.ToLowerInvariant(), new AlphanumComparer());
            }
        }

        /// <summary>
        /// A left-button release on the TreeView activates the selected profile through
        /// OnTreeViewMouseDoubleClick, so a single click is enough. A selected header is ignored.
        /// </summary>
        private void ProfilesTreeView_MouseLeftButtonUp_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                TreeView tvi = sender as TreeView;
                if (tvi != null && tvi.SelectedItem != null)
                {
                    if (((SomeDataObject)tvi.SelectedItem).DataType == NodeType.Child)
                    {
                        OnTreeViewMouseDoubleClick(tvi.SelectedItem, e);
                    }
                }
            }
        }

        /// <summary>
        /// After confirmation, discards unsaved edits by re-reading the current master profile by
        /// ID for the same device. It then reloads whichever settings panel exists (the free panel
        /// is checked first), rebuilds the tree, re-selects the profile and refreshes the name box.
        /// </summary>
        private void btnResetProfile_Click(object sender, RoutedEventArgs e)
        {
            if (parent.CurrentProfile != null)
            {
                if (WPFMessageBox.Show(parent, "", new Localization.LString("{aab082fb-130f-414d-9bac-2803f7aa2376}", "Reset Changes for Profile '").Translated + parent.CurrentProfile.Name + "'?", WPFMessageBoxButtons.YesNo, WPFMessageBoxImage.Question) == WPFMessageBoxResult.Yes)
                {
                    Cursor csr = this.Cursor;
                    this.Cursor = Cursors.Wait;

                    parent.IsEdited = false;

                    // The ID is captured before CurrentProfile is replaced, because it is needed
                    // both to construct the reloaded profile and to find its node after the tree
                    // is rebuilt.
                    currentProfileID = parent.CurrentProfile.ID;
                    parent.CurrentProfile = new MasterProfile(currentProfileID, parent.CurrentProfile.Profile.Device.ID);

                    if (parent.freeSettingsPanel != null)
                    {
                        parent.freeSettingsPanel.Load(parent.CurrentProfile.Profile.Settings);
                    }
                    else if (parent.apexRawSettingsPanel != null)
                    {
                        parent.apexRawSettingsPanel.Load(parent.CurrentProfile.Profile.Settings);
                    }

                    parent.LoadProfileCategoriesPanel(true);

                    parent.SelectProfile(FindProfileByID(currentProfileID));

                    parent.loading = true;
                    parent.txtMPPropName.Text = parent.CurrentProfile.Name;
                    parent.loading = false;

                    this.Cursor = csr;
                }
            }
        }

        private void itemLabel_OnTextChange(object sender, TextChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Records the clicked container. For a profile node, the context target becomes the
        /// matching flat-list node. A header click leaves the previous target unchanged.
        /// </summary>
        private void TreeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            SomeDataObject res = (SomeDataObject)tvi.Header;

            currTvi = (TreeViewItem)sender;

            if (res.DataType == NodeType.Child)
            {
                currentCMtvItem = null;
                

                if (res.DataType == NodeType.Child)
                {
                    currentCMtvItem = FindProfileByID(res.UUID);
                }
            }


            res = null;


        }


        /// <summary>
        /// F2 on a profile item toggles renaming: the first press starts editing through
        /// DoEditByClick, and a press while editing only clears inEditMod. Other keys and header
        /// items are ignored.
        /// </summary>
        private void ProfilesTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F2)
            {
                TreeViewItem tvi = (TreeViewItem)sender;
                SomeDataObject res = (SomeDataObject)tvi.Header;

                if (res.DataType == NodeType.Child)
                {
                    currTvi = (TreeViewItem)sender;

                    currentCMtvItem = FindProfileByID(res.UUID);
                    if (currentCMtvItem != null)
                    {

                        if (inEditMod)
                        {
                            inEditMod = false;
                        }
                        else {
                            DoEditByClick(currentCMtvItem);
                        }
                    }
                }


                res = null;

            }
        }

        private void ProfilesTreeView_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Window-relative position of the last left-button press, used as the origin of the drag
        /// threshold.
        /// </summary>
        private Point startPoint;
        /// <summary>
        /// Obj of the pressed profile node. It is consumed when a drag starts, so one press starts
        /// at most one drag.
        /// </summary>
        private object dragWhichOBProfile = null;
        /// <summary>
        /// Net count of DragEnter minus DragLeave events across the tree and its items. It drives
        /// the border highlight and is reset on drop.
        /// </summary>
        private int dragEntered = 0;

        
        /// <summary>
        /// A drag starts while the left button is held and the pointer has moved past the system
        /// minimum drag distance on either axis since the press. For example, with a horizontal
        /// minimum of 4, moving 5 units left gives |diff.X| = 5 &gt; 4. The data is offered under
        /// "profileOBP".
        /// </summary>
        private void treeView_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector diff = startPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                TreeView tree = sender as TreeView;
                
                if ((Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    if (dragWhichOBProfile != null) {
                        DataObject dragData = new DataObject("profileOBP", dragWhichOBProfile);
                        // Cleared before DoDragDrop, which blocks until the drag ends. Further
                        // mouse moves during the same press therefore cannot start a second drag.
                        dragWhichOBProfile = null;

                        try
                        {
                            DragDrop.DoDragDrop(tree, dragData, DragDropEffects.Move);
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
        /// Once the pointer is more than 10 units from _lastMouseDown on either axis, Move is
        /// allowed only for "mouseOBP" data; profile drags from this tree get None. The event is
        /// always marked handled.
        /// </summary>
        private void treeView_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                Point currentMousePos = e.GetPosition(ProfilesTreeView);

                if ((Math.Abs(currentMousePos.X - _lastMouseDown.X) > 10.0) ||
                    (Math.Abs(currentMousePos.Y - _lastMouseDown.Y) > 10.0))
                {
                    if (HasDragData(e))
                    {
                        e.Effects = DragDropEffects.Move;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem(ex.ToString());
            }
        }

        /// <summary>
        /// The hovered profile's flag is cleared. Nested elements each raise enter and leave, so
        /// the counter goes up and down as the pointer crosses them. The border is light blue only
        /// for counts 1 and 2.
        /// </summary>
        private void treeView_DragLeave(object sender, DragEventArgs e)
        {

            if (sender.GetType() == typeof(TreeViewItem))
            {
                 TreeViewItem tvi = (TreeViewItem)sender;
                 SomeDataObject res = (SomeDataObject)tvi.Header;

                 if (!res.IsHeader){
                    res.UserMouseOver = false;
                 }
            }
            
            dragEntered--;
            profileBorder.BorderBrush = dragEntered > 0 && dragEntered < 3 ? Brushes.LightBlue : Brushes.Transparent;
        }

        /// <summary>
        /// Entering the tree gives 1 and then an item gives 2, both highlighted; a third nested
        /// enter makes 3, which turns the border transparent. Only non-header nodes get the hover
        /// flag.
        /// </summary>
        private void treeView_DragEnter(object sender, DragEventArgs e)
        {
            if (sender.GetType() == typeof(TreeViewItem))
            {
                TreeViewItem tvi = (TreeViewItem)sender;
                SomeDataObject res = (SomeDataObject)tvi.Header;

                if (!res.IsHeader){
                    res.UserMouseOver = true;
                }
            }

            dragEntered++;
            profileBorder.BorderBrush = dragEntered > 0 && dragEntered < 3 ? Brushes.LightBlue : Brushes.Transparent;
        }


        /// <summary>
        /// Accepts only "mouseOBP" data. Dropping on a profile downloads the dropped content into
        /// it; a default profile is first copied to a user profile, which then receives the content
        /// instead. Dropping on a header or empty tree space creates a new profile first. Failures
        /// show a message and are logged.
        /// </summary>
        private void treeView_Drop(object sender, DragEventArgs e)
        {
            this.CleanTreeSelection();

            Cursor csr = parent.Cursor;
            parent.Cursor = Cursors.Wait;

            dragEntered = 0;
            profileBorder.BorderBrush = Brushes.Transparent; 

            e.Effects = DragDropEffects.All;
            bool make = false;

            try
            {
                
                if (HasDragData(e))
                {
                    if (e.Data.GetDataPresent("mouseOBP"))
                    {
                        MasterProfile mp = null;

                        currentCMtvItem = null;
                        if (sender.GetType() == typeof(TreeViewItem))
                        {
                            TreeViewItem tvi = sender as TreeViewItem;

                            currTvi = tvi;
                            SomeDataObject res = tvi.Header as SomeDataObject;

                            if (res.DataType == NodeType.Child)
                            {
                                currentCMtvItem = FindProfileByID(res.UUID);
                                currentCMtvItem.UserNodeDP = true;
                                if (currentCMtvItem != null)
                                {
                                    if (currentCMtvItem.IsDefault)
                                    {
                                        ProfileInfoStruct p = new ProfileInfoStruct ();
                                        string cName = res.Caption;
                                        // cName is passed by reference. Its value after the call
                                        // becomes the copy's node name.
                                        Guid nnn = MasterProfile.CreateCopy(currentCMtvItem.UUID, parent.deviceListPanel.currentDevice.UUID, ref cName);

                                        p.ID = nnn;
                                        p.Name = cName;
                                        p.State = ProfileStateEnum.UserState;

                                        // The copy's node goes under the first flat-list entry,
                                        // and the copy replaces the default profile as the
                                        // download target.
                                        var s = CreateAndAddNode(0, p);

                                        if (s != null)
                                        {
                                            s.AplyNewValues(p);
                                            currentCMtvItem = s;

                                            s = null;
                                        }
                                    }

                                    mp = new MasterProfile(currentCMtvItem.UUID, parent.deviceListPanel.currentDevice.UUID);

                                    if (mp != null) {

                                        object data = e.Data.GetData("mouseOBP");
                                        int obProfID = (int)((OBProfile)data).OBProfileID;
                                        // The dropped object is read as an OBProfile. Its ID is
                                        // converted to int and then to UInt32 for the download.
                                        mp.Profile.DownloadContentFromSensei((UInt32)obProfID);

                                        currentCMtvItem.Caption = mp.Name;

                                        // The tree is rebuilt before the lookup, so the profile is
                                        // found by its ID rather than through the old node.
                                        parent.LoadProfileCategoriesPanel(true);
                                        parent.SelectProfile(FindProfileByID(mp.ID), true);

                                        GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{a0f6f248-8020-4f98-b926-a058c65d8c16}", "Mouse profile data downloaded succesfully.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.None);
                                    }
                                }
                            }
                            else
                            {
                                make = true;
                            }
                        }
                        else {
                            make = true;
                        }

                        if (make)
                        {
                            //create new profile
                            mp = MasterProfile.CreateMasterProfile(parent.deviceListPanel.currentDevice.UUID);
                            mp.Name = new Localization.LString("{b1202b78-be95-4563-9323-6337c77c16c5}", "New Profile").Translated;
                            mp.State = ProfileStateEnum.UserState;
                            currentProfileID = mp.ID;

                            mp.Save();

                            //download stuff into it
                            if (mp != null) {
                                object data = e.Data.GetData("mouseOBP");
                                int obProfID = (int)((OBProfile)data).OBProfileID;
                                mp.Profile.DownloadContentFromSensei((UInt32)obProfID);

                                parent.LoadProfileCategoriesPanel(true);
                                parent.SelectProfile(FindProfileByID(mp.ID), true);

                                GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{a0f6f248-8020-4f98-b926-a058c65d8c16}", "Mouse profile data downloaded succesfully.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.None);
                            }
                        }
                    }
                }

                e.Handled = true;
            }
            catch (Exception ex)
            {
                e.Handled = true;
                GuiManager.ShowResultMessageBoxFromOtherThread(new Localization.LString("{88107762-0a22-4ce5-a8b1-7ca884d3cbd0}", "Mouse profile data download failed.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Error);
                LogWriter.LogSystem(ex.ToString());
            }

            parent.Cursor = csr;
        }
        
        /// <summary>
        /// Only "mouseOBP" counts as droppable data here.
        /// </summary>
        private static bool HasDragData(DragEventArgs e)
        {
            return e.Data.GetDataPresent("mouseOBP");
        }
        
        /// <summary>
        /// Preview events tunnel from the outer element inward, so a header item handles this
        /// before its child item. The header is skipped, and the profile item then sets the drag
        /// payload. startPoint ends up at the press position in window coordinates.
        /// </summary>
        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem gridview = (TreeViewItem)sender;
            SomeDataObject obp = (SomeDataObject)gridview.Header;

            if (obp != null && !obp.IsHeader) {
                dragWhichOBProfile = obp.Obj;
            }
            
            startPoint = e.GetPosition(null);
        }

        /// <summary>
        /// False if either container is null. Otherwise true when the two headers' string forms
        /// differ.
        /// </summary>
        private bool CheckDropTarget(TreeViewItem _sourceItem, TreeViewItem _targetItem)
        {
            if (_sourceItem == null || _targetItem == null)
                return false;

            return !(_sourceItem.Header.ToString().Equals(_targetItem.Header.ToString()));
        }

        /// <summary>
        /// Walks up the visual parents until it reaches a TreeViewItem. Returns null when it
        /// reaches the root or a parent that is not a UIElement.
        /// </summary>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            // Walk up the element tree to the nearest tree view item.
            TreeViewItem container = element as TreeViewItem;
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }
    }
}
