using System.Windows;
using System.Windows.Controls.Primitives;

namespace BrateNix.Free
{
	/// <summary>
	/// Thumb control with configurable Fill color dependency property
	/// </summary>
	public class ColoredThumb : Thumb
	{
		#region Dependency Properties
		/// <summary>
		/// Fill color
		/// </summary>
		public static readonly DependencyProperty FillProperty =
				DependencyProperty.Register("Fill", typeof(System.Windows.Media.Brush), typeof(ColoredThumb),
				new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White)));

		/// <summary>
		/// Fill color wrapper
		/// </summary>
		public System.Windows.Media.Brush Fill
		{
			// The default white brush is one instance shared by every thumb that does not set
			// Fill.
			get { return (System.Windows.Media.Brush)GetValue(FillProperty); }
			set { SetValue(FillProperty, value); }
		}
		#endregion
	}
}
