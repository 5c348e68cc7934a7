/*
 * Keeps the main window's layout and menu state between runs. The constructor loads values from
 * Properties.Settings, clamps size and position to the virtual screen, and then follows the
 * window's size, location and side grid events to keep the fields current. p_LayoutUpdated and
 * p_SizeChanged share koef, the room left after the centre grid's minimum width, and use it to cap
 * the left and right grid widths. Save writes the fields back but skips geometry, panel widths and
 * expanded categories when the stored state is Minimized.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using BrateNix.UserControls;
using Localization;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Windows.Xps.Packaging;
using System.Drawing.Printing;
using System.Printing;
using System.IO.Ports;
using System.Drawing;
using ProjectColor = System.Windows.Media.Color;
using ProjectBrush = System.Windows.Media.Brush;
using ProjectBrushes = System.Windows.Media.Brushes;

namespace BrateNix
{
    #region UserSetings
    public class UserSetings
    {
        /// <summary>
        /// Minimum widths in device-independent units: minCw is for the centre grid and minLw for
        /// each side grid. koef is the room left over once these are taken.
        /// </summary>
        const double minCw = 660;
        const double minLw = 171;

        private double _windowTop;
        private double _windowLeft;
        private double _windowHeight;
        private double _windowWidth;
        private double _leftPanelWidth;
        private double _slidePanelWidth;
        private double _rightPanelWidth;
        private Guid _actionLastInView;
        private int _deviceMenuState;
        private int _profilesMenuState;
        private int _actionsMenuState;
        private int _tipsMenuState;        
        /// <summary>
        /// Holds the ids of the expanded action categories. Load replaces it with the stored list
        /// when one exists, and SaveExpandedActionCategories rebuilds it from the tree.
        /// </summary>
        private ArrayList _expandedActionCategories = new ArrayList();
        private int _guiStateLast;
        private int _guiSkin;
        private bool _d3Skin;
        private WindowState _windowState;
        readonly GridLengthConverter myGridLengthConverter = new GridLengthConverter();
        private GridLengthConverter _gridLengthConverter;
        readonly MainGuiWindow parent;

        /// <summary>
        /// While true, the size and location handlers record nothing, which keeps changes made
        /// during a restore out of the fields.
        /// </summary>
        public bool loading;

        /// <summary>
        /// Last measured width of the main window; it starts at 1024 until the first layout or size
        /// event.
        /// </summary>
        private double mainWindowWidth = 1024;

        public ArrayList ExpandedActionCategories
        {
            get { return _expandedActionCategories; }
        }
        public int GuiStateLast
        {
            get { return _guiStateLast; }
            set { _guiStateLast = value; }
        }
        public int GuiSkin
        {
            get { return _guiSkin; }
            set { _guiSkin = value; }
        }
        public int DeviceMenuState
        {
            get { return _deviceMenuState; }
            set { _deviceMenuState = value; }
        }
        public int ProfilesMenuState
        {
            get { return _profilesMenuState; }
            set { _profilesMenuState = value; }
        }
        public int ActionsMenuState
        {
            get { return _actionsMenuState; }
            set { _actionsMenuState = value; }
        }
        public int TipsMenuState
        {
            get { return _tipsMenuState; }
            set { _tipsMenuState = value; }
        }
        public bool D3Skin
        {
            get { return _d3Skin; }
            set { _d3Skin = value; }
        }
        public Guid ActionLastInView
        {
            get { return _actionLastInView; }
            set { _actionLastInView = value; }
        }
        public double RightPanelWidth
        {
            get { return _rightPanelWidth; }
            set { _rightPanelWidth = value; }
        }
        public double LeftPanelWidth
        {
            get { return _leftPanelWidth; }
            set { _leftPanelWidth = value; }
        }
        public double SlidePanelWidth
        {
            get { return _slidePanelWidth; }
            set { _slidePanelWidth = value; }
        }
        public double WindowTop
        {
            get { return _windowTop; }
            set { _windowTop = value; }
        }
        public double WindowLeft
        {
            get { return _windowLeft; }
            set { _windowLeft=value; }
        }
        public double WindowHeight
        {
            get { return _windowHeight; }
            set { _windowHeight = value; }
        }
        public double WindowWidth
        {
            get { return _windowWidth; }
            set { _windowWidth= value; }
        }
        public WindowState WindowState
        {
            get { return _windowState; }
            set { _windowState = value; }
        }

        public UserSetings(MainGuiWindow p)
        {
          parent = p;

          // The order matters: Load fills the fields, SizeToFit shrinks the size to the virtual
          // screen, and MoveIntoView then places the window using that clamped size. The event
          // handlers are attached afterwards.
          this.Load(); //read settings

          SizeToFit();  //make sure that window isn't bigger than desktop
          
          MoveIntoView();   //make sure that window is in desktop visible area

          _gridLengthConverter = new GridLengthConverter();

          parent.SizeChanged += new SizeChangedEventHandler(p_SizeChanged);
          parent.LayoutUpdated += new EventHandler(p_LayoutUpdated);
          p.LocationChanged += new EventHandler(p_LocationChanged);

         
          p.ProfilesPanelDock.SizeChanged += new SizeChangedEventHandler(ProfilesPanelDock_SizeChanged);
          p.ActionsPanelDock.SizeChanged += new SizeChangedEventHandler(ActionsPanelDock_SizeChanged);
          p.RightMenuGrid.SizeChanged += new SizeChangedEventHandler(RightMenuGrid_SizeChanged); // Instellingen rechts
          p.LeftMenuGrid.SizeChanged += new SizeChangedEventHandler(LeftMenuGrid_SizeChanged); // Apparaat links

        }

        /// <summary>
        /// Becomes true after the first LayoutUpdated event; p_SizeChanged only caps the grid
        /// widths once this is set.
        /// </summary>
        private bool _LayoutUpdated = false;

        /// <summary>
        /// Shared by the layout and size handlers, and recomputed from scratch by each on every
        /// call.
        /// </summary>
        double koef = 0;
        /// <summary>
        /// Splits the spare width evenly between the visible side grids. Example: centre 800, left
        /// 200, right 0 gives koef = 800 + (200 − 171) − 660 = 169, divided by one visible side =
        /// 169. Both grids are then capped at 171 + 169 = 340.
        /// </summary>
        private void p_LayoutUpdated(object sender, EventArgs e)
        {

            double leftpanelWidth = parent.GridLeft.ActualWidth;
            double rightpanelWidth = parent.GridRight.ActualWidth;
            double centrepanelWidth = parent.centreGrid.ActualWidth;
            koef = 0;
            double num = 0;

            koef = centrepanelWidth;

            if (leftpanelWidth > 0)
            {
                koef += leftpanelWidth - minLw;
                num++;
            }
            if (rightpanelWidth > 0)
            {
                koef += rightpanelWidth - minLw;
                num++;
            }

            // With both side grids collapsed num stays 0, so it is forced to 1 to avoid dividing
            // by zero.
            if (num == 0)
                num++;

            koef -= minCw;
            koef /= num;

            // Slack under one unit, including negative slack in a narrow window, counts as none,
            // so the side grids are capped at minLw.
            if (koef < 1)
                koef = 0;

            mainWindowWidth = parent.ActualWidth;

            parent.GridLeft.MaxWidth = minLw + koef;
            parent.GridRight.MaxWidth = minLw + koef;

            _LayoutUpdated = true;
        }
        private void LeftMenuGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!loading)
            {
                // Widths are not recorded in the Statistics state or while the grid is collapsed
                // to zero, so the saved width is the last visible width outside Statistics.
                if ((parent.currentGuiState != GuiState.Statistics) && (parent.LeftMenuGrid.ActualWidth > 0))
                    _leftPanelWidth = (parent.LeftMenuGrid.ActualWidth);
            }
        }
        private void RightMenuGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!loading)
            {
                if ((parent.currentGuiState != GuiState.Statistics) && (parent.RightMenuGrid.ActualWidth > 0))
                    _rightPanelWidth = (parent.RightMenuGrid.ActualWidth);
            }
        }
        private void ProfilesPanelDock_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
        private void ActionsPanelDock_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
        private void p_LocationChanged(object sender, EventArgs e)
        {
            // Position is recorded only in the Normal state and only when Top is positive. A
            // maximized or minimized window, or one at or above the top edge, keeps the last
            // recorded position.
            if ((parent.WindowState == WindowState.Normal) && (!loading) && (parent.Top > 0))
            {
                _windowTop = parent.Top;
                _windowLeft = parent.Left;
            }
        }

        private void p_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Bounds are recorded only in the Normal state, so leaving a maximized window saves
            // the last normal bounds. The koef calculation is the same as in p_LayoutUpdated.
            if ((parent.WindowState == WindowState.Normal) && (!loading))
            {
                _windowHeight = parent.ActualHeight;
                _windowWidth = parent.ActualWidth;
                _windowTop = parent.Top;
                _windowLeft = parent.Left;

                double leftpanelWidth = parent.GridLeft.ActualWidth;
                double rightpanelWidth = parent.GridRight.ActualWidth;
                double centrepanelWidth = parent.centreGrid.ActualWidth;


                double num = 0;

                koef = centrepanelWidth;

                if (leftpanelWidth > 0)
                {
                    koef += leftpanelWidth - minLw;
                    num++;
                }
                if (rightpanelWidth > 0)
                {
                    koef += rightpanelWidth - minLw;
                    num++;
                }
                if (num == 0)
                    num++;

                koef -= minCw;
                koef /= num;

                if (koef < 1)
                    koef = 0;

                // Check Layout is loaded
                if (_LayoutUpdated)
                {
                    parent.GridLeft.MaxWidth = minLw + koef;
                    parent.GridRight.MaxWidth = minLw + koef;
                }
                mainWindowWidth = parent.ActualWidth; // Huidige venster breedte current window width
            }
        }

        public void SizeToFit()
        {
            // Clamps the stored size to the virtual screen, the box around all monitors; for
            // example, a stored width of 3000 on a desktop 1920 wide becomes 1920.
            if (_windowHeight > SystemParameters.VirtualScreenHeight)
            {
                _windowHeight = SystemParameters.VirtualScreenHeight;
            }
            if (_windowWidth > SystemParameters.VirtualScreenWidth)
            {
                _windowWidth = SystemParameters.VirtualScreenWidth;
            }     
        }

        public void MoveIntoView()
        {
            // A window counts as off screen once its centre passes the bottom or right edge, and
            // is then moved back to touch that edge. Example: height 600 and top 1000 on a screen
            // 1080 high: 1000 + 300 > 1080, so top becomes 480.
            if (_windowTop + _windowHeight / 2 > SystemParameters.VirtualScreenHeight)
            {
                _windowTop = SystemParameters.VirtualScreenHeight - _windowHeight;
            }

            if (_windowLeft + _windowWidth / 2 > SystemParameters.VirtualScreenWidth)
            {
                _windowLeft = SystemParameters.VirtualScreenWidth - _windowWidth;
            }
            // Negative coordinates are then set to 0, which puts the window back at the top or
            // left edge.
            if (_windowTop < 0)
            {
                _windowTop = 0;
            }
            if (_windowLeft < 0)
            {
                _windowLeft = 0;
            }
        }

        /// <summary>
        /// Reads each field from Properties.Settings.Default. A null stored category list keeps the
        /// empty list created when the field was initialized.
        /// </summary>
        public void Load()
        {
            _deviceMenuState = Properties.Settings.Default.DeviceMenuState;
            _profilesMenuState = Properties.Settings.Default.ProfilesMenuState;
            _actionsMenuState = Properties.Settings.Default.ActionsMenuState;
            _tipsMenuState = Properties.Settings.Default.TipsMenuState;

            _windowTop = Properties.Settings.Default.WindowTop;
            _windowLeft = Properties.Settings.Default.WindowLeft;
            _windowHeight = Properties.Settings.Default.WindowHeight;
            _windowWidth = Properties.Settings.Default.WindowWidth;
            _windowState = Properties.Settings.Default.WindowState;

            _leftPanelWidth = Properties.Settings.Default.LeftPanelWidth;
            _rightPanelWidth = Properties.Settings.Default.RightPanelWidth;
            _slidePanelWidth = Properties.Settings.Default.SlidePanelWidth;

            _actionLastInView = Properties.Settings.Default.ActionLastInView;

            _guiStateLast = Properties.Settings.Default.GuiStateLast;

            _guiSkin = Properties.Settings.Default.GuiCurrentSkin;
            if (Properties.Settings.Default.ExpandedActionCategories != null)
            {
                _expandedActionCategories = Properties.Settings.Default.ExpandedActionCategories;
            }
        }

        public void Save()
        {
            // Geometry, panel widths and expanded categories are written only when the stored
            // state is not Minimized; the menu states, last action and GUI state are written every
            // time.
            if (_windowState != WindowState.Minimized)
            {
                Properties.Settings.Default.WindowTop = _windowTop;
                Properties.Settings.Default.WindowLeft = _windowLeft;
                Properties.Settings.Default.WindowHeight = _windowHeight;
                Properties.Settings.Default.WindowWidth = _windowWidth;
                Properties.Settings.Default.WindowState = _windowState;

                Properties.Settings.Default.LeftPanelWidth = _leftPanelWidth;
                Properties.Settings.Default.RightPanelWidth = _rightPanelWidth;
                Properties.Settings.Default.SlidePanelWidth = _slidePanelWidth;

                // The list is rebuilt from the tree before it is stored, so categories that have
                // since been collapsed drop out.
                this.SaveExpandedActionCategories();
                Properties.Settings.Default.ExpandedActionCategories = _expandedActionCategories;
            }

            Properties.Settings.Default.DeviceMenuState = _deviceMenuState;
            Properties.Settings.Default.ProfilesMenuState = _profilesMenuState;
            Properties.Settings.Default.ActionsMenuState = _actionsMenuState;
            Properties.Settings.Default.TipsMenuState = _tipsMenuState;

            Properties.Settings.Default.ActionLastInView = _actionLastInView;
            Properties.Settings.Default.GuiStateLast = _guiStateLast;

            // Nothing is persisted until Settings.Save runs; the assignments above only change the
            // in-memory values.
            Properties.Settings.Default.Save();
        }

        public void SaveExpandedActionCategories()
        {
            // Only top-level tree items are checked. ContainerFromItem returns null for items that
            // have no generated container, and those are skipped as if collapsed.
            _expandedActionCategories.Clear();
            TreeViewItem tvi;
            foreach (SomeDataObject temp in parent.actionCategoriesPanel.ActionsTreeView.Items)
            {
                tvi = parent.actionCategoriesPanel.ActionsTreeView.ItemContainerGenerator.ContainerFromItem(temp) as TreeViewItem;
                if (tvi != null && tvi.IsExpanded)
                { 
                    _expandedActionCategories.Add(temp.Id);
                }
            }
        }
    }
    #endregion
}
