using System.ComponentModel;

namespace BrateNix.Free
{
	/// <summary>
	/// Joystick control switch mode
	/// </summary>
	public class JoystickControlMode : INotifyPropertyChanged
	{
		#region Properties
		/// <summary>
		/// Is dead zone enabled
		/// </summary>
		public bool IsDeadZoneEnabled
		{
			get
			{
				return _isDeadZoneEnabled;
			}
			set
			{
				// Setters raise PropertyChanged only when the value actually changes, so assigning
				// the same value again is silent.
				if (_isDeadZoneEnabled != value)
				{
					_isDeadZoneEnabled = value;
					OnPropertyChanged("IsDeadZoneEnabled");
				}
			}
		}

		/// <summary>
		/// Is max zone enabled
		/// </summary>
		public bool IsMaxZoneEnabled
		{
			get
			{
				return _isMaxZoneEnabled;
			}
			set
			{
				if (_isMaxZoneEnabled != value)
				{
					_isMaxZoneEnabled = value;
					OnPropertyChanged("IsMaxZoneEnabled");
				}
			}
		}

		/// <summary>
		/// Is speed enabled
		/// </summary>
		public bool IsSpeedEnabled
		{
			get
			{
				return _isSpeedEnabled;
			}
			set
			{
				if (_isSpeedEnabled != value)
				{
					_isSpeedEnabled = value;
					OnPropertyChanged("IsSpeedEnabled");
				}
			}
		}

		/// <summary>
		/// Is acceleration enabled
		/// </summary>
		public bool IsAccelerationEnabled
		{
			get
			{
				return _isAccelerationEnabled;
			}
			set
			{
				if (_isAccelerationEnabled != value)
				{
					_isAccelerationEnabled = value;
					OnPropertyChanged("IsAccelerationEnabled");
				}
			}
		}

		/// <summary>
		/// Directional mode for dpad
		/// </summary>
		public IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum DirectionalMode
		{
			get
			{
				return _directionalMode;
			}
			set
			{
				if (_directionalMode != value)
				{
					_directionalMode = value;
					OnPropertyChanged("DirectionalMode");
				}
			}
		}

		/// <summary>
		/// Is X invert enabled
		/// </summary>
		public bool IsXInvertEnabled
		{
			get
			{
				return _isXInvertEnabled;
			}
			set
			{
				if (_isXInvertEnabled != value)
				{
					_isXInvertEnabled = value;
					OnPropertyChanged("IsXInvertEnabled");
				}
			}
		}

		/// <summary>
		/// Is Y invert enabled
		/// </summary>
		public bool IsYInvertEnabled
		{
			get
			{
				return _isYInvertEnabled;
			}
			set
			{
				if (_isYInvertEnabled != value)
				{
					_isYInvertEnabled = value;
					OnPropertyChanged("IsYInvertEnabled");
				}
			}
		}

		/// <summary>
		/// Is corner angle enabled
		/// </summary>
		public bool IsCornerAngleEnabled
		{
			get
			{
				return _isCornerAngleEnabled;
			}
			set
			{
				if (_isCornerAngleEnabled != value)
				{
					_isCornerAngleEnabled = value;
					OnPropertyChanged("IsCornerAngleEnabled");
				}
			}
		}

		/// <summary>
		/// Is corner size enabled
		/// </summary>
		public bool IsCornerSizeEnabled
		{
			get
			{
				return _isCornerSizeEnabled;
			}
			set
			{
				if (_isCornerSizeEnabled != value)
				{
					_isCornerSizeEnabled = value;
					OnPropertyChanged("IsCornerSizeEnabled");
				}
			}
		}
		#endregion

		#region Variables
		/// <summary>
		/// All flags start false and the mode starts at the enum's zero value until the constructor
		/// assigns them.
		/// </summary>
		private bool _isDeadZoneEnabled;
		private bool _isMaxZoneEnabled;
		private bool _isSpeedEnabled;
		private bool _isAccelerationEnabled;
		private IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum _directionalMode;
		private bool _isXInvertEnabled;
		private bool _isYInvertEnabled;
		private bool _isCornerAngleEnabled;
		private bool _isCornerSizeEnabled;
		#endregion

		#region Constructor(s)
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="isDeadZoneEnabled"></param>
		/// <param name="isMaxZoneEnabled"></param>
		/// <param name="isSpeedEnabled"></param>
		/// <param name="isAccelerationEnabled"></param>
		/// <param name="directionalMode"></param>
		/// <param name="isXInvertEnabled"></param>
		/// <param name="isYInvertEnabled"></param>
		/// <param name="isCornerAngleEnabled"></param>
		/// <param name="isCornerSizeEnabled"></param>
		internal JoystickControlMode(bool isDeadZoneEnabled,
			bool isMaxZoneEnabled,
			bool isSpeedEnabled,
			bool isAccelerationEnabled,
			IxreRia.Devices.FreeConstants.DirectionalAdjustmentModeEnum directionalMode,
			bool isXInvertEnabled,
			bool isYInvertEnabled,
			bool isCornerAngleEnabled,
			bool isCornerSizeEnabled)
		{
			// Assigned through the setters, but nothing can have subscribed yet, so no
			// notifications are raised. The constructor is internal, so instances come only from
			// this assembly, such as the presets on FreeSettingsPanel.
			IsDeadZoneEnabled = isDeadZoneEnabled;
			IsMaxZoneEnabled = isMaxZoneEnabled;
			IsSpeedEnabled = isSpeedEnabled;
			IsAccelerationEnabled = isAccelerationEnabled;
			DirectionalMode = directionalMode;
			IsXInvertEnabled = isXInvertEnabled;
			IsYInvertEnabled = isYInvertEnabled;
			IsCornerAngleEnabled = isCornerAngleEnabled;
			IsCornerSizeEnabled = isCornerSizeEnabled;
		}
		#endregion

		#region INotifyPropertyChange Region
		/// <summary>
		/// (Event) Property has changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Property Change event
		/// </summary>
		/// <param name="propertyName"></param>
		protected void OnPropertyChanged(string propertyName)
		{
			// Raised synchronously on the thread that performed the set.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
