/*
 * An empty user control whose constructor only loads its XAML content.
 */
namespace BrateNix.UserControls
{
	using System.Windows.Controls;

	public partial class UserControl1 : UserControl
	{
		public UserControl1()
		{
			InitializeComponent();
		}
	}
}
