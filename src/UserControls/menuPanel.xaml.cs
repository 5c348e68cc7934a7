/*
 * Shows a box whose fill starts as AntiqueWhite and can be replaced through the write-only
 * BoxColor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrateNix.UserControls
{
	/// <summary>
	/// Логика взаимодействия для menuPanel.xaml
	/// </summary>
	public partial class menuPanel : UserControl
	{
		public menuPanel()
		{
			InitializeComponent();
			BoxColor = System.Windows.Media.Brushes.AntiqueWhite;
		}

		public Brush BoxColor
		{
			set { box.Fill = value; }
		}
	}
}
