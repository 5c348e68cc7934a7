/*
 * Computes drawing geometry, colours and visibility flags for a joystick settings control and
 * publishes them through INotifyPropertyChanged. Every scaled value is derived on demand from the
 * settings of the FreeJoystickUserControl passed to the constructor. The view model itself stores
 * only the separator points, four wedge data objects, the mode list and the mid-zone brushes. The
 * public On...Changed methods are named after the control's settings. Each one raises
 * notifications for the properties that depend on that setting and, where the drawing depends on
 * it, rebuilds the gradients or recomputes the separator and wedge points. The view model also
 * listens to its own PropertyChanged event to keep the control's acceleration mode and the
 * selected list entry in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Localization;
using MouseAccelerationMode = IxreRia.Devices.FreeConstants.MouseAccelerationMode;
using DirectionalAdjustmentModeEnum = IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum;
using System.ComponentModel;
using IxreRia.Utils.Extensions;

namespace BrateNix.Free.ViewModel {
    /// <summary>
    /// Keeps a reference to the control instead of copying its settings, so every getter reads
    /// current values. A property changes in the view only when the matching On...Changed method
    /// raises its notification.
    /// </summary>
    class FreeJoystickUserControlViewModel : INotifyPropertyChanged {
        //Constants
        private const double MINIMUM_ALLOWED_ANGLE = 20.0;

        /// <summary>
        /// Speed limits exposed through SpeedMinimumValue and SpeedMaximumValue. ResetGradients
        /// maps a speed s to colour key 1 + 2s, so 0 gives key 1 and 12 gives key 25, the two ends
        /// of the colour table.
        /// </summary>
        private const double MINIMUM_MOUSE_SPEED = 0;
        private const double MAXIMUM_MOUSE_SPEED = 12.0;

        // Backing variables
        private FreeJoystickUserControl _ctl;

        /// <summary>
        /// Built once in the constructor. SelectedMouseAccelerationMode is expected to be one of
        /// these instances, because wrappers compare by reference.
        /// </summary>
        private List<MouseAccelerationModeWrapper> _mouseAccelerationModes;
        private MouseAccelerationModeWrapper _selectedMouseAccelerationMode;

        /// <summary>
        /// Keys 1 to 25 with no gaps; ResetGradients reads the two end keys and every key between
        /// them.
        /// </summary>
        private Dictionary<int, Color> _midZoneGradientColors;

        /// <summary>
        /// Replaced with new instances by each ResetGradients call; MidZoneBrush hands one of them
        /// out according to the selected acceleration mode.
        /// </summary>
        private GradientBrush _midZoneLinearBrush;
        private GradientBrush _midZoneEaseOutBrush;
        private GradientBrush _midZoneEaseInBrush;
        private SolidColorBrush _midZoneInstantBrush;

        /// <summary>
        /// End points of the two separator lines shown in four-way mode, given as offsets from the
        /// joystick centre; only UpdateFourDirectionalVisualizations sets them.
        /// </summary>
        private Point _fourWaySeparator1Point1;
        private Point _fourWaySeparator1Point2;
        private Point _fourWaySeparator2Point1;
        private Point _fourWaySeparator2Point2;

        /// <summary>
        /// One per diagonal wedge in eight-way mode. They are created once in the constructor and
        /// afterwards changed in place by UpdateEightDirectionalVisualizations.
        /// </summary>
        private DirectionalAdjustmentData _adjustmentData1;
        private DirectionalAdjustmentData _adjustmentData2;
        private DirectionalAdjustmentData _adjustmentData3;
        private DirectionalAdjustmentData _adjustmentData4;

        // scaled value properties
        public double CanvasSize
        {
            get
            {
                // Element plus its border on both sides, e.g. an element of 200 with a border of 5
                // gives a 210 canvas.
                return _ctl.JoystickElementSize + (_ctl.JoystickElementBorderWidth * 2);
            }
        }
        public double CanvasHalfSize
        {
            get
            {
                return CanvasSize / 2;
            }
        }
        public double JoystickElementHalfSize
        {
            get
            {
                return _ctl.JoystickElementSize / 2;
            }
        }

        public double DeadZoneRadiusScaled
        {
            get
            {
                // Converts the raw radius into pixels. A radius that is a fraction f of
                // RawInputMaxAbsoluteValue becomes f times (JoystickElementSize - 1) / 2.
                return ( (_ctl.DeadZoneRadius / _ctl.RawInputMaxAbsoluteValue) * ((_ctl.JoystickElementSize - 1)/2) );
            }
        }
        public double DeadZoneDiameterScaled
        {
            get
            {
                return (DeadZoneRadiusScaled * 2);
            }
        }
        public double DeadZoneDistanceFromCanvasEdges
        {
            get
            {
                // Offset that centres the dead-zone circle on the canvas: half the leftover
                // element width plus the border. E.g. element 200, diameter 40 and border 5 give
                // 80 + 5 = 85.
                return (_ctl.JoystickElementSize - DeadZoneDiameterScaled) / 2 + _ctl.JoystickElementBorderWidth;
            }
        }
        public double DeadZoneMaximumValue
        {
            get
            {
                // Caps the dead zone at half the raw range, rounded with Math.Round's default
                // to-even rule, so 255 gives 127.5 and then 128.
                return Math.Round(_ctl.RawInputMaxAbsoluteValue / 2);
            }
        }

        public double MaxZoneWidthScaled
        {
            get
            {
                // Same scaling as DeadZoneRadiusScaled, applied to the width of the outer band.
                return (_ctl.MaxZoneWidth / _ctl.RawInputMaxAbsoluteValue) * ((_ctl.JoystickElementSize - 1) / 2);
            }
        }
        public double MiddleCircleDiameterScaled
        {
            get
            {
                // Element diameter minus the max-zone band on both sides, e.g. 200 - 2 * 20 = 160.
                // ResetGradients divides by this value.
                return _ctl.JoystickElementSize - (2 * MaxZoneWidthScaled);
            }
        }
        public double MiddleCircleDistanceFromCanvasEdges
        {
            get
            {
                return (_ctl.JoystickElementSize - MiddleCircleDiameterScaled) / 2 + _ctl.JoystickElementBorderWidth;
            }
        }

        public double JoystickXAxisTransformScaled
        {
            get
            {
                double xRatioOfRelativePosition = _ctl.CurrentJoystickXPosition / _ctl.RawInputMaxAbsoluteValue;
                double yRatioOfRelativePosition = _ctl.CurrentJoystickYPosition / _ctl.RawInputMaxAbsoluteValue;

                // Maps the square input range onto a disc of radius JoystickElementSize / 2 with x
                // * sqrt(1 - y^2 / 2). A corner input (1, 1) lands at about 0.707 of the radius on
                // each axis, while (1, 0) reaches the full radius.
                return xRatioOfRelativePosition * (Math.Sqrt(1 - (.5 * (yRatioOfRelativePosition * yRatioOfRelativePosition) ))) *
                       ( (_ctl.JoystickElementSize) / 2 );
            }
        }
        public double JoystickYAxisTransformScaled
        {
            get
            {
                double xRatioOfRelativePosition = _ctl.CurrentJoystickXPosition / _ctl.RawInputMaxAbsoluteValue;
                double yRatioOfRelativePosition = _ctl.CurrentJoystickYPosition / _ctl.RawInputMaxAbsoluteValue;

                // Mirror of the X formula with the axes swapped; the two must change together to
                // keep the pointer on the same disc.
                return yRatioOfRelativePosition * (Math.Sqrt(1 - (.5 * (xRatioOfRelativePosition * xRatioOfRelativePosition))) *
                       ((_ctl.JoystickElementSize) / 2));
            }
        }

        public double JoystickPointerImageDistanceFromCanvasEdges
        {
            get
            {
                // Fixed inset of 15 from the canvas centre, e.g. a 210 canvas places the pointer
                // image at 90.
                return CanvasHalfSize - 15;
            }
        }




        public List<MouseAccelerationModeWrapper> MouseAccelerationModes
        {
            get
            {
                return _mouseAccelerationModes;
            }
            protected set
            {
                // Notifies only on a real change. Lists compare by reference, so adding to the
                // existing list raises nothing.
                if (_mouseAccelerationModes != value)
                {
                    _mouseAccelerationModes = value;
                    OnPropertyChanged("MouseAccelerationModes");
                }
            }
        }
        public MouseAccelerationModeWrapper SelectedMouseAccelerationMode
        {
            get
            {
                return _selectedMouseAccelerationMode;
            }
            set
            {
                // Wrappers compare by reference, so assigning the same instance is silent. After
                // construction, any change re-enters
                // FreeJoystickUserControlViewModel_PropertyChanged through the class's own
                // subscription.
                if (_selectedMouseAccelerationMode != value)
                {
                    _selectedMouseAccelerationMode = value;
                    OnPropertyChanged("SelectedMouseAccelerationMode");
                }
            }
        }

        public double SpeedMinimumValue
        {
            get
            {
                return MINIMUM_MOUSE_SPEED;
            }
        }
        public double SpeedMaximumValue
        {
            get
            {
                return MAXIMUM_MOUSE_SPEED;
            }
        }

        public SolidColorBrush DeadZoneBrush
        {
            get
            {
                // Each read parses the colour string and returns a new brush from the shared
                // converter.
                return (SolidColorBrush)_bc.ConvertFrom("#231F20");
            }
        }
        public SolidColorBrush MaxZoneBrush
        {
            get
            {
                return (SolidColorBrush)_bc.ConvertFrom("#231F20");
            }
        }
        public SolidColorBrush MidZoneDiagonalsBrush
        {
            get
            {
                return (SolidColorBrush)_bc.ConvertFrom("#007FCA");
            }
        }

        /// <summary>
        /// Fallback brush that MidZoneBrush returns when speed is off or the mode has no gradient
        /// of its own.
        /// </summary>
        private SolidColorBrush _midZoneSolidBrush
        {
            get
            {
                return (SolidColorBrush)_bc.ConvertFrom("#009CDF");
            }
        }
        public Dictionary<int, Color> MidZoneGradientColors
        {
            get
            {
                return _midZoneGradientColors;
            }
            set
            {
                if (_midZoneGradientColors != value)
                {
                    _midZoneGradientColors = value;
                    OnPropertyChanged("MidZoneGradientColors");
                }
            }
        }

        public Brush MidZoneBrush
        {
            get
            {
                // With speed on, SelectedMouseAccelerationMode must be non-null or reading Mode
                // throws NullReferenceException. A mode outside the four cases, such as Undefined,
                // falls to the solid brush.
                if (_ctl.IsSpeedEnabled)
                {
                    switch (SelectedMouseAccelerationMode.Mode)
                    {
                        case MouseAccelerationMode.Linear:
                            return _midZoneLinearBrush;
                        case MouseAccelerationMode.EaseIn:
                            return _midZoneEaseInBrush;
                        case MouseAccelerationMode.EaseOut:
                            return _midZoneEaseOutBrush;
                        case MouseAccelerationMode.Instant:
                            return _midZoneInstantBrush;
                        default:
                            return _midZoneSolidBrush;
                    }
                }
                else
                {
                    return _midZoneSolidBrush;
                }
            }
        }

        public bool IsFourOrEightWayDirectionsVisible
        {
            get
            {
                // Enum values are exclusive, so at most one of the two comparisons can be true.
                return _ctl.DirectionalAdjustmentMode.Equals(DirectionalAdjustmentModeEnum.FourWayDirectional)
                  || _ctl.DirectionalAdjustmentMode.Equals(DirectionalAdjustmentModeEnum.EightWayDirectional);
            }
        }
        public bool IsCornerAngleVisible
        {
            get
            {
                return IsFourOrEightWayDirectionsVisible && _ctl.IsCornerAngleEnabled;
            }
        }
        /// <summary>
        /// Four-way mode allows 10 to 80 degrees. In eight-way mode the range shrinks as CornerSize
        /// grows, which keeps a CornerSize-wide wedge centred on CornerAngle between 10 and 80
        /// degrees. With CornerSize 30 the range is 25 to 65, and at the largest size, 70, both
        /// limits are 45.
        /// </summary>
        public double MinimumCornerAngle
        {
            get
            {
                if (_ctl.DirectionalAdjustmentMode.Equals(DirectionalAdjustmentModeEnum.FourWayDirectional))
                {
                    return (80 / 8.0);
                }

                if (_ctl.DirectionalAdjustmentMode.Equals(DirectionalAdjustmentModeEnum.EightWayDirectional))
                {
                    return ( (MINIMUM_ALLOWED_ANGLE + _ctl.CornerSize) / 2 );
                }

                // Any other mode falls back to 10 here and 70 in MaximumCornerAngle.
                return (80 / 8.0);
            }
        }
        public double MaximumCornerAngle
        {
            get
            {
                if (_ctl.DirectionalAdjustmentMode.Equals(DirectionalAdjustmentModeEnum.FourWayDirectional))
                {
                    return (80);
                }

                if (_ctl.DirectionalAdjustmentMode.Equals(DirectionalAdjustmentModeEnum.EightWayDirectional))
                {
                    return (90 - ((MINIMUM_ALLOWED_ANGLE + _ctl.CornerSize) / 2));
                }

                return (70);
            }
        }
        public double CornerAngleTickStep
        {
            get
            {
                // Splits the allowed range into ten ticks, e.g. 7 degrees in four-way mode; it
                // drops to 0 in eight-way mode when CornerSize is 70.
                return (MaximumCornerAngle - MinimumCornerAngle) / 10;
            }
        }

        public bool IsFourWayDirectionsVisible
        {
            get
            {
                return _ctl.DirectionalAdjustmentMode.Equals(DirectionalAdjustmentModeEnum.FourWayDirectional);
            }
        }
        public Point FourWaySeparator1Point1
        {
            get
            {
                return _fourWaySeparator1Point1;
            }
            protected set
            {
                // Points compare by coordinates, so recomputing the same angle raises no
                // notification.
                if (_fourWaySeparator1Point1 != value)
                {
                    _fourWaySeparator1Point1 = value;
                    OnPropertyChanged("FourWaySeparator1Point1");
                }
            }
        }
        public Point FourWaySeparator1Point2
        {
            get
            {
                return _fourWaySeparator1Point2;
            }
            protected set
            {
                if (_fourWaySeparator1Point2 != value)
                {
                    _fourWaySeparator1Point2 = value;
                    OnPropertyChanged("FourWaySeparator1Point2");
                }
            }
        }
        public Point FourWaySeparator2Point1
        {
            get
            {
                return _fourWaySeparator2Point1;
            }
            protected set
            {
                if (_fourWaySeparator2Point1 != value)
                {
                    _fourWaySeparator2Point1 = value;
                    OnPropertyChanged("FourWaySeparator2Point1");
                }
            }
        }
        public Point FourWaySeparator2Point2
        {
            get
            {
                return _fourWaySeparator2Point2;
            }
            protected set
            {
                if (_fourWaySeparator2Point2 != value)
                {
                    _fourWaySeparator2Point2 = value;
                    OnPropertyChanged("FourWaySeparator2Point2");
                }
            }
        }

        public bool IsEightWayDirectionsVisible
        {
            get
            {
                return _ctl.DirectionalAdjustmentMode.Equals(DirectionalAdjustmentModeEnum.EightWayDirectional);
            }
        }
        public bool IsCornerSizeVisible
        {
            get
            {
                return IsEightWayDirectionsVisible && _ctl.IsCornerSizeEnabled;
            }
        }
        public double MinimumCornerSize
        {
            get
            {
                // Corner size ranges from 20 to 70, and the same 20 enters the eight-way
                // corner-angle limits.
                return MINIMUM_ALLOWED_ANGLE;
            }
        }
        public double MaximumCornerSize
        {
            get
            {
                return 70;
            }
        }
        public DirectionalAdjustmentData AdjustmentData1
        {
            get
            {
                return _adjustmentData1;
            }
            set
            {
                // The update methods change properties of the held object rather than assigning a
                // new one, so this setter notifies only when a different object is assigned.
                if (_adjustmentData1 != value)
                {
                    _adjustmentData1 = value;
                    OnPropertyChanged("AdjustmentData1");
                }
            }
        }
        public DirectionalAdjustmentData AdjustmentData2
        {
            get
            {
                return _adjustmentData2;
            }
            set
            {
                if (_adjustmentData2 != value)
                {
                    _adjustmentData2 = value;
                    OnPropertyChanged("AdjustmentData2");
                }
            }
        }
        public DirectionalAdjustmentData AdjustmentData3
        {
            get
            {
                return _adjustmentData3;
            }
            set
            {
                if (_adjustmentData3 != value)
                {
                    _adjustmentData3 = value;
                    OnPropertyChanged("AdjustmentData3");
                }
            }
        }
        public DirectionalAdjustmentData AdjustmentData4
        {
            get
            {
                return _adjustmentData4;
            }
            set
            {
                if (_adjustmentData4 != value)
                {
                    _adjustmentData4 = value;
                    OnPropertyChanged("AdjustmentData4");
                }
            }
        }

        public Size AdjustmentArcSize
        {
            get
            {
                // Square size with both sides equal to half the canvas.
                return new Size(CanvasHalfSize, CanvasHalfSize);
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the converter is ready for the
        /// brush getters even though it is declared after them.
        /// </summary>
        private BrushConverter _bc = new BrushConverter();

        /// <summary>
        /// Order matters. The colour table and mode list must exist before ResetGradients, which
        /// indexes the table. The self-subscription is attached last, so the initial Linear
        /// selection does not run the synchronisation handler against the control.
        /// </summary>
        public FreeJoystickUserControlViewModel(FreeJoystickUserControl control)
        {
            _ctl = control;

            // The constructor fills every key from 1 to 25, so any key between the two speed keys
            // can be read.
            MidZoneGradientColors = new Dictionary<int, Color>()
            {
                {1, Color.FromRgb(35, 119, 186)},
                {2, Color.FromRgb(45, 135, 195)},
                {3, Color.FromRgb(53, 147, 202)},
                {4, Color.FromRgb(60, 158, 210)},
                {5, Color.FromRgb(64, 165, 214)},
                {6, Color.FromRgb(71, 177, 223)},
                {7, Color.FromRgb(95, 184, 173)},
                {8, Color.FromRgb(111, 188, 139)},
                {9, Color.FromRgb(121, 191, 118)},
                {10, Color.FromRgb(128, 193, 102)},
                {11, Color.FromRgb(142, 197, 73)},
                {12, Color.FromRgb(163, 194, 59)},
                {13, Color.FromRgb(175, 192, 51)},
                {14, Color.FromRgb(187, 190, 44)},
                {15, Color.FromRgb(197, 189, 38)},
                {16, Color.FromRgb(211, 187, 29)},
                {17, Color.FromRgb(230, 184, 16)},
                {18, Color.FromRgb(232, 178, 21)},
                {19, Color.FromRgb(234, 173, 26)},
                {20, Color.FromRgb(238, 164, 34)},
                {21, Color.FromRgb(242, 155, 42)},
                {22, Color.FromRgb(245, 147, 49)},
                {23, Color.FromRgb(233, 98, 46)},
                {24, Color.FromRgb(226, 68, 45)},
                {25, Color.FromRgb(217, 30, 43)}
            };

            MouseAccelerationModes = new List<MouseAccelerationModeWrapper>();
            // Display texts come from localised strings; the list keeps the order in which the
            // modes are added.
            MouseAccelerationModes.Add(new MouseAccelerationModeWrapper(MouseAccelerationMode.Linear, new LString("{5a444ff3-1ab9-41bc-8e7c-1b620c28433f}", "Smooth (Linear)").Translated));
            MouseAccelerationModes.Add(new MouseAccelerationModeWrapper(MouseAccelerationMode.EaseIn, new LString("{87547eb4-336d-42c1-af09-6b0d77f02425}", "Slow Acceleration (Ease In)").Translated));
            MouseAccelerationModes.Add(new MouseAccelerationModeWrapper(MouseAccelerationMode.EaseOut, new LString("{adb8a697-e04f-4611-be20-2261e6855a74}", "Fast Acceleration (Ease Out)").Translated));
            MouseAccelerationModes.Add(new MouseAccelerationModeWrapper(MouseAccelerationMode.Instant, new LString("{f8aa430c-9add-4b81-8476-f98ca644197a}", "Instant").Translated));

            // First throws if no Linear entry exists; later lookups use FirstOrDefault and may
            // yield null.
            SelectedMouseAccelerationMode = MouseAccelerationModes.First(mam => mam.Mode.Equals(MouseAccelerationMode.Linear));

            AdjustmentData1 = new DirectionalAdjustmentData();
            AdjustmentData2 = new DirectionalAdjustmentData();
            AdjustmentData3 = new DirectionalAdjustmentData();
            AdjustmentData4 = new DirectionalAdjustmentData();

            OnPropertyChanged("MinimumCornerAngle");
            OnPropertyChanged("MaximumCornerAngle");
            OnPropertyChanged("MinimumCornerSize");
            OnPropertyChanged("MaximumCornerSize");

            OnPropertyChanged("DeadZoneBrush");
            OnPropertyChanged("MaxZoneBrush");
            OnPropertyChanged("MidZoneDiagonalsBrush");

            OnPropertyChanged("SpeedMinimumValue");
            OnPropertyChanged("SpeedMaximumValue");

            OnPropertyChanged("IsCornerSizeVisible");
            OnPropertyChanged("IsCornerAngleVisible");

            OnPropertyChanged("DeadZoneMaximumValue");

            ResetGradients();

            PropertyChanged += new PropertyChangedEventHandler(FreeJoystickUserControlViewModel_PropertyChanged);
        }

        /// <summary>
        /// Builds three radial gradients that share their first and last stops and differ only in
        /// where the middle colours sit. It also builds a solid brush in the upper speed's colour
        /// for Instant mode.
        /// </summary>
        private void ResetGradients()
        {
            _midZoneLinearBrush = new RadialGradientBrush();
            _midZoneLinearBrush.SpreadMethod = GradientSpreadMethod.Pad;
            _midZoneEaseInBrush = new RadialGradientBrush();
            _midZoneEaseOutBrush = new RadialGradientBrush();

            // Speed values become table keys by 1 + 2s, rounded by Convert.ToInt32 to the nearest
            // integer with ties to even. Speed 0 gives 1, 3.2 gives 7.4 and then 7, and 12 gives
            // 25. A key the table lacks makes the dictionary indexer throw KeyNotFoundException.
            int startingColorIndex = Convert.ToInt32(1 + (2 * _ctl.SpeedLowerValue));
            int endingColorIndex = Convert.ToInt32(1 + (2 * _ctl.SpeedUpperValue));
            _midZoneInstantBrush = new SolidColorBrush(MidZoneGradientColors[endingColorIndex]);

            // The colour ramp starts at the dead zone's share of the middle circle diameter. With
            // diameters 40 and 160 the first stop is 0.25, and the remaining 0.75 is shared by the
            // middle colours.
            double firstStopOffset = DeadZoneDiameterScaled / MiddleCircleDiameterScaled;
            double lastStopOffset = 1.0;
            double inBetweenRatioSize = 1 - firstStopOffset;

            Color firstColor = MidZoneGradientColors[startingColorIndex];
            _midZoneLinearBrush.GradientStops.Add(new GradientStop(firstColor, firstStopOffset));
            _midZoneEaseInBrush.GradientStops.Add(new GradientStop(firstColor, firstStopOffset));
            _midZoneEaseOutBrush.GradientStops.Add(new GradientStop(firstColor, firstStopOffset));

            // Counts the colours strictly between the ends. When the keys are equal or adjacent
            // this is -1 or 0, the loop does not run, and each gradient keeps only its two end
            // stops.
            int numberOfStepsInBetween = endingColorIndex - (startingColorIndex + 1);
            // For n middle colours the exponents below run from (1 + 26 - n) / 26 up to exactly 1,
            // so each curved offset ends where the linear spacing ends.
            double intendedDifficulty = 26.0;

            double adjustedDifficulty = intendedDifficulty - numberOfStepsInBetween;

            for (int i = startingColorIndex + 1; i < endingColorIndex; i++)
            {
                Color currentColor = MidZoneGradientColors[i];

                // Even spacing. With a first stop of 0.25 and keys 1 to 25 (23 middle colours),
                // each step is 0.75 / 24 = 0.03125, so key 2 sits at 0.28125 and key 24 at
                // 0.96875.
                double currentStopOffset = firstStopOffset + (inBetweenRatioSize / (numberOfStepsInBetween + 1)) * (i - startingColorIndex);

                // Power-curve spacing measured from the first stop. With the same values key 2
                // gets 23^(4/26), about 1.62 steps (about 0.30), and key 24 gets 23 steps
                // (0.96875). The stops therefore crowd near the first stop and spread out toward
                // the edge.
                double currentOffsetLinearEaseOut = firstStopOffset + Math.Pow(numberOfStepsInBetween, ((i - startingColorIndex + adjustedDifficulty) / intendedDifficulty)) 
                                                                        * (inBetweenRatioSize / (numberOfStepsInBetween + 1));

                // Mirror of that curve measured inward from 1.0. Key 24 gets about 1 - 0.0506 =
                // 0.949 and key 2 gets 1 - 0.71875 = 0.28125, so these stops crowd near the outer
                // edge instead.
                double currentOffsetLinearEaseIn = lastStopOffset - Math.Pow(numberOfStepsInBetween, ((endingColorIndex - i + adjustedDifficulty) / intendedDifficulty)) 
                                                                        * (inBetweenRatioSize / (numberOfStepsInBetween + 1));


                _midZoneLinearBrush.GradientStops.Add(new GradientStop(currentColor, currentStopOffset));
                // The EaseIn brush takes the offsets measured from the first stop and the EaseOut
                // brush the ones measured back from the edge; MidZoneBrush pairs each brush with
                // its mode.
                _midZoneEaseInBrush.GradientStops.Add(new GradientStop(currentColor, currentOffsetLinearEaseOut));
                _midZoneEaseOutBrush.GradientStops.Add(new GradientStop(currentColor, currentOffsetLinearEaseIn));
            }

            Color lastColor = MidZoneGradientColors[endingColorIndex];
            _midZoneLinearBrush.GradientStops.Add(new GradientStop(lastColor, lastStopOffset));
            _midZoneEaseInBrush.GradientStops.Add(new GradientStop(lastColor, lastStopOffset));
            _midZoneEaseOutBrush.GradientStops.Add(new GradientStop(lastColor, lastStopOffset));

            // The brush instances were replaced, so bindings must re-read MidZoneBrush.
            OnPropertyChanged("MidZoneBrush");
        }



        /// <summary>
        /// Recomputes only what the current mode shows; four-way and eight-way are values of one
        /// enum, so at most one of the first two branches runs.
        /// </summary>
        private void UpdateVisualizations()
        {
            if (IsFourWayDirectionsVisible)
            {
                UpdateFourDirectionalVisualizations();
            }
            if (IsEightWayDirectionsVisible)
            {
                UpdateEightDirectionalVisualizations();
            }
            if (_ctl.IsSpeedEnabled)
            {
                UpdateSpeedAccelVisualizations();
            }
        }
        private void UpdateFourDirectionalVisualizations()
        {
            // Two lines through the centre, at +CornerAngle and -CornerAngle, each given by two
            // points 180 degrees apart. E.g. CornerAngle 45 gives lines through 45/225 and
            // -45/-225 degrees.
            FourWaySeparator1Point1 = GetPointOnCircle(_ctl.CornerAngle);
            FourWaySeparator1Point2 = GetPointOnCircle(_ctl.CornerAngle + 180);
            
            FourWaySeparator2Point1 = GetPointOnCircle(-_ctl.CornerAngle);
            FourWaySeparator2Point2 = GetPointOnCircle(-(180 + _ctl.CornerAngle));
        }
        private void UpdateEightDirectionalVisualizations()
        {
            // Each wedge spans CornerSize degrees centred on a mirror of CornerAngle in one
            // quadrant. Angle 45 with size 30 gives 30-60, 120-150, 210-240 and 300-330 degrees,
            // with the line endpoint at the lower angle and the arc endpoint at the higher.
            AdjustmentData1.LineEndpoint = GetPointOnCircle(0 + _ctl.CornerAngle - (_ctl.CornerSize / 2));
            AdjustmentData1.ArcEndpoint = GetPointOnCircle(0 + _ctl.CornerAngle + (_ctl.CornerSize / 2));

            AdjustmentData2.LineEndpoint = GetPointOnCircle(180 - _ctl.CornerAngle - (_ctl.CornerSize / 2));
            AdjustmentData2.ArcEndpoint = GetPointOnCircle(180 - _ctl.CornerAngle + (_ctl.CornerSize / 2));

            AdjustmentData3.LineEndpoint = GetPointOnCircle(180 + _ctl.CornerAngle - (_ctl.CornerSize / 2));
            AdjustmentData3.ArcEndpoint = GetPointOnCircle(180 + _ctl.CornerAngle + (_ctl.CornerSize / 2));

            AdjustmentData4.LineEndpoint = GetPointOnCircle(360 - _ctl.CornerAngle - (_ctl.CornerSize / 2));
            AdjustmentData4.ArcEndpoint = GetPointOnCircle(360 - _ctl.CornerAngle + (_ctl.CornerSize / 2));
        }
        private void UpdateSpeedAccelVisualizations()
        {
            OnPropertyChanged("MidZoneBrush");
            ResetGradients();
        }

        private Point GetPointOnCircle(double angleDegrees)
        {
            // Centre (0, 0) and radius of half the element, so results are offsets from the
            // joystick centre rather than canvas coordinates.
            return MathExtensions.GetPointOnCircle(angleDegrees, 0, 0, JoystickElementHalfSize);
        }

        internal void Unload()
        {
        }

        /// <summary>
        /// Handles this object's own notifications, including ones raised from inside this handler.
        /// </summary>
        private void FreeJoystickUserControlViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SelectedMouseAccelerationMode"))
            {
                // Keeps the control in step with the selection. A null selection, or an Undefined
                // mode on the control, resets the control to Linear and selects the Linear entry.
                // If that changes the selection, this handler runs again, finds the two equal and
                // only redraws, and then the outer call redraws as well. Otherwise the selected
                // mode is copied to the control.
                if (SelectedMouseAccelerationMode == null || _ctl.AccelerationMode != SelectedMouseAccelerationMode.Mode)
                {
                    if (_ctl.AccelerationMode == MouseAccelerationMode.Undefined || SelectedMouseAccelerationMode == null)
                    {
                        _ctl.AccelerationMode = MouseAccelerationMode.Linear;
                        SelectedMouseAccelerationMode = MouseAccelerationModes.FirstOrDefault(mam => mam.Mode.Equals(_ctl.AccelerationMode));
                    }
                    else
                    {
                        _ctl.AccelerationMode = SelectedMouseAccelerationMode.Mode;
                    }
                }

                UpdateVisualizations();
            }
            else if (e.PropertyName.Equals("DeadZoneDiameterScaled") || e.PropertyName.Equals("MiddleCircleDiameterScaled"))
            {
                ResetGradients();
            }
        }

        /// <summary>
        /// Visibility flags and corner-angle limits all depend on the directional mode, so all are
        /// renotified before redrawing.
        /// </summary>
        public void OnDirectionalAdjustmentModeChanged()
        {
            OnPropertyChanged("IsFourWayDirectionsVisible");
            OnPropertyChanged("IsEightWayDirectionsVisible");
            OnPropertyChanged("IsFourOrEightWayDirectionsVisible");
            OnPropertyChanged("IsCornerAngleVisible");
            OnPropertyChanged("IsCornerSizeVisible");

            OnPropertyChanged("MinimumCornerAngle");
            OnPropertyChanged("MaximumCornerAngle");
            OnPropertyChanged("CornerAngleTickStep");

            UpdateVisualizations();
            ResetGradients();
        }
        public void OnIsSpeedEnabledChanged()
        {
            // MidZoneBrush switches between the solid brush and a gradient on this flag.
            OnPropertyChanged("MidZoneBrush");
            UpdateVisualizations();
        }
        public void OnIsAccelerationEnabledChanged()
        {
            UpdateVisualizations();
        }
        public void OnIsCornerAngleEnabledChanged()
        {
            OnPropertyChanged("IsCornerAngleVisible");
        }
        public void OnIsCornerSizeEnabledChanged()
        {
            OnPropertyChanged("IsCornerSizeVisible");
        }
        public void OnRawInputMaxAbsoluteValueChanged()
        {
            OnPropertyChanged("RawInputNegativeMaxValue");
            OnPropertyChanged("DeadZoneMaximumValue");
        }
        public void OnCurrentJoystickXPositionChanged()
        {
            OnPropertyChanged("JoystickCurrentPositionXAxis");
            // Both transformed axes depend on both raw positions, so a change on either axis
            // notifies X and Y.
            OnPropertyChanged("JoystickXAxisTransformScaled");
            OnPropertyChanged("JoystickYAxisTransformScaled");
        }
        public void OnCurrentJoystickYPositionChanged()
        {
            OnPropertyChanged("JoystickCurrentPositionYAxis");
            OnPropertyChanged("JoystickXAxisTransformScaled");
            OnPropertyChanged("JoystickYAxisTransformScaled");
        }
        public void OnIsDeadZoneEnabledChanged()
        {
            OnPropertyChanged("DeadZoneMaximumValue");
        }
        public void OnIsMaxZoneEnabledChanged()
        {
            OnPropertyChanged("MaxZoneWidthRaw");
            OnPropertyChanged("MaxZoneWidthScaled");
            OnPropertyChanged("MiddleCircleDiameterScaled");
            OnPropertyChanged("MiddleCircleDistanceFromCanvasEdges");
        }
        public void OnDeadZoneRadiusChanged()
        {
            OnPropertyChanged("DeadZoneRadiusScaled");
            OnPropertyChanged("DeadZoneDiameterScaled");
            OnPropertyChanged("DeadZoneDistanceFromCanvasEdges");
            // The gradients' first stop depends on the dead-zone diameter, so they are rebuilt as
            // well.
            ResetGradients();
        }
        public void OnMaxZoneWidthChanged()
        {
            OnPropertyChanged("MaxZoneWidthScaled");
            OnPropertyChanged("MiddleCircleDiameterScaled");
            OnPropertyChanged("MiddleCircleDistanceFromCanvasEdges");
            // The middle circle diameter is the denominator of the gradients' first stop, so they
            // are rebuilt as well.
            ResetGradients();
        }

        public void OnCornerAngleChanged()
        {
            UpdateVisualizations();
        }
        /// <summary>
        /// CornerSize narrows the eight-way corner-angle range, so its limits and tick step are
        /// renotified. The Post method redraws the wedges at the new size; the split lets the
        /// caller refresh the limits and redraw at separate times.
        /// </summary>
        public void OnCornerSizeChangedPre()
        {
            OnPropertyChanged("MinimumCornerAngle");
            OnPropertyChanged("MaximumCornerAngle");
            OnPropertyChanged("CornerAngleTickStep");
        }
        public void OnCornerSizeChangedPost()
        {
            UpdateVisualizations();
        }

        public void OnSpeedUpperValueChanged()
        {
            // The speed range picks the first and last colour keys of the gradients.
            ResetGradients();
        }
        public void OnSpeedLowerValueChanged()
        {
            ResetGradients();
        }
        /// <summary>
        /// Every pixel-scaled value depends on the element size. They are all notified before the
        /// separator and wedge points are recomputed at the new radius.
        /// </summary>
        public void OnJoystickElementSizeChanged()
        {
            OnPropertyChanged("CanvasSize");
            OnPropertyChanged("CanvasHalfSize");
            OnPropertyChanged("JoystickElementHalfSize");
            OnPropertyChanged("AdjustmentArcSize");

            OnPropertyChanged("DeadZoneRadiusScaled");
            OnPropertyChanged("DeadZoneDiameterScaled");
            OnPropertyChanged("DeadZoneDistanceFromCanvasEdges");

            OnPropertyChanged("MaxZoneWidthScaled");
            OnPropertyChanged("MiddleCircleDiameterScaled");
            OnPropertyChanged("MiddleCircleDistanceFromCanvasEdges");

            OnPropertyChanged("JoystickXAxisTransformScaled");
            OnPropertyChanged("JoystickYAxisTransformScaled");
            OnPropertyChanged("JoystickPointerImageDistanceFromCanvasEdges");

            UpdateVisualizations();
        }
        public void OnJoystickElementBorderWidthChanged()
        {
            // The border changes only canvas size and centring offsets; the scaled radii use the
            // element size alone and stay the same.
            OnPropertyChanged("CanvasSize");
            OnPropertyChanged("CanvasHalfSize");
            OnPropertyChanged("JoystickPointerImageDistanceFromCanvasEdges");

            OnPropertyChanged("DeadZoneDistanceFromCanvasEdges");
            OnPropertyChanged("MiddleCircleDistanceFromCanvasEdges");
        }
        public void OnAccelerationModeChanged()
        {
            // A control mode with no entry, such as Undefined, yields null. If the selection was
            // not already null, the self-handler turns that back into Linear on both the control
            // and the selection.
            SelectedMouseAccelerationMode = MouseAccelerationModes.FirstOrDefault(mam => mam.Mode.Equals(_ctl.AccelerationMode));
        }
        public void OnIsXInvertEnabledChanged()
        {
        }
        public void OnIsXInvertedChanged()
        {
        }
        public void OnIsYInvertEnabledChanged()
        {
        }
        public void OnIsYInvertedChanged()
        {
        }
        public void OnSelectedAccelerationModeChanged()
        {
            // Raises the notification without a change so the self-handler resynchronises the
            // control and redraws.
            OnPropertyChanged("SelectedMouseAccelerationMode");
        }

        #region PropertyChanged stuffs

        /// <summary>
        /// OnPropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged helper
        /// </summary>
        /// <param name="propertyName">name of the property that changed</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

    /// <summary>
    /// Pairs a mode with its localised display text. Equality is by reference, so lookups must
    /// return instances from the view model's own list.
    /// </summary>
    public class MouseAccelerationModeWrapper
    {
        public MouseAccelerationMode Mode { get; private set; }
        public string Description { get; private set; }

        public MouseAccelerationModeWrapper(MouseAccelerationMode mode, string description)
        {
            Mode = mode;
            Description = description;
        }
    }
}
