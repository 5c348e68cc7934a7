/*
 * A control that hosts four action-list editors (keypress macro, launch application, text macro,
 * disable key), switches between them through the editMode combo box and passes IActionListEditor
 * calls to the visible one. Combo item i matches names[i], because UpdateComboBox fills both from
 * the same enumeration of the dictionary. ShowActionList stores clones of the incoming lists and
 * picks an editor, either from the list's LastEditorIndex or from its content. Save writes that
 * index back, and falls back to the stored clones when the editor returns null. The isUpdating
 * flag tells editMode_SelectionChanged to ignore selection changes made in code.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxreRia.Actions;
using Localization;
using System.Windows.Media;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    /// <summary>
    /// Interaction logic for CombinedActionEditorControl.xaml
    /// </summary>
    public partial class CombinedActionEditorControl : UserControl, IActionListEditor
    {
        #region Private subclasses
        /// <summary>
        /// A combo entry that joins a dictionary key, its translatable label and the editor
        /// control. The combo box shows ToString, which is the cached translated text.
        /// </summary>
        private class ComboItemContent
        {

            private string _translation;
            
            #region Constructor
            public ComboItemContent(string key, LString translation, IActionListEditor control)
            {
                Key = key;
                Translation = translation;
                UserControl = control;
                ResetTranslation();
            }
            #endregion

            #region Properties
            public string Key { get; private set; }
            private LString Translation { get; set; }
            public IActionListEditor UserControl { get; private set; }
            #endregion

            #region Overrides
            public override string ToString()
            {
                return this._translation;
            }
            #endregion

            #region Methods

            public void ResetTranslation()
            {
                // Uses the key as the label when no LString was given.
                this._translation = this.Translation != null ? this.Translation.Translated : this.Key;
            }

            #endregion

        }
        #endregion

        #region Public enums
        /// <summary>
        /// Save stores these values in ActionList.LastEditorIndex, and ShowCorrectEditor reads them
        /// back. Any other stored value maps to no editor, so the choice is then made from the
        /// list's content.
        /// </summary>
        public enum Editors 
        {
            disableKeyEditor = 1,
            singleProgramEditor = 2,
            keySequenceEditor = 3,
            clipboardEditor = 4
        }

        #endregion

        #region Fields

        /// <summary>
        /// Keyed by the editor name fields below; each value's control is also a child of
        /// bottomDockPanel.
        /// </summary>
        private readonly Dictionary<string, ComboItemContent> nameUserControlToDisplay = new Dictionary<string, ComboItemContent>();

        /// <summary>
        /// Lines up with the editMode items by index; editMode_SelectionChanged and
        /// ShowEditorByName both rely on names[i] being the key of item i.
        /// </summary>
        private readonly List<string> names = new List<string>();

        private string disableKeyEditorName = "Disable Key";
        private string singleProgramEditorName = "Launch Application";
        private string clipboardEditorName = "Text macro";
        /// <summary>
        /// These strings are both the dictionary keys and the values GetEditorIndex compares
        /// against, so changing one after construction would stop lookups from matching.
        /// </summary>
        public string KeySequenceEditorName = "Keypress Macro";

        /// <summary>
        /// Every delegated IActionListEditor call goes to this editor; it is reassigned whenever
        /// DisplayComponent shows another one.
        /// </summary>
        private IActionListEditor currentEditor;

        /// <summary>
        /// While true, editMode_SelectionChanged returns at once, so code-driven selection neither
        /// swaps nor clears editors.
        /// </summary>
        private bool isUpdating = false;

        #endregion

        public event EventHandler<KeyboardRecorderControl.DisableCustomMappingEventArgs> OnRequestDisableCustomMapping;

        #region Constructors
        public CombinedActionEditorControl()
        {
            this.InitializeComponent();
            Translator.LanguageChanged += new EventHandler(OnTranslatorLanguageChanged);

            KeyboardRecorderControl c = new KeyboardRecorderControl();
            
            nameUserControlToDisplay.Add(KeySequenceEditorName, new ComboItemContent(KeySequenceEditorName, 
                        new LString("{da9e0005-6746-469e-834e-ffb03c4a7fc4}", "Keypress Macro"), c));

            nameUserControlToDisplay.Add(singleProgramEditorName,
                new ComboItemContent(singleProgramEditorName, 
                        new LString("{8be8cbcf-0f33-40b3-89d4-672b7e59f9ec}", "Launch Application"), new SingleApplicatonLaunchControl()));
            
            nameUserControlToDisplay.Add(clipboardEditorName,
                new ComboItemContent(clipboardEditorName, 
                        new LString("{bef95eb8-7b14-4eb9-b565-d2b8e3dfd82c}", "Text Macro"), new ClipboardActionControl()));

            nameUserControlToDisplay.Add(disableKeyEditorName,
                new ComboItemContent(disableKeyEditorName, 
                        new LString("{336016f4-ecb2-46c2-a738-846b37b42b4b}", "Disable Key"), new DisableKeyControl()));
            
            // The first fill runs under isUpdating and with appendDockPanel true, so each editor
            // control is added to the dock panel exactly once.
            isUpdating = true;
            this.UpdateComboBox(true);
            isUpdating = false;
            this.HideAll();
            // isUpdating is already cleared here, so this selection runs editMode_SelectionChanged
            // and shows the first entry's editor. After that, currentEditor is pointed at the
            // keypress editor directly.
            editMode.SelectedIndex = 0;
            this.currentEditor = nameUserControlToDisplay[KeySequenceEditorName].UserControl;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// For each entry this refreshes the label, adds a combo item, hooks the editor's
        /// OnStateChange and appends its key to names. A WPF element can have only one parent
        /// panel, so the controls are added to bottomDockPanel only when appendDockPanel is true.
        /// </summary>
        private void UpdateComboBox(bool appendDockPanel)
        {
            foreach (ComboItemContent content in nameUserControlToDisplay.Values)
            {
                content.ResetTranslation();
                ComboBoxItem item = new ComboBoxItem();
                item.Content = content;
                editMode.Items.Add(item);
                content.UserControl.OnStateChange += this.CombinedActionEditorControl_OnStateChange;
                names.Add(content.Key);
                if (appendDockPanel)
                {
                    bottomDockPanel.Children.Add(content.UserControl as UserControl);
                }
                
            }
        }

        private void OnTranslatorLanguageChanged(object sender, EventArgs e)
        {
            // The items are rebuilt under isUpdating and the old index is restored afterwards, so
            // a language change relabels the entries without switching or clearing the editor.
            int indexKeep = editMode.SelectedIndex;
            this.isUpdating = true;
            editMode.Items.Clear();
            this.UpdateComboBox(false);
            editMode.SelectedIndex = indexKeep;
            this.isUpdating = false;
        }

        void CombinedActionEditorControl_OnStateChange(object sender, EventArgs e)
        {
            // Forwards a child editor's change with that child as sender.
            this.FireStateCange(sender, e);
        }

        private void FireStateCange(object sender, EventArgs e)
        {
            if (OnStateChange != null)
            {
                OnStateChange(sender, e);
            }
        }

        private void HideAll()
        {
            foreach (ComboItemContent component in nameUserControlToDisplay.Values)
	        {
                (component.UserControl as UserControl).Visibility = Visibility.Collapsed;
	        }
        }

        /// <summary>
        /// Set through SetIgnoreFocusRequest. It is checked before the focus call is queued and
        /// again inside it, so a request made in between still stops the focus.
        /// </summary>
        bool ignoreFocus = false;
        
        /// <summary>
        /// Hides every editor and then shows the given one. Removing and re-adding it moves it to
        /// the end of bottomDockPanel's children.
        /// </summary>
        private void DisplayComponent(UserControl component, bool transferLastAction)
        {
            this.HideAll();
	        this.clearBtn1.Visibility = Visibility.Collapsed;
            this.bottomDockPanel.Children.Remove(component);
            this.bottomDockPanel.Children.Add(component);
            component.Visibility = Visibility.Visible;
            component.VerticalAlignment = VerticalAlignment.Top;
            component.HorizontalAlignment = HorizontalAlignment.Stretch;
            // The clearBtn1 button appears only while the text macro editor is shown.
            ClipboardActionControl clipContr = component as ClipboardActionControl;
            if (clipContr != null)
            {
                clearBtn1.Visibility = Visibility.Visible;
            }
            this.currentEditor = component as IActionListEditor;
            if (!ignoreFocus)
            {
                // The focus call is queued at SystemIdle, the lowest dispatcher priority, so it
                // runs after pending layout and rendering work.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
                {
                    if (!ignoreFocus)
                    {
                        this.currentEditor.SetInitialFocus();
                    }
                }
                ));
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// These are the lists used by Save when the editor returns null, and the input to the
        /// advanced dialog opened by editBtn_Click.
        /// </summary>
        private ActionList lastValidActionsPress;
        private ActionList lastValidActionsRelease;
        private bool lastDoubleAction;
        #endregion
      
        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
            // A null list stays null; any other list is stored as its Clone result.
            this.lastValidActionsPress = actionsPress == null ? null : actionsPress.Clone();
            this.lastValidActionsRelease = actionsRelease == null ? null : actionsRelease.Clone();
            this.lastDoubleAction = doubleAction;

            this.externalUpdate = true;
            this.ShowCorrectEditor(this.lastValidActionsPress);
            this.externalUpdate = false;

            // The chosen editor receives the caller's lists, not the stored clones.
            this.currentEditor.ShowActionList(actionsPress, actionsRelease, doubleAction);
            // editBtn shows only for the keypress editor; Hidden keeps its layout space.
            this.editBtn.Visibility = this.editMode.SelectedIndex == this.names.IndexOf(this.KeySequenceEditorName) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// The checks run in this order: a null list leaves the current editor in place; a stored
        /// LastEditorIndex of 1 to 4 comes next; then a single ExternalAction picks launch
        /// application and a single ClipboardAction picks text macro; any other non-empty list
        /// picks keypress; an empty list picks disable key. For example, one ClipboardAction with
        /// LastEditorIndex 3 opens the keypress editor.
        /// </summary>
        private void ShowCorrectEditor(ActionList actions)
        {
            if (actions == null)
            {
                return;
            }
            string editor = this.GetEditorByIndex(actions.LastEditorIndex);
            if (editor != null)
            {
                this.ShowEditorByName(editor);
                return;
            }
            if (actions.Count > 0)
            {
                if (actions.Count == 1)
                {
                    if (actions[0] is ExternalAction)
                    {
                        this.ShowEditorByName(this.singleProgramEditorName);
                        return;
                    }
                    if (actions[0] is ClipboardAction)
                    {
                        this.ShowEditorByName(this.clipboardEditorName);
                        return;
                    }
                }
                if (this.editMode.SelectedIndex == this.names.IndexOf(this.disableKeyEditorName))
                {
                    this.ShowEditorByName(this.KeySequenceEditorName);
                    return;
                }
                this.ShowEditorByName(this.KeySequenceEditorName);
                return;
            }
            this.ShowEditorByName(this.disableKeyEditorName);
        }

        private string GetEditorByIndex(int index)
        {
            switch (index)
            {
                case (int)Editors.disableKeyEditor: return this.disableKeyEditorName;
                case (int)Editors.keySequenceEditor: return this.KeySequenceEditorName;
                case (int)Editors.singleProgramEditor: return this.singleProgramEditorName;
                case (int)Editors.clipboardEditor: return this.clipboardEditorName;
            }
            return null;
        }

        /// <summary>
        /// An unknown name gives -1, which GetEditorByIndex maps back to null.
        /// </summary>
        private int GetEditorIndex(string name)
        {
            if (name == this.disableKeyEditorName)
            {
                return (int)Editors.disableKeyEditor;
            }
            if (name == this.KeySequenceEditorName)
            {
                return (int)Editors.keySequenceEditor;
            }
            if (name == this.singleProgramEditorName)
            {
                return (int)Editors.singleProgramEditor;
            }
            if (name == this.clipboardEditorName)
            {
                return (int)Editors.clipboardEditor;
            }
            return -1;
        }

        /// <summary>
        /// Unknown names are ignored. The selection is set under isUpdating so
        /// editMode_SelectionChanged does not clear the editor through ShowActionList(null, null,
        /// true), and the component is then shown directly.
        /// </summary>
        private void ShowEditorByName(string name)
        {
            int index = this.names.IndexOf(name);
            if (index < 0)
            {
                return;
            }
            this.isUpdating = true;
            this.editMode.SelectedIndex = index;
            this.isUpdating = false;
            this.DisplayComponent(this.nameUserControlToDisplay[name].UserControl as UserControl, false);
        }

        /// <summary>
        /// When both lists come back non-null, each is stamped with the selected entry's editor
        /// index and cloned as the new fallback. For example, with the keypress entry selected both
        /// lists get LastEditorIndex 3. If either list is null, clones of the last valid lists are
        /// returned instead.
        /// </summary>
        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            this.currentEditor.Save(out actionsPress, out actionsRelease);
            if (actionsPress != null && actionsRelease != null)
            {
                ComboBoxItem selectedItem = (ComboBoxItem)this.editMode.SelectedItem;
                int editorIndex = this.GetEditorIndex(((ComboItemContent)selectedItem.Content).Key);
                actionsPress.LastEditorIndex = editorIndex;
                actionsRelease.LastEditorIndex = editorIndex;

                this.lastValidActionsPress = actionsPress.Clone();
                this.lastValidActionsRelease = actionsRelease.Clone();
            }
            else
            {
                actionsPress = this.lastValidActionsPress.Clone();
                actionsRelease = this.lastValidActionsRelease.Clone();
            }
        }

        public event EventHandler OnStateChange;

        public bool IsValidSaveState()
        {
            return this.currentEditor.IsValidSaveState();
        }

        /// <summary>
        /// A user-driven switch shows the new editor, empties it, updates editBtn and raises
        /// OnStateChange with the combo box as sender.
        /// </summary>
        private void editMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.isUpdating)
            {
                return;
            }
            int idx = this.editMode.SelectedIndex;
            this.DisplayComponent(this.nameUserControlToDisplay[this.names[idx]].UserControl as UserControl, true);
            this.currentEditor.ShowActionList(null, null, true);
            this.editBtn.Visibility = this.editMode.SelectedIndex == this.names.IndexOf(this.KeySequenceEditorName) ? Visibility.Visible : Visibility.Hidden;
            this.FireStateCange(sender, e);
        }

        public bool IsDataValidForSwitching()
        {
            return this.currentEditor.IsDataValidForSwitching();
        }

        private void stackPanel2_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// Sets MinHeight and MaxHeight to the same value, which fixes every editor, visible or
        /// not, at the panel's current height.
        /// </summary>
        private void bottomDockPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            foreach (ComboItemContent content in this.nameUserControlToDisplay.Values)
            {
                (content.UserControl as UserControl).MinHeight = this.bottomDockPanel.ActualHeight;
                (content.UserControl as UserControl).MaxHeight = this.bottomDockPanel.ActualHeight;
            }
        }

        public void SetInitialFocus()
        {
            
        }

        bool externalUpdate = false;

        /// <summary>
        /// The dialog works on clones of the last valid lists and is modal under the host window.
        /// On OK it saves straight into the last valid fields, and ShowActionList then reshows them
        /// and picks the editor again; cancel changes nothing.
        /// </summary>
        private void editBtn_Click(object sender, RoutedEventArgs e)
        {
            AdvancedWYSWYGDialog editor = new AdvancedWYSWYGDialog();
            
            editor.ShowActionList(this.lastValidActionsPress.Clone(), this.lastValidActionsRelease.Clone(), this.lastDoubleAction);

            editor.Owner = this.GetParentWindow(this.Parent as FrameworkElement);
            editor.ShowInTaskbar = false;
            bool? result = editor.ShowDialog();
            if (result.HasValue && result.Value == true)
            {
                editor.Save(out this.lastValidActionsPress, out this.lastValidActionsRelease);
                ShowActionList(this.lastValidActionsPress, this.lastValidActionsRelease, this.lastDoubleAction);
                this.OnStateChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Walks the logical Parent chain through FrameworkElement and returns null if the chain
        /// ends before a Window, which leaves the dialog without an owner.
        /// </summary>
        private Window GetParentWindow(FrameworkElement dependencyObject)
        {
            if (dependencyObject == null)
            {
                return null;
            }
            if (dependencyObject is Window)
            {
                return dependencyObject as Window;
            }
            return this.GetParentWindow(dependencyObject.Parent as FrameworkElement);
        }

        internal void SetIgnoreFocusRequest(bool ignoreFocus)
        {
            this.ignoreFocus = ignoreFocus;
        }

        private void clearBtn_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the keypress editor is current; clearBtn_Click1 does the same for the
            // text macro editor.
            KeyboardRecorderControl keybControle = this.currentEditor as KeyboardRecorderControl;
            if (keybControle != null)
            {
                keybControle.ClearButtonClick();
            }
        }

        private void clearBtn_Click1(object sender, RoutedEventArgs e)
        {
            ClipboardActionControl controller = this.currentEditor as ClipboardActionControl;
            if (controller != null)
            {
                controller.ClearAll();
            }
        }
    }
}
