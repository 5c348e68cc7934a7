/*
 * Hosts one user control in row 1, column 1 of its container. AddPanel first removes any earlier
 * control.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.UserControls
{
	/// <summary>
	/// Логика взаимодействия для rightSlidePanel.xaml
	/// </summary>
	public partial class RightSlidePanel : UserControl
	{
		public event EventHandler OnPinPanel;

		UserControl userPanel = null;

		public RightSlidePanel()
		{
			InitializeComponent();
		}

		public void AddPanel(UserControl uc)
		{
			RemovePanel();
			userPanel = uc;
			this.mainContainer.Children.Add(userPanel);
			Grid.SetRow(userPanel,1);
			Grid.SetColumn(userPanel, 1);
		}

		public void RemovePanel()
		{
			// The control is removed only if it is still a child; the reference is cleared either
			// way, so a second call does nothing.
			if (userPanel != null && this.mainContainer.Children.Contains(userPanel))
			{
				this.mainContainer.Children.Remove(userPanel);
			}
			userPanel = null;
		}

		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{

		}
	}
}
