/*
 * Wraps one content control with a header, optional top and bottom bars, and a pin checkbox, and
 * holds that pane's state, group and side for DockManager. AddContent sets the pane up without
 * raising onStateChange. The StatePane setter raises onStateChange and then syncs the checkbox and
 * its tooltip. Checking the pin docks the pane; unchecking it turns the pane into a button. The
 * header and tooltip are translated again when the language changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.UserControls
{
	/// <summary>
	/// Panel, controlling docking panels.
	/// _state - state in which panel currently is
	/// _state_Old - state the panel was in before it was switched to Button
	/// </summary>
	public partial class DockPane : UserControl
	{
		private UserControl _content;
		private DockManager _parent;
		private PanelsType _type;
		/// <summary>
		/// True while this pane sets its own controls, so CheckBox_Click ignores that time.
		/// </summary>
		private bool _loading = false;

		private Localization.LString _title;
		public string Title
		{
			// Returns null if the header content is not a string.
			get { return myHeader.Content as string; }
		}

		private State _state = State.Docked;
		/// <summary>
		/// State before the last switch to Button; RestoreStateAllPanels reads it through
		/// State_Old.
		/// </summary>
		private State _state_Old = State.Docked;
		private DockGroup _dockGroup = DockGroup.Center;
		private Dock _dock = Dock.Top;

		private Visibility _topBar = Visibility.Collapsed;

		public EventHandler onStateChange;

		public DockPane()
		{
			InitializeComponent();
			Localization.Translator.LanguageChanged += OnTranslatorLanguageChanged;
			cbPin.ToolTip = new Localization.LString("844ad35a-29ec-47a4-b907-697987a77048", "Auto Hide").Translated;
		}

		private void OnTranslatorLanguageChanged(object sender, EventArgs e)
		{
			// The tooltip names the action the pin will do next: Auto Hide when docked, Pin to
			// window otherwise.
			cbPin.ToolTip = this.StatePane == State.Docked ?
				new Localization.LString("844ad35a-29ec-47a4-b907-697987a77048", "Auto Hide").Translated :
				new Localization.LString("68e1a880-aa06-49ad-b242-b0adb0395ebe", "Pin to window").Translated;

			myHeader.Content = this._title.Translated;
		}

		public void AddContent
			(UserControl c,PanelsType pType, string name, Localization.LString title, bool showTitle, State s, DockGroup dg, Dock d
			, DockManager dm)
		{
			// The state is stored directly in _state, so no onStateChange is raised during setup.
			_loading = true;
			contentGrid.Children.Clear();
			contentGrid.Children.Add(c);

			Name = name;
			_content = c;
			_state = s;
			_type = pType;
			_dockGroup = dg;
			_dock = d;
			_parent = dm;
			_title = title;
			
			//top bar - only for devices
			if (pType == PanelsType.Device)
			{
				TopBar.Visibility = Visibility.Visible;
			}

			if (pType == PanelsType.Profiles)
			{
				BottomBar.Visibility = Visibility.Visible;
				BottomBar.Margin = new Thickness(0,4,0,3); 
			}
			if (pType == PanelsType.Tips)
			{
				BottomSpaceBorder.Visibility = Visibility.Visible;
			}
			
			if (showTitle)
			{
				myHeader.Visibility = Visibility.Visible;
				myHeader.Content = title.Translated;
				contentGrid.Margin = new Thickness(0, 0, 0, 0);
			}

			// green strip
			if (_dockGroup == DockGroup.Center)
			{
				this._topBar = Visibility.Collapsed;
			}

			// pin state
			if (_state == State.Docked)
			{
				cbPin.IsChecked = true;
			}

			_loading = false;
		}

		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			if (this._loading) return;
			if (cbPin.IsChecked == true)
			{
				StatePane = State.Docked;
				cbPin.ToolTip = new Localization.LString("844ad35a-29ec-47a4-b907-697987a77048", "Auto Hide").Translated;
			}
			else
			{
				StatePane = State.Button;
				cbPin.ToolTip = new Localization.LString("68e1a880-aa06-49ad-b242-b0adb0395ebe", "Pin to window").Translated;
			}
		}

		#region Properties

		public DockGroup DockGroupPane
		{
			get	{ return _dockGroup; }
			set 
			{
				_dockGroup = value;
				if (this._dockGroup == DockGroup.Center) this._topBar = Visibility.Collapsed;
			}
		}

		public State StatePane
		{
			get	{ return _state; }
			set 
			{
				// Only a switch into Button records the old state; setting Button twice in a row
				// records Button as the old state.
				if (value == State.Button)
				{
					_state_Old = _state;
				}
				_state = value;
				// Raised before the checkbox is updated, and also when the value did not change.
				onStateChange(this,new EventArgs());
				_loading = true;
				if (_state == State.Docked)
				{
					this.cbPin.IsChecked = true;
					cbPin.ToolTip = new Localization.LString("844ad35a-29ec-47a4-b907-697987a77048", "Auto Hide").Translated;
				}
				else
				{
					this.cbPin.IsChecked = false;
					cbPin.ToolTip = new Localization.LString("68e1a880-aa06-49ad-b242-b0adb0395ebe", "Pin to window").Translated;
				}
				_loading = false;
			}
		}

		public State State_Old
		{
			get { return _state_Old; }
		}

		public Dock DockTypePane
		{
			get { return _dock; }
			set { _dock = value; }
		}

		public string Tytle
		{
			// Empty string when no title has been set.
			get { return _title == null ? string.Empty : _title.Translated; }	
		}
				
		public UserControl Content
		{
			get { return _content; }
		}

		public PanelsType PanelType
		{
			get { return _type; }
		}

		#endregion Properties
	}
}
