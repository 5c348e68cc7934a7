/*
 * A tips panel that shows a tip as plain text in rTextBox, from a string or from a Uri's string
 * form. Hyperlinks in it are opened by the shell through Process.Start with their absolute URI.
 */
namespace BrateNix.UserControls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Navigation;

	/// <summary>
	/// Interaction logic for TipsPanel.xaml
	/// </summary>
	public partial class TipsPanel : UserControl
	{
		public TipsPanel()
		{
			InitializeComponent();
		}
		
		public void NavigateToTip(string u)
		{
			rTextBox.Text=u;
		}
		public void NavigateToTip(Uri u)
		{
			// A null Uri throws here, because ToString is called on it.
			rTextBox.Text=u.ToString();
		}
		
		public void ClearNavigation(Uri u)
		{
		}
		
		public void SetBrowser(Uri u)
		{
		}
		
		private void goNavigateButton_Click(object sender, RoutedEventArgs e)
		{
			SetBrowser(new Uri("http://google.com"));
		}
		
		private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
			// Marking the event handled stops it from routing further after the shell has opened
			// the link.
			e.Handled=true;
		}
	}
}
