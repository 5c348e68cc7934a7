using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrateNix.Free
{
	/// <summary>
	/// Interaction logic for GradientRangeSlider.xaml
	/// </summary>
	public partial class GradientRangeSlider : UserControl, INotifyPropertyChanged
	{
		#region Dependency Properties
		/// <summary>
		/// Minimum value
		/// </summary>
		public static readonly DependencyProperty MinimumProperty =
			DependencyProperty.Register("Minimum", typeof(double), typeof(GradientRangeSlider),
			new UIPropertyMetadata((double)0, OnMinimumChanged));

		/// <summary>
		/// Lower value
		/// </summary>
		public static readonly DependencyProperty LowerValueProperty =
			DependencyProperty.Register("LowerValue", typeof(double), typeof(GradientRangeSlider),
			new UIPropertyMetadata((double)0, OnLowerValueChanged, CoerceLowerValue));

		/// <summary>
		/// Upper value
		/// </summary>
		public static readonly DependencyProperty UpperValueProperty =
			DependencyProperty.Register("UpperValue", typeof(double), typeof(GradientRangeSlider),
			new UIPropertyMetadata((double)0, OnUpperValueChanged, CoerceUpperValue));

		/// <summary>
		/// Maximum value
		/// </summary>
		public static readonly DependencyProperty MaximumProperty =
			DependencyProperty.Register("Maximum", typeof(double), typeof(GradientRangeSlider),
			new UIPropertyMetadata((double)1, OnMaximumChanged));

		/// <summary>
		/// Tick frequency
		/// </summary>
		public static readonly DependencyProperty TickFrequencyProperty =
			DependencyProperty.Register("TickFrequency", typeof(double), typeof(GradientRangeSlider),
			new UIPropertyMetadata((double)1, OnTickFrequencyChanged));

		/// <summary>
		/// Width Property
		/// </summary>
		public static readonly DependencyProperty SliderRangeWidthProperty =
			DependencyProperty.Register("SliderRangeWidth", typeof(double), typeof(GradientRangeSlider),
			new UIPropertyMetadata((double)203, OnSliderRangeWidthChanged));

		/// <summary>
		/// Height Property
		/// </summary>
		public static readonly DependencyProperty SliderRangeHeightProperty =
			DependencyProperty.Register("SliderRangeHeight", typeof(double), typeof(GradientRangeSlider),
			new UIPropertyMetadata((double)9, OnSliderRangeHeightChanged));

		/// <summary>
		/// Gradient Colors
		/// </summary>
		public static readonly DependencyProperty GradientColorsProperty =
			DependencyProperty.Register("GradientColors", typeof(Dictionary<int, Color>), typeof(GradientRangeSlider),
			new UIPropertyMetadata(new Dictionary<int, Color>(), OnGradientColorsChanged));

		/// <summary>
		/// Left/Right side labels
		/// </summary>
		public static readonly DependencyProperty IsShowingSideLabelsProperty =
			DependencyProperty.Register("IsShowingSideLabels", typeof(bool), typeof(GradientRangeSlider),
			new UIPropertyMetadata(false));

		/// <summary>
		/// Left side label
		/// </summary>
		public static readonly DependencyProperty LeftSideLabelProperty =
			DependencyProperty.Register("LeftSideLabel", typeof(string), typeof(GradientRangeSlider),
			new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// Right side label
		/// </summary>
		public static readonly DependencyProperty RightSideLabelProperty =
			DependencyProperty.Register("RightSideLabel", typeof(string), typeof(GradientRangeSlider),
			new UIPropertyMetadata(string.Empty));
		#endregion

		#region Dependency Property CLR Wrappers
		/// <summary>
		/// Minimum value
		/// </summary>
		public double Minimum
		{
			get { return (double)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		/// <summary>
		/// Lower Value hosisted so LowerSlider binds to it
		/// </summary>
		public double LowerValue
		{
			// Coercion keeps this within Minimum and Maximum. The change callbacks keep it at or
			// below UpperValue, so dragging either inner slider past the other pushes the other
			// one along.
			get { return (double)GetValue(LowerValueProperty); }
			set { SetValue(LowerValueProperty, value); }
		}

		/// <summary>
		/// Upper Value hosisted so UpperSlider binds to it
		/// </summary>
		public double UpperValue
		{
			get { return (double)GetValue(UpperValueProperty); }
			set { SetValue(UpperValueProperty, value); }
		}

		/// <summary>
		/// Maximum value
		/// </summary>
		public double Maximum
		{
			get { return (double)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		/// <summary>
		/// Tick frequency
		/// </summary>
		public double TickFrequency
		{
			get { return (double)GetValue(TickFrequencyProperty); }
			set { SetValue(TickFrequencyProperty, value); }
		}

		/// <summary>
		/// Width property
		/// </summary>
		public double SliderRangeWidth
		{
			get { return (double)GetValue(SliderRangeWidthProperty); }
			set { SetValue(SliderRangeWidthProperty, value); }
		}

		/// <summary>
		/// Height Property
		/// </summary>
		public double SliderRangeHeight
		{
			get { return (double)GetValue(SliderRangeHeightProperty); }
			set { SetValue(SliderRangeHeightProperty, value); }
		}

		/// <summary>
		/// Gradient colors
		/// </summary>
		public Dictionary<int, Color> GradientColors
		{
			// The default dictionary is one instance shared by every slider that never sets this
			// property. Changing its contents raises no callback, so assign a new dictionary to
			// reach OnGradientColorsChanged.
			get { return (Dictionary<int, Color>)GetValue(GradientColorsProperty); }
			set { SetValue(GradientColorsProperty, value); }
		}

		/// <summary>
		/// Left/Right Side labels
		/// </summary>
		public bool IsShowingSideLabels
		{
			get { return (bool)GetValue(IsShowingSideLabelsProperty); }
			set { SetValue(IsShowingSideLabelsProperty, value); }
		}

		/// <summary>
		/// Left Side label
		/// </summary>
		public string LeftSideLabel
		{
			get { return (string)GetValue(LeftSideLabelProperty); }
			set { SetValue(LeftSideLabelProperty, value); }
		}

		/// <summary>
		/// Right side label
		/// </summary>
		public string RightSideLabel
		{
			get { return (string)GetValue(RightSideLabelProperty); }
			set { SetValue(RightSideLabelProperty, value); }
		}
		#endregion

		#region Variables
		/// <summary>
		/// Created once per control. Every change callback below forwards to it after raising
		/// PropertyChanged.
		/// </summary>
		private ViewModel.GradientRangeSliderViewModel _vm;
		#endregion

		#region Constructor(s)
		/// <summary>
		/// Constructor
		/// </summary>
		public GradientRangeSlider()
		{
			// DataContext is the view model rather than the control. The inner sliders bind with
			// ElementName=root, so they still reach this control's properties.
			_vm = new ViewModel.GradientRangeSliderViewModel(this);
			this.DataContext = _vm;

			// In the designer the view model still exists, but LowerSlider and UpperSlider are
			// never created.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				InitializeComponent();
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// (Event Handler): Lower Value changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnLowerValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			GradientRangeSlider user = d as GradientRangeSlider;

			if (user == null)
			{
				return;
			}
			// Raising the lower value above the upper one pulls the upper up to match. For
			// example, lower 0.3→0.8 with upper 0.5 leaves both at 0.8. The nested upper callback
			// then finds the pair equal and only notifies.
			if (user.LowerValue > user.UpperValue)
			{
				user.UpperValue = user.LowerValue;
			}
			// When the partner was moved, its notification and view-model update already ran
			// inside the nested callback, before this one.
			user.OnPropertyChanged("LowerValue");
			user._vm.OnLowerValueChanged();
		}

		/// <summary>
		/// (Event Handler): Upper Value changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnUpperValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			GradientRangeSlider user = d as GradientRangeSlider;

			if (user == null)
			{
				return;
			}
			// Mirror of the lower rule: dropping the upper value below the lower one pulls the
			// lower value down to match.
			if (user.LowerValue > user.UpperValue)
			{
				user.LowerValue = user.UpperValue;
			}
			user.OnPropertyChanged("UpperValue");
			user._vm.OnUpperValueChanged();
		}

		/// <summary>
		/// (Event Handler): Minimum value changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnMinimumChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			GradientRangeSlider user = d as GradientRangeSlider;

			if (user == null)
			{
				return;
			}
			// Re-clamps both values to the new range, and any resulting change runs the ordering
			// rules above. Coercion works from the last set value, so with upper set to 0.8,
			// shrinking Maximum to 0.5 shows 0.5, and widening it back to 1 restores 0.8.
			d.CoerceValue(LowerValueProperty);
			d.CoerceValue(UpperValueProperty);
			user.OnPropertyChanged("Minimum");
			user._vm.OnMinimumChanged();
		}

		/// <summary>
		/// (Event Handler): Maximum value changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnMaximumChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			GradientRangeSlider user = d as GradientRangeSlider;

			if (user == null)
			{
				return;
			}
			// Same re-clamping as for Minimum.
			d.CoerceValue(LowerValueProperty);
			d.CoerceValue(UpperValueProperty);
			user.OnPropertyChanged("Maximum");
			user._vm.OnMaximumChanged();
		}

		/// <summary>
		/// (Event Handler): Tick frequency changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnTickFrequencyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			GradientRangeSlider user = d as GradientRangeSlider;

			if (user == null)
			{
				return;
			}
			user.OnPropertyChanged("TickFrequency");
			user._vm.OnTickFrequencyChanged();
		}

		/// <summary>
		/// (Event Handler): Width changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnSliderRangeWidthChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			GradientRangeSlider user = d as GradientRangeSlider;

			if (user == null)
			{
				return;
			}
			user.OnPropertyChanged("SliderRangeWidth");
			user._vm.OnSliderRangeWidthChanged();
		}

		/// <summary>
		/// (Event Handler): Height changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnSliderRangeHeightChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			GradientRangeSlider user = d as GradientRangeSlider;

			if (user == null)
			{
				return;
			}
			user.OnPropertyChanged("SliderRangeHeight");
			user._vm.OnSliderRangeHeightChanged();
		}

		/// <summary>
		/// (Event Handler): Color Gradient changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnGradientColorsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			GradientRangeSlider user = d as GradientRangeSlider;

			if (user == null)
			{
				return;
			}
			user.OnPropertyChanged("GradientColors");
			user._vm.OnGradientColorsChanged();
		}
		#endregion

		#region CoerceValue Callbacks
		/// <summary>
		/// Lower Value coerce callback
		/// </summary>
		/// <param name="d"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private static object CoerceLowerValue(System.Windows.DependencyObject d, object value)
		{
			// Registered only on this type, so the direct cast cannot fail.
			GradientRangeSlider user = (GradientRangeSlider)d;
			double newValue = (double)value;
			// Maximum is checked before Minimum, so if Minimum exceeds Maximum the result is
			// Minimum. For example, with Min 5 and Max 3, a value of 4 becomes 3 and then 5.
			if (newValue > user.Maximum)
			{
				newValue = user.Maximum;
			}
			if (newValue < user.Minimum)
			{
				newValue = user.Minimum;
			}

			return newValue;
		}

		/// <summary>
		/// Upper Value coerce callback
		/// </summary>
		/// <param name="d"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private static object CoerceUpperValue(System.Windows.DependencyObject d, object value)
		{
			GradientRangeSlider user = (GradientRangeSlider)d;
			double newValue = (double)value;
			if (newValue > user.Maximum)
			{
				newValue = user.Maximum;
			}
			if (newValue < user.Minimum)
			{
				newValue = user.Minimum;
			}

			return newValue;
		}
		#endregion

		#region INotifyPropertyChange Region
		/// <summary>
		/// (Event) Property changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Call property changed event
		/// </summary>
		/// <param name="propertyName"></param>
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
