/*
 * Holds at most one top and one bottom user control in two containers, each paired with a checkbox
 * that raises an unpin event for the owner. Adding to a slot first empties it, then shows the
 * container and its checkbox checked. The splitter is shown only when both slots are filled, and
 * removing either slot hides it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for SideMenuPanel.xaml
    /// </summary>
    public partial class SideMenuPanel : UserControl
    {
        /// <summary>
        /// Null marks an empty slot; the Add and Remove methods keep these fields in step with the
        /// containers' children.
        /// </summary>
        UserControl topPanel = null;
        UserControl bottomPanel = null;

        public SideMenuPanel()
        {
            InitializeComponent();
        }

        public void AddTopPanel(UserControl uc)
        {
            // Clearing first leaves one control in the container; it also hides the splitter,
            // which is shown again below if the bottom slot is filled.
            RemoveTopPanel();
            topPanel = uc;
            this.topContainer.Children.Add(topPanel);
            topContainer.Visibility = Visibility.Visible;
            cbTop.Visibility = Visibility.Visible;
            cbTop.IsChecked = true;
            if (bottomPanel != null)
                splitter.Visibility = Visibility.Visible;
        }

        public void RemoveTopPanel()
        {
            // The Contains check lets removal pass quietly when the slot is empty or the control
            // is no longer a child.
            if (topPanel != null && this.topContainer.Children.Contains(topPanel))
                this.topContainer.Children.Remove(topPanel);
            
            topPanel = null;
            topContainer.Visibility = Visibility.Hidden;
            cbTop.Visibility = Visibility.Hidden;
			splitter.Visibility = Visibility.Hidden;
		}
        public void AddBottomPanel(UserControl uc)
        {
            RemoveBottomPanel();
            bottomPanel = uc;
            this.bottomContainer.Children.Add(bottomPanel);
            bottomContainer.Visibility = Visibility.Visible;
            cbBot.Visibility = Visibility.Visible;
            cbBot.IsChecked = true;
            if (topPanel != null)
                splitter.Visibility = Visibility.Visible;
        }

        public void RemoveBottomPanel()
        {
            // Same guard as in RemoveTopPanel, for the bottom slot.
            if (bottomPanel != null && this.bottomContainer.Children.Contains(bottomPanel))
                this.bottomContainer.Children.Remove(bottomPanel);

            bottomPanel = null;
            bottomContainer.Visibility = Visibility.Hidden;
            cbBot.Visibility = Visibility.Hidden;
			splitter.Visibility = Visibility.Hidden;
		}
        
        private void CheckBox_Click_top(object sender, RoutedEventArgs e)
        {
            // Raised with the checkbox as sender, so the owner needs a subscriber on this event
            // before the user clicks.
            OnTopMenuUnpin(sender, new EventArgs());
        }

        public event EventHandler OnTopMenuUnpin;
        
        private void CheckBox_Click_bottom(object sender, RoutedEventArgs e)
        {
            // Same as the top checkbox; OnBottomMenuUnpin also needs a subscriber.
            OnBottomMenuUnpin(sender, new EventArgs());
        }

        public event EventHandler OnBottomMenuUnpin;
    }

}
