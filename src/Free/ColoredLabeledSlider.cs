using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BrateNix.Free
{
	/// <summary>
	/// Slider with configurable thumb fill color and side labels
	/// </summary>
	public class ColoredLabeledSlider : Slider
	{
		#region Dependency Properties
		/// <summary>
		/// Thumb fill color
		/// </summary>
		public static readonly DependencyProperty ThumbFillProperty =
				DependencyProperty.Register("ThumbFill", typeof(Brush), typeof(ColoredLabeledSlider),
				new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

		/// <summary>
		/// Left side label
		/// </summary>
		public static readonly DependencyProperty LeftSideLabelProperty =
				DependencyProperty.Register("LeftSideLabel", typeof(string), typeof(ColoredLabeledSlider),
				new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// Right side label
		/// </summary>
		public static readonly DependencyProperty RightSideLabelProperty =
				DependencyProperty.Register("RightSideLabel", typeof(string), typeof(ColoredLabeledSlider),
				new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// Left/Right Side labels
		/// </summary>
		public static readonly DependencyProperty IsShowingSideLabelsProperty =
				DependencyProperty.Register("IsShowingSideLabels", typeof(bool), typeof(ColoredLabeledSlider),
				new UIPropertyMetadata(false));
		#endregion

		#region  Dependency Property CLR Properties
		/// <summary>
		/// Thumb fill color Wrapper
		/// </summary>
		public Brush ThumbFill
		{
			// This class adds no behaviour of its own. These values take effect only where a style
			// or template binds to them.
			get { return (Brush)GetValue(ThumbFillProperty); }
			set { SetValue(ThumbFillProperty, value); }
		}

		/// <summary>
		/// Left Side label Wrapper
		/// </summary>
		public string LeftSideLabel
		{
			// Defaults are an empty string, and IsShowingSideLabels defaults to false, so labels
			// stay hidden unless it is set.
			get { return (string)GetValue(LeftSideLabelProperty); }
			set { SetValue(LeftSideLabelProperty, value); }
		}

		/// <summary>
		/// Right side side label Wrapper
		/// </summary>
		public string RightSideLabel
		{
			get { return (string)GetValue(RightSideLabelProperty); }
			set { SetValue(RightSideLabelProperty, value); }
		}

		/// <summary>
		/// Left/Right side labels Wrapper
		/// </summary>
		public bool IsShowingSideLabels
		{
			get { return (bool)GetValue(IsShowingSideLabelsProperty); }
			set { SetValue(IsShowingSideLabelsProperty, value); }
		}
		#endregion
	}
}
