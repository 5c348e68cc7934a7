/*
 * Edits one keyboard trigger's settings in place: its name, tooltip, font, key and text colours,
 * and its press/release action lists. StartEdit must be called first; it reads everything from the
 * collection into fields and the text boxes, and hands the action lists to
 * downActionEditorControl. Later changes from the dialogs, pickers, name box and action editor all
 * go through RefreshSaveCloseButtons, which marks the control edited and raises OnEdit. SaveData
 * writes the fields back into that same collection object, which GetResult returns. While
 * ignoreFireOnEdit is set, which StartEdit does during loading, OnEdit and OnNameEdit are not
 * raised.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxreRia.BLManager.Entities;
using IxreRia.Actions;
using System.Windows.Media;
using IxreRia.Utils;
using BrateNix.UserControls.SepparateActionListEditors;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for KeyboardTriggerActionCombinedEditorControl.xaml
    /// </summary>
    public partial class KeyboardTriggerActionCombinedEditorControl : UserControl

    {
        public event EventHandler OnClose;
        public event EventHandler OnDefault;
        public event EventHandler OnEdit;
        public event EventHandler OnReset;
        public event EventHandler OnNameEdit;
        /// <summary>
        /// Set by StartEditInternal and used by validation and saving, so IsValidSaveState returns
        /// false until StartEdit has run.
        /// </summary>
        private IActionListEditor actionsEditor;
        public IEditableActionCollection GetResult()
        {
            // Returns the same object passed to StartEdit; SaveData changes it in place rather
            // than building a copy.
            return mapping;
        }

        IEditableActionCollection mapping;
        ActionList actionsPress;
        ActionList actionsRelease;
        /// <summary>
        /// True when the press and release actions are edited as one merged list stored under the
        /// SinglePress key.
        /// </summary>
        bool singleActionList;
        System.Drawing.Color textColor;
        System.Drawing.Color keyColor;
        public bool firstOnEdit = true;
        public bool ignoreFireOnEdit;
        public bool IsEdited;
        System.Drawing.FontFamily fontFamily;
        FontWeight fontWeight;
        System.Drawing.FontStyle fontStyle;
        double fontSize;

        public KeyboardTriggerActionCombinedEditorControl()
        {
            InitializeComponent();
            this.SetApexControlVisibility();
            this.triggerName.MaxLength = 100;
            this.tooltipTb.MaxLength = 100;
        }

        public void SetApexControlVisibility()
        {
        }

        /// <summary>
        /// The restore button is enabled when the mapping's default action has another ID than its
        /// current action, or the action is disabled. The reset button is enabled when the action
        /// is dirty and not fresh, or when the mapping or its action is dirty, the action is not
        /// fresh and restore is enabled.
        /// </summary>
        public void StartEdit(IxreRia.BLManager.Entities.Action action, bool normalKey, Mapping mapp)
        {
            firstOnEdit = true;
            SetRestoreBtnState(false);
            this.resetBtn.IsEnabled = false;
            bool canHaveResetButton = true;
            if (mapp != null)
            {
                if (mapp.DefaultAction != null && (mapp.DefaultAction.ID != mapp.Action.ID || action.State == ActionStateEnum.Disabled))
                {
                    SetRestoreBtnState(true);
                    canHaveResetButton = false;
                }
                if (mapp.Action.IsDirty || mapp.IsDirty)
                {
                    if (!action.IsFresh && !canHaveResetButton)
                        this.resetBtn.IsEnabled = true;
                }
            }
            if (action.IsDirty && !action.IsFresh)
                this.resetBtn.IsEnabled = true;

            // Loading fills the text boxes, which raises TextChanged; this flag stops those
            // changes from raising OnEdit or OnNameEdit.
            ignoreFireOnEdit = true;
            // The list mode comes from the stored data: a SinglePress entry selects single-list
            // mode.
            if (action != null)
                singleActionList = DetectActionType(action.ActionLists);
            else
                singleActionList = !normalKey;

            StartEditInternal(action);
            ignoreFireOnEdit = false;
        }

        public void SetRestoreBtnState(bool s)
        {
            restoreBtn.IsEnabled = s;
            // Also copies the state into the static GuiManager._CanRestore, so other code can see
            // it without holding this control.
            GuiManager._CanRestore = s;
        }

        private bool DetectActionType(ActionListCollection actionListCollection)
        {
            if (actionListCollection == null)
                return false;
            if (actionListCollection.Collection.ContainsKey(ActionListCollection.ActionListType.SinglePress))
                return true;
            return false;
        }
        /// <summary>
        /// In single-list mode, a stored SinglePress list is edited directly; otherwise a new list
        /// gets the Press actions followed by the Release actions. In two-list mode, a stored
        /// SinglePress list is shown as the press list with an empty release list. In both modes
        /// the release list starts empty whenever SinglePress exists.
        /// </summary>
        private void StartEditInternal(IEditableActionCollection mapping)
        {
            actionsEditor = downActionEditorControl;
            this.mapping = mapping;
            if (singleActionList)
                if (mapping.ActionLists.Collection.ContainsKey(ActionListCollection.ActionListType.SinglePress))
                {
                    mapping.ActionLists.Collection.TryGetValue(ActionListCollection.ActionListType.SinglePress, out actionsPress);
                    actionsRelease = new ActionList();
                }
                else
                {
                    ActionList tmpPressActions;
                    mapping.ActionLists.Collection.TryGetValue(ActionListCollection.ActionListType.Press, out tmpPressActions);
                    ActionList tmpReleaseActions;
                    mapping.ActionLists.Collection.TryGetValue(ActionListCollection.ActionListType.Release, out tmpReleaseActions);

                    actionsPress = new ActionList();
                    actionsPress.AddRange(tmpPressActions);
                    actionsPress.AddRange(tmpReleaseActions);
                    actionsRelease = new ActionList();
                }
            else
            {
                if (mapping.ActionLists.Collection.ContainsKey(ActionListCollection.ActionListType.SinglePress))
                {
                    ActionList tmpPressActions;
                    mapping.ActionLists.Collection.TryGetValue(ActionListCollection.ActionListType.SinglePress, out tmpPressActions);
                    actionsPress = tmpPressActions;
                    actionsRelease = new ActionList();
                }
                else
                {
                    mapping.ActionLists.Collection.TryGetValue(ActionListCollection.ActionListType.Press, out actionsPress);
                    mapping.ActionLists.Collection.TryGetValue(ActionListCollection.ActionListType.Release, out actionsRelease);
                }
            }
            triggerName.Text = mapping.Name;
            tooltipTb.Text = mapping.ToolTip;

            fontFamily = mapping.FontFamily;
            fontSize = mapping.FontSize;
            fontStyle = mapping.FontStyle;
            // Any weight other than Normal is shown as Bold.
            fontWeight = mapping.FontWeight == FontWeightEnum.Normal ? FontWeights.Normal : FontWeights.Bold;

            keyColor = mapping.BackgroundColor;
            textColor = mapping.ForeColor;

            this.KeyColorPicker.CurrentColor = new SolidColorBrush(GuiManager.ColorFromWF(keyColor));
            this.TextColorPicker.CurrentColor = new SolidColorBrush(GuiManager.ColorFromWF(textColor));


            // The third argument asks the editor to show separate press and release lists only in
            // two-list mode.
            actionsEditor.ShowActionList(actionsPress, actionsRelease, !singleActionList);
            this.ShowControl(actionsEditor as UIElement);
            this.RefreshSaveCloseButtons();
            // Cleared last because the loading steps above go through RefreshSaveCloseButtons,
            // which sets it to true.
            this.IsEdited = false;
        }
        /// <summary>
        /// Toggles visibilities of requested UIElement and closes all other UIElements
        /// </summary>
        /// <param name="docker"></param>
        private void ShowControl(UIElement docker)
        {
            foreach (UIElement c in editorViewBox.Children)
                c.Visibility = Visibility.Hidden;

            // Removing first keeps the editor from being added twice and makes it the last child.
            editorViewBox.Children.Remove(docker);
            editorViewBox.Children.Add(docker);
            docker.Visibility = Visibility.Visible;
        }

        private void triggerEditor_OnStateChange(object sender, EventArgs e)
        {
            RefreshSaveCloseButtons();
        }

        private void actionsEditor_OnStateChange(object sender, EventArgs e)
        {
            RefreshSaveCloseButtons();
        }
        /// <summary>
        /// Tells whether the actions editor is in a state that can be saved.
        /// </summary>
        /// <returns></returns>
        public bool IsValidSaveState()
        {
            if (actionsEditor == null)
                return false;

            if (!actionsEditor.IsValidSaveState())
                return false;

            return true;
        }
        private void RefreshSaveCloseButtons()
        {
            RefreshSaveCloseButtons(EventArgs.Empty);
        }

        /// <summary>
        /// Fires OnEdit after every change, even when the name or action lists are not valid. The
        /// event args are passed on so a caller can tell a reset edit apart from a normal one.
        /// </summary>
        private void RefreshSaveCloseButtons(EventArgs e)
        {
            if (actionsEditor.IsValidSaveState())
                IsValidName();

            IsEdited = true;
            firstOnEdit = true;
            if (!ignoreFireOnEdit)
                FireOnEdited(e);

        }

        /// <summary>
        /// Public so code outside the control can raise OnEdit with its own event args.
        /// </summary>
        public void FireOnEdited(EventArgs e)
        {
            if (OnEdit != null)
                OnEdit(this, e);
        }
        private bool IsValidName()
        {
            return (triggerName.Text != "");
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnClose != null)
                OnClose(this, EventArgs.Empty);
        }

        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnReset != null)
                OnReset(this, e);
            // The reset args let OnEdit listeners tell this edit apart from a normal change.
            FireOnEdited(new EditorIsResetEventArgs());
            resetBtn.IsEnabled = false;
        }

        /// <summary>
        /// Only the action lists depend on a valid editor state; name, tooltip, font and colours
        /// are written back even when it is not valid.
        /// </summary>
        public void SaveData()
        {
            if (IsValidSaveState())
            {
                ActionList pressActions, releaseActions;
                actionsEditor.Save(out pressActions, out releaseActions);
                // In single-list mode the editor's press and release lists are merged, press
                // first, into SinglePress, and any Press and Release entries are removed. In
                // two-list mode the reverse happens, so only one layout is stored.
                if (singleActionList)
                {
                    ActionList combinedActionList = new ActionList();
                    combinedActionList.AddRange(pressActions);
                    combinedActionList.AddRange(releaseActions);
                    actionsPress = combinedActionList;
                    actionsRelease = new ActionList();

                    mapping.ActionLists.Collection[ActionListCollection.ActionListType.SinglePress] = combinedActionList;
                    mapping.ActionLists.Collection.Remove(ActionListCollection.ActionListType.Press);
                    mapping.ActionLists.Collection.Remove(ActionListCollection.ActionListType.Release);
                }
                else
                {
                    mapping.ActionLists.Collection[ActionListCollection.ActionListType.Press] = pressActions;
                    mapping.ActionLists.Collection[ActionListCollection.ActionListType.Release] = releaseActions;
                    mapping.ActionLists.Collection.Remove(ActionListCollection.ActionListType.SinglePress);
                    actionsPress = pressActions;
                    actionsRelease = releaseActions;
                }
            }
            mapping.Name = triggerName.Text;
            // A tooltip of only whitespace is stored as null; any other text is kept untrimmed, so
            // " hi " stays " hi ".
            mapping.ToolTip = tooltipTb.Text.Trim() != "" ? tooltipTb.Text : null;
            mapping.FontFamily = fontFamily;
            mapping.FontSize = fontSize;
            mapping.FontStyle = fontStyle;
            // Weights other than Normal, such as SemiBold, are stored as Bold.
            mapping.FontWeight = fontWeight == FontWeights.Normal ? FontWeightEnum.Normal : FontWeightEnum.Bold;
            mapping.BackgroundColor = keyColor;
            mapping.ForeColor = textColor;
            IsEdited = false;
        }

        /// <summary>
        /// Opens the colour dialog for the key background. The colour changes only when ShowDialog
        /// returns true; on cancel nothing changes.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Samples.CustomControls.ColorPickerDialog cpd = new Microsoft.Samples.CustomControls.ColorPickerDialog();
            cpd.StartingColor = GuiManager.ColorFromWF(keyColor);
            bool? result = cpd.ShowDialog();
            if (result.HasValue && result.Value)
            {
                keyColor = GuiManager.ColorFromWPF(cpd.SelectedColor);
                RefreshSaveCloseButtons();
            }
        }


        /// <summary>
        /// Opens the font dialog seeded with the current font. Any exception, for example while
        /// building a FontFamily from a name, is logged instead of thrown.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FontDialogWPF.FontChooser fd = new FontDialogWPF.FontChooser();
                fd.SelectedFontFamily = new FontFamily(fontFamily.Name);
                fd.SelectedFontSize = fontSize;
                fd.SelectedFontStyle = GuiManager.FontStyleFromWF(fontStyle);
                fd.SelectedFontWeight = fontWeight;
                var result = fd.ShowDialog();
                if (result == true && result.HasValue)
                {
                    fontFamily = new System.Drawing.FontFamily(fd.SelectedFontFamily.ToString());
                    // Sizes below the lower bound are raised to 7.9998 and sizes above the upper
                    // bound are lowered to 23.9994, with a warning. For example, 30 becomes
                    // 23.9994 and 5 becomes 7.9998.
                    if (fd.SelectedFontSize < 7.9998 || fd.SelectedFontSize > 24.001199999999997)
                    {
                        if (fd.SelectedFontSize < 7.9998)
                            fontSize = 7.9998;
                        else if (fd.SelectedFontSize > 23.999399999999998)
                            fontSize = 23.999399999999998;
                        else
                            fontSize = 15.9996;
                        WPFMessageBox.Show(GuiManager.GetMainGuiFromInstance(), "ENGINE", "Font size must be between 6 - 18", IxreRia.Utils.WPFMessageBoxButtons.OK, IxreRia.Utils.WPFMessageBoxImage.Warning);
                    }
                    else
                    {
                        fontSize = fd.SelectedFontSize;
                    }
                    fontStyle = GuiManager.FontStyleFromWPF(fd.SelectedFontStyle);
                    fontWeight = fd.SelectedFontWeight;
                    RefreshSaveCloseButtons();

                }
            }
            catch (Exception ex)
            {
                Utilities.LogWriter.LogSystem(ex.ToString());
            }
        }
        /// <summary>
        /// Same flow as the key colour dialog, but it sets the text colour.
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Samples.CustomControls.ColorPickerDialog cpd = new Microsoft.Samples.CustomControls.ColorPickerDialog();
            cpd.StartingColor = GuiManager.ColorFromWF(textColor);
            bool? result = cpd.ShowDialog();
            if (result.HasValue && result.Value)
            {
                textColor = GuiManager.ColorFromWPF(cpd.SelectedColor);
                RefreshSaveCloseButtons();
            }
        }

        private void downActionEditorControl_OnStateChange(object sender, EventArgs e)
        {
            // Passes the editor's own event args on, unlike the other handlers, which send
            // EventArgs.Empty.
            RefreshSaveCloseButtons(e);
        }

        private void upActionEditorControl_OnStateChange(object sender, EventArgs e)
        {
            RefreshSaveCloseButtons();
        }

        private void triggerName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The sender passed on is the text box, not this control.
            if (OnNameEdit != null && !ignoreFireOnEdit)
                OnNameEdit(sender, e);
            RefreshSaveCloseButtons();
        }

        internal System.Collections.ObjectModel.Collection<ResourceDictionary> GetMergedDicts()
        {
            return this.Resources.MergedDictionaries;
        }

        /// <summary>
        /// An event that we can send to mark passed in event as resetting
        /// </summary>
        public class EditorIsResetEventArgs : EventArgs
        {
            public EditorIsResetEventArgs()
            {
            }
        }

        /// <summary>
        /// Searches the logical tree depth-first and returns the first element that has focus or
        /// holds keyboard focus. Children that are not UIElements are skipped, and it returns null
        /// when nothing is found. Because IsKeyboardFocusWithin is checked before the recursion,
        /// the root is returned whenever keyboard focus is anywhere below it.
        /// </summary>
        public static object FindFocused(UIElement element)
        {
            if (element.IsFocused) return element;
            if (element.IsKeyboardFocused) return element;
            if (element.IsKeyboardFocusWithin) return element;

            foreach (object child in LogicalTreeHelper.GetChildren(element))
            {
                if (!(child is UIElement)) continue;
                object result = FindFocused((UIElement)child);
                if (result != null) return result;
            }
            return null;
        }


        /// <summary>
        /// Makes the combined action editor ignore focus requests for now. The flag is cleared only
        /// after two nested SystemIdle dispatcher passes, so requests already queued during
        /// deactivation are still ignored.
        /// </summary>
        internal void Deactivate()
        {
            if (actionsEditor is CombinedActionEditorControl)
            {
                CombinedActionEditorControl actionlist = (CombinedActionEditorControl)actionsEditor;
                actionlist.SetIgnoreFocusRequest(true);
                this.Dispatcher.BeginInvoke((System.Action)delegate
                {
                    this.Dispatcher.BeginInvoke(new System.Action(delegate
                    {
                        actionlist.SetIgnoreFocusRequest(false);
                    }), System.Windows.Threading.DispatcherPriority.SystemIdle, null);
                }, System.Windows.Threading.DispatcherPriority.SystemIdle, null);
            }
        }

        private void defaultBtn_Click(object sender, RoutedEventArgs e)
        {
            // OnEdit is raised before OnDefault, with the routed click args.
            FireOnEdited(e);
            if (OnDefault != null)
                OnDefault(this, e);
        }

        /// <summary>
        /// Handles the inline picker; unlike the dialogs it applies each change at once.
        /// </summary>
        private void KeyColorPicker_ColorChange(object sender, EventArgs e)
        {
            this.keyColor = GuiManager.ColorFromWPF(this.KeyColorPicker.CurrentColor.Color);
            this.RefreshSaveCloseButtons();
        }

        private void TextColorPicker_ColorChange(object sender, EventArgs e)
        {
            this.textColor = GuiManager.ColorFromWPF(this.TextColorPicker.CurrentColor.Color);
            this.RefreshSaveCloseButtons();
        }
    }
}
