/*
 * Hosts a WPF joystick settings control whose dead zone, max zone, corner, speed, acceleration and
 * axis-inversion settings are dependency properties, with a FreeJoystickUserControlViewModel as
 * DataContext. Each property change runs through WPF's validate, coerce and changed-callback
 * pipeline. Validation rejects negative or NaN sizes. Coercion clamps values to the raw input cap
 * or to the view model's limits, and pins them to fixed defaults while their enabling flag is off.
 * Changed callbacks re-coerce dependent properties, raise PropertyChanged, call the matching
 * view-model method and, for settings values, raise OnStateChange. Enable flags form chains
 * (DirectionalAdjustmentMode to IsMaxZoneEnabled to MaxZoneWidth, and IsSpeedEnabled to the
 * invert-enabled flags to the inverted flags), so one change can cascade through several
 * callbacks.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Runtime.CompilerServices;
using IxreRia;
using IxreRia.Devices;
using BrateNix.Free.ViewModel;
using BrateNix.Free;
using Localization;

namespace BrateNix.Free
{
    /// <summary>
    /// Interaction logic for FreeJoystickUserControl.xaml
    /// </summary>

    public partial class FreeJoystickUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor and used as DataContext. Every changed callback forwards to
        /// it, and the corner and speed coercions read their min/max limits from it, so it has to
        /// exist before any of those properties can change.
        /// </summary>
        private FreeJoystickUserControlViewModel _vm;
        private bool _isInitialized = false; // guards FireChange until InitializeComponent is done

        public FreeJoystickUserControl()
        {
            // Built before InitializeComponent. XAML-assigned values can trigger coercions and
            // callbacks that dereference _vm, and bindings resolve against the DataContext set on
            // the next line.
            this._vm = new FreeJoystickUserControlViewModel(this);
            this.DataContext = this._vm;
            this.InitializeComponent();
            // Set only after the XAML has loaded, so values assigned during InitializeComponent do
            // not raise OnStateChange.
            this._isInitialized = true;
        }

        private const double MINIMUM_ALLOWED_ANGLE = 20.0;
        private const double MINIMUM_MOUSE_SPEED = 1.0;
        private const double MAXIMUM_MOUSE_SPEED = 10.0;

        /// <summary>
        /// Serves both as the registered default of AccelerationMode and as the value
        /// CoerceAccelerationMode substitutes while IsAccelerationEnabled is false, so changing it
        /// moves both.
        /// </summary>
        public const FreeConstants.MouseAccelerationMode DEFAULT_ACCELERATION_MODE = FreeConstants.MouseAccelerationMode.Slow;

        #region Dependency Properties

        /// <summary>
        /// While false, CoerceDeadZoneRadius makes DeadZoneRadius read 25.0 whatever was set. The
        /// set value stays as the base value and comes back when this is turned on again.
        /// </summary>
        public bool IsDeadZoneEnabled
        {
            get { return (bool)GetValue(IsDeadZoneEnabledProperty); }
            set { SetValue(IsDeadZoneEnabledProperty, value); }
        }
        /// <summary>
        /// Can only be true while DirectionalAdjustmentMode is Both, because CoerceIsMaxZoneEnabled
        /// forces false otherwise. While false, MaxZoneWidth reads 0.
        /// </summary>
        public bool IsMaxZoneEnabled
        {
            get { return (bool)GetValue(IsMaxZoneEnabledProperty); }
            set { SetValue(IsMaxZoneEnabledProperty, value); }
        }
        /// <summary>
        /// Master switch for the speed settings. While false, SpeedLowerValue and SpeedUpperValue
        /// read 2.0 and 9.0, and both invert-enabled flags read false, which in turn forces both
        /// inverted flags false.
        /// </summary>
        public bool IsSpeedEnabled
        {
            get { return (bool)GetValue(IsSpeedEnabledProperty); }
            set { SetValue(IsSpeedEnabledProperty, value); }
        }
        /// <summary>
        /// While false, AccelerationMode reads DEFAULT_ACCELERATION_MODE.
        /// </summary>
        public bool IsAccelerationEnabled
        {
            get { return (bool)GetValue(IsAccelerationEnabledProperty); }
            set { SetValue(IsAccelerationEnabledProperty, value); }
        }
        /// <summary>
        /// While false, CornerAngle reads 45.0.
        /// </summary>
        public bool IsCornerAngleEnabled
        {
            get { return (bool)GetValue(IsCornerAngleEnabledProperty); }
            set { SetValue(IsCornerAngleEnabledProperty, value); }
        }
        /// <summary>
        /// While false, CornerSize reads 45.0, and the size change re-coerces CornerAngle through
        /// OnCornerSizeChanged.
        /// </summary>
        public bool IsCornerSizeEnabled
        {
            get { return (bool)GetValue(IsCornerSizeEnabledProperty); }
            set { SetValue(IsCornerSizeEnabledProperty, value); }
        }
        /// <summary>
        /// Any value other than Both disables the max zone through CoerceIsMaxZoneEnabled.
        /// </summary>
        public FreeConstants.DirectionalAdjustmentModeEnum DirectionalAdjustmentMode
        {
            get { return (FreeConstants.DirectionalAdjustmentModeEnum)GetValue(DirectionalAdjustmentModeProperty); }
            set { SetValue(DirectionalAdjustmentModeProperty, value); }
        }
        //  Raw input joystick value cap
        public double RawInputMaxAbsoluteValue
        {
            // Defaults to 127.0 and must be non-negative. Both joystick positions are clamped to
            // plus or minus this value, and both zone sizes are capped at it.
            get { return (double)GetValue(RawInputMaxAbsoluteValueProperty); }
            set { SetValue(RawInputMaxAbsoluteValueProperty, value); }
        }
        //  Raw input joystick value
        public double CurrentJoystickXPosition
        {
            // Clamped to [-RawInputMaxAbsoluteValue, RawInputMaxAbsoluteValue]. With the default
            // cap of 127, a value of 200 reads 127 and -300 reads -127. Changes notify listeners
            // but do not raise OnStateChange.
            get { return (double)GetValue(CurrentJoystickXPositionProperty); }
            set { SetValue(CurrentJoystickXPositionProperty, value); }
        }
        //  Raw input joystick value
        public double CurrentJoystickYPosition
        {
            get { return (double)GetValue(CurrentJoystickYPositionProperty); }
            set { SetValue(CurrentJoystickYPositionProperty, value); }
        }
        //  Max zone value
        public double MaxZoneWidth
        {
            // Reads 0 while IsMaxZoneEnabled is false; otherwise it is capped at
            // RawInputMaxAbsoluteValue. It is lowered when the dead zone grows, so that the two
            // fit together within the cap.
            get { return (double)GetValue(MaxZoneWidthProperty); }
            set { SetValue(MaxZoneWidthProperty, value); }
        }
        //  Dead zone value
        public double DeadZoneRadius
        {
            // Reads 25.0 while IsDeadZoneEnabled is false; otherwise it is capped at
            // RawInputMaxAbsoluteValue. OnMaxZoneWidthChanged lowers it when the max zone grows.
            get { return (double)GetValue(DeadZoneRadiusProperty); }
            set { SetValue(DeadZoneRadiusProperty, value); }
        }
        //  Corner angle value
        public double CornerAngle
        {
            // Clamped to the view model's MinimumCornerAngle..MaximumCornerAngle, and re-clamped
            // whenever CornerSize changes.
            get { return (double)GetValue(CornerAngleProperty); }
            set { SetValue(CornerAngleProperty, value); }
        }
        //  Corner size value
        public double CornerSize
        {
            // Clamped to the view model's MinimumCornerSize..MaximumCornerSize.
            get { return (double)GetValue(CornerSizeProperty); }
            set { SetValue(CornerSizeProperty, value); }
        }
        //  Min mouse speed multiplier value
        public double SpeedLowerValue
        {
            // Clamped to the view model's SpeedMinimumValue..SpeedMaximumValue, and reads 2.0
            // while IsSpeedEnabled is false.
            get { return (double)GetValue(SpeedLowerValueProperty); }
            set { SetValue(SpeedLowerValueProperty, value); }
        }
        //  Max mouse speed multiplier value
        public double SpeedUpperValue
        {
            // Clamped to the same speed range as SpeedLowerValue, and reads 9.0 while
            // IsSpeedEnabled is false.
            get { return (double)GetValue(SpeedUpperValueProperty); }
            set { SetValue(SpeedUpperValueProperty, value); }
        }
        //  Joystick element size
        public double JoystickElementSize
        {
            // Defaults to 257.0. A change only notifies PropertyChanged and the view model, with
            // no coercion and no OnStateChange.
            get { return (double)GetValue(JoystickElementSizeProperty); }
            set { SetValue(JoystickElementSizeProperty, value); }
        }
        //  Joystick element border width
        public double JoystickElementBorderWidth
        {
            // Defaults to 2.0 and, like JoystickElementSize, only notifies PropertyChanged and the
            // view model.
            get { return (double)GetValue(JoystickElementBorderWidthProperty); }
            set { SetValue(JoystickElementBorderWidthProperty, value); }
        }
        //  Acceleration mode value
        public FreeConstants.MouseAccelerationMode AccelerationMode
        {
            // Reads DEFAULT_ACCELERATION_MODE while IsAccelerationEnabled is false.
            get { return (FreeConstants.MouseAccelerationMode)GetValue(AccelerationModeProperty); }
            set { SetValue(AccelerationModeProperty, value); }
        }
        //  True if X axis inverting is allowed
        public bool IsXInvertEnabled
        {
            // Forced false while IsSpeedEnabled is false. Turning it off also forces IsXInverted
            // false.
            get { return (bool)GetValue(IsXInvertEnabledProperty); }
            set { SetValue(IsXInvertEnabledProperty, value); }
        }
        //  True if X axis inverted
        public bool IsXInverted
        {
            // Forced false while IsXInvertEnabled is false. Effective changes raise OnStateChange.
            get { return (bool)GetValue(IsXInvertedProperty); }
            set { SetValue(IsXInvertedProperty, value); }
        }
        //  True if Y axis inverting is allowed
        public bool IsYInvertEnabled
        {
            // Forced false while IsSpeedEnabled is false. Turning it off also forces IsYInverted
            // false.
            get { return (bool)GetValue(IsYInvertEnabledProperty); }
            set { SetValue(IsYInvertEnabledProperty, value); }
        }
        //  True if Y axis inverted
        public bool IsYInverted
        {
            // Forced false while IsYInvertEnabled is false. Effective changes raise OnStateChange.
            get { return (bool)GetValue(IsYInvertedProperty); }
            set { SetValue(IsYInvertedProperty, value); }
        }

        #region Dependency Property Declarations
        /// <summary>
        /// UIPropertyMetadata takes the default value, the changed callback and, where given, the
        /// coerce callback. A trailing ValidateValueCallback makes SetValue throw ArgumentException
        /// for rejected values. WPF runs a changed callback only when the effective, coerced value
        /// differs from the previous one.
        /// </summary>
        public static readonly DependencyProperty IsDeadZoneEnabledProperty =
            DependencyProperty.Register("IsDeadZoneEnabled",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(true, OnIsDeadZoneEnabledChanged));
        /// <summary>
        /// Defaults to false, so the max zone starts disabled and MaxZoneWidth starts at 0.
        /// </summary>
        public static readonly DependencyProperty IsMaxZoneEnabledProperty =
            DependencyProperty.Register("IsMaxZoneEnabled",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(false, OnIsMaxZoneEnabledChanged, CoerceIsMaxZoneEnabled));
        public static readonly DependencyProperty IsSpeedEnabledProperty =
            DependencyProperty.Register("IsSpeedEnabled",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(false, OnIsSpeedEnabledChanged));
        public static readonly DependencyProperty IsAccelerationEnabledProperty =
            DependencyProperty.Register("IsAccelerationEnabled",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(false, OnIsAccelerationEnabledChanged));
        public static readonly DependencyProperty IsCornerAngleEnabledProperty =
            DependencyProperty.Register("IsCornerAngleEnabled",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(true, OnIsCornerAngleEnabledChanged));
        public static readonly DependencyProperty IsCornerSizeEnabledProperty =
            DependencyProperty.Register("IsCornerSizeEnabled",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(true, OnIsCornerSizeEnabledChanged));
        /// <summary>
        /// Defaults to Both, the only mode in which the max zone can be enabled.
        /// </summary>
        public static readonly DependencyProperty DirectionalAdjustmentModeProperty =
            DependencyProperty.Register("DirectionalAdjustmentMode",
                                        typeof(FreeConstants.DirectionalAdjustmentModeEnum),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(FreeConstants.DirectionalAdjustmentModeEnum.Both, OnDirectionalAdjustmentModeChanged));
        /// <summary>
        /// Default cap of 127.0. Values rejected by IsValidRawInputMaxAbsoluteValue (negative or
        /// NaN) make SetValue throw instead of being clamped.
        /// </summary>
        public static readonly DependencyProperty RawInputMaxAbsoluteValueProperty =
            DependencyProperty.Register("RawInputMaxAbsoluteValue",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(127.0, OnRawInputMaxAbsoluteValueChanged),
                                        IsValidRawInputMaxAbsoluteValue);
        public static readonly DependencyProperty CurrentJoystickXPositionProperty =
            DependencyProperty.Register("CurrentJoystickXPosition",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(0.0, OnCurrentJoystickXPositionChanged, CoerceCurrentJoystickXPosition));
        public static readonly DependencyProperty CurrentJoystickYPositionProperty =
            DependencyProperty.Register("CurrentJoystickYPosition",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(0.0, OnCurrentJoystickYPositionChanged, CoerceCurrentJoystickYPosition));
        public static readonly DependencyProperty MaxZoneWidthProperty =
            DependencyProperty.Register("MaxZoneWidth",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(0.0, OnMaxZoneWidthChanged,
                                                                                    CoerceMaxZoneWidth), IsValidMaxZoneWidth);
        /// <summary>
        /// The default radius of 25.0 equals the value CoerceDeadZoneRadius substitutes while the
        /// dead zone is disabled.
        /// </summary>
        public static readonly DependencyProperty DeadZoneRadiusProperty =
            DependencyProperty.Register("DeadZoneRadius",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(25.0, OnDeadZoneRadiusChanged,
                                                                                    CoerceDeadZoneRadius), IsValidDeadZoneRadius);
        /// <summary>
        /// Corner angle and corner size both default to 45.0, the same value their coercions
        /// substitute while disabled.
        /// </summary>
        public static readonly DependencyProperty CornerAngleProperty =
            DependencyProperty.Register("CornerAngle",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(45.0,
                                                                                    OnCornerAngleChanged,
                                                                                    CoerceCornerAngle), IsValidCornerAngle);
        public static readonly DependencyProperty CornerSizeProperty =
            DependencyProperty.Register("CornerSize",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(45.0,
                                                                                    OnCornerSizeChanged,
                                                                                    CoerceCornerSize), IsValidCornerSize);
        /// <summary>
        /// The defaults 2.0 and 9.0 equal the values the speed coercions return while
        /// IsSpeedEnabled is false.
        /// </summary>
        public static readonly DependencyProperty SpeedLowerValueProperty =
            DependencyProperty.Register("SpeedLowerValue",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(2.0,
                                                                                    OnSpeedLowerValueChanged,
                                                                                    CoerceSpeedLowerValue));
        public static readonly DependencyProperty SpeedUpperValueProperty =
            DependencyProperty.Register("SpeedUpperValue",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(9.0,
                                                                                    OnSpeedUpperValueChanged,
                                                                                    CoerceSpeedUpperValue));
        public static readonly DependencyProperty JoystickElementSizeProperty =
            DependencyProperty.Register("JoystickElementSize",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(257.0,
                                                                                    OnJoystickElementSizeChanged));
        public static readonly DependencyProperty JoystickElementBorderWidthProperty =
            DependencyProperty.Register("JoystickElementBorderWidth",
                                        typeof(double),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(2.0,
                                                                                    OnJoystickElementBorderWidthChanged));
        /// <summary>
        /// Coerced against IsAccelerationEnabled, which defaults to false, so the mode starts at
        /// DEFAULT_ACCELERATION_MODE.
        /// </summary>
        public static readonly DependencyProperty AccelerationModeProperty =
            DependencyProperty.Register("AccelerationMode",
                                        typeof(FreeConstants.MouseAccelerationMode),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(DEFAULT_ACCELERATION_MODE,
                                                                                    OnAccelerationModeChanged,
                                                                                    CoerceAccelerationMode));
        public static readonly DependencyProperty IsXInvertEnabledProperty =
            DependencyProperty.Register("IsXInvertEnabled",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(false,
                                                                                    OnIsXInvertEnabledChanged,
                                                                                    CoerceIsXInvertEnabled));
        public static readonly DependencyProperty IsXInvertedProperty =
            DependencyProperty.Register("IsXInverted",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(false,
                                                                                    OnIsXInvertedChanged,
                                                                                    CoerceIsXInverted));
        public static readonly DependencyProperty IsYInvertEnabledProperty =
            DependencyProperty.Register("IsYInvertEnabled",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(false,
                                                                                    OnIsYInvertEnabledChanged,
                                                                                    CoerceIsYInvertEnabled));
        public static readonly DependencyProperty IsYInvertedProperty =
            DependencyProperty.Register("IsYInverted",
                                        typeof(bool),
                                        typeof(FreeJoystickUserControl),
                                        new UIPropertyMetadata(false,
                                                                                    OnIsYInvertedChanged,
                                                                                    CoerceIsYInverted));
        #endregion

        #region Dependency Property Callbacks

        /// <summary>
        /// Re-coerces IsMaxZoneEnabled before notifying anyone. Leaving Both turns the max zone
        /// off, and through OnIsMaxZoneEnabledChanged sets MaxZoneWidth to 0. Returning to Both
        /// lets a previously set IsMaxZoneEnabled base value take effect again.
        /// </summary>
        private static void OnDirectionalAdjustmentModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Filter and modify values if necessary
            _myself.CoerceValue(FreeJoystickUserControl.IsMaxZoneEnabledProperty);

            _myself.OnPropertyChanged("DirectionalAdjustmentMode");
            _myself._vm.OnDirectionalAdjustmentModeChanged();

            // A mode change counts as a settings change and raises OnStateChange, which stays
            // silent until construction has finished.
            _myself.FireChange();
        }

        /// <summary>
        /// Turning speed off forces both invert-enabled flags to false, which cascades into the
        /// inverted flags, and resets the speed range to 2.0 and 9.0. Turning it on restores their
        /// stored base values, re-clamped to the view model's limits.
        /// </summary>
        private static void OnIsSpeedEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Filter and modify values if necessary
            _myself.CoerceValue(FreeJoystickUserControl.IsXInvertEnabledProperty);
            _myself.CoerceValue(FreeJoystickUserControl.IsYInvertEnabledProperty);
            _myself.CoerceValue(FreeJoystickUserControl.SpeedLowerValueProperty);
            _myself.CoerceValue(FreeJoystickUserControl.SpeedUpperValueProperty);

            // Goes through OnPropertyChanged, which also swaps gridMouse's translation id for this
            // property name. No OnStateChange is raised here directly. The speed-value and
            // inverted-flag callbacks reached by the coercions above raise it when their values
            // actually change.
            _myself.OnPropertyChanged("IsSpeedEnabled");
            _myself._vm.OnIsSpeedEnabledChanged();
        }

        /// <summary>
        /// Re-coerces AccelerationMode, so it falls back to DEFAULT_ACCELERATION_MODE when disabled
        /// and regains its set value when enabled. Unlike the other enable flags, this callback
        /// raises OnStateChange itself.
        /// </summary>
        private static void OnIsAccelerationEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Filter and modify values if necessary
            _myself.CoerceValue(FreeJoystickUserControl.AccelerationModeProperty);

            _myself.OnPropertyChanged("IsAccelerationEnabled");
            _myself._vm.OnIsAccelerationEnabledChanged();

            _myself.FireChange();
        }

        /// <summary>
        /// Re-coercion makes CornerAngle read 45.0 while disabled and the stored, clamped value
        /// once enabled again. OnStateChange comes only from OnCornerAngleChanged, when the
        /// effective angle actually moves.
        /// </summary>
        private static void OnIsCornerAngleEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Filter and modify values if necessary
            _myself.CoerceValue(FreeJoystickUserControl.CornerAngleProperty);

            _myself.OnPropertyChanged("IsCornerAngleEnabled");
            _myself._vm.OnIsCornerAngleEnabledChanged();
        }

        /// <summary>
        /// Re-coercion makes CornerSize read 45.0 while disabled and its stored, clamped value when
        /// enabled. Any resulting size change runs OnCornerSizeChanged, which also re-clamps the
        /// angle.
        /// </summary>
        private static void OnIsCornerSizeEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Filter and modify values if necessary
            _myself.CoerceValue(FreeJoystickUserControl.CornerSizeProperty);

            _myself.OnPropertyChanged("IsCornerSizeEnabled");
            _myself._vm.OnIsCornerSizeEnabledChanged();
        }

        /// <summary>
        /// A new cap re-clamps every value measured against it: both joystick positions to plus or
        /// minus the cap, and both zone sizes to at most the cap. Example: with max zone 90 and
        /// dead zone 25, lowering the cap from 127 to 80 coerces the max zone to 80. Its callback
        /// then lowers the dead zone to 80 − 80 = 0.
        /// </summary>
        private static void OnRawInputMaxAbsoluteValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Filter and modify values if necessary
            _myself.CoerceValue(FreeJoystickUserControl.CurrentJoystickXPositionProperty);
            _myself.CoerceValue(FreeJoystickUserControl.CurrentJoystickYPositionProperty);
            _myself.CoerceValue(FreeJoystickUserControl.MaxZoneWidthProperty);
            _myself.CoerceValue(FreeJoystickUserControl.DeadZoneRadiusProperty);
            _myself.CoerceValue(FreeJoystickUserControl.RawInputMaxAbsoluteValueProperty);
            
            _myself.OnPropertyChanged("RawInputMaxAbsoluteValue");
            _myself._vm.OnRawInputMaxAbsoluteValueChanged();

            _myself.FireChange();
        }

        /// <summary>
        /// Position updates notify PropertyChanged and the view model but do not raise
        /// OnStateChange, so live stick movement is not reported as a settings change.
        /// </summary>
        private static void OnCurrentJoystickXPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("CurrentJoystickXPosition");
            _myself._vm.OnCurrentJoystickXPositionChanged();
        }

        /// <summary>
        /// Same handling as the X position: notification only, no OnStateChange.
        /// </summary>
        private static void OnCurrentJoystickYPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("CurrentJoystickYPosition");
            _myself._vm.OnCurrentJoystickYPositionChanged();
        }

        /// <summary>
        /// Coercing DeadZoneRadius makes it read 25.0 while disabled and restores its stored base
        /// value, capped at the raw cap, when re-enabled. If the effective radius changes,
        /// OnDeadZoneRadiusChanged runs and raises OnStateChange; this callback does not raise it.
        /// </summary>
        private static void OnIsDeadZoneEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(FreeJoystickUserControl.DeadZoneRadiusProperty); //  Handles enabling/disabling the control

            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            _myself.CoerceValue(FreeJoystickUserControl.DeadZoneRadiusProperty);

            _myself.OnPropertyChanged("IsDeadZoneEnabled");
            _myself._vm.OnIsDeadZoneEnabledChanged();
        }

        /// <summary>
        /// Disabling coerces MaxZoneWidth to 0; enabling restores its stored base value, capped at
        /// the raw cap. Example: cap 127, dead zone 25, width 110 set while disabled. Enabling
        /// restores 110, and OnMaxZoneWidthChanged then lowers the dead zone to 17.
        /// </summary>
        private static void OnIsMaxZoneEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(FreeJoystickUserControl.MaxZoneWidthProperty); //  Handles enabling/disabling the control

            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            _myself.CoerceValue(FreeJoystickUserControl.MaxZoneWidthProperty);

            _myself.OnPropertyChanged("IsMaxZoneEnabled");
            _myself._vm.OnIsMaxZoneEnabledChanged();
        }

        /// <summary>
        /// Keeps DeadZoneRadius + MaxZoneWidth within RawInputMaxAbsoluteValue by shrinking the max
        /// zone. Example: cap 127, max zone 110, dead zone raised to 40. Since 110 &gt; 127 − 40 =
        /// 87, MaxZoneWidth becomes 87. That set runs OnMaxZoneWidthChanged, whose mirror check (40
        /// &gt; 127 − 87 = 40) is false, so the pair settles after one round.
        /// </summary>
        private static void OnDeadZoneRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(FreeJoystickUserControl.MaxZoneWidthProperty); //  May also handle enabling/disabling the maxzone control

            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Writes a new local value, replacing the width set before. Lowering the dead zone
            // later does not grow the max zone back.
            if (_myself.MaxZoneWidth > _myself.RawInputMaxAbsoluteValue - _myself.DeadZoneRadius)
            {
                _myself.MaxZoneWidth = _myself.RawInputMaxAbsoluteValue - _myself.DeadZoneRadius;
            }

            _myself.OnPropertyChanged("DeadZoneRadius");
            _myself._vm.OnDeadZoneRadiusChanged();

            _myself.FireChange();
        }

        /// <summary>
        /// Mirror of OnDeadZoneRadiusChanged: a growing max zone shrinks the dead zone. Example:
        /// cap 127, dead zone 25, max zone set to 110. Since 25 &gt; 127 − 110 = 17, DeadZoneRadius
        /// becomes 17, and its callback's check (110 &gt; 127 − 17) is false, so nothing further
        /// changes.
        /// </summary>
        private static void OnMaxZoneWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(FreeJoystickUserControl.DeadZoneRadiusProperty);

            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Like the assignment in OnDeadZoneRadiusChanged, this writes a new local radius. The
            // earlier radius is not restored when the max zone later shrinks.
            if (_myself.DeadZoneRadius > _myself.RawInputMaxAbsoluteValue - _myself.MaxZoneWidth)
            {
                _myself.DeadZoneRadius = _myself.RawInputMaxAbsoluteValue - _myself.MaxZoneWidth;
            }

            _myself.OnPropertyChanged("MaxZoneWidth");
            _myself._vm.OnMaxZoneWidthChanged();

            _myself.FireChange();
        }

        /// <summary>
        /// Reached only when the coerced angle actually changes, including re-clamps triggered by
        /// corner size or the enable flag. Raises OnStateChange.
        /// </summary>
        private static void OnCornerAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("CornerAngle");
            _myself._vm.OnCornerAngleChanged();

            _myself.FireChange();
        }

        private static void OnCornerSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            // The view model's pre step runs before CornerAngle is re-coerced, and its post step
            // runs after PropertyChanged. Anything the pre step updates is therefore seen by
            // CoerceCornerAngle's MinimumCornerAngle/MaximumCornerAngle checks.
            _myself._vm.OnCornerSizeChangedPre();
            // Re-clamps the angle from its stored base value. If that changes the effective angle,
            // OnCornerAngleChanged runs, and raises its own OnStateChange, before this callback
            // finishes.
            d.CoerceValue(FreeJoystickUserControl.CornerAngleProperty);

            _myself.OnPropertyChanged("CornerSize");
            _myself._vm.OnCornerSizeChangedPost();

            _myself.FireChange();
        }

        /// <summary>
        /// Visual size only: no coercion of other properties and no OnStateChange.
        /// </summary>
        private static void OnJoystickElementSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("JoystickElementSize");
            _myself._vm.OnJoystickElementSizeChanged();
        }

        private static void OnJoystickElementBorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("JoystickElementBorderWidth");
            _myself._vm.OnJoystickElementBorderWidthChanged();
        }

        /// <summary>
        /// Runs both for direct sets and when re-coercion from IsSpeedEnabled moves the value.
        /// Raises OnStateChange.
        /// </summary>
        private static void OnSpeedLowerValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("SpeedLowerValue");
            _myself._vm.OnSpeedLowerValueChanged();

            _myself.FireChange();
        }

        /// <summary>
        /// Same as the lower value: it also runs when IsSpeedEnabled re-coercion moves the value,
        /// and it raises OnStateChange.
        /// </summary>
        private static void OnSpeedUpperValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("SpeedUpperValue");
            _myself._vm.OnSpeedUpperValueChanged();

            _myself.FireChange();
        }

        /// <summary>
        /// Reached for direct sets and for the fallback to DEFAULT_ACCELERATION_MODE when
        /// acceleration is disabled.
        /// </summary>
        private static void OnAccelerationModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;

            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("AccelerationMode");
            _myself._vm.OnAccelerationModeChanged();

            _myself.FireChange();
        }

        /// <summary>
        /// Re-coerces IsXInverted, forcing it false while inversion is not allowed and restoring
        /// its stored value when allowed again. The flag change itself raises no OnStateChange;
        /// only a resulting IsXInverted change does.
        /// </summary>
        private static void OnIsXInvertEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Filter and modify values if necessary
            _myself.CoerceValue(FreeJoystickUserControl.IsXInvertedProperty);

            _myself.OnPropertyChanged("IsXInvertEnabled");
            _myself._vm.OnIsXInvertEnabledChanged();
        }

        private static void OnIsXInvertedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("IsXInverted");
            _myself._vm.OnIsXInvertedChanged();

            _myself.FireChange();
        }

        /// <summary>
        /// Y-axis counterpart of OnIsXInvertEnabledChanged. It re-coerces IsYInverted and leaves
        /// OnStateChange to that property's callback.
        /// </summary>
        private static void OnIsYInvertEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Filter and modify values if necessary
            _myself.CoerceValue(FreeJoystickUserControl.IsYInvertedProperty);

            _myself.OnPropertyChanged("IsYInvertEnabled");
            _myself._vm.OnIsYInvertEnabledChanged();
        }

        private static void OnIsYInvertedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreeJoystickUserControl _myself = d as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            _myself.OnPropertyChanged("IsYInverted");
            _myself._vm.OnIsYInvertedChanged();

            _myself.FireChange();
        }

        #endregion

        #region Dependency Property Value Coercion Callbacks

        /// <summary>
        /// Returns false unless DirectionalAdjustmentMode is Both; otherwise the requested value
        /// passes through. It is re-run from OnDirectionalAdjustmentModeChanged.
        /// </summary>
        static object CoerceIsMaxZoneEnabled(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            bool enabled = (bool)value;

            if (_myself.DirectionalAdjustmentMode != FreeConstants.DirectionalAdjustmentModeEnum.Both)
            {
                enabled = false;
            }

            return (enabled);
        }

        /// <summary>
        /// Clamps the requested position to plus or minus RawInputMaxAbsoluteValue. With a cap of
        /// 0, every position becomes 0.
        /// </summary>
        static object CoerceCurrentJoystickXPosition(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            double positionValue = (double)value;

            if (positionValue > _myself.RawInputMaxAbsoluteValue)
            {
                positionValue = _myself.RawInputMaxAbsoluteValue;
            }
            if (positionValue < (-1 * _myself.RawInputMaxAbsoluteValue))
            {
                positionValue = (-1 * _myself.RawInputMaxAbsoluteValue);
            }

            return (positionValue);
        }

        /// <summary>
        /// The same clamp as CoerceCurrentJoystickXPosition, applied to the Y axis.
        /// </summary>
        static object CoerceCurrentJoystickYPosition(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            double positionValue = (double)value;

            if (positionValue > _myself.RawInputMaxAbsoluteValue)
            {
                positionValue = _myself.RawInputMaxAbsoluteValue;
            }
            if (positionValue < (-1 * _myself.RawInputMaxAbsoluteValue))
            {
                positionValue = (-1 * _myself.RawInputMaxAbsoluteValue);
            }

            return (positionValue);
        }

        /// <summary>
        /// Substitutes 0 when disabled, then applies the cap. Example: enabled, cap 127, request
        /// 150 gives 127; disabled, request 150 gives 0. The interplay with the dead zone is
        /// handled in the changed callbacks, not here.
        /// </summary>
        static object CoerceMaxZoneWidth(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            double maxValue = (double)value;

            if (!_myself.IsMaxZoneEnabled)
            {
                maxValue = 0;
            }

            if (maxValue > _myself.RawInputMaxAbsoluteValue)
            {
                maxValue = _myself.RawInputMaxAbsoluteValue;
            }

            return (maxValue);
        }

        /// <summary>
        /// Substitutes 25.0 when disabled, then applies the cap. Because the cap comes second, a
        /// disabled dead zone with a cap of 20 reads 20 rather than 25.
        /// </summary>
        static object CoerceDeadZoneRadius(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            double radiusValue = (double)value;

            if (!_myself.IsDeadZoneEnabled)
            {
                radiusValue = 25.0;
            }

            if (radiusValue > _myself.RawInputMaxAbsoluteValue)
            {
                radiusValue = _myself.RawInputMaxAbsoluteValue;
            }

            return (radiusValue);
        }

        /// <summary>
        /// Clamps to the view model's corner-angle range, then overrides with 45.0 when disabled.
        /// Because the override comes last, a disabled angle is 45.0 even if that range excludes
        /// it.
        /// </summary>
        static object CoerceCornerAngle(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            double angleValue = (double)value;

            if (angleValue < _myself._vm.MinimumCornerAngle)
            {
                angleValue = _myself._vm.MinimumCornerAngle;
            }
            if (angleValue > _myself._vm.MaximumCornerAngle)
            {
                angleValue = _myself._vm.MaximumCornerAngle;
            }

            if (!_myself.IsCornerAngleEnabled)
            {
                angleValue = 45.0;
            }

            return (angleValue);
        }

        /// <summary>
        /// Clamps to the view model's corner-size range, then overrides with 45.0 when disabled, in
        /// the same order as CoerceCornerAngle.
        /// </summary>
        static object CoerceCornerSize(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            double sizeValue = (double)value;

            if (sizeValue < _myself._vm.MinimumCornerSize)
            {
                sizeValue = _myself._vm.MinimumCornerSize;
            }
            if (sizeValue > _myself._vm.MaximumCornerSize)
            {
                sizeValue = _myself._vm.MaximumCornerSize;
            }

            if (!_myself.IsCornerSizeEnabled)
            {
                sizeValue = 45.0;
            }

            return (sizeValue);
        }

        /// <summary>
        /// Clamps to SpeedMinimumValue..SpeedMaximumValue first, then substitutes 2.0 while speed
        /// is disabled. The lower and upper values are coerced independently of each other.
        /// </summary>
        static object CoerceSpeedLowerValue(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            double speedValue = (double)value;

            if (speedValue < _myself._vm.SpeedMinimumValue)
            {
                speedValue = _myself._vm.SpeedMinimumValue;
            }
            if (speedValue > _myself._vm.SpeedMaximumValue)
            {
                speedValue = _myself._vm.SpeedMaximumValue;
            }

            if (!_myself.IsSpeedEnabled)
            {
                speedValue = 2.0;
            }

            return (speedValue);
        }

        /// <summary>
        /// Same steps as CoerceSpeedLowerValue, substituting 9.0 when speed is disabled.
        /// </summary>
        static object CoerceSpeedUpperValue(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            double speedValue = (double)value;

            if (speedValue < _myself._vm.SpeedMinimumValue)
            {
                speedValue = _myself._vm.SpeedMinimumValue;
            }
            if (speedValue > _myself._vm.SpeedMaximumValue)
            {
                speedValue = _myself._vm.SpeedMaximumValue;
            }

            if (!_myself.IsSpeedEnabled)
            {
                speedValue = 9.0;
            }

            return (speedValue);
        }

        /// <summary>
        /// Any requested mode passes through while acceleration is enabled; otherwise
        /// DEFAULT_ACCELERATION_MODE is returned.
        /// </summary>
        static object CoerceAccelerationMode(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            FreeConstants.MouseAccelerationMode accelerationValue = (FreeConstants.MouseAccelerationMode)value;

            if (!_myself.IsAccelerationEnabled)
            {
                accelerationValue = DEFAULT_ACCELERATION_MODE;
            }

            return (accelerationValue);
        }

        /// <summary>
        /// X inversion can be allowed only while the speed settings are enabled.
        /// </summary>
        static object CoerceIsXInvertEnabled(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            bool invert = (bool)value;

            if (!_myself.IsSpeedEnabled)
            {
                invert = false;
            }

            return (invert);
        }

        /// <summary>
        /// Y inversion can be allowed only while the speed settings are enabled.
        /// </summary>
        static object CoerceIsYInvertEnabled(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            bool invert = (bool)value;

            if (!_myself.IsSpeedEnabled)
            {
                invert = false;
            }

            return (invert);
        }

        /// <summary>
        /// True only when requested and IsXInvertEnabled is true.
        /// </summary>
        static object CoerceIsXInverted(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            bool invert = (bool)value;

            if (!_myself.IsXInvertEnabled)
            {
                invert = false;
            }

            return (invert);
        }

        /// <summary>
        /// True only when requested and IsYInvertEnabled is true.
        /// </summary>
        static object CoerceIsYInverted(DependencyObject d, object value)
        {
            FreeJoystickUserControl _myself = (FreeJoystickUserControl)d;
            bool invert = (bool)value;

            if (!_myself.IsYInvertEnabled)
            {
                invert = false;
            }

            return (invert);
        }

        #endregion

        #region Value Validation Delegates
        /// <summary>
        /// The check is written as !(value &gt;= 0), so NaN, which fails every comparison, is
        /// rejected along with negatives, while 0 and positive infinity pass. Being static, these
        /// checks cannot see other properties, so cap-relative limits are left to coercion.
        /// </summary>
        public static bool IsValidRawInputMaxAbsoluteValue(object value)
        {
            double tmpValue = (double)value;

            if (!(tmpValue >= 0))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Same non-negative, non-NaN rule as IsValidRawInputMaxAbsoluteValue.
        /// </summary>
        public static bool IsValidMaxZoneWidth(object value)
        {
            double tmpValue = (double)value;

            if (!(tmpValue >= 0))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Same non-negative, non-NaN rule. The upper bound against the cap is applied by
        /// CoerceDeadZoneRadius.
        /// </summary>
        public static bool IsValidDeadZoneRadius(object value)
        {
            double tmpValue = (double)value;

            if (!(tmpValue >= 0))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Only rejects negative or NaN angles. The view model's angle range is applied by
        /// CoerceCornerAngle.
        /// </summary>
        public static bool IsValidCornerAngle(object value)
        {
            double tmpValue = (double)value;

            if (!(tmpValue >= 0))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Only rejects negative or NaN sizes. The view model's size range is applied by
        /// CoerceCornerSize.
        /// </summary>
        public static bool IsValidCornerSize(object value)
        {
            double tmpValue = (double)value;

            if (!(tmpValue >= 0))
            {
                return (false);
            }

            return (true);
        }
        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Runs when initialization completes inside InitializeComponent, so named XAML elements
        /// such as speedRangeSlider already exist. The base call comes first so Initialized
        /// handlers still run.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Each LString is built from an id and a default text, and its Translated value
            // becomes the slider's end label.
            this.speedRangeSlider.LeftSideLabel = new LString("{091264f3-c94c-480a-81bb-028b3ef03277}", "Slowest").Translated;
            this.speedRangeSlider.RightSideLabel = new LString("{ad96218f-a8ea-4ee3-8ce5-d8f2ce686eb3}", "Fastest").Translated;
        }

        // Clean up when the user control gets destroyed
        private void JoystickControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded is raised on this control, so sender is expected to be the control itself.
            // Otherwise nothing is done.
            FreeJoystickUserControl _myself = sender as FreeJoystickUserControl;
            if (_myself == null)
            {
                return;
            }

            // Hands unloading over to the view model through its Unload method.
            _myself._vm.Unload();
        }

        // Reset the translation id of the mouse grid when an arrow becomes visible
        private void Path_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Path path = sender as Path;

            if (path == null)
            {
                return;
            }

            // Only the transition to Visible acts. When the Path hides, gridMouse keeps whatever
            // translation id it already has.
            if ((path.Visibility ==  System.Windows.Visibility.Visible) )
            {
                // The same id that OnPropertyChanged assigns to gridMouse while IsSpeedEnabled is
                // false.
                Translator.SetNewIdForControl(this.gridMouse, new System.Guid("4cdb13e8-b9e3-4c16-95be-28852edd0010"));
            }
        }

        /// <summary>
        /// Behaves the same as Path_IsVisibleChanged, giving gridMouse the same translation id when
        /// the sending Path becomes visible.
        /// </summary>
        private void Path_IsVisibleChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            Path path = sender as Path;

            if (path == null)
            {
                return;
            }

            if ((path.Visibility ==  System.Windows.Visibility.Visible))
            {
                Translator.SetNewIdForControl(this.gridMouse, new System.Guid("4cdb13e8-b9e3-4c16-95be-28852edd0010"));
            }
        }

        #endregion

        #region Event Firing Methods

        // Fires whenever something is changed on this user control
        public event EventHandler OnStateChange;
        /// <summary>
        /// Called only from the changed callbacks of settings values, never for joystick positions
        /// or element sizes. The _isInitialized check keeps it silent for values assigned while
        /// XAML loads in the constructor.
        /// </summary>
        private void FireChange()
        {
            if (_isInitialized && OnStateChange != null)
            {
                OnStateChange(this, new EventArgs());
            }
        }

        #endregion

        #region Property Change Methods

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Besides raising PropertyChanged for the dependency property callbacks, it swaps
        /// gridMouse's translation id when IsSpeedEnabled changes. One id is used while speed is
        /// enabled, and another, the one the Path visibility handlers also set, while it is
        /// disabled.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (propertyName == "IsSpeedEnabled")
            {
                System.Guid translationid = this.IsSpeedEnabled ? new System.Guid("4cdb13e8-b9e3-4c16-95be-28852edd0009") : new System.Guid("4cdb13e8-b9e3-4c16-95be-28852edd0010");
                Translator.SetNewIdForControl(this.gridMouse, translationid);
            }

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Forwards combo box selection changes to the view model. AccelerationMode itself is not
        /// set here.
        /// </summary>
        private void AccelerationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) 
        {
            _vm.OnSelectedAccelerationModeChanged();
        }

        #endregion
    }
}
