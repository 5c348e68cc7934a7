/*
 * Hosts one user control in row 1, column 0 of its container. AddPanel replaces any earlier
 * control and unchecks the pin. A click on the pin checkbox is passed on as OnPinPanel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.UserControls
{
	/// <summary>
	/// Логика взаимодействия для leftSlidePanel.xaml
	/// </summary>
	public partial class leftSlidePanel : UserControl
	{
		public event EventHandler OnPinPanel;

		UserControl userPanel = null;

		public leftSlidePanel()
		{
			InitializeComponent();
		}

		public void AddPanel(UserControl uc)
		{
			RemovePanel();
			userPanel = uc;
			this.mainContainer.Children.Add(userPanel);
			Grid.SetRow(userPanel,1);
			Grid.SetColumn(userPanel, 0);
			this.cbPin.IsChecked = false;
		}

		public void RemovePanel()
		{
			// The control is detached only if it is still a child; the reference is cleared either
			// way.
			if (userPanel != null && this.mainContainer.Children.Contains(userPanel))
			{
				this.mainContainer.Children.Remove(userPanel);
			}
			userPanel = null;
		}

		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			OnPinPanel(sender, new EventArgs());
		}
	}
}
