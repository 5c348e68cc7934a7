/*
 * List panel for custom triggers with add, remove and edit buttons. It stores the last selected
 * item and index from the list box and exposes them. It raises OnNewCustomAction,
 * OnRemoveCustomAction or OnEditCustomAction with itself as sender, so the host does the actual
 * work. Selecting an item also raises OnEditCustomAction while CanEdit is true.
 */
using System.Windows.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxreRia;
using IxreRia.BLManager.Entities;

namespace BrateNix.UserControls
{
    public partial class CustomTriggerPanel : UserControl
    {
        /// <summary>
        /// Looks up the list's data provider resource by key each time it is read.
        /// </summary>
        internal ObjectDataProvider CustomActionDataContext => (ObjectDataProvider)Resources["CustomActionDataContext"];

        public event EventHandler OnCustomActionChanged;
        private CustomActionItem selectedCustomActionItem;
        private int selectedIndex;
        public bool CanEdit = true;

        public CustomTriggerPanel()
        {
            InitializeComponent();
        }

        private void CustomActionPanelListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Also runs when the selection is cleared; the stored item is then null and the index is
        /// -1.
        /// </summary>
        private void CustomActionPanelListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lbox = (ListBox)sender;
            selectedCustomActionItem = (CustomActionItem)lbox.SelectedItem;
            selectedIndex = lbox.SelectedIndex;

            if (CanEdit)
                OnEditCustomAction(this, null);

        }

        /// <summary>
        /// Null when nothing is selected; otherwise the trigger held by the selected item.
        /// </summary>
        public CustomTrigger SelCustomAction
        {
            get
            {
                if (selectedCustomActionItem != null)
                {
                    return selectedCustomActionItem.CTrigger;
                }
                return null;
            }
        }

        public int SelIndex
        {
            get { return selectedIndex; }
        }

        /// <summary>
        /// The index goes to the list box without a range check. Since changing it raises
        /// SelectionChanged, this call can also raise OnEditCustomAction.
        /// </summary>
        public void SelectItem(int i)
        {
            if (CustomActionPanelListBox.Items.Count > 0)
                CustomActionPanelListBox.SelectedIndex = i;
        }

        public event EventHandler OnNewCustomAction;
        public event EventHandler OnRemoveCustomAction;
        public event EventHandler OnEditCustomAction;

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            OnNewCustomAction(this, null);
        }

        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            OnRemoveCustomAction(this, null);
        }

        private void EditCustomAction_Click(object sender, RoutedEventArgs e)
        {
            OnEditCustomAction(this, null);
        }

        private void CustomActionPanelListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            
        }

    }
}
