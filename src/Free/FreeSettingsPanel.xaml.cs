using ISSPlugin;
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace BrateNix.Free
{
	/// <summary>
	/// Interaction logic for FreeSettingsPanel.xaml
	/// </summary>
	public partial class FreeSettingsPanel : UserControl, ISSPlugin.ISSSettingsEditor, INotifyPropertyChanged
	{
		#region Joystick mode dependency properties
		/// <summary>
		/// Mouse + Keyboard - Mouse Mode
		/// </summary>
		public static JoystickControlMode MouseAndKeyboardMouseMode = new JoystickControlMode(
			isDeadZoneEnabled: true,
			isMaxZoneEnabled: false,
			isSpeedEnabled: true,
			isAccelerationEnabled: true,
			directionalMode: IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.Mouse,
			isXInvertEnabled: false,
			isYInvertEnabled: true,
			isCornerAngleEnabled: false,
			isCornerSizeEnabled: false
			);

		/// <summary>
		/// Mouse + Keyboard - Four Way Mode
		/// </summary>
		public static JoystickControlMode MouseAndKeyboardFourWayMode = new JoystickControlMode(
			isDeadZoneEnabled: true,
			isMaxZoneEnabled: false,
			isSpeedEnabled: false,
			isAccelerationEnabled: false,
			directionalMode: IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.FourWay,
			isXInvertEnabled: false,
			isYInvertEnabled: false,
			isCornerAngleEnabled: false,
			isCornerSizeEnabled: false
			);

		/// <summary>
		/// Mouse + Keyboard - Eight Way Mode
		/// </summary>
		public static JoystickControlMode MouseAndKeyboardEightWayMode = new JoystickControlMode(
			isDeadZoneEnabled: true,
			isMaxZoneEnabled: false,
			isSpeedEnabled: false,
			isAccelerationEnabled: false,
			directionalMode: IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.EightWay,
			isXInvertEnabled: false,
			isYInvertEnabled: false,
			isCornerAngleEnabled: false,
			isCornerSizeEnabled: false
			);
		#endregion

		#region Dependency Properties
		/// <summary>
		/// Left Joystick JoystickControlMode Property
		/// </summary>
		public static readonly System.Windows.DependencyProperty LeftJoystickModeProperty =
				System.Windows.DependencyProperty.Register("LeftJoystickMode", typeof(JoystickControlMode), typeof(FreeSettingsPanel),
				new System.Windows.UIPropertyMetadata(MouseAndKeyboardFourWayMode, OnLeftJoystickModeChanged));

		/// <summary>
		/// Left Joystick JoystickControlMode Property
		/// </summary>
		public JoystickControlMode LeftJoystickMode
		{
			// The left stick defaults to four-way and the right to mouse. The assigned modes are
			// the shared static presets, so changing a flag on one changes it for every panel
			// using that preset.
			get { return (JoystickControlMode)GetValue(LeftJoystickModeProperty); }
			set { SetValue(LeftJoystickModeProperty, value); }
		}

		/// <summary>
		/// Right Joystick JoystickControlMode Property
		/// </summary>
		public static readonly System.Windows.DependencyProperty RightJoystickModeProperty =
				System.Windows.DependencyProperty.Register("RightJoystickMode", typeof(JoystickControlMode), typeof(FreeSettingsPanel),
				new System.Windows.UIPropertyMetadata(MouseAndKeyboardMouseMode, OnRightJoystickModeChanged));

		/// <summary>
		/// Right Joystick JoystickControlMode Property
		/// </summary>
		public JoystickControlMode RightJoystickMode
		{
			get { return (JoystickControlMode)GetValue(RightJoystickModeProperty); }
			set { SetValue(RightJoystickModeProperty, value); }
		}
		#endregion

		#region Variables
		/// <summary>
		/// Set when either stick control reports a change outside Load, and cleared only by a Load
		/// that receives FREESettings.
		/// </summary>
		private bool _isEdited = false;
		/// <summary>
		/// True only while Load is writing profile values into the child controls, so the changes
		/// those writes trigger are not counted as user edits.
		/// </summary>
		private bool _isLoading = false;

		/// <summary>
		/// Stays null until Load receives FREESettings. Save and UpdateJoystickModes read it
		/// directly, so calling either before such a Load throws a NullReferenceException.
		/// </summary>
		private IxreRia.Devices.FREESettings _currentProfileSettings = null;
		#endregion

		#region Constructor(s)
		/// <summary>
		/// Constructor
		/// </summary>
		public FreeSettingsPanel()
		{
			InitializeComponent();

			// Both sticks share one handler, so an edit on either stick marks the whole panel as
			// edited.
			LeftJoystickControl.OnStateChange += JoystickControl_OnStateChange;
			RightJoystickControl.OnStateChange += JoystickControl_OnStateChange;

			// Subscribed at construction, so live stick positions update whether or not a profile
			// has been loaded.
			IxreRia.Devices.FreeDetector.FreeJoystickMoved += FreeDetector_FreeJoystickMoved;
		}
		#endregion
		#region Methods
		/// <summary>
		/// (Event Handler): Store live stats for rectangles and labels for Free API
		/// </summary>
		/// <param name="ID"></param>
		/// <param name="MoveX1"></param>
		/// <param name="MoveY1"></param>
		/// <param name="MoveX2"></param>
		/// <param name="MoveY2"></param>
		private void FreeDetector_FreeJoystickMoved(UInt32 ID, int MoveX1, int MoveY1, int MoveX2, int MoveY2)
		{
			// X1/Y1 always drive the left stick and X2/Y2 the right. The values pass through
			// unchanged, and the device ID is not used.
			LeftJoystickControl.CurrentJoystickXPosition = MoveX1;
			LeftJoystickControl.CurrentJoystickYPosition = MoveY1;
			RightJoystickControl.CurrentJoystickXPosition = MoveX2;
			RightJoystickControl.CurrentJoystickYPosition = MoveY2;
		}

		private void JoystickControl_OnStateChange(object sender, EventArgs e)
		{
			// While Load is running, the panel raises no OnStateChange and keeps its edit flag
			// unchanged.
			if (!_isLoading)
			{
				// The event fires before the flag is set, so a subscriber that calls IsEdited()
				// inside its handler still sees the value from before this edit.
				OnStateChange?.Invoke(this, new EventArgs());
				_isEdited = true;
			}
		}

		/// <summary>
		/// (Event Handler): Left Joystick Mode changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnLeftJoystickModeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FreeSettingsPanel panel = d as FreeSettingsPanel;

			if (panel == null)
			{
				return;
			}

			// Repeats the dependency property change through INotifyPropertyChanged for listeners
			// bound through that interface.
			panel.OnPropertyChanged("LeftJoystickMode");
		}

		/// <summary>
		/// (Event Handler): Right Joystick Mode changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnRightJoystickModeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FreeSettingsPanel panel = d as FreeSettingsPanel;

			if (panel == null)
			{
				return;
			}

			panel.OnPropertyChanged("RightJoystickMode");
		}
		#endregion

		#region ISSSettingsEditor Methods
		/// <summary>
		/// (Refer to ISSPlugin): Used to trigger SSMenu to show the 'Save' button
		/// </summary>
		public event EventHandler OnStateChange;

		/// <summary>
		/// (Refer to ISSPlugin): Save profile settings
		/// </summary>
		/// <returns>Profile settings</returns>
		public object Save()
		{
			// SSEMode, joystick types and auto-corners are copied from the loaded profile
			// unchanged. Only the tuning values come from the controls, and the int casts truncate
			// them, so a dead zone of 12.7 is saved as 12.
			return new IxreRia.Devices.FREESettings(
				_currentProfileSettings.SSEMode,
				_currentProfileSettings.LeftJoystickType,
				_currentProfileSettings.LeftJoystickAutoCorners,
				(int)LeftJoystickControl.DeadZoneRadius,
				(int)LeftJoystickControl.SpeedLowerValue,
				(int)LeftJoystickControl.SpeedUpperValue,
				LeftJoystickControl.IsYInverted,
				(int)LeftJoystickControl.AccelerationMode,
				_currentProfileSettings.RightJoystickType,
				_currentProfileSettings.RightJoystickAutoCorners,
				(int)RightJoystickControl.DeadZoneRadius,
				(int)RightJoystickControl.SpeedLowerValue,
				(int)RightJoystickControl.SpeedUpperValue,
				RightJoystickControl.IsYInverted,
				(int)RightJoystickControl.AccelerationMode);
		}

		/// <summary>
		/// (Refer to ISSPlugin): Load profile settings
		/// </summary>
		/// <param name="settings">Profile settings</param>
		public void Load(object settings)
		{
			// Set before any control is touched. It is cleared at the end even when settings is
			// not FREESettings.
			_isLoading = true;
			IxreRia.Devices.FREESettings profileSetting = settings as IxreRia.Devices.FREESettings;

			// Null or any other type leaves the previous profile, the control values and the edit
			// flag as they were.
			if (profileSetting != null)
			{
				_currentProfileSettings = profileSetting;
				// Modes first, inside the loading window, so the values below are set under the flags
				// of the profile's modes and no later flag change re-coerces them.
				SetJoystickModes(profileSetting.LeftJoystickType, profileSetting.RightJoystickType);
				LeftJoystickControl.DeadZoneRadius = profileSetting.LeftDeadZone;
				LeftJoystickControl.SpeedLowerValue = profileSetting.LeftSpeedMin;
				LeftJoystickControl.SpeedUpperValue = profileSetting.LeftSpeedMax;
				LeftJoystickControl.IsYInverted = profileSetting.LeftYInvert;
				// The stored int is cast to the enum without a range check, so an undefined number
				// is kept as that number.
				LeftJoystickControl.AccelerationMode = (IxreRia.Devices.FreeConstants.MouseAccelerationMode)profileSetting.LeftAccelerationMode;

				RightJoystickControl.DeadZoneRadius = profileSetting.RightDeadZone;
				RightJoystickControl.SpeedLowerValue = profileSetting.RightSpeedMin;
				RightJoystickControl.SpeedUpperValue = profileSetting.RightSpeedMax;
				RightJoystickControl.IsYInverted = profileSetting.RightYInvert;
				RightJoystickControl.AccelerationMode = (IxreRia.Devices.FreeConstants.MouseAccelerationMode)profileSetting.RightAccelerationMode;

				// A freshly loaded profile counts as unedited.
				_isEdited = false;
			}

			_isLoading = false;
		}

		/// <summary>
		/// (Refer to ISSPlugin): Return if the user made edits since objet load
		/// </summary>
		/// <returns>State of edits</returns>
		public bool IsEdited()
		{
			return _isEdited;
		}

		/// <summary>
		/// (Refer to ISSPlugin): Return state of valid settings
		/// </summary>
		/// <returns>True</returns>
		public bool IsValidSaveState()
		{
			// No range checks are made, so every state is reported as savable.
			return true;
		}
		#endregion

		#region FreeSettingsPanel Specific Methods
		/// <summary>
		/// Forces the joystick mode properties to change to reference the profile settings
		/// </summary>
		public void UpdateJoystickModes()
		{
			// Reads the types from the stored profile object as it is now, so this requires a
			// prior successful Load.
			SetJoystickModes(_currentProfileSettings.LeftJoystickType, _currentProfileSettings.RightJoystickType);
		}

		/// <summary>
		/// Forces the joystick mode properties to change to reference the correct scheme
		/// </summary>
		/// <param name="leftJoystickType"></param>
		/// <param name="rightJoystickType"></param>
		private void SetJoystickModes(int leftJoystickType, int rightJoystickType)
		{
			// A type that matches none of the three cases leaves that stick's current mode
			// unchanged.
			switch ((IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum)leftJoystickType)
			{
				case IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.FourWay:
					LeftJoystickMode = MouseAndKeyboardFourWayMode;
					break;
				case IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.EightWay:
					LeftJoystickMode = MouseAndKeyboardEightWayMode;
					break;
				case IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.Mouse:
					LeftJoystickMode = MouseAndKeyboardMouseMode;
					break;
			}
			switch ((IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum)rightJoystickType)
			{
				case IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.FourWay:
					RightJoystickMode = MouseAndKeyboardFourWayMode;
					break;
				case IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.EightWay:
					RightJoystickMode = MouseAndKeyboardEightWayMode;
					break;
				case IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum.Mouse:
					RightJoystickMode = MouseAndKeyboardMouseMode;
					break;
			}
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
