/*
 * Shows one menu control at the left or right of a two-column grid, with a splitter beside it so
 * the menu's width can be dragged. AddPanel puts the control into the grid for the chosen side,
 * drops the other side's grid and sizes the menu column from a remembered width. Size changes of
 * the menu grids feed that width back, so a later AddPanel reuses the last width.
 * getGridForAnimation names the column that holds the menu.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for SlidePanel.xaml
    /// </summary>
    public partial class SlidePanel : System.Windows.Controls.UserControl
    {
        private GridLengthConverter myGridLengthConverter = new GridLengthConverter();
        /// <summary>
        /// Lower bound applied to the remembered width on each AddPanel; the column's MaxWidth of
        /// 400 bounds it from above.
        /// </summary>
        private const double _minMenuWidth = 150;
        private double  _menuWidth;
        private DockGroup _dockGroup;

        public SlidePanel()
        {
            InitializeComponent();
        }

        public void AddPanel(System.Windows.Controls.UserControl uc,DockGroup dg)
        {
            _dockGroup = dg;
            if (_menuWidth < _minMenuWidth)
            {
                 _menuWidth = _minMenuWidth;
            }

          

            if (dg == DockGroup.Left)
            {
               
                // The width passes through its string form: 150 becomes "150", which the converter
                // reads as a fixed 150-pixel length.
                col_0.Width = (GridLength)myGridLengthConverter.ConvertFromString(_menuWidth.ToString());
                col_0.MaxWidth = 400;
                LeftMenuGrid.Children.Add(uc);
                mainContainer.Children.Remove(RightMenuGrid);
                GridSplitter gs1 = new GridSplitter();
                gs1.HorizontalAlignment = HorizontalAlignment.Left;
                gs1.VerticalAlignment = VerticalAlignment.Stretch;
                mainContainer.Children.Add(gs1);
                // The left menu sits in column 0, so the splitter goes in column 1, aligned to its
                // left edge next to the menu.
                Grid.SetColumn(gs1, 1);
               
            }
            else if (dg == DockGroup.Right)
            {
                col_1.Width = (GridLength)myGridLengthConverter.ConvertFromString(_menuWidth.ToString());
                col_1.MaxWidth = 400;
                RightMenuGrid.Children.Add(uc);
                mainContainer.Children.Remove(LeftMenuGrid);
                GridSplitter gs1 = new GridSplitter();
                gs1.HorizontalAlignment = HorizontalAlignment.Right;
                gs1.VerticalAlignment = VerticalAlignment.Stretch;
                mainContainer.Children.Add(gs1);
                // Mirror of the left case: the menu is in column 1, and the splitter sits at the
                // right edge of column 0.
                Grid.SetColumn(gs1, 0);
            }
            // Each call subscribes once more on both grids; RemovePanel takes one subscription off
            // each.
            LeftMenuGrid.SizeChanged += new SizeChangedEventHandler(MenuGrid_SizeChanged);
            RightMenuGrid.SizeChanged += new SizeChangedEventHandler(MenuGrid_SizeChanged);

        }

        void MenuGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var g = (Grid) sender;
            _menuWidth = g.ActualWidth;
            
        }

        public void RemovePanel()
        {
            LeftMenuGrid.SizeChanged -= new SizeChangedEventHandler(MenuGrid_SizeChanged);
            RightMenuGrid.SizeChanged -= new SizeChangedEventHandler(MenuGrid_SizeChanged);
            // With the converter gone, AddPanel cannot be used on this instance again.
            myGridLengthConverter = null;
            mainContainer.Children.Clear();
            LeftMenuGrid.Children.Clear();
            RightMenuGrid.Children.Clear();
          
        }

        public double MenuWidth
        {
            get
            {
                return _menuWidth;
            }
            set
            {
                // Set before AddPanel to choose the starting width; values under 150 are raised to
                // 150 there.
                _menuWidth = value;
            }
        }


        public string getGridForAnimation()
        {
            // Defaults to the left column when the dock group is neither Left nor Right.
            string gridToAnimate = col_0.Name;

            if(_dockGroup == DockGroup.Left)
            {
                gridToAnimate =  col_0.Name;
            }
            else if (_dockGroup == DockGroup.Right)
            {
                gridToAnimate = col_1.Name;
            }
            return gridToAnimate;
        }

        
    }
}
