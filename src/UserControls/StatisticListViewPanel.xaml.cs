/*
 * A list panel whose items come from the StatDeviceHotSpots collection held by the
 * StatDeviceHotSpotList ObjectDataProvider resource. InitProfile empties that collection and
 * refreshes the list box. SelectKey selects an item by index.
 */
namespace BrateNix.UserControls
{
	using System;
	using BrateNix.UserControls;
	using System.Drawing.Design;
	
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using IxreRia.BLManager.Entities;
	using Utilities;
	using System.Windows.Resources;
	using System.Windows.Input;
	
	public partial class StatisticListViewPanel : UserControl
	{
		internal ObjectDataProvider StatDeviceHotSpotList => (ObjectDataProvider)Resources["StatDeviceHotSpotList"];

		public event EventHandler OnHotSpotSelected;
		public StatisticListViewPanel()
		{
			this.InitializeComponent();
		}
		
		public void InitProfile(MasterProfile p)
		{
			//Clear old
			if (p != null)
			{
				// The profile is checked only for null; its contents are not read, and the shared
				// collection is emptied.
				StatDeviceHotSpots sdhs = (StatDeviceHotSpots)this.StatDeviceHotSpotList.Data;
				sdhs.Clear();
				this.listboxsas.Items.Refresh();
			}
		}
		
		private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
		{
		}
		
		private void keylist_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}
		public void SelectKey(int i)
		{
			// An index of -1 clears the selection.
			this.listboxsas.SelectedIndex = i;
		}
	}
}
