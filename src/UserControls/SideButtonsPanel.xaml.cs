/*
 * Shows a strip of rotated buttons, one per docked user control, along the left or right edge.
 * Hover and click on a button are re-raised as this panel's own events for the owner to handle.
 * AddPanel creates each button and tags it with its control, and RemovePanel finds a button by
 * that tag and hides the strip once it is empty. A caption is a DockPane's Tytle when set, else
 * the control's Name, and on a language change only the most recently added button is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for SideButtonsPanel.xaml
    /// </summary>
    public partial class SideButtonsPanel : UserControl
    {
        /// <summary>
        /// Set by each AddPanel call and not cleared by RemovePanel or RemoveAllPanels.
        /// </summary>
        private UserControl _currentUserControl;
        private Button _button;
        public SideButtonsPanel(Dock d)
        {
            InitializeComponent();
            Localization.Translator.LanguageChanged +=
                new EventHandler(OnTranslatorLanguageChanged);
            // Left docking puts the wider 6-pixel margin on the right and uses the left-hand
            // border style; any other Dock value gets the mirrored margin and the right-hand
            // style.
            if(d == Dock.Left)
            {
                st.Margin = new Thickness(2, 0, 6, 0);
                ButtonsBorder.SetResourceReference(FrameworkElement.StyleProperty, "ButtonSlideBorderL");

            }
            else
            {
                st.Margin = new Thickness(6, 0, 2,0);
                ButtonsBorder.SetResourceReference(FrameworkElement.StyleProperty, "ButtonSlideBorderR");
            }
        }

        private void OnTranslatorLanguageChanged(object sender, EventArgs e)
        {
            if(_currentUserControl == null)
            {
                return;
            }
            // Same caption rule as in AddPanel, applied to the last added control and its button.
            if (_currentUserControl is DockPane && ((DockPane)_currentUserControl).Tytle != null)
            {
                _button.Content = ((DockPane)_currentUserControl).Tytle;
            }
            else
            {
                _button.Content = _currentUserControl.Name;
            }
        }

        public void AddPanel(UserControl ui)
        {
            _currentUserControl = ui;
            _button = new Button();
            // As a layout transform the rotation is applied before layout, so the button is
            // measured in its turned shape and its text runs down the strip.
            _button.LayoutTransform = new RotateTransform(90);
            if (ui is DockPane && ((DockPane)ui).Tytle != null)
            {
                _button.Content = ((DockPane) ui).Tytle;
            }
            else
            {
                _button.Content = ui.Name;
            }
            // RemovePanel finds this button again by comparing the Tag to the control by
            // reference.
            _button.Tag = ui;
            _button.SetResourceReference(FrameworkElement.StyleProperty, "ButtonDot");
            _button.Margin = new Thickness(0,10,0,10);
            
            // These handlers raise OnBtnMouseEnter, OnBtnMouseLeave and OnBtnClick directly, so
            // each needs a subscriber before the button is used.
            _button.MouseEnter += new System.Windows.Input.MouseEventHandler(b_MouseEnter);
            _button.MouseLeave += new System.Windows.Input.MouseEventHandler(b_MouseLeave);
            _button.Click += new RoutedEventHandler(b_Click);

            st.Children.Add(_button);
            // Shown on every add, which undoes the Hidden set by RemoveAllPanels.
            st.Visibility = Visibility.Visible;
        }

        private void b_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            OnBtnMouseLeave(sender, new EventArgs());
        }

        private void b_Click(object sender, RoutedEventArgs e)
        {
            Button btnActive = (Button)sender;
            // Unhooked only on the clicked button and never hooked again here, so that button
            // raises no further OnBtnMouseLeave.
            btnActive.MouseLeave -= b_MouseLeave;
            OnBtnClick(sender, new EventArgs());
        }

        private void b_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            OnBtnMouseEnter(sender, new EventArgs());
        }

        public event EventHandler OnBtnMouseEnter;

        public event EventHandler OnBtnMouseLeave;

        public event EventHandler OnBtnClick;

        /// <summary>
        /// An unknown ui removes nothing; when the last button goes, RemoveAllPanels hides the
        /// strip.
        /// </summary>
        public void RemovePanel(UserControl ui)
        {
            // Every child is a Button from AddPanel. A button matches when its Tag is ui.
            foreach (Button c in st.Children)
            {
                if (c.Tag == ui)
                {
                    st.Children.Remove(c);
                    // Leaving the loop right after Remove stops the foreach from moving on over
                    // the collection it just changed, and only the first match is removed.
                    break;
                }
            }
            if(st.Children.Count == 0)
            {
                RemoveAllPanels();   
            }
        }

        public void RemoveAllPanels()
        {
            st.Children.Clear();
            // Hidden rather than Collapsed, so the strip keeps its layout space.
            st.Visibility = Visibility.Hidden;
        }
    }
}
