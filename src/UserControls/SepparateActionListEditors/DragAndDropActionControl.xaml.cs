/*
 * Edits a pair of action lists, one of key presses and one of key releases, which are shown side
 * by side in two ListViews, with one editor control per action type hosted in a dock panel.
 * ShowActionList clones the incoming lists, regroups and sorts them, fills both views and
 * validates them. Selecting or focusing a row calls ShowEditor, which loads the matching editor;
 * each change that editor reports goes through CheckEditorAction, which writes a valid result back
 * into the list and the view and rewrites the opposite press/release entry for the same key. The
 * editorSelectedAction flag records which list the editor works on, while ignoreSelectionChange
 * and gotFocusProcessing stop the selection and focus handlers from re-entering during rebuilds.
 * Save hands out clones, and IsValidSaveState combines the validity of the current editor with
 * that of the whole lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using IxreRia.Actions;
using Localization;
using ZEngineLib.CommunicationsManager;
using IxreRia;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    /// <summary>
    /// Interaction logic for DragAndDropActionControl.xaml
    /// </summary>
    /// 

    public partial class DragAndDropActionControl : UserControl, IActionListEditor
    {
        /// <summary>
        /// Couples a keyboard action with the DelayAction that directly follows it in a list, so
        /// sorting and splitting move a key and its delay together.
        /// </summary>
        private class KeyboardActionWithDelay
        {
            public KeyboardActionWithDelay(KeyboardAction action)
            {
                this.Action = action;

            }

            public KeyboardAction Action { get; set; }
            public DelayAction Delay { get; set; }

            /// <summary>
            /// True only when ToActionsWithDelay found a DelayAction right after the key action.
            /// </summary>
            public bool HasDelay
            {
                get
                {
                    return Delay != null;
                }
            }
        }

        private delegate Point GetPositionDelegate(IInputElement element);


        /// <summary>
        /// One editor per action type, registered in the constructor; this order sets the order of
        /// the template names and the lookup order in ShowEditor and RemoveItemByIndex.
        /// </summary>
        private List<IActionEditor> actionEditors;
        /// <summary>
        /// Set by ShowEditor(UserControl); saveBtn_Click and resetBtn_Click rely on it, so an
        /// editor must have been shown before either button is used.
        /// </summary>
        private IActionEditor currentEditor;
        /// <summary>
        /// Raised while ListView items are rebuilt or replaced, so the SelectionChanged and
        /// GotFocus handlers do not reload the editor in the middle of an update.
        /// </summary>
        private bool ignoreSelectionChange = false;


        /// <summary>
        /// Working copies cloned in ShowActionList; a row index in each ListView is used directly
        /// as an index into its list, because every view holds one item per action in the same
        /// order.
        /// </summary>
        private ActionList actionsPress;
        private ActionList actionsRelease;
        /// <summary>
        /// Holds the result of the last UpdateActionStatus; it starts false, so IsValidSaveState
        /// reports false until ShowActionList has run.
        /// </summary>
        bool areActionsValid = false;
        /// <summary>
        /// Validity of the action in the editor shown last; IsValidSaveState only counts it while
        /// editorVisible is true.
        /// </summary>
        bool lastActionValid = true;
        int oldIndex = -1;
        /// <summary>
        /// Cleared by HideAllEditors and set by ShowEditor(bool).
        /// </summary>
        bool editorVisible = true;
        /// <summary>
        /// Manhattan distance the pointer must exceed with the left button held before StartDrag is
        /// called; moving from (10,10) to (13,13) gives 6, which passes.
        /// </summary>
        int minDrag = 5;
        private ListView draggingFrom;
        /// <summary>
        /// Registers the three editors, lists their template names, hosts each editor collapsed in
        /// editDockPanelTop and subscribes to its OnChange; after that it trims the grid layout.
        /// </summary>
        public DragAndDropActionControl()
        {
            InitializeComponent();

           
            this.actionEditors = new List<IActionEditor>();

            actionEditors.Add(new SepparateActionEditor.WaitActionControl());
            actionEditors.Add(new SepparateActionEditor.KeyActionControl());
            actionEditors.Add(new SepparateActionEditor.ExternalActionControl());

            foreach (IActionEditor kv in this.actionEditors)
            {
                actionTemplatesList.Items.Add(kv.GetActionTemplateName());
                UserControl uc = (UserControl)kv;
                // Editors start collapsed; ShowEditor makes only the chosen one visible.
                uc.Visibility = Visibility.Collapsed;
                this.editDockPanelTop.Children.Add(uc);
                kv.OnChange += new EventHandler(kv_OnChange);
            }

            UpdateAddRemoveButtons();

            // The template column, its label and its scroll viewer are taken out of the grid, so
            // the template list is filled but not laid out.
            mainGrid.ColumnDefinitions.Remove(this.templateColumn);
            mainGrid.Children.Remove(this.templatesLabel);
            mainGrid.Children.Remove(this.scrollviewer);

        }

        /// <summary>
        /// Each change an editor reports is validated and written back first, and only then is
        /// OnStateChange raised, so the host sees the updated lists.
        /// </summary>
        void kv_OnChange(object sender, EventArgs e)
        {
            CheckEditorAction(sender); ;
            FireActionListChangeEvent();
        }

        /// <summary>
        /// When the editor is valid, saves it and compares the result with the action at the
        /// selected row of the side named by editorSelectedAction; if they differ, the row in both
        /// view and list is replaced and a keyboard action's opposite entry is rewritten. An
        /// invalid editor only shows a notification and leaves the lists alone. UpdateActionStatus
        /// runs in every case, even with a null sender.
        /// </summary>
        private void CheckEditorAction(object sender)
        {
            if (sender != null)
            {
                IActionEditor senderControl = sender as IActionEditor;
                lastActionValid = senderControl.IsValid();
                if (lastActionValid)
                {
                    ActionAbstract result = senderControl.Save();
                    ActionAbstract selectedAction = getSelectedAction(editorSelectedAction);
                    // When Save yields the same action that is already stored, nothing is written
                    // and the notification stays as it is.
                    if (result != selectedAction)
                    {
                        ListView currentListView = GetSelectedListView();
                        // With no selected row there is nowhere to write the result, so it is
                        // discarded, though the notification is still hidden.
                        if (currentListView.SelectedIndex >= 0)
                        {
                            ActionList actionListToUpdate = GetSelectedActionList();

                            // The returned selected index serves as the ActionList index too,
                            // since view rows map one to one onto list entries.
                            int index = UpdateListViewItem(currentListView, result, currentListView.SelectedIndex);
                            UpdateActionList(actionListToUpdate, index, result);

                            // The search for the companion uses the stored action's key, because
                            // the opposite entry still carries the old HidId and HidPage.
                            if (selectedAction is KeyboardAction)
                            {//update the companion key action
                                UpdateActionCompanion(selectedAction as KeyboardAction, index, editorSelectedAction, result as KeyboardAction);
                            }
                        }

                        actionValidNotification.Hide();
                    }
                }
                else
                {
                    actionValidNotification.ShowText(new LString("{e2c8a0bd-3962-4832-94d1-6740a198d66a}", "Action is invalid").Translated);
                }
            }
            UpdateActionStatus();
        }

        /// <summary>
        /// Builds the opposite-direction action for the edited key (same HidPage, HidId and
        /// GenericName, PressKey inverted) and puts it where the old key's opposite entry is found.
        /// For a press the search runs forward from index, through the press then the release list
        /// when a press row is edited, or just the release list when a release row is edited; for a
        /// release it runs backward, through the press list only, or the release then the press
        /// list. Example: editing a press at row 2 of the press list searches both lists from 2
        /// onward.
        /// </summary>
        private void UpdateActionCompanion(KeyboardAction selectedAction, int index, bool listStart, KeyboardAction rez)
        {

            List<ActionList> actionLists = new List<ActionList>();
            int position = index;
            bool direction = selectedAction.PressKey;


            KeyboardAction kra = new KeyboardAction(rez.HidPage, rez.HidId, !rez.PressKey, rez.GenericName, false);

            // A press's companion release is expected later, so direction true means a forward
            // search and false a backward one.
            if (direction)
            {
                if (listStart)
                {
                    actionLists.Add(actionsPress);
                    actionLists.Add(actionsRelease);
                }
                else
                {
                    actionLists.Add(actionsRelease);
                }
            }
            else
            {

                if (listStart)
                {
                    actionLists.Add(actionsPress);
                }
                else
                {
                    actionLists.Add(actionsRelease);
                    actionLists.Add(actionsPress);
                }
            }

            ActionList foundList;
            int foundPos;
            FindCompanionAction(selectedAction, actionLists, position, direction, out foundList, out foundPos);

            // foundList stays null when no opposite entry exists, and then nothing is changed.
            if (foundList != null)
            {
                foundList[foundPos] = kra;
                ListView listViewToUpdate = GetListViewByActionList(foundList);
                UpdateListViewItem(listViewToUpdate, kra, foundPos);
            }

        }

        /// <summary>
        /// Matches by reference to the two working lists and returns null for any other list.
        /// </summary>
        private ListView GetListViewByActionList(ActionList listForWhat)
        {

            if (listForWhat == actionsPress)
            {
                return actionsList;
            }
            else if (listForWhat == actionsRelease)
            {
                return actionsListRelease;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Walks each list from startIndex, forward when direction is true and backward otherwise,
        /// and stops at the first KeyboardAction with the same HidId and HidPage and the opposite
        /// PressKey. The break only leaves the current list; the outer loop goes on, so a match in
        /// a later list replaces one from an earlier list, and the result comes from the last list
        /// that matched.
        /// </summary>
        private static void FindCompanionAction(KeyboardAction selectedAction, List<ActionList> lookWhere, int startIndex, bool direction, out ActionList foundList, out int foundPos)
        {
            foundList = null;
            foundPos = -1;
            for (int j = 0; j < lookWhere.Count; j++)
            {
                ActionList currentList = lookWhere[j];
                if (direction)
                {
                    for (int i = startIndex; i < currentList.Count; i++)
                    {
                        // A start index outside the current list ends that list at once rather
                        // than being clamped: backward from 7 in a 3-item list finds nothing
                        // there.
                        if (i < 0 || i >= currentList.Count)
                        {
                            break;
                        }

                        ActionAbstract o = currentList[i];
                        if (o is KeyboardAction)
                        {
                            KeyboardAction oka = o as KeyboardAction;
                            if (selectedAction.HidId == oka.HidId && selectedAction.HidPage == oka.HidPage
                                && selectedAction.PressKey != oka.PressKey)
                            {
                                foundList = currentList;
                                foundPos = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = startIndex; i >= 0; i--)
                    {
                        if (i < 0 || i >= currentList.Count)
                        {
                            break;
                        }

                        ActionAbstract o = currentList[i];
                        if (o is KeyboardAction)
                        {
                            KeyboardAction oka = o as KeyboardAction;
                            if (selectedAction.HidId == oka.HidId && selectedAction.HidPage == oka.HidPage
                                && selectedAction.PressKey != oka.PressKey)
                            {
                                foundList = currentList;
                                foundPos = i;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void UpdateActionList(ActionList list, int index, ActionAbstract rez)
        {
            list[index] = rez;
        }

        /// <summary>
        /// editorSelectedAction true means the press list, false the release list.
        /// </summary>
        private ActionList GetSelectedActionList()
        {
            if (!editorSelectedAction)
            {
                return actionsRelease;
            }
            else
            {
                return this.actionsPress;
            }
        }

        /// <summary>
        /// Replaces the item at indexToUpdate with a fresh one and puts back the previous
        /// selection, which replacing an item can change; the guard flag keeps the selection
        /// handlers from reloading the editor. It returns the selection from before the
        /// replacement, not indexToUpdate.
        /// </summary>
        private int UpdateListViewItem(ListView lw, ActionAbstract rez, int indexToUpdate)
        {
            int index = lw.SelectedIndex;
            ignoreSelectionChange = true;
            lw.Items[indexToUpdate] = ListViewItemFromAction(rez);
            lw.SelectedIndex = index;
            ignoreSelectionChange = false;
            lw.Items.Refresh();
            return index;
        }

        /// <summary>
        /// Shows the first failure message, or hides the bar, and stores the outcome in
        /// areActionsValid for IsValidSaveState.
        /// </summary>
        private void UpdateActionStatus()
        {
            string message;
            if (CheckActionsValid(out message))
            {
                this.notificationBarDD.Hide();
                areActionsValid = true;
            }
            else
            {
                this.notificationBarDD.ShowText(message);
                areActionsValid = false;
            }
        }

        /// <summary>
        /// Checks the press list, then the release list, then whether every pressed key is released
        /// across both, and returns the first failure's message; empty lists pass the key checks.
        /// </summary>
        private bool CheckActionsValid(out string message)
        {
            message = "";
            if (!CheckAllActionsHIDs(actionsPress, out message))
            {
                return false;
            }

            if (!CheckAllActionsHIDs(actionsRelease, out message))
            {
                return false;
            }

            bool keysReleased = ActionListCollection.CheckAllKeysReleased(actionsPress, actionsRelease);
            if (keysReleased)
            {
                return true;
            }
            else
            {
                message = new LString("{d8775805-ea30-4c03-b29b-c3f9f30e6849}", "Not all keys are released").Translated;
                return false;
            }
        }

        /// <summary>
        /// The parameter shadows the field of the same name and is called with either list. Only
        /// KeyboardAction entries are checked, and the first one whose HidId and HidPage HIDChecker
        /// rejects ends the scan.
        /// </summary>
        private bool CheckAllActionsHIDs(ActionList actionsPress, out string message)
        {
            message = "";

            foreach (ActionAbstract oa in actionsPress)
            {
                if (oa is KeyboardAction)
                {
                    KeyboardAction ka = oa as KeyboardAction;
                    if (!HIDChecker.IsValid(ka.HidId, ka.HidPage))
                    {
                        message = string.Format(new LString("{3de3412d-6094-477f-9b01-71f537f54dc2}", "Action {0} is invalid").Translated, ka.ToReadableString());
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Null lists count as empty. With doubleAction false, the release column, splitter, label
        /// and scroll viewer are removed from the grid, and this control never adds them back. The
        /// lists are cloned so that edits stay local until Save; editors are hidden last, after the
        /// views are filled and validated.
        /// </summary>
        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
            if (actionsPress == null)
            {
                actionsPress = new ActionList();
            }
            if (actionsRelease == null)
            {
                actionsRelease = new ActionList();
            }
            if (!doubleAction)
            {
                mainGrid.ColumnDefinitions.Remove(this.sepparatorColumn);
                mainGrid.ColumnDefinitions.Remove(this.releaseColumn);
                mainGrid.Children.Remove(this.gridAddRemoveSplitter);
                mainGrid.Children.Remove(this.releaseLabel);
                mainGrid.Children.Remove(this.scrollviewer1);

            }

            this.actionsPress = actionsPress.Clone();
            this.actionsRelease = actionsRelease.Clone();

            PopulateActionsList();

            UpdateActionStatus();

            HideAllEditors();
        }

        /// <summary>
        /// Remembers the focused view, regroups the lists if the release list has entries, rebuilds
        /// both views and refocuses, with selection handling suppressed throughout.
        /// </summary>
        private void PopulateActionsList()
        {
            ignoreSelectionChange = true;
            ListView lw = GetCurrentListView();

            // Merging, sorting and splitting leaves the press list with every press key and the
            // release list with every release key, each followed by its delay; an entry that is
            // neither a KeyboardAction nor a DelayAction right after one is dropped from both
            // lists here. With an empty release list the lists are shown unchanged.
            if (this.actionsRelease.Count != 0)
            {
                ActionList temp = new ActionList();
                temp.AddRange(actionsPress);
                temp.AddRange(actionsRelease);
                SortKeyboardActionList(temp);
                SplitActionList(temp);
            }

            PopulateActionsList(actionsPress, this.actionsList);
            PopulateActionsList(actionsRelease, actionsListRelease);
            if (lw != null)
            {
                lw.Focus();
            }

            UpdateAddRemoveButtons();
            ignoreSelectionChange = false;
        }

        /// <summary>
        /// Clears both working lists and refills them from temp in order, routing each key action
        /// with its delay by PressKey.
        /// </summary>
        private void SplitActionList(ActionList temp)
        {

            actionsPress.Clear();
            actionsRelease.Clear();

            List<KeyboardActionWithDelay> actions = new List<KeyboardActionWithDelay>();
            List<KeyboardActionWithDelay> releaseActions = new List<KeyboardActionWithDelay>();

            ToActionsWithDelay(temp, actions, releaseActions);
            ActionsWithDelayToActionList(actionsPress, actions);
            ActionsWithDelayToActionList(actionsRelease, releaseActions);



        }

        /// <summary>
        /// Returns whichever view has keyboard focus, or null when neither does.
        /// </summary>
        private ListView GetCurrentListView()
        {
            if (actionsList.IsFocused)
            {
                return actionsList;
            }
            else if (actionsListRelease.IsFocused)
            {
                return actionsListRelease;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the view from the list and keeps the old selection index when it still fits,
        /// otherwise the last row: row 4 selected with 3 items left selects row 2, and an empty
        /// list gives -1, which clears the selection.
        /// </summary>
        private void PopulateActionsList(ActionList actions, ListView view)
        {
            int oldIndex = view.SelectedIndex;

            view.Items.Clear();
            foreach (ActionAbstract ua in actions)
            {
                ListViewItem lvi = ListViewItemFromAction(ua);
                view.Items.Add(lvi);
            }
            if (oldIndex >= 0)
            {
                if (view.Items.Count > oldIndex)
                {
                    view.SelectedIndex = oldIndex;
                }
                else
                {
                    view.SelectedIndex = view.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Splits the list into presses and releases, then for each press, taken from last to
        /// first, appends the first release with the same GenericName. Presses A, B, C with their
        /// releases become A, B, C, C-up, B-up, A-up. A release whose name matches no press is
        /// dropped, and one matched by several presses is appended once per press. count is taken
        /// before the loop, so appended entries are not visited again.
        /// </summary>
        private void SortKeyboardActionList(ActionList list)
        {
            List<KeyboardActionWithDelay> temp = new List<KeyboardActionWithDelay>();
            List<KeyboardActionWithDelay> releaseList = new List<KeyboardActionWithDelay>();


            ToActionsWithDelay(list, temp, releaseList);


            int count = temp.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                KeyboardActionWithDelay keyAction =
                    releaseList.FirstOrDefault(x => x.Action.GenericName == temp[i].Action.GenericName);
                if (keyAction != null)
                {
                    temp.Add(keyAction);
                }
            }

            list.Clear();
            ActionsWithDelayToActionList(list, temp);
        }

        /// <summary>
        /// Flattens the pairs back into a list, putting each delay straight after its key action.
        /// </summary>
        private static void ActionsWithDelayToActionList(ActionList list, List<KeyboardActionWithDelay> actions)
        {
            foreach (KeyboardActionWithDelay kad in actions)
            {
                list.AddAction(kad.Action);
                if (kad.HasDelay)
                {
                    list.AddAction(kad.Delay);
                }
            }
        }

        /// <summary>
        /// Wraps every KeyboardAction, attaching the next entry when it is a DelayAction, and
        /// routes it by PressKey; other entries survive only as attached delays.
        /// </summary>
        private static void ToActionsWithDelay(ActionList list, List<KeyboardActionWithDelay> actions, List<KeyboardActionWithDelay> releaseActions)
        {
            for (int i = 0; i < list.Count; i++)
            {
                KeyboardAction currentAction = list[i] as KeyboardAction;
                if (currentAction != null)
                {
                    KeyboardActionWithDelay kad = new KeyboardActionWithDelay(currentAction);
                    int delayIndex = i + 1;
                    if (delayIndex < list.Count && list[delayIndex] is DelayAction)
                    {
                        kad.Delay = (DelayAction)list[delayIndex];
                    }
                    if (currentAction.PressKey)
                    {
                        actions.Add(kad);
                    }
                    else
                    {
                        releaseActions.Add(kad);
                    }
                }
            }
        }

        /// <summary>
        /// Each row shows the action's readable string, and the row order matches the list order.
        /// </summary>
        private static ListViewItem ListViewItemFromAction(ActionAbstract action)
        {
            return new ListViewItem()
            {
                Content = action.ToReadableString()
            };
        }

        #region IActionListEditor Members

        /// <summary>
        /// Hands out clones so the caller and the control never share a list.
        /// </summary>
        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            actionsPress = this.actionsPress.Clone();
            actionsRelease = this.actionsRelease.Clone();
        }

        public event EventHandler OnStateChange;
        /// <summary>
        /// While an editor is shown, an invalid editor blocks saving; otherwise only the validity
        /// of the whole lists decides.
        /// </summary>
        public bool IsValidSaveState()
        {

            if (editorVisible)
            {
                if (lastActionValid == false)
                {
                    return false;
                }
            }

            return areActionsValid;
        }

        #endregion

        public bool IsDataValidForSwitching()
        {
            return true;
        }


        /// <summary>
        /// Returns null until the view has generated its item containers, which makes
        /// GetCurrentIndex stop early.
        /// </summary>
        private System.Windows.Controls.ListViewItem GetListViewItem(int index, System.Windows.Controls.ListView lv)
        {
            if (lv.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;

            return lv.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        /// <summary>
        /// Returns the index of the first generated row whose descendant bounds, as
        /// VisualTreeHelper.GetDescendantBounds gives them for that row, contain pos, or -1 when
        /// none does.
        /// </summary>
        private int GetCurrentIndex(Point pos, System.Windows.Controls.ListView lv)
        {
            int index = -1;
            for (int i = 0; i < lv.Items.Count; ++i)
            {
                System.Windows.Controls.ListViewItem item = GetListViewItem(i, lv);
                if (item == null)
                {
                    break;
                }
                if (this.IsMouseOverTarget(item, pos))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        private bool IsMouseOverTarget(Visual target, Point pos)
        {
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = pos;
            return bounds.Contains(mousePos);
        }
        private void actionTemplatesList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void StartDrag(ListView draggingFrom)
        {
        }

        /// <summary>
        /// A drop on the press view is handled with the press list.
        /// </summary>
        private void actionsList_Drop(object sender, DragEventArgs e)
        {
            FinishDrop(e, actionsList, actionsPress);
        }

        private void FinishDrop(DragEventArgs e, System.Windows.Controls.ListView actionsList, ActionList actionsPress)
        {
        }

        /// <summary>
        /// For the template list, creates a new action from the editor whose template name matches
        /// the row and throws if none matches; for the other views, removes and returns the action
        /// at oldIndex from that view's list, so oldIndex must be in range.
        /// </summary>
        private ActionAbstract RemoveItemByIndex(System.Windows.Controls.ListView draggingFrom, int oldIndex)
        {
            if (draggingFrom == this.actionTemplatesList)
            {
                string s = (string)(this.actionTemplatesList.Items[oldIndex]);
                foreach (IActionEditor ua in actionEditors)
                {
                    if (ua.GetActionTemplateName() == s)
                    {
                        return ua.Create();
                    }
                }

                throw new Exception(new LString("{8cd2c2b6-5cf1-4699-bcee-deccf0fb9086}", "Editor not found").Translated);
            }
            else
            {
                ActionList actionsPress = GetActionList(draggingFrom);


                ActionAbstract result = actionsPress[oldIndex];
                actionsPress.RemoveAt(oldIndex);
                return result;
            }
        }

        /// <summary>
        /// Maps a view to its list; the final brace block runs only when neither view matched, so
        /// any other view throws.
        /// </summary>
        private ActionList GetActionList(ListView draggingFrom)
        {
            if (draggingFrom == this.actionsList)
            {
                return actionsPress;
            }
            else
            {
                if (draggingFrom == this.actionsListRelease)
                {
                    return actionsRelease;
                }
                {
                    throw new Exception(new LString("{8d696726-44f9-4e18-b058-c1bc8fd963f9}", "Unknown list").Translated);
                }
            }
        }

        /// <summary>
        /// After the insert, PopulateActionsList may regroup and reorder the lists, so the action
        /// need not stay at index.
        /// </summary>
        private void AddItemByIndex(ActionList actionsPress, ActionAbstract actionToAdd, int index, int oldIndex)
        {

            actionsPress.Insert(index, actionToAdd);
            HideAllEditors();
            PopulateActionsList();
        }

        /// <summary>
        /// Raised only when a handler is attached.
        /// </summary>
        private void FireActionListChangeEvent()
        {
            if (OnStateChange != null)
            {
                OnStateChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A selection in the press view opens the editor for the press side unless a rebuild or
        /// focus handling is in progress.
        /// </summary>
        private void actionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ignoreSelectionChange)
            {
                return;
            }
            if (gotFocusProcessing)
            {
                return;
            }

            ShowEditor(true);
        }

        /// <summary>
        /// Records the side, hides all editors and loads the editor whose GetEditorType equals the
        /// selected action's exact runtime type; CheckEditorAction runs once after loading and
        /// again after the editor is shown. With no row selected it returns with editorVisible true
        /// but no editor shown. With no matching editor, lastActionValid is reset so an action
        /// without an editor does not block saving.
        /// </summary>
        private void ShowEditor(bool selected)
        {
      
            editorSelectedAction = selected;

            HideAllEditors();

            editorVisible = true;
            ActionAbstract currentAction = getSelectedAction(selected);
            UpdateButtons(currentAction);
            if (currentAction == null)
            {
                return;
            }
            IActionEditor foundAction = null;

            foreach (IActionEditor uc in actionEditors)
            {
                if (uc.GetEditorType() == currentAction.GetType())
                {
                    uc.Load(currentAction);
                    foundAction = uc;
                    CheckEditorAction(uc);
                    break;
                }
            }

            if (foundAction != null)
            {

                ShowEditor(foundAction as UserControl);
                CheckEditorAction(foundAction);
            }
            else
            {
                HideAllEditors();
                lastActionValid = true;
            }
            UpdateAddRemoveButtons();

        }

        /// <summary>
        /// The delete button shows only while an action is selected; without one, the editor
        /// panel's minimum height drops to 0.
        /// </summary>
        private void UpdateButtons(ActionAbstract selectedAction)
        {
            if (selectedAction == null)
            {
                deleteBtn.Visibility = Visibility.Collapsed;
                editDockPanelTop.MinHeight = 0;
                return;
            }
            deleteBtn.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Removing and re-adding moves the editor to the end of the panel's children; the panel
        /// then takes its MinHeight, and lastActionValid is refreshed from it.
        /// </summary>
        private void ShowEditor(UserControl userControl)
        {
            userControl.Visibility = Visibility.Visible;
            editDockPanelTop.Children.Remove(userControl);
            editDockPanelTop.Children.Add(userControl);
            currentEditor = (IActionEditor)userControl;
            this.lastActionValid = currentEditor.IsValid();
            editDockPanelTop.MinHeight = userControl.MinHeight;
        }

        private ListView GetSelectedListView()
        {
            if (!editorSelectedAction)
            {
                return this.actionsListRelease;
            }
            else
            {
                return this.actionsList;
            }
        }

        /// <summary>
        /// Returns the first action with the same GenericName in the press list (which true) or the
        /// release list (false), or null.
        /// </summary>
        private ActionAbstract GetSelectedActionCounterPart(bool which, ActionAbstract action)
        {
            ActionList lw = actionsPress;

            if (!which)
            {
                lw = actionsRelease;
            }

            return (from x in lw where x.GenericName == action.GenericName select x).FirstOrDefault();
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected row lies past the end of the list.
        /// </summary>
        private ActionAbstract getSelectedAction(bool which)
        {
            ActionList actions = this.actionsPress;
            ListView actionsList = this.actionsList;
            if (!which)
            {
                actions = this.actionsRelease;
                actionsList = this.actionsListRelease;
            }

            if (actionsList.SelectedIndex < 0)
            {
                return null;
            }

            if (actions.Count <= actionsList.SelectedIndex)
            {
                return null;
            }
            return actions[actionsList.SelectedIndex];
        }

        private ActionAbstract getSelectedActionPress()
        {
            return getSelectedAction(true);
        }
        private ActionAbstract getSelectedActionRelease()
        {
            return getSelectedAction(false);
        }
        /// <summary>
        /// Casts every child of the panel to UserControl, so the panel must hold only editor
        /// controls; also hides the delete button.
        /// </summary>
        private void HideAllEditors()
        {
            editorVisible = false;
            foreach (UserControl uc in this.editDockPanelTop.Children)
            {
                uc.Visibility = Visibility.Collapsed;
            }
            UpdateButtons(null);
        }

        /// <summary>
        /// Puts currentEditor's result where the first equal entry of the stored action was. Unlike
        /// CheckEditorAction, this neither checks validity nor updates the opposite key entry.
        /// </summary>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            ActionAbstract oldAction = getSelectedAction(editorSelectedAction);
            if (oldAction == null)
            {
                return;
            }

            ActionList actionsList = GetActionList(editorSelectedAction);

            int index = actionsList.IndexOf(oldAction);
            actionsList.RemoveAt(index);

            ActionAbstract result = currentEditor.Save();
            actionsList.Insert(index, result);


            PopulateActionsList();
            UpdateActionStatus();
            FireActionListChangeEvent();
        }

        private ActionList GetActionList(bool editorSelectedAction)
        {
            if (editorSelectedAction)
            {
                return actionsPress;
            }
            return actionsRelease;

        }

        /// <summary>
        /// Reloads the editor from the stored action, throwing away unsaved edits in the editor,
        /// then rebuilds, validates and notifies.
        /// </summary>
        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            ActionAbstract idaOld = getSelectedAction(editorSelectedAction);
            if (idaOld == null)
            {
                return;
            }

            currentEditor.Load(idaOld);

            PopulateActionsList();
            UpdateActionStatus();
            FireActionListChangeEvent();
        }

        /// <summary>
        /// Always works on the press list, whatever side the editor shows, and removes only that
        /// entry, not its opposite key.
        /// </summary>
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            ActionAbstract idaOld = getSelectedActionPress();
            if (idaOld != null)
            {
                actionsPress.Remove(idaOld);
            }
            PopulateActionsList();
            UpdateActionStatus();
            FireActionListChangeEvent();
        }

        public void SetInitialFocus()
        {


        }




        private void addButton_Click(object sender, RoutedEventArgs e)
        {
            int count = this.actionTemplatesList.SelectedIndex;
        }

        private void actionTemplatesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            UpdateAddRemoveButtons();
        }

        private void UpdateAddRemoveButtons()
        {
        }



        private void actionsListRelease_Drop(object sender, DragEventArgs e)
        {
            FinishDrop(e, actionsListRelease, actionsRelease);
        }

        /// <summary>
        /// Release-side counterpart of actionsList_SelectionChanged.
        /// </summary>
        private void actionsListRelease_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ignoreSelectionChange)
            {
                return;
            }

            if (gotFocusProcessing)
            {
                return;
            }

            ShowEditor(false);
        }
        /// <summary>
        /// True while the editor works on the press list and false for the release list; nearly all
        /// selection helpers read it.
        /// </summary>
        bool editorSelectedAction = true;
        /// <summary>
        /// Set while a GotFocus handler runs ShowEditor, so the SelectionChanged raised meanwhile
        /// does not open the editor again.
        /// </summary>
        bool gotFocusProcessing = false;
        /// <summary>
        /// Focusing the press view switches the editor only when it was showing the release side;
        /// focusing the same side does nothing.
        /// </summary>
        private void actionsList_GotFocus(object sender, RoutedEventArgs e)
        {
            if (ignoreSelectionChange)
            {
                return;
            }
            if (gotFocusProcessing)
            {
                return;
            }

            if (editorSelectedAction)
            {
                return;
            }

            gotFocusProcessing = true;

            ShowEditor(true);

            gotFocusProcessing = false;
        }

        /// <summary>
        /// Release-side counterpart of actionsList_GotFocus.
        /// </summary>
        private void actionsListRelease_GotFocus(object sender, RoutedEventArgs e)
        {
            if (ignoreSelectionChange)
            {
                return;
            }
            if (gotFocusProcessing)
            {
                return;
            }

            if (!editorSelectedAction)
            {
                return;
            }

            gotFocusProcessing = true;

            ShowEditor(false);

            gotFocusProcessing = false;
        }


        /// <summary>
        /// Pointer position recorded when the left button is first seen held during a move; cleared
        /// once the button is up, and shared by all three views.
        /// </summary>
        Nullable<Point> start = null;

        /// <summary>
        /// Removes the selected action together with its paired key entry in the same list, then
        /// finds its counterpart by GenericName in the other list and removes that the same way. It
        /// then rebuilds, validates and notifies, and calls the press view's handler directly,
        /// which reopens the editor for the press side.
        /// </summary>
        private void deleteBtn_Click(object sender, RoutedEventArgs e)
        {
            ActionAbstract selected = getSelectedAction(editorSelectedAction);
            if (selected == null)
            {
                return;
            }

            ActionList actions = GetActionList(editorSelectedAction);
            int index = actions.IndexOf(selected);

            RemoveFromActions(selected, index, actions);

            selected = GetSelectedActionCounterPart(!editorSelectedAction, selected);
            if (selected != null)
            {
                actions = GetActionList(!editorSelectedAction);
                index = actions.IndexOf(selected);
                RemoveFromActions(selected, index, actions);
            }

            HideAllEditors();
            PopulateActionsList();
            UpdateActionStatus();
            FireActionListChangeEvent();

            // Clearing the flag before the direct call lets the handler go through to
            // ShowEditor(true).
            ignoreSelectionChange = false;
            actionsList_SelectionChanged(this, null);
        }

        /// <summary>
        /// Removes the entry at index; for a press key it also removes the first later
        /// KeyboardAction with the same HidId and HidPage, for a release key the nearest earlier
        /// one, while their delays stay. Example: [A down, delay, B down, A up] with index 0 leaves
        /// [delay, B down].
        /// </summary>
        private static void RemoveFromActions(ActionAbstract selected, int index, ActionList actions)
        {
            if (selected is KeyboardAction)
            {
                KeyboardAction selectedAction = selected as KeyboardAction;
                if (selectedAction.PressKey)
                {
                    actions.RemoveAt(index);
                    // After RemoveAt, index points at the entry that followed the removed one, so
                    // the scan starts there.
                    for (int i = index; i < actions.Count; i++)
                    {
                        if (actions[i] is KeyboardAction)
                        {
                            KeyboardAction tempAction = actions[i] as KeyboardAction;
                            if (tempAction.HidId == selectedAction.HidId && tempAction.HidPage == selectedAction.HidPage)
                            {
                                actions.RemoveAt(i);
                                break;
                            }
                        }
                    }

                }
                else
                {
                    actions.RemoveAt(index);
                    // Earlier entries do not shift on removal, so the backward scan starts right
                    // at index - 1.
                    for (int i = index - 1; i >= 0; i--)
                    {
                        if (actions[i] is KeyboardAction)
                        {
                            KeyboardAction tempAction = actions[i] as KeyboardAction;
                            if (tempAction.HidId == selectedAction.HidId && tempAction.HidPage == selectedAction.HidPage)
                            {
                                actions.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                actions.RemoveAt(index);
            }
        }

        private void actionTemplatesList_Drop(object sender, DragEventArgs e)
        {
        }

        private void actionsList_MouseMove(object sender, MouseEventArgs e)
        {
            CheckIfCanDrag(e, actionsList);
        }

        /// <summary>
        /// The first move with the left button held records start; later moves call StartDrag each
        /// time the distance exceeds minDrag. Releasing the button resets start. The position is
        /// measured relative to the given view.
        /// </summary>
        private void CheckIfCanDrag(MouseEventArgs e, System.Windows.Controls.ListView actionsList)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (!start.HasValue)
                {
                    start = Mouse.GetPosition(actionsList);
                }
                else
                {
                    if (Diff(Mouse.GetPosition(actionsList), start.Value) > minDrag)
                    {
                        StartDrag(actionsList);
                    }
                }
            }
            else
            {
                start = null;
            }
        }

        /// <summary>
        /// Manhattan distance truncated to an int: from (0,0) to (3.4,2.9) gives 6.3, which becomes
        /// 6.
        /// </summary>
        private int Diff(Point point, Point start)
        {
            return (int)(Math.Abs(point.X - start.X) + Math.Abs(point.Y - start.Y));
        }

        private void actionsListRelease_MouseMove(object sender, MouseEventArgs e)
        {
            CheckIfCanDrag(e, actionsListRelease);
        }

        private void actionTemplatesList_MouseMove(object sender, MouseEventArgs e)
        {
            CheckIfCanDrag(e, actionTemplatesList);
        }
    }

   
}
