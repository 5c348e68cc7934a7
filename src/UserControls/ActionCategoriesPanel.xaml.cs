/*
 * Shows actions grouped under category header nodes in a WPF tree view, and keeps a flat list of
 * every node so nodes can be found by index, UUID or caption. Categories are created under a
 * hidden root whose Children feed the tree, and actions are added under the category at a given
 * list index. A dictionary maps each action node to its category for refreshing and saving. The
 * ignoreSelectedChange flag is raised around every rebuild so the tree's selection handler raises
 * no events meanwhile. Context menu, rename box, drag and mouse handlers turn gestures into public
 * events, and saved expansion and last-viewed action are restored once the tree has loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxreRia.BLManager.Entities;
using IxreRia.BLManager;
using Utilities;
using System.Windows.Threading;
using System.Collections;
using Action = IxreRia.BLManager.Entities.Action;

namespace BrateNix.UserControls
{
	/// <summary>
	/// Interaction logic for ActionCategoriesPanel.xaml
	/// </summary>
	public partial class ActionCategoriesPanel : UserControl
	{
		private SomeDataObject _dataRoot;
		private SortableObservableCollection<SomeDataObject> _dataList;
		/// <summary>
		/// Id given to the next node; each create method uses it and then increments it, so a
		/// node's Id equals its position in _dataList until RecreateDataSource resets both.
		/// </summary>
		private int _currentId;
		/// <summary>
		/// Position of the last left-button press, used by treeView_DragOver to ignore small
		/// pointer movements.
		/// </summary>
		private Point _lastMouseDown;
		private TreeViewItem draggedItem;
		private TreeViewItem _target;
		public MainGuiWindow parent;

		public IEnumerable<SomeDataObject> DataList { get { return _dataList; } }

		public event EventHandler OnSelectAction;

		/// <summary>
		/// Maps each action node made by CreateAndAddNode to its category node; RefreshItems and
		/// SaveDirtyActions depend on it.
		/// </summary>
		private Dictionary<SomeDataObject, SomeDataObject> itemToCategory = new Dictionary<SomeDataObject, SomeDataObject>();
		/// <summary>
		/// While true, ActionsTreeView_SelectedItemChanged returns at once, so rebuilding the
		/// collections does not raise OnSelectAction.
		/// </summary>
		private bool ignoreSelectedChange;
		private SomeDataObject itemEdited;
		/// <summary>
		/// Set from the tree's SelectedValuePath on selection and cleared by ClearSelectedItem;
		/// RefreshItems reselects the edited node only while it is non-null.
		/// </summary>
		private string itemPath;

		public class SelectedActionChangedArgs : EventArgs
		{
			private readonly Action action;

			public Action Action { get { return this.action; } }

			public SelectedActionChangedArgs(Action action)
			{
				this.action = action;
			}
		}
		public SomeDataObject currentAction;
		public event EventHandler OnNewAction;
		public EventHandler OnActionEdit;
		public EventHandler OnActionRename;
		public EventHandler OnActionCreateCopy;
		public EventHandler OnActionDelete;
		public event EventHandler OnTreeViewMouseClick;

		/// <summary>
		/// Node that the context menu, rename box and F2 key act on.
		/// </summary>
		private SomeDataObject currentCMtvItem;
		/// <summary>
		/// Toggled by ActionsTreeView_ContextMenuOpening so one opening gesture picks the menu only
		/// once.
		/// </summary>
		private bool cm = true;
		private bool inEditMod;
		private bool tvchild = true;
		private bool reload;
		private bool loaded;
		private bool isCanSendEdit = true;

		public ActionCategoriesPanel()
		{
			this.InitializeComponent();
			this.RecreateDataSource();
		}

		public void ClearActions()
		{
			this.RecreateDataSource();
			// The data source is rebuilt, so the loaded flag is resynced with the tree;
			// LoadSavedParams defers its work while it is false.
			this.loaded = ActionsTreeView.IsLoaded;
		}

		public void SaveDirtyActions()
		{
			// Only action nodes registered by CreateAndAddNode are visited, so categories and
			// nodes added any other way are never saved here.
			foreach (SomeDataObject sdo in itemToCategory.Keys)
			{
				if (sdo.Obj is Action)
				{
					Action action = sdo.Obj as Action;
					if (action.IsDirty)
					{
						action.Save(false, BLManager.UserProfile.ID);
					}
				}
			}
		}

		private void RecreateDataSource()
		{
			this.ignoreSelectedChange = true;
			this._currentId = 0;
			this._dataRoot = new SomeDataObject(0);
			this._dataList = new SortableObservableCollection<SomeDataObject>();
			this.itemToCategory = new Dictionary<SomeDataObject, SomeDataObject>();
			// The tree shows only the root's children, which are the category headers; actions
			// appear as their children.
			this.ActionsTreeView.ItemsSource = this._dataRoot.Children;
			this.ignoreSelectedChange = false;
		}

		public SomeDataObject CreateAndAddNode(int i, Action a)
		{
			return this.CreateAndAddNode(i, a, true);
		}

		/// <summary>
		/// Index i is a position in _dataList and must refer to a category node. Example: a first
		/// category gets Id 0, its two actions Ids 1 and 2, and a second category Id 3, so
		/// CreateAndAddNode(3, a) adds the action to the second category.
		/// </summary>
		public SomeDataObject CreateAndAddNode(int i, Action a, bool sort)
		{
			this.ignoreSelectedChange = true;
			SomeDataObject data1 = new SomeDataObject(this._currentId);
			// Empty action names are replaced with a translated default before the node copies its
			// values, so the tree never shows a blank caption.
			if (a.Name == "")
			{
				a.Name = new Localization.LString("{a18d3394-5ffb-4c3c-93b2-82be9d5e9eb8}", "No Name").Translated;
			}
			data1.AplyNewValues(a);
			this._dataList[i].Children.Add(data1);
			if (this._dataList[i].Children.Count == 0)
			{
				this._dataList[i].IsCollapsed = true;
			}
			else
			{
				this._dataList[i].IsCollapsed = false;
			}
			if (sort)
			{
				// Sorting on the lower-cased caption keeps letter case from affecting the order;
				// callers adding many actions can pass false and call SortDataListChilder once at
				// the end.
				this._dataList[i].Children.Sort<string>(someDataObject => someDataObject.Caption.ToLowerInvariant(), new AlphanumComparer());
			}
			// data1 is always a new object, so Add never meets a duplicate key here.
			this.itemToCategory.Add(data1, this._dataList[i]);
			// Adding the action to the flat list as well keeps Ids aligned with list positions.
			this._dataList.Add(data1);
			++this._currentId;
			this.ignoreSelectedChange = false;
			return data1;
		}

		public void SortDataListChilder(int index)
		{
			_dataList[index].Children.Sort<string>(someDataObject => someDataObject.Caption.ToLowerInvariant(), new AlphanumComparer());
		}

		private void Addcategory(object sender, RoutedEventArgs e)
		{
			this.CreateCategory(null);
		}

		public SomeDataObject CreateCategory(Category c)
		{
			this.ignoreSelectedChange = true;
			SomeDataObject data1 = new SomeDataObject(this._currentId);
			// Without a Category the header gets the translated default caption and no Obj or
			// UUID.
			data1.Caption = new Localization.LString("{7362b5ac-4db2-444e-ac22-79b82f3a5a70}", "Uncategorized").Translated;
			data1.DataType = NodeType.Header;
			data1.IsHeader=true;
			data1.IsAction=false;
			data1.IsDefault=false;

			if (c != null)
			{
				data1.Caption = c.Name;
				data1.Obj = c;
				data1.UUID = c.ID;
			}
			this._dataRoot.Children.Add(data1);
			this._dataList.Add(data1);
			++this._currentId;
			this.ignoreSelectedChange = false;
			return data1;
		}

		public void SelectNode(SomeDataObject sdo)
		{
			if (sdo != null)
			{
				TreeViewHelper.SelectItem(ActionsTreeView, sdo);
				// Records the UUID of the selected node so LoadSavedParams can bring it back into
				// view later.
				parent.userSets.ActionLastInView = sdo.UUID;
			}
		}

		private void TreeView_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
				this._lastMouseDown = e.GetPosition(this.ActionsTreeView);
		}

		private void treeView_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				SomeDataObject currentTVItem = ActionsTreeView.SelectedItem as SomeDataObject;

				Point currentPosition = e.GetPosition(ActionsTreeView);
				// Hit-testing the pointer and comparing the hit element's DataContext with the
				// selected item means a drag starts only from the selected node itself.
				IInputElement dropItem = ActionsTreeView.InputHitTest(currentPosition);
				FrameworkElement lv = dropItem as FrameworkElement;

				if (lv == null)
					return;

				if (lv.DataContext != currentTVItem)
					return;

				if (currentTVItem != null)
				{
					Action a = currentTVItem.Obj as Action;
					if (a!=null)
					{
						// Only action nodes can be dragged; they are offered under the
						// "free_action" format with the Action as data.
						DataObject dataObject = new DataObject("free_action", a);
						DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Move);
					}
				}
			}
		}

		private void treeView_DragOver(object sender, DragEventArgs e)
		{
			try
			{
				Point currentPosition = e.GetPosition(this.ActionsTreeView);
				// The drop is judged only after the pointer has moved more than 10 units on either
				// axis from the last press. For example, moving from (5, 5) to (12, 14) exceeds
				// the limit on Y only, and that is enough.
				if (Math.Abs(currentPosition.X - _lastMouseDown.X) > 10.0 ||
					Math.Abs(currentPosition.Y - _lastMouseDown.Y) > 10.0)
				{
					// Verify that this is a valid drop
					TreeViewItem ti = GetNearestContainer(e.OriginalSource as UIElement);
					if (CheckDropTarget(draggedItem, ti))
					{
						e.Effects = DragDropEffects.Move;
					}
					else
					{
						e.Effects = DragDropEffects.None;
					}
				}
				// Handled is set even when the pointer has not moved far enough, so Effects then
				// keeps its earlier value.
				e.Handled = true;
			}
			catch (Exception ex)
			{
				LogWriter.LogSystem(ex.ToString());
			}
		}

		private void treeView_Drop(object sender, DragEventArgs e)
		{
			try
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;

				// Verify that this is a valid drop and then store the drop target
				TreeViewItem TargetItem = GetNearestContainer(e.OriginalSource as UIElement);

				if (TargetItem != null && draggedItem != null)
				{
					// The drop target container is stored only when both a target and a dragged
					// item exist; Effects stays None otherwise.
					_target = TargetItem;
					e.Effects = DragDropEffects.Move;
				}
			}
			catch (Exception ex)
			{
				LogWriter.LogSystem(ex.ToString());
			}
		}

		private bool CheckDropTarget(TreeViewItem _sourceItem, TreeViewItem _targetItem)
		{
			//Check whether the target item is meeting your condition
			if (_sourceItem == null || _targetItem == null)
			{
				return false;
			}
			bool _isDifferent = false;
			// A target is accepted only when its header's string form differs from the source's,
			// so dropping an item onto itself is rejected.
			if (!_sourceItem.Header.ToString().Equals(_targetItem.Header.ToString()))
			{
				_isDifferent = true;
			}
			return _isDifferent;
		}

		private TreeViewItem GetNearestContainer(UIElement element)
		{
			// Walk up the element tree to the nearest tree view item.
			TreeViewItem container = element as TreeViewItem;
			// Walks visual parents until a TreeViewItem is found; returns null when the element is
			// null or has no TreeViewItem ancestor.
			while ((container == null) && (element != null))
			{
				element = VisualTreeHelper.GetParent(element) as UIElement;
				container = element as TreeViewItem;
			}
			return container;
		}



		public void ClearSelectedItem()
		{
			this.itemEdited = null;
			this.itemPath = null;
		}

		private void ActionsTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (this.ignoreSelectedChange) 
				return;

			// Subscribers get the selected node as sender and null arguments.
			this.currentAction = this.ActionsTreeView.SelectedItem as SomeDataObject;
			if (this.OnSelectAction != null)
				this.OnSelectAction(this.currentAction, null);
			this.itemEdited = this.ActionsTreeView.SelectedItem as SomeDataObject;
			this.itemPath = this.ActionsTreeView.SelectedValuePath;
		}

		/// <summary>
		/// No more diferent colors in Tree Nodes
		/// </summary>
		public void CleanTreeSelection()
		{
			// Clears both highlight flags on every node in the flat list, headers included.
			foreach (SomeDataObject i in _dataList)
			{
					i.UserNodeDP = false;
					i.DriverNode = false;
			}
		}

		internal void RefreshItems()
		{
			this.ignoreSelectedChange = true;
			if (this.itemEdited != null)
			{
				Action action = this.itemEdited.Obj as Action;
				if (action != null)
				{
					// The caption follows the action's current name, falling back to the
					// translated default when the name is empty.
					if (action.Name != "")
					{
						this.itemEdited.Caption = action.Name;
					}
					else
					{
						this.itemEdited.Caption = new Localization.LString("{a18d3394-5ffb-4c3c-93b2-82be9d5e9eb8}", "No Name").Translated;
					}
				}
				SomeDataObject key = null;
				if (this.itemToCategory.ContainsKey(this.itemEdited))
					key = this.itemToCategory[itemEdited];
				if (key != null)
				{
					// Removing the node and inserting it again at the same index makes the
					// category's child collection report a change, so the tree rebuilds that row
					// with the new caption without changing its position.
					int index = key.Children.IndexOf(this.itemEdited);

					if (index >= 0)
					{
						key.Children.RemoveAt(index);
						key.Children.Insert(index, this.itemEdited);
					}
				}
				if (this.itemPath != null)
				{
					TreeViewHelper.SelectItem(ActionsTreeView, this.itemEdited);
					parent.userSets.ActionLastInView = this.itemEdited.UUID;
				}
			}
			this.ignoreSelectedChange = false;
		}

		private void btnNewAction_Click(object sender, RoutedEventArgs e)
		{
			// New-action requests are raised only when the parent window's check returns true.
			if (!parent.showWoWWarning())
				return;
			if (this.OnNewAction != null)
				this.OnNewAction(this, null);
		}

		public SomeDataObject FindAction(Action action, bool select)
		{
			SomeDataObject data1 = null;
			if (action != null)
			{
				foreach (SomeDataObject sdo in this._dataList)
				{
					// Only child nodes are compared, so a category whose UUID matches is never
					// returned; a match also becomes currentAction.
					if (sdo.DataType == NodeType.Child && sdo.UUID == action.ID)
					{
						this.currentAction = sdo;
						if (select)
							this.SelectNode(sdo);
						data1 = sdo;
						break;
					}
				}
			}
			return data1;
		}

		public SomeDataObject FindCategory(string categoryName, bool addIfNotFound)
		{
			SomeDataObject data1 = null;
			if (categoryName != null)
			{

				foreach (SomeDataObject sdo in _dataList)
				{
					// Categories are matched by exact caption; with addIfNotFound a missing name
					// creates a new header, and a null name then gives a header captioned null.
					if (sdo.DataType == NodeType.Header && sdo.Caption == categoryName)
					{
						data1 = sdo;
						break;
					}
				}
			}
			if (addIfNotFound && data1 == null)
			{
				Category category = new Category();
				category.Name = categoryName;
				data1 = CreateCategory(category);
			}
			return data1;
		}

		public SomeDataObject FindAction(Guid AID)
		{
			SomeDataObject data1 = null;
			if (AID != Guid.Empty)
			{
				foreach (SomeDataObject sdo in this._dataList)
				{
					if (sdo.DataType == NodeType.Child && sdo.UUID == AID)
					{
						data1 = sdo;
						break;
					}
				}
			}
			return data1;
		}

		public SomeDataObject FindAction(int catID)
		{
			SomeDataObject data1 = null;
			// catID is a position in _dataList, which matches the node Id; an index past the end
			// yields null.
			if (_dataList != null && _dataList.Count > catID)
			{
				data1 = _dataList[catID];
			}
			return data1;
		}

		public void ExpandCat(int catID)
		{
			if (_dataList != null && _dataList.Count >= catID)
			{
				// Only top-level items are searched, so only a category node whose Id equals catID
				// is brought into view.
				foreach (object i in parent.actionCategoriesPanel.ActionsTreeView.Items)
				{
					SomeDataObject item = (SomeDataObject)i;
					if (item.Id == catID)
					{
						TreeViewHelper.BringIntoViewItem(ActionsTreeView, i);
						break;
					}
				}
			}
		}

		private void ActionsTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// For a child node the flag is left false, so the next invocation, such as the same
			// bubbling event reaching the enclosing category item, only resets it instead of
			// replacing the menu chosen for the child. Headers get the category menu and leave the
			// flag true.
			if (cm)
			{
				cm = false;

				TreeViewItem item = (TreeViewItem)sender;
				SomeDataObject sdo = (SomeDataObject)item.Header;
				currentCMtvItem = sdo;
				if (sdo.DataType == NodeType.Child)
				{
					if (sdo.IsDefault)
					{
						ActionsTreeView.ContextMenu = ActionsTreeView.Resources["DefaultActionsCM"] as ContextMenu;
					}
					else
					{
						ActionsTreeView.ContextMenu = ActionsTreeView.Resources["UserActionsCM"] as ContextMenu;
					}
				}
				else
				{
					ActionsTreeView.ContextMenu = ActionsTreeView.Resources["ActionsCategoryCM"] as ContextMenu;
					cm = true;
				}
			}
			else
			{
				cm = true;
			}
		}

		private void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			// Menu items are told apart by name; the "Def" variants belong to the default-actions
			// menu and lead to the same actions.
			if (mi.Name == "miNewAction" || mi.Name == "miNewActionHead" || mi.Name == "miNewActionDef")
			{
				this.btnNewAction_Click(null, null);
			}
			else if (mi.Name == "miEditDef" || mi.Name == "miEdit")
			{
				this.OnTreeViewMouseClick(this.currentCMtvItem,e);
			}
			else if (mi.Name == "miRenameDef" || mi.Name == "miRename")
			{
				DoEditByClick(currentCMtvItem);
			}
			else if (mi.Name == "miCreateCopyDef" || mi.Name == "miCreateCopy")
			{
				if (OnActionCreateCopy != null)
					OnActionCreateCopy(this.currentCMtvItem, null);
			}
			else if (mi.Name== "miDeleteDef" || mi.Name== "miDelete")
			{
				if (currentCMtvItem != null)
				{
					if (OnActionDelete != null)
						OnActionDelete(this.currentCMtvItem, null);
				}
			}
		}

		/// <summary>
		/// Depth-first search that returns the first descendant of type childItem, or null when
		/// none exists.
		/// </summary>
		private childItem FindVisualChild<childItem>(DependencyObject obj)
			where childItem : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(obj, i);
				if (child != null && child is childItem)
					return (childItem)child;
				else
				{
					childItem childOfChild = FindVisualChild<childItem>(child);
					if (childOfChild != null)
						return childOfChild;
				}
			}
			return null;
		}
		internal void DeleteTreeViewItem(SomeDataObject sdo)
		{
			// The node is removed both from the root and from each category, and a category left
			// empty is marked collapsed.
			_dataRoot.Children.Remove(sdo);
			foreach (SomeDataObject sdo1 in _dataRoot.Children)
			{
				if (sdo1.Children.Count > 0)
				{
					sdo1.Children.Remove(sdo);
					if (sdo1.Children.Count == 0)
						sdo1.IsCollapsed = true;
				}
				// The list slot is replaced by a blank node with the same Id instead of being
				// removed, so later nodes keep positions equal to their Ids.
				int pos = _dataList.IndexOf(sdo);
				if (pos >= 0)
					_dataList[pos] = new SomeDataObject(sdo.Id);
			}
		}

		private void itemLabel_OnTextChange(object sender, EventArgs e)
		{
			if (currentCMtvItem == null)
				return;

			EditBox itm = sender as EditBox;
			if (currentCMtvItem != null)
			{
				// A blank or whitespace-only name is refused and the box text is set back to the
				// current caption.
				if (itm.NewText.ToString().Trim() == "")   // No blank names
				{
					itm.NewText = currentCMtvItem.Caption;  // Restore previous
					return;
				}
				if (itm != null && itm.NewText.ToString().Trim() != currentCMtvItem.Caption)
				{
					Action action = currentCMtvItem.Obj as Action;

					// The trimmed text is turned into a name made unique within the current
					// profile, with the action's own ID passed in.
					string name = parent.CurrentProfile.Profile.GetUniqueActionName(itm.NewText.ToString().Trim(), action.ID, 100);
					// A default action is not renamed in place. Its node is removed, the action is
					// added again under the "Custom Actions" category, which is created when
					// missing, and a clone carrying the new name is applied to the removed node,
					// which is passed to OnActionCreateCopy.
					if (currentCMtvItem.IsDefault)
					{
						DeleteTreeViewItem(currentCMtvItem);
						SomeDataObject sdo = FindCategory(new Localization.LString("{6f56a5a8-ed12-43b3-933a-e6d5e3018ee4}", "Custom Actions").Translated, true);

						CreateAndAddNode(sdo.Id, action);
						Action action2 = action.Clone();
						action2.Name = name;
						currentCMtvItem.AplyNewValues(action2);
						if (OnActionCreateCopy != null)
							OnActionCreateCopy(currentCMtvItem, null);
					}
					else
					{
						action.Name = name;
						// Marking the action dirty lets SaveDirtyActions save the new name.
						action.IsDirty = true;

						if (OnActionRename != null)
						{
							// Subscribers get the original event arguments only for nodes with
							// UserNodeDP set, and null otherwise.
							if (currentCMtvItem.UserNodeDP)
								OnActionRename(action, e);
							else
								OnActionRename(action, null);
						}
					}
				}
			}
		}

        private void ActionsTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

		private void ActionsTreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (sender != null)
			{
				TreeView therTV = sender as TreeView;
				if (therTV != null)
				{
					if (therTV.SelectedItem != null)
					{
						this.OnTreeViewMouseClick(therTV.SelectedItem,e);
					}

				}
			}

		}

		private void DoEditByClick(SomeDataObject currentCMtvItem)
		{
			ItemsControl parent = this.ActionsTreeView;
			object item = currentCMtvItem;

			TreeViewItem therTV = null;
			bool found = false;
			// Only two levels are searched: category containers at the top, then their child
			// containers. ContainerFromItem returns null for items whose containers have not been
			// generated, so such children are skipped.
			foreach (object movement in parent.Items)
			{
				TreeViewItem movementTreeView = parent.ItemContainerGenerator.ContainerFromItem(movement) as TreeViewItem;
				if (movementTreeView != null)
				{
					if (movementTreeView.Items.Count > 0)
					{
						ItemsControl parent1 = movementTreeView;
						foreach (object move in parent1.Items)
						{
							therTV = parent1.ItemContainerGenerator.ContainerFromItem(move) as TreeViewItem;
							if (move == item && therTV != null)
							{
								found = true;
								break;
							}
						}
					}
				}
				if (found)
					break;
			}


			TreeViewItem childrenItem = therTV;
			if (childrenItem != null)
			{
				ContentPresenter childPresenter = this.FindVisualChild<ContentPresenter>(childrenItem);
				if (childPresenter != null)
				{
					// The rename box is the EditBox inside the item's content presenter; StartEdit
					// puts it into editing mode, and itemLabel_OnTextChange handles the result.
					EditBox txtBox = this.FindVisualChild<EditBox>(childPresenter);
					txtBox.StartEdit();
				}
			}
		}
		
		private void TreeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			TreeViewItem sdo = sender as TreeViewItem;
			SomeDataObject item = ((SomeDataObject)sdo.Header);

			if (item.DataType == NodeType.Child)
			{
				if (itemEdited != null)
				{
					// isCanSendEdit is false only when the clicked action is the node last
					// recorded as selected.
					if (item.UUID != itemEdited.UUID)
						isCanSendEdit = true;
					else
						isCanSendEdit = false;
				}
				else
					isCanSendEdit = true;

				currentCMtvItem = null;

				if (item.DataType == NodeType.Child)
				{
					// The clicked node becomes the target of the next context menu or rename,
					// looked up again by its Action.
					currentCMtvItem = FindAction(item.Obj as Action, false);
				}
			}
			item = null;
		}

		private void ProfilesTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F2)
			{
				TreeViewItem item = sender as TreeViewItem;
				SomeDataObject sdo = item.Header as SomeDataObject;

				if (sdo != null)
				{
					if (sdo.DataType == NodeType.Child)
					{
						currentCMtvItem = FindAction(sdo.Obj as Action, false);
						if (currentCMtvItem != null)
						{
							// When inEditMod is set, this F2 press only clears it and starts no
							// edit.
							if (inEditMod)
							{
								inEditMod = false;
								return;
							}

							DoEditByClick(currentCMtvItem);
						}
					}
				}
			}
		}

		private void ProfilesTreeView_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		private void ActionsTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			// The tree is ready, so settings whose restore was requested before loading are
			// applied now.
			loaded = true;
			if (reload)
			{
				reload = false;
				this.LoadSavedParams();
			}
		}

		public void LoadSavedParams()
		{
			// Before the tree has loaded, the restore is only flagged and runs later from
			// ActionsTreeView_Loaded.
			if (!loaded)
			{
				reload = true;
				return;
			}

			// Saved expansion and the last-viewed action apply only when the current profile is
			// the last selected one.
			if (parent.CurrentProfile != null && parent.CurrentProfile.ID == IxreRia.Utils.UserSettings.LastSelectedProfile)
			{
				foreach (int catId in parent.userSets.ExpandedActionCategories)
				{
					ExpandCat(catId);
				}
				SomeDataObject sdo = FindAction(parent.userSets.ActionLastInView);
				if (sdo != null)
				{
					TreeViewHelper.BringIntoViewItem(ActionsTreeView, sdo);
				}
			}

		}
	}
}
