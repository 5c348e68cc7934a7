/*
 * Lays out dockable panes in the main window's grid. Each DockPane registered through AddContent
 * is either placed in the left or right menu grid when Docked, or shown as a button on the
 * matching SideButtonsPanel when in Button state. Arrange rebuilds this layout from the pane list
 * after a pane is added, after any pane's state changes, and when Loading is set back to false; it
 * does nothing while Loading is true. Hovering a side button opens one temporary SlidePanel over
 * the middle columns and animates its width up from 0. Clicking a button, entering the centre or
 * left menu grid, or re-arranging removes that panel and saves its width to user settings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Localization;
using System.Windows.Media.Animation;

namespace BrateNix.UserControls
{
	public class DockManager
	{
		#region var
		/// <summary>
		/// Main window whose named grids, row definitions and user settings this manager reads and
		/// writes.
		/// </summary>
		private readonly MainGuiWindow parent;
		
		/// <summary>
		/// Button strips for collapsed panes; the constructor puts them in grid columns 0 and 4.
		/// </summary>
		private SideButtonsPanel sideBtnsLeft = new SideButtonsPanel(Dock.Left);
		private SideButtonsPanel sideBtnsRight = new SideButtonsPanel(Dock.Right);

		/// <summary>
		/// Panes in the order they were added; Arrange walks this order, so it decides which docked
		/// pane counts as first or second in a group.
		/// </summary>
		private List<DockPane> dockPanes = new List<DockPane>();

		/// <summary>
		/// Set by SetFlags at each Arrange: true when the group has at least one Docked pane.
		/// </summary>
		private bool fLeftGroup = false;
		private bool fRightGroup = false;
		private bool fCenterGroup = false;

		private bool _loading = false; //загружены паенли или нет
		/// <summary>
		/// While true, hovering side buttons opens no slide panel.
		/// </summary>
		private bool _mouseEnterStopped = false; //при навигании по кнопкам включать - выключать отработку OnMouseEnter - скрытие панели
		/// <summary>
		/// The only slide panel shown at a time, or null; cleared together with _tmpBtn in
		/// RemoveSlidePanels.
		/// </summary>
		private SlidePanel _tmpSlidePane;//временная панель

		/// <summary>
		/// Starts at 150, is replaced from user settings in the constructor, and is updated from
		/// the slide panel's MenuWidth each time one is removed.
		/// </summary>
		private double _slidePanelWidth=150;//Ширина развернутой панели

		/// <summary>
		/// Button whose pane the open slide panel shows, used to ignore repeated hovers over the
		/// same button.
		/// </summary>
		private Button _tmpBtn;
		/// <summary>
		/// Parses "*" and width strings into GridLength values.
		/// </summary>
		private GridLengthConverter myGridLengthConverter = new GridLengthConverter();

		#endregion var

		#region Constructor

		public DockManager(MainGuiWindow mg)
		{
			#region Add Dock buttons

			// Completed is subscribed once here for the single shared storyboard.
			sb.Completed += new EventHandler(sb_Completed);

			parent = mg;
			parent.DGrid.Children.Add(sideBtnsLeft);
			Grid.SetColumn(sideBtnsLeft, 0);
			Grid.SetRowSpan(sideBtnsLeft, 2);
			sideBtnsLeft.OnBtnMouseEnter += sideBtns_OnBtnMouseEnter;
			sideBtnsLeft.OnBtnClick +=sideBtns_OnBtnClick;
			sideBtnsLeft.OnBtnMouseLeave += sideBtns_OnBtnMouseLeave;

			parent.DGrid.Children.Add(sideBtnsRight);
			Grid.SetColumn(sideBtnsRight, 4);
			Grid.SetRowSpan(sideBtnsRight, 2);
			sideBtnsRight.OnBtnMouseEnter += sideBtns_OnBtnMouseEnter;
			sideBtnsRight.OnBtnClick += sideBtns_OnBtnClick;
			sideBtnsRight.OnBtnMouseLeave += sideBtns_OnBtnMouseLeave;

			// Moving into these grids closes any open slide panel and re-enables hover.
			parent.centreGrid.MouseEnter += centreGrid_MouseEnter;
			parent.LeftMenuGrid.MouseEnter += centreGrid_MouseEnter;
			parent.LeftMenuGrid.MouseEnter += centreGrid_MouseEnter;

			#endregion Add Dock buttons
			
			_slidePanelWidth = parent.userSets.SlidePanelWidth;
		}

		#endregion Constructor

		private void sideBtns_OnBtnMouseLeave(object sender, EventArgs e)
		{
			_mouseEnterStopped = false;
		}
		
		/// <summary>
		/// The pane comes from the button's Tag. Setting StatePane raises onStateChange, which
		/// re-arranges and moves the pane out of the strip. For a Top pane, hover popups stay off
		/// until the mouse leaves a button or enters the centre.
		/// </summary>
		void sideBtns_OnBtnClick(object sender, EventArgs e)
		{
			Button b = (Button)sender;
			RemoveSlidePanels();
			_tmpBtn = b;
			DockPane dp = (DockPane)b.Tag;
			dp.StatePane = State.Docked;
			if (dp.DockTypePane == Dock.Top) 
			{
				_mouseEnterStopped = true;
			}
		}
		
		private void centreGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			//при переходе в центровую панель - выключать
			_mouseEnterStopped = false;
			RemoveSlidePanels();
		}
		
		/// <summary>
		/// The pane is arranged before its state handler is attached, so AddContent itself never
		/// triggers the settings write in dockPane_onStateChange.
		/// </summary>
		public void AddContent
			(UserControl c, PanelsType pType, string name, LString title,bool showTitle, State s, DockGroup dg, Dock d)
		{
			DockPane dp = new DockPane();
			dp.AddContent(c, pType, name, title, showTitle, s, dg, d, this);	
			dockPanes.Add(dp);
			Arrange();
			dp.onStateChange += dockPane_onStateChange;
		}

		/// <summary>
		/// Stores the new state as an int in user settings, chosen by the exact runtime type of the
		/// pane content; subclasses do not match. ActionCategoriesPanel state is stored only while
		/// the GUI is in the ACTIONS state. Nothing is stored or arranged while loading.
		/// </summary>
		void dockPane_onStateChange(object sender, EventArgs e)
		{
			if (_loading) return;
			DockPane dp = (DockPane)sender;
			if (dp.Content.GetType() == typeof(DeviceListPanel))
			{
				parent.userSets.DeviceMenuState = (int)dp.StatePane;
			}
			else if (dp.Content.GetType() == typeof(ActionCategoriesPanel))
			{
				if (parent.currentGuiState == GuiState.ACTIONS)
				{
					parent.userSets.ActionsMenuState = (int)dp.StatePane;
				}
			}
			else if (dp.Content.GetType() == typeof(ProfileCategoriesPanel))
			{
				parent.userSets.ProfilesMenuState = (int)dp.StatePane;
			}
			else if (dp.Content.GetType() == typeof(TipsPanel))
			{
				parent.userSets.TipsMenuState = (int)dp.StatePane;
			}
			Arrange();
		}

		/// <summary>
		/// Only panes in State.Docked set a flag; the left and right flags decide splitter
		/// visibility in Arrange.
		/// </summary>
		private void SetFlags()
		{
			//Устанавливаем для каждой зоны открыта\закрыта
			fLeftGroup = false;
			fRightGroup = false;
			fCenterGroup = false;
			foreach (var p in dockPanes)
			{
				if (p.DockGroupPane == DockGroup.Left && p.StatePane == State.Docked)
				{
					fLeftGroup = true;
				}
				else if (p.DockGroupPane == DockGroup.Right && p.StatePane == State.Docked)
				{
					fRightGroup = true;
				}
				else if (p.DockGroupPane == DockGroup.Center && p.StatePane == State.Docked)
				{
					fCenterGroup = true;
				}
			}
		}

		/// <summary>
		/// Rebuilds the layout from scratch: it closes the slide panel, empties both menu grids and
		/// button strips, and resets widths and row limits. It then places every Docked Left or
		/// Right pane in row 0 (Top) or row 1 (Bottom). Example: left Top then left Bottom gives a
		/// count of 2 at the Bottom pane, which shows its splitter, adds a GridSplitter, and gets
		/// row limits that SetLeftDockingRows then raises to a minimum of 150. Docked Center panes
		/// are not placed here.
		/// </summary>
		public void Arrange()
		{
			if (_loading) return;
			int leftDockCount = 0;
			int rightDockCount = 0;
			RemoveSlidePanels();
			SetFlags();

			parent.LeftMenuGrid.Children.Clear();
			parent.RightMenuGrid.Children.Clear();
			sideBtnsLeft.RemoveAllPanels();
			sideBtnsRight.RemoveAllPanels();

			parent.GridLeft.Width = GridLength.Auto;
			parent.GridRight.Width = GridLength.Auto;
			parent.GridLeft.MinWidth = 0;
			parent.GridRight.MinWidth = 0;

			parent.LmgR0.MinHeight = 0;
			parent.LmgR0.MaxHeight = Double.PositiveInfinity;
			parent.LmgR1.MinHeight = 0;
			parent.RmgR0.MinHeight = 0;
			parent.RmgR1.MinHeight = 0;
			parent.RmgR0.MaxHeight = Double.PositiveInfinity;

			if (fLeftGroup)
			{
				parent.LeftSplitter.Visibility = Visibility.Visible;
			}
			else
			{
				parent.LeftSplitter.Visibility = Visibility.Collapsed;
			}

			if (fRightGroup)
			{
				parent.RightSplitter.Visibility = Visibility.Visible;
			}
			else
			{
				parent.RightSplitter.Visibility = Visibility.Collapsed;
			}

			foreach (var p in dockPanes)
			{
				p.splitterH.Visibility = Visibility.Collapsed;
				if (p.StatePane == State.Docked)
				{
					switch (p.DockGroupPane)
					{
						case DockGroup.Left:
							if (p.DockTypePane == Dock.Top)
							{
								parent.LeftMenuGrid.Children.Add(p);
								Grid.SetRow(p, 0);
								leftDockCount++;
							}
							else if (p.DockTypePane == Dock.Bottom)
							{
								leftDockCount++;
								if (leftDockCount > 1)
								{
									p.splitterH.Visibility = Visibility.Visible;
								}
								parent.LeftMenuGrid.Children.Add(p);
								Grid.SetRow(p, 1);
								parent.LmgR0.MinHeight = 100;
								parent.LmgR0.MaxHeight = 300;
								parent.LmgR1.MinHeight = 100;
							}
							// This runs for every docked left pane once the count is past 1, so
							// each further pane adds another splitter.
							if (leftDockCount > 1)
							{
								AddLeftSplitter();
							}
							// The saved width is passed through its string form; for example 250
							// becomes "250", a 250-pixel GridLength.
							parent.GridLeft.Width = (GridLength)myGridLengthConverter.ConvertFromString(parent.userSets.LeftPanelWidth.ToString());
							parent.GridLeft.MinWidth = 171;
							SetLeftDockingRows(leftDockCount);
							break;
						case DockGroup.Right:
							if (p.DockTypePane == Dock.Top)
							{
								parent.RightMenuGrid.Children.Add(p);
								Grid.SetRow(p, 0);
								rightDockCount++;
								SetRightDockingRowsTop(rightDockCount);
							}
							else if (p.DockTypePane == Dock.Bottom) 
							{
								// Here the count includes this pane, so a Bottom pane that comes
								// before any Top pane in the list counts as first and gets no
								// splitter.
								rightDockCount++;
								if (rightDockCount > 1)
								{
									p.splitterH.Visibility = Visibility.Visible;
									parent.RmgR0.MinHeight = 100;
									parent.RmgR0.MaxHeight = 500;
									parent.RmgR1.MinHeight = 100;
								}
								parent.RightMenuGrid.Children.Add(p);
								Grid.SetRow(p, 1);
								SetRightDockingRowsBottom(rightDockCount);
							}
							if (rightDockCount > 1)
							{
								AddRightplitter();
							}
							parent.GridRight.Width = (GridLength)myGridLengthConverter.ConvertFromString(parent.userSets.RightPanelWidth.ToString());
							parent.GridRight.MinWidth = 171;
							break;
					}
				}
				else if (p.StatePane == State.Button)
				{
					AddDockButton(p,p.DockGroupPane);
				}
			}
		}

		/// <summary>
		/// With two right panes, both rows are star-sized and share the height equally, with row 0
		/// at least 150. With one pane, row 0 is Auto and empty, and row 1 takes all the height.
		/// </summary>
		private void SetRightDockingRowsBottom(int rightDockCount)
		{
			if (rightDockCount > 1)
			{
				parent.RmgR0.MinHeight = 150;
				parent.RmgR0.Height = (GridLength)myGridLengthConverter.ConvertFromString("*");
				parent.RmgR1.Height = (GridLength)myGridLengthConverter.ConvertFromString("*");
			}
			else
			{
				parent.RmgR0.MinHeight = 0;
				parent.RmgR0.Height = GridLength.Auto;
				parent.RmgR1.Height = (GridLength)myGridLengthConverter.ConvertFromString("*");
			}
		}
		/// <summary>
		/// With two right panes, row 0 sizes to its content (minimum 150) and row 1 takes the rest.
		/// With one pane, row 0 takes all the height and row 1 is Auto.
		/// </summary>
		private void SetRightDockingRowsTop(int rightDockCount)
		{
			if (rightDockCount > 1)
			{
				parent.RmgR0.MinHeight = 150;
				parent.RmgR0.Height = GridLength.Auto;
				parent.RmgR1.Height = (GridLength)myGridLengthConverter.ConvertFromString("*");
			}
			else
			{
				parent.RmgR0.MinHeight = 0;
				parent.RmgR0.Height = (GridLength)myGridLengthConverter.ConvertFromString("*");
				parent.RmgR1.Height = GridLength.Auto;
			}
		}
		/// <summary>
		/// Row 0 is always Auto and row 1 always star; only row 0's minimum height depends on the
		/// count (150 with two panes, else 0).
		/// </summary>
		private void SetLeftDockingRows(int leftDockCount)
		{
			if (leftDockCount > 1)
			{
				parent.LmgR0.MinHeight = 150;
				parent.LmgR0.Height =  GridLength.Auto;
				parent.LmgR1.Height = (GridLength)myGridLengthConverter.ConvertFromString("*");
			}
			else
			{
				parent.LmgR0.MinHeight = 0;
				parent.LmgR0.Height = GridLength.Auto;
				parent.LmgR1.Height = (GridLength)myGridLengthConverter.ConvertFromString("*");
			}
		}
		
		/// <summary>
		/// Stretched across row 1 and aligned to its top, the splitter sits on the border between
		/// the two rows and resizes them.
		/// </summary>
		private void AddRightplitter()
		{
			GridSplitter g = new GridSplitter();
			g.HorizontalAlignment = HorizontalAlignment.Stretch;
			g.VerticalAlignment = VerticalAlignment.Top;
			parent.RightMenuGrid.Children.Add(g);
			Grid.SetRow(g, 1);
		}

		private void AddLeftSplitter()
		{
			GridSplitter g = new GridSplitter();
			g.HorizontalAlignment = HorizontalAlignment.Stretch;
			g.VerticalAlignment = VerticalAlignment.Top;
			parent.LeftMenuGrid.Children.Add(g);
			Grid.SetRow(g, 1);
		}

		// Кнопка добавляется в группу по месту последней переведённой в Button панели (Кнопка всегда к Левой\Правой группе)
		private void AddDockButton(DockPane p,DockGroup dg)
		{
			// Center-group panes are added to neither strip.
			if (p.DockGroupPane == DockGroup.Left)
			{
				sideBtnsLeft.AddPanel(p);
			}
			else if (p.DockGroupPane == DockGroup.Right)
			{
				sideBtnsRight.AddPanel(p);
			}
		}

		/// <summary>
		/// Spans columns 1 to 3 and both rows, so it covers the area between the two button strips.
		/// The animation starts on Loaded, once the panel is in the tree.
		/// </summary>
		private void AddSlidePanels(DockPane dp)
		{
			_tmpSlidePane = new SlidePanel();
			_tmpSlidePane.Name = "mySlide";
			_tmpSlidePane.MenuWidth = _slidePanelWidth;
			_tmpSlidePane.AddPanel(dp, dp.DockGroupPane);
			parent.DGrid.Children.Add(_tmpSlidePane);
			Grid.SetColumn(_tmpSlidePane, 1);
			Grid.SetColumnSpan(_tmpSlidePane, 3);
			Grid.SetRowSpan(_tmpSlidePane, 2);
			_tmpSlidePane.Loaded += _tmpSlidePane_Loaded;
		}

		private void _tmpSlidePane_Loaded(object sender, RoutedEventArgs e)
		{
			AnimateSidePanels((SlidePanel)sender);
		}

		void sideBtns_OnBtnMouseEnter(object sender, System.EventArgs e)
		{
			Button b = (Button)sender;
			if (_mouseEnterStopped) return; //out window
			// Same button is judged by equal Content, not by reference.
			if (_tmpBtn != null && _tmpBtn.Content == b.Content && _tmpSlidePane != null) {return;} //same button - do nothing
			RemoveSlidePanels();
			_tmpBtn = b;
			AddSlidePanels((DockPane)b.Tag);
		}

		#region DockPanes API

		/// <summary>
		/// Does nothing when no panel is open. It saves the panel's MenuWidth, which may have been
		/// resized, so the next slide panel opens at that width.
		/// </summary>
		private void RemoveSlidePanels()
		{
			if (_tmpSlidePane != null)
			{
				parent.DGrid.Children.Remove(_tmpSlidePane);
				_slidePanelWidth = _tmpSlidePane.MenuWidth;
				parent.userSets.SlidePanelWidth = _slidePanelWidth;
				_tmpSlidePane.RemovePanel();
				_tmpSlidePane = null;
				_tmpBtn = null;
			}
		}

		// Устанавливаем состояние для панели
		public void SetPanelsStateByPanelType(PanelsType pType, State s)
		{
			// Only the first pane with that type is changed; setting StatePane raises its
			// onStateChange.
			foreach (var p in dockPanes)
			{
				if (p.PanelType == pType)
				{
					p.StatePane = s;
					break;
				}
			}
		}

		// Устанавливаем состояние для всех панелей
		public void SetStateAllPanels(State s)
		{
			// Each assignment raises onStateChange, so outside loading the layout is rebuilt once
			// per pane.
			foreach (var p in dockPanes)
			{
				p.StatePane = s;
			}
		}

		// Востанавливаем состяние панелей до Button
		public void RestoreStateAllPanels()
		{
			foreach (var p in dockPanes)
			{
				if (p.StatePane == State.Button)
				{
					// State_Old holds the state recorded when the pane last moved into Button.
					p.StatePane = p.State_Old;
				}
			}
		}

		public bool Loading
		{
			get {return _loading; }
			// Setting true suppresses Arrange and the state writes to settings; setting false runs
			// one Arrange.
			set
			{
				_loading = value;
				if (!_loading)
				{
					Arrange();// заргузились, можно позиционировать панели
				}
			}
		}

		#endregion DockPanes API

		#region animation

		Storyboard sb = new Storyboard();

		/// <summary>
		/// Animates the named column's Width from 0 to the slide panel's MenuWidth over 300 ms.
		/// Begin(sp) resolves the target name from getGridForAnimation in sp's name scope, and
		/// HoldEnd keeps the final width after the end.
		/// </summary>
		public void AnimateSidePanels(SlidePanel sp)
		{
			sb.Children.Clear();
			GridLeghtAnimation dblanim = new GridLeghtAnimation();
			dblanim.BeginTime = new TimeSpan(0, 0, 0);
			dblanim.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 300));
			dblanim.From = new GridLength(0);
			dblanim.To = new GridLength(_tmpSlidePane.MenuWidth);
			sb.Children.Add(dblanim);
			Storyboard.SetTargetName(dblanim,sp.getGridForAnimation());
			Storyboard.SetTargetProperty(dblanim, new PropertyPath(ColumnDefinition.WidthProperty));
			sb.FillBehavior = FillBehavior.HoldEnd; // not revert after start\end
			sb.Begin(sp);
		}

		/// <summary>
		/// Clears the held animation from the column so its own Width value applies again; if the
		/// slide panel was already removed, nothing happens.
		/// </summary>
		void sb_Completed(object sender, EventArgs e)
		{
			if (_tmpSlidePane == null) return;
			ColumnDefinition col = (ColumnDefinition)_tmpSlidePane.FindName(_tmpSlidePane.getGridForAnimation());
			col.BeginAnimation(ColumnDefinition.WidthProperty, null); // stop animate
		}

		#endregion animation
	}
}
