/*
 * A panel of class pictures: releasing the left mouse button on one raises OnSelectClass with the
 * matching D3Class value. The value is passed in the sender slot, and the event args are null, so
 * subscribers must read the class from sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for SelectClassPanel.xaml
    /// </summary>
    public partial class SelectClassPanel : UserControl
    {
        #region Fields
        #endregion

        #region Events
        /// <summary>
        /// Handlers receive a D3Class as sender and null args, so they cast sender rather than
        /// inspecting the EventArgs.
        /// </summary>
        public event EventHandler OnSelectClass;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public SelectClassPanel()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods (event handlers)

        private void PART_Wizard_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Each of the five handlers follows this pattern and differs only in the D3Class value
            // it passes.
            this.OnSelectClass(D3Class.Wizard, null);
        }

        private void PART_WitchDoctor_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.OnSelectClass(D3Class.WitchDoctor, null);
        }

        private void PART_DemonHunter_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.OnSelectClass(D3Class.DemonHunter, null);
        }

        private void PART_Barbarian_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.OnSelectClass(D3Class.Barbarian, null);
        }

        private void PART_Monk_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.OnSelectClass(D3Class.Monk, null);
        }
        #endregion
    }
}
