/*
 * Shows devices in a tree, optionally grouped under category header nodes, and tracks which device
 * is current. Each node is a SomeDataObject held twice: in the tree through _dataRoot.Children and
 * the nodes' own Children, and in the flat _dataList that lookups scan. Selection is marked
 * through each node's UserNodeDP flag and, once the tree has loaded, applied with TreeViewHelper;
 * before that, SelectNode defers through the reload flag to the Loaded handler. A left click
 * records the clicked device and, when it differs from the current one, makes it current and
 * raises OnSelectDevice.
 */
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using IxreRia.BLManager.Entities;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for DeviceListPanel.xaml
    /// </summary>
    public partial class DeviceListPanel : UserControl
    {
        public event EventHandler OnSelectDevice;
        // Here are some data to be shown in the tree view
        private SomeDataObject _dataRoot;
        /// <summary>
        /// Flat list of every node created, categories and devices alike, in creation order;
        /// CreateAndAddNode's index argument refers to positions in it.
        /// </summary>
        public ObservableCollection<SomeDataObject> _dataList;
        /// <summary>
        /// Id for the next node. Both creators add one entry to _dataList and then increment this,
        /// so after a reset each node's Id matches its position in _dataList.
        /// </summary>
        private int _currentId = 0;
        public MainGuiWindow parent;
        public SomeDataObject currentDevice = null;
        private bool ignoreSelectedChange = false;

        private Guid currentDeviceID;


        /// <summary>
        /// Set when SelectNode runs before the tree has loaded; DeviceListTreeView_Loaded then
        /// repeats the selection.
        /// </summary>
        private bool reload = false;
        /// <summary>
        /// Whether TreeViewHelper can be used to select. Set by the Loaded handler and refreshed
        /// from the tree's IsLoaded in ClearNodes.
        /// </summary>
        private bool loaded = false;

        private TreeViewItem currTvi;

        private Dictionary<SomeDataObject, SomeDataObject> itemToCategory =
           new Dictionary<SomeDataObject, SomeDataObject>();

        /// <summary>
        /// Defers selecting currentDevice to the next layout pass, when the tree has generated
        /// containers for newly added nodes.
        /// </summary>
        public void ExpandTreeNode()
        {
            LayoutUpdated += new EventHandler(DeviceListPanel_LayoutUpdated);
        }

        private void DeviceListPanel_LayoutUpdated(object sender, EventArgs e)
        {
            // Unsubscribing first makes the handler run once; a new delegate for the same method
            // and target compares equal, so the removal succeeds.
            LayoutUpdated -= new EventHandler(DeviceListPanel_LayoutUpdated);

            if (currentDevice != null)
            {
                SelectNode(currentDevice);
            }
        }
        /// <summary>
        /// ContextMenuOpening bubbles from the clicked item through its ancestor items. Clearing cm
        /// after a device item picks its menu makes the parent category's call only reset the flag
        /// instead of replacing the menu. A device at the top level has no parent item, so it sets
        /// cm back itself.
        /// </summary>
        bool cm = true;
        /// <summary>
        /// False after a left click on a device item, true after one on a category header.
        /// </summary>
        bool tvchild = true;
        /// <summary>
        /// Node under the last left click or context menu, as found in _dataList. A click on a
        /// category header leaves it null, while the context menu falls back to the header object.
        /// </summary>
        SomeDataObject currentCMtvItem;

        public DeviceListPanel()
        {
            InitializeComponent();
            RecreateDataSource();
        }

        /// <summary>
        /// Builds a new root and an empty flat list and rebinds the tree, so nodes created earlier
        /// are dropped along with the old collections.
        /// </summary>
        private void RecreateDataSource()
        {
            ignoreSelectedChange = true;
            _currentId = 0;
            _dataRoot = new SomeDataObject(0);
            _dataList = new SortableObservableCollection<SomeDataObject>();

            itemToCategory = new Dictionary<SomeDataObject, SomeDataObject>();

            DevicesTreeView.ItemsSource = _dataRoot.Children;
            ignoreSelectedChange = false;
        }

        public void ClearDeviceTree()
        {
            RecreateDataSource();
        }

        /// <summary>
        /// Adds a device node. With i == -1 it goes to the top level; otherwise i is a position in
        /// _dataList, normally a category returned by CreateCategory, and the device goes under
        /// that node. The affected child list is re-sorted by caption after each insert, so
        /// siblings stay alphabetical. Example: with a category at index 0, CreateAndAddNode(0, d)
        /// puts d under it and gives d the next Id.
        /// </summary>
        public SomeDataObject CreateAndAddNode(int i, Device d)
        {
            SomeDataObject ret = new SomeDataObject(_currentId);

            ret.Caption = d.Name;
            ret.UUID = d.ID;
            ret.DataType = NodeType.Child;
            ret.IsHeader = false;
            ret.IsDefault = false;
            ret.Obj = d;
            
            if (i == -1)
            {
                _dataRoot.Children.Add(ret);
                
                _dataRoot.Children.Sort(profCategory =>
                                            {
                                                return profCategory.Caption;
                                            });
            }
            else
            {
                _dataList[i].Children.Add(ret);

                _dataList[i].Children.Sort(profCategory =>
                                            {
                                                return profCategory.Caption;
                                            });
            }



            _dataList.Add(ret);
            _currentId++;
            return ret;
        }

        private void Addcategory(object sender, RoutedEventArgs e)
        {
            CreateCategory(null);
        }

        /// <summary>
        /// Adds a category header at the top level, after the existing top-level nodes and without
        /// sorting. With a null category, as from the Addcategory handler, it is captioned
        /// "DEVICES" and carries no category object.
        /// </summary>
        public SomeDataObject CreateCategory(Category c)
        {
            SomeDataObject ret = new SomeDataObject(_currentId);
            ret.Caption = "DEVICES";
            
            ret.DataType = NodeType.Header;
            ret.IsHeader = true;
            
            if (c != null)
            {
                ret.Caption = c.Name;
                ret.Obj = c;
                ret.UUID = c.ID;
            }

            _dataRoot.Children.Add(ret);

            _dataList.Add(ret);
            _currentId++;
            return ret;
        }

        /// <summary>
        /// Empties the existing collections instead of replacing them, so the tree keeps its
        /// ItemsSource binding.
        /// </summary>
        public void ClearNodes()
        {
            _dataRoot.Children.Clear();
            _dataList.Clear();
            _currentId = 0;
            loaded = DevicesTreeView.IsLoaded;
        }

        /// <summary>
        /// Null is ignored. Clears every node's selection flags, then marks sdo; if the tree has
        /// not loaded yet, the visual selection is left to DeviceListTreeView_Loaded.
        /// </summary>
        public void SelectNode(SomeDataObject sdo)
        {
            if (sdo != null)
            {
                CleanTreeSelection();

                currentDevice = sdo;
                currentDeviceID = sdo.UUID;
                sdo.UserNodeDP = true;

                if (loaded)
                {
                    TreeViewHelper.SelectItem(DevicesTreeView, sdo);
                }
                else
                    reload = true;
            }
        }

        private void ProfilesTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            
        }

        private void ProfilesTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Only device nodes match. The first one with the id becomes current and is selected; when
        /// none matches, it returns false and changes nothing.
        /// </summary>
        public bool FindDevice(Guid dID)
        {
            bool ret = false;
            foreach (SomeDataObject sdo in _dataList)
            {
                if((NodeType.Child == sdo.DataType) && (sdo.UUID==dID))
                {
                    currentDevice = sdo;
                    SelectNode(sdo);
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Only device nodes are matched, so a category's id yields null.
        /// </summary>
        public SomeDataObject FindProfileByID(Guid catID)
        {
            SomeDataObject retvalue = null;
            foreach (SomeDataObject sdo in _dataList)
            {
                if ((sdo.UUID == catID) && sdo.DataType==NodeType.Child)
                {
                    retvalue = sdo;
                    break;
                }
            }
            return retvalue;
        }

        /// <summary>
        /// Expands every generated container, then marks the node with mySdo's Id as current.
        /// Unlike SelectNode, it does not clear the other nodes' flags.
        /// </summary>
        public void JumpToNode(SomeDataObject mySdo)
        {
            ExpandRecursively(DevicesTreeView, true);
            foreach (SomeDataObject sdo in _dataList)
            {
                if (sdo.Id == mySdo.Id)
                {
                    sdo.UserNodeDP = true;

                    currentDevice = sdo;
                    break;
                }
            }

        }

        public void CleanTreeSelection()
        {
            foreach (SomeDataObject sdo in _dataList)
            {
                sdo.UserNodeDP = false;
                sdo.DriverNode = false;
            }
        }

        /// <summary>
        /// Walks only containers that are already generated, so items without a container, such as
        /// those under collapsed parents, are skipped. Descendants are expanded before the item
        /// itself.
        /// </summary>
        public void ExpandRecursively(ItemsControl itemsControl, bool expand)
        {
            ItemContainerGenerator generator = itemsControl.ItemContainerGenerator;
            int count;
            TreeViewItem container;
            for (count = itemsControl.Items.Count - 1; count >= 0; count--)
            {
                container = generator.ContainerFromIndex(count) as TreeViewItem;
                if (container != null)
                {
                    ExpandRecursively(container, expand);
                }
            }
            TreeViewItem tvItem = itemsControl as TreeViewItem;
            if (tvItem != null)
            {
                tvItem.IsExpanded = expand;
            }
        }

        /// <summary>
        /// Picks the tree's context menu from the node under the pointer: DefaultProfileCM for a
        /// default device, UserProfileCM for other devices, and ProfileCategoryCM for a category.
        /// </summary>
        private void DeviceListTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (cm)
            {
                cm = false;
                currentCMtvItem = null;
                TreeViewItem tvi = (TreeViewItem)sender;
                SomeDataObject sdo = (SomeDataObject)tvi.Header;
                // Device nodes are found in _dataList; a header is not matched there, so the
                // header object itself is used.
                currentCMtvItem = FindProfileByID(sdo.UUID);

                if (currentCMtvItem==null)
                    currentCMtvItem = sdo;

                if (sdo.DataType == NodeType.Child)
                {
                    if (sdo.IsDefault)
                    {
                        DevicesTreeView.ContextMenu = (ContextMenu)DevicesTreeView.Resources["DefaultProfileCM"];
                    }
                    else
                    {
                        DevicesTreeView.ContextMenu = (ContextMenu)DevicesTreeView.Resources["UserProfileCM"];
                    }

                    if (!(ItemsControl.ItemsControlFromItemContainer(tvi) is TreeViewItem))
                        cm = true;
                }
                else
                {
                    DevicesTreeView.ContextMenu = (ContextMenu)DevicesTreeView.Resources["ProfileCategoryCM"];
                    cm=true;
                }
                    
            }
            else
                cm=true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem miClicked = (MenuItem)sender;

            if (miClicked.Name == "miActivateDef")
                    {

                    }
            else if ( miClicked.Name== "miActivate")
                {

                }
        }

        /// <summary>
        /// Depth-first search: each child is checked, then its subtree, before the next sibling.
        /// Returns null when nothing matches.
        /// </summary>
        private TChildItem FindVisualChild<TChildItem>(DependencyObject obj) where TChildItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is TChildItem)
                {
                    return (TChildItem)child;
                }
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
        /// Records the clicked item and, for a device, looks up its node for
        /// DeviceListTreeView_MouseLeftButtonUp to use.
        /// </summary>
        private void TreeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            tvchild = false;
            currentCMtvItem = null;
            TreeViewItem tvItem = sender as TreeViewItem;

            currTvi = tvItem;

            SomeDataObject pSdo = tvItem.Header as SomeDataObject;
            if (pSdo.DataType == NodeType.Child)
            {
                
                currentCMtvItem = FindProfileByID(pSdo.UUID);
            }
            else
                tvchild = true;
        }

        private void DeviceListTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            
        }

        private void DeviceListTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Switches devices only when a node is selected, a device was recorded by the click, and
        /// it differs from the current device. FindDevice marks and selects it, and OnSelectDevice
        /// receives the device id, boxed, as sender.
        /// </summary>
        private void DeviceListTreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var tree = sender as TreeView;

                if (tree != null && tree.SelectedItem != null && currentCMtvItem != null && currentDevice != null)
                    if (currentDevice.UUID!=currentCMtvItem.UUID)
                {
                    FindDevice(currentCMtvItem.UUID);

                    currentDevice = currentCMtvItem;

                        OnSelectDevice(currentDevice.UUID, e);
                    }
        }

        /// <summary>
        /// Replays a SelectNode call that arrived before the tree was loaded.
        /// </summary>
        private void DeviceListTreeView_Loaded(object sender, RoutedEventArgs e)
        {

            loaded = true;
            if (reload)
            {
                reload = false;
                if (currentDevice != null)
                {
                    SelectNode(currentDevice);
                }
            }


        }
    }
}
