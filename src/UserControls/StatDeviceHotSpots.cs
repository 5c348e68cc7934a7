/*
 * An observable list of StatHotSpot items whose newest instance is kept in the static Instance
 * field. ManualUpdate wraps a Hotspot and appends it; if that fails, it logs, shows a message and
 * returns null.
 */
namespace BrateNix.UserControls
{
	using System;
	using System.Collections.ObjectModel;
	using System.Windows;
	using IxreRia.BLManager;
	using IxreRia.BLManager.Entities;
	using Utilities;
	using Localization;
	public class StatDeviceHotSpots : ObservableCollection<StatHotSpot>
	{
		public static StatDeviceHotSpots Instance;
		
		public StatDeviceHotSpots()
		{
			Instance = this;
			Update();
		}
		
		private void Update()
		{
			this.Clear();
		}
		
		public StatHotSpot ManualUpdate(Hotspot m)
		{
			StatHotSpot s = null;
			try
			{
				s = new StatHotSpot(m);
				this.Add(s);
			}
			catch (Exception ex)
			{
				LogWriter.LogSystem(ex.ToString());
				MessageBox.Show(new LString("{d2492136-4b00-4264-8cb7-a61803537fc0}", "No Such Mapping").Translated);
			}
			return s;
		}
	}	
}
