using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Utilities;


namespace BrateNix
{
    /// <summary>
    /// Provides a main window skin for an application
    /// </summary>
    public class CustomWindow : Window
    {
        #region Public Properties

        
        private Layout _layout = BrateNix.Layout.CustomWindow;
        public Layout Layout
        {
            get
            {
                return _layout;
            }
            set 
            {
                _layout = value;
                // Before the template is applied, _customFrame is null and this refresh does
                // nothing; OnApplyTemplate applies the settings later.
                UpdateFrameSettings();
            }
        }

        #endregion

        #region Private Fields

        // custom frame control
        Control _customFrame = null;
        string statusBarText = null;
        GuiSkin mySkin;

        // private fields
        bool updateState = true;

        // state fields
        private Point _ptCursorOffset = new Point(0, 0);

        //Sizable border segments
        private FrameworkElement _sizingBorderLeft = null;
        private FrameworkElement _sizingBorderTopLeft = null;
        private FrameworkElement _sizingBorderTop = null;
        private FrameworkElement _sizingBorderTopRight = null;
        private FrameworkElement _sizingBorderRight = null;
        private FrameworkElement _sizingBorderBottomRight = null;
        private FrameworkElement _sizingBorderBottom = null;
        private FrameworkElement _sizingBorderBottomLeft = null;

        #endregion

        #region Constructors

        static CustomWindow()
        {
            // Makes WPF look up the default style keyed by CustomWindow instead of Window, which
            // supplies the custom frame template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomWindow),
                new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }


        public string StatusBarText
        {
            get { return statusBarText; }
            set { statusBarText = value; SetStatusBarText(statusBarText); }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomWindow"/> class.
        /// </summary>

        public CustomWindow()
        {
            this.WindowStyle = WindowStyle.None;
            // AllowsTransparency requires WindowStyle None and must be set before the window is
            // shown, or WPF throws.
            this.AllowsTransparency = true;
            this.WindowStartupLocation = WindowStartupLocation.Manual;

           // Set the system event hooks.
            this.SourceInitialized += new EventHandler(this.CustomWindow_SourceInitialized);
            this.StateChanged += new EventHandler(this.CustomWindow_StateChanged);
            this.SizeChanged += new SizeChangedEventHandler(this.CustomWindow_SizeChanged);
            this.LocationChanged += new EventHandler(this.CustomWindow_LocationChanged);
            this.LayoutUpdated += new EventHandler(this.CustomWindow_LayoutUpdated);

        }

        void CustomWindow_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs after every layout pass and keeps non-dialog windows at least MinWidth wide.
            if (this._layout != Layout.Dialog)
            {
                if (this.Width < this.MinWidth)
                    this.Width = this.MinWidth;
            }
        }

        void CustomWindow_LocationChanged(object sender, EventArgs e)
        {
        }

        void CustomWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        void CustomWindow_StateChanged(object sender, EventArgs e)
        {
            if (this.updateState == true)
                this.UpdateFrameSettings();
        }

        /// <summary>
        /// Called when [source initialized].
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void CustomWindow_SourceInitialized(object sender, EventArgs e)
        {
            if (this._layout != Layout.Dialog)
            {
                WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
                IntPtr handle = windowInteropHelper.Handle;
                HwndSource hwndSource = HwndSource.FromHwnd(handle);
                // The window handle exists only from SourceInitialized on, so the hook cannot be
                // added earlier. Dialogs never get it, so only main windows have their maximized
                // size bounded by the monitor work area.
                hwndSource.AddHook(new HwndSourceHook(WindowProc));
            }
        }

        #endregion

        #region Callback Handlers

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // wire up the custom window command handlers 
            this.CommandBindings.Add(new CommandBinding(CustomWindowCommands.MinimizeWindow,
                new ExecutedRoutedEventHandler(this.OnCommand)));
            this.CommandBindings.Add(new CommandBinding(CustomWindowCommands.MaximizeWindow,
                new ExecutedRoutedEventHandler(this.OnCommand)));
            this.CommandBindings.Add(new CommandBinding(System.Windows.Input.ApplicationCommands.Close,
                new ExecutedRoutedEventHandler(this.OnCommand)));

            // get the custom frame and update its settings
            _customFrame = (Control)Template.FindName("PART_CustomFrame", this);
            this.UpdateFrameSettings();
        }

        public void UpdateFrameSettings(GuiSkin skin) 
        { 
            mySkin = skin;
            UpdateFrameSettings();
        
        }
        

        #endregion

        #region Private Methods

        /// <summary>
        /// pdates the frame settings.
        /// </summary>
        private void UpdateFrameSettings()
        {
            System.Threading.ThreadStart skinCarrier = null;
            System.Threading.ThreadStart statusBarTextCarrier = null;

            // ensure the custom frame was found
            if (_customFrame != null)
            {
                // update settings based upon window state
                if (this.WindowState == System.Windows.WindowState.Normal || this.WindowState == System.Windows.WindowState.Minimized)
                {
                    // update the window frame appearance (this renders the caption)
                    this.UpdateFrameAppearance(this.GetResourceDictionaryFileName(System.Windows.WindowState.Normal));

                    // Behaviour wiring runs only for Normal and Minimized. A maximized window gets
                    // no drag or resize handlers.
                    if (skinCarrier == null) skinCarrier = delegate { this.UpdateFrameBehavior(); };

                    (new System.Threading.Thread(skinCarrier) { IsBackground = true }).Start();
                }
                else
                {
                    // update the frame appearance (this removes the caption)
                    try
                    {
                        // A missing Max dictionary surfaces as IOException. The frame then falls
                        // back to the Normal dictionary.
                        UpdateFrameAppearance(GetResourceDictionaryFileName(WindowState.Maximized));
                    }
                    catch(System.IO.IOException er)
                    {
                        LogWriter.LogSystem(er.ToString());
                        UpdateFrameAppearance(GetResourceDictionaryFileName(WindowState.Normal));
                    }
                }


                // The status text is re-applied after each frame refresh so it reaches the status
                // bar of the newly applied frame.
                if (statusBarTextCarrier == null) statusBarTextCarrier = delegate { SetStatusBarText(statusBarText); };
                (new System.Threading.Thread(statusBarTextCarrier) { IsBackground = true }).Start();
            }
        }

        /// <summary>
        /// manufactures the resource dictionary to load.
        /// </summary>
        /// <param name="state">State of the mode.</param>
        /// <returns></returns>
        private string GetResourceDictionaryFileName(WindowState state)
        {
            string strFolderPath = @"/BrateNix;component/Themes/";
            // With Layout.CustomWindow, the default skin and a Maximized state, the result is
            // "/BrateNix;component/Themes/resFrameStyleSSE2CustomWindowMax.xaml". The enum
            // name is part of the file name.
            string strResourceFileName = @"resFrameStyleSSE2"+ Layout;
            if (Layout == BrateNix.Layout.Dialog)
            {
                strResourceFileName = @"resFrameStyle" + Layout;
            }
            //Override
            if (mySkin == GuiSkin.WOW)
            {
                strFolderPath = @"/BrateNix;component/Themes/WOWSkin/";
                strResourceFileName = @"resFrameStyleWOW" + Layout;
            }
            // Precedence: a Diablo3 skin argument wins, then saved GuiCurrentSkin 1 (Diablo) or 2
            // (WOW). A WOW argument holds only when the setting is neither.
            if (mySkin == GuiSkin.Diablo3) 
            {
                strFolderPath = @"/BrateNix;component/Themes/DiabloSkin/";
                strResourceFileName = @"resFrameStyleDiablo"+ Layout;
            }
            else if (BrateNix.Properties.Settings.Default.GuiCurrentSkin == (int)GuiSkin.Diablo3)
            {
                strFolderPath = @"/BrateNix;component/Themes/DiabloSkin/";
                strResourceFileName = @"resFrameStyleDiablo"+ Layout;
            }
            else if (BrateNix.Properties.Settings.Default.GuiCurrentSkin == (int)GuiSkin.WOW)
            {
                strFolderPath = @"/BrateNix;component/Themes/WOWSkin/";
                strResourceFileName = @"resFrameStyleWOW" + Layout; 
            }


                // Only Maximized selects the "Max" variant; Normal and Minimized share the plain
                // file.
                string strState = (state == System.Windows.WindowState.Maximized) ? "Max" : string.Empty;
            return string.Format("{0}{1}{2}.xaml", strFolderPath, strResourceFileName, strState);
        }

        /// <summary>
        /// updates the frame appearance based upon the specified resource file.
        /// </summary>
        /// <param name="strResourceFile">The resource file.</param>
        private void UpdateFrameAppearance(string strResourceFile)
        {
            // Enumerating Resources yields only its own entries, not merged dictionaries. The
            // previous frame dictionary is therefore dropped rather than stacked.
            ResourceDictionary resExisting = new ResourceDictionary();

    

            foreach (DictionaryEntry item in this.Resources)
            {
                resExisting[item.Key] = item.Value;
            }

            Uri uriResourceDir = new Uri(strResourceFile, UriKind.Relative);
            ResourceDictionary resFrame = Application.LoadComponent(uriResourceDir) as ResourceDictionary;

            resExisting.MergedDictionaries.Add(resFrame);
            // Replacing Resources makes dynamic resource lookups pick up the new frame styles. Own
            // keys still take precedence over the merged frame entries.
            this.Resources = resExisting;
        }

        /// <summary>
        /// updates the frame behavior.
        /// </summary>
        // HACK: storyboards aren't getting applied before window is shown
        //        thus, need to resort to procedural code
        private void UpdateFrameBehavior()
        {
            // This runs on the UI thread at ContextIdle, after layout, so the frame's template
            // parts can be found. The caller may be a background thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate()
            {

                FrameworkElement elmTitleBar = (FrameworkElement)_customFrame.Template.FindName("PART_TitleBar", _customFrame);
                FrameworkElement elmTitleBarLogo = (FrameworkElement)_customFrame.Template.FindName("PART_TitleBarLogo", _customFrame);

                if (elmTitleBar != null)
                {
                    elmTitleBar.MouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs args)
                    {
                        // DragMove throws unless the left button is down, so it is only called
                        // while pressed.
                        if (args.LeftButton == MouseButtonState.Pressed)
                        {
                            try
                            {

                                base.DragMove();
                            }
                            catch (Exception) { }
                        }
                    };
                }

                if (elmTitleBarLogo != null)
                {
                    elmTitleBarLogo.MouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs args)
                    {
                        if (args.LeftButton == MouseButtonState.Pressed)
                        {
                            try
                            {

                                base.DragMove();
                            }
                            catch (Exception) { }
                        }
                    };
                }

                // setup the custom frame's sizable border events
                this._sizingBorderLeft = this.GetSizableBorder("PART_ResizeBorderLeft");
                this._sizingBorderTopLeft = this.GetSizableBorder("PART_ResizeBorderTopLeft");
                this._sizingBorderTop = this.GetSizableBorder("PART_ResizeBorderTop");
                this._sizingBorderTopRight = this.GetSizableBorder("PART_ResizeBorderTopRight");
                this._sizingBorderRight = this.GetSizableBorder("PART_ResizeBorderRight");
                this._sizingBorderBottomRight = this.GetSizableBorder("PART_ResizeBorderBottomRight");
                this._sizingBorderBottom = this.GetSizableBorder("PART_ResizeBorderBottom");
                this._sizingBorderBottomLeft = this.GetSizableBorder("PART_ResizeBorderBottomLeft");

                // This pins Width and Height to the measured size. A size-to-content window
                // reports NaN here, which would break the resize arithmetic.
                this.Width = ActualWidth;
                this.Height = ActualHeight;



            }));

        }

        /// <summary>
        /// Called when [command].
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void OnCommand(object sender, ExecutedRoutedEventArgs args)
        {
            // decode the received command
            this.updateState = false;
            // updateState is cleared so the StateChanged handler does not refresh the frame
            // mid-command. MaximizeWindow then refreshes it once explicitly.
            if (args.Command == CustomWindowCommands.MinimizeWindow)
            {
                this.WindowState = WindowState.Minimized;
            }
            else if (args.Command == CustomWindowCommands.MaximizeWindow)
            {
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                }
                else
                {
                    
                        this.WindowState = System.Windows.WindowState.Maximized;
                    
                }
                // Both maximize and restore switch between the Max and normal dictionaries here.
                // Minimize needs no refresh.
                this.UpdateFrameSettings();
            }
            else if (args.Command == System.Windows.Input.ApplicationCommands.Close)
            {
                this.Close();
            }
            this.updateState = true;
        }

       
        /// <summary>
        /// Sets the status bar text.
        /// </summary>
        /// <param name="borderText">The border text.</param>
        private void SetStatusBarText(String borderText)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate()
            {
                if (_customFrame == null)
                    return;
                // The status bar is looked up inside the frame template, then its own parts inside
                // the status bar template.
                var statusBar = (Control)_customFrame.Template.FindName("SSEStatusBar", _customFrame);
                if (statusBar != null)
                {
                    var statusLabel = (TextBlock)statusBar.Template.FindName("PART_Status", statusBar);
                    if (statusLabel != null)
                    {
                        statusLabel.Text = borderText;
                        var statusBorder = (Border)statusBar.Template.FindName("PART_Mirks", statusBar);
                        if (statusBorder != null)
                        {
                            // An empty string hides both the label and its border. Both are
                            // toggled only when the border part exists too.
                            if (statusLabel.Text != "")
                            {
                                statusLabel.Visibility = Visibility.Visible;
                                statusBorder.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                statusLabel.Visibility = Visibility.Collapsed;
                                statusBorder.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    
                    
                }
            }));


        }
        #endregion

        #region Windows Interop

        /// <summary>
        /// Gets the sizable border.
        /// </summary>
        /// <param name="borderSegmentID">The border segment ID.</param>
        /// <returns></returns>
        private System.Windows.Shapes.Path GetSizableBorder(string borderSegmentID)
        {
            // The explicit cast throws if the named part exists but is not a Path. A missing part
            // returns null and gets no handlers.
            System.Windows.Shapes.Path borderSegment = (System.Windows.Shapes.Path)_customFrame.Template.FindName(borderSegmentID, _customFrame);

            // only process if ID matches a visual template part
            if (borderSegment != null)
            {
                // wire-up events
                borderSegment.MouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs args)
                {
                    // A maximized window cannot be edge-resized, because no capture is started.
                    if (this.WindowState != System.Windows.WindowState.Maximized)
                    {
                        System.Windows.Shapes.Path elm = (System.Windows.Shapes.Path)sender;
                        // The offset records how far inside the window edge the cursor grabbed, so
                        // the edge keeps that distance while dragging.
                        _ptCursorOffset = GetCursorOffset(args.GetPosition(this), elm);
                        // Capture keeps MouseMove arriving after the cursor leaves the thin border
                        // strip. Resizing runs only between button down and up.
                        elm.CaptureMouse();
                    }
                };

                borderSegment.MouseLeftButtonUp += delegate(object sender, MouseButtonEventArgs args)
                {
                    System.Windows.Shapes.Path elm = (System.Windows.Shapes.Path)sender;
                    elm.ReleaseMouseCapture();
                };

                borderSegment.MouseMove += delegate(object sender, MouseEventArgs args)
                {
                    System.Windows.Shapes.Path elm = (System.Windows.Shapes.Path)sender;
                    if (elm.IsMouseCaptured == true)
                    {
                        this.PerformResize(args.GetPosition(this), elm);
                    }
                };
            }

            return borderSegment;
        }

        /// <summary>
        /// Gets the cursor offset.
        /// </summary>
        /// <param name="ptMousePosition">The pt mouse position.</param>
        /// <param name="borderSegment">The border segment.</param>
        /// <returns></returns>
        private Point GetCursorOffset(Point ptMousePosition, System.Windows.Shapes.Path borderSegment)
        {
            Point ptOffset = new Point(0, 0);

            // update cursor state information based upon whether or not sizable border
            // section is popped

            if (borderSegment == this._sizingBorderLeft)
            {
                ptOffset.X = ptMousePosition.X;
            }
            else if (borderSegment == this._sizingBorderTopLeft)
            {
                ptOffset.Y = ptMousePosition.Y;
                ptOffset.X = ptMousePosition.X;
            }
            else if (borderSegment == this._sizingBorderTop)
            {
                ptOffset.Y = ptMousePosition.Y;
            }
            else if (borderSegment == this._sizingBorderTopRight)
            {
                ptOffset.Y = ptMousePosition.Y;
                // For right-hand edges the offset is measured from the right side. With Width 800
                // and a grab at x=795, the offset is 5.
                ptOffset.X = this.Width - ptMousePosition.X;
            }
            else if (borderSegment == this._sizingBorderRight)
            {
                ptOffset.X = this.Width - ptMousePosition.X;
            }
            else if (borderSegment == this._sizingBorderBottomRight)
            {
                ptOffset.X = this.Width - ptMousePosition.X;
                ptOffset.Y = this.Height - ptMousePosition.Y;
            }
            else if (borderSegment == this._sizingBorderBottom)
            {
                ptOffset.Y = this.Height - ptMousePosition.Y;
            }
            else if (borderSegment == this._sizingBorderBottomLeft)
            {
                ptOffset.Y = this.Height - ptMousePosition.Y;
                ptOffset.X = ptMousePosition.X;
            }
            return ptOffset;
        }

        /// <summary>
        /// Calcultes the resize.
        /// </summary>
        /// <param name="ptMousePosition">The pt mouse position.</param>
        /// <param name="borderSegment">The border segment.</param>
        private void PerformResize(Point ptMousePosition, System.Windows.Shapes.Path borderSegment)
        {
            double width = this.Width;
            double height = this.Height;
            double top = this.Top;
            double left = this.Left;

            // update size and position information based upon whether or not sizable border
            // section is popped
            if (borderSegment == this._sizingBorderLeft)
            {
                // Mouse positions are relative to the window, which moves as Left changes, so each
                // move applies only the new delta. Grabbing at x=3 and moving to x=-47 shifts Left
                // by -50 and grows Width by 50.
                left += (ptMousePosition.X - _ptCursorOffset.X);
                width -= (ptMousePosition.X - _ptCursorOffset.X);
            }
            else if (borderSegment == this._sizingBorderTopLeft)
            {
                left += (ptMousePosition.X - _ptCursorOffset.X);
                width -= (ptMousePosition.X - _ptCursorOffset.X);
                top += (ptMousePosition.Y - _ptCursorOffset.Y);
                height -= (ptMousePosition.Y - _ptCursorOffset.Y);
            }
            else if (borderSegment == this._sizingBorderTop)
            {
                top += (ptMousePosition.Y - _ptCursorOffset.Y);
                height -= (ptMousePosition.Y - _ptCursorOffset.Y);
            }
            else if (borderSegment == this._sizingBorderTopRight)
            {
                width = (ptMousePosition.X + _ptCursorOffset.X);
                top += (ptMousePosition.Y - _ptCursorOffset.Y);
                height -= (ptMousePosition.Y - _ptCursorOffset.Y);
            }
            else if (borderSegment == this._sizingBorderRight)
            {
                // Right edges set the width absolutely. With offset 5, the mouse at x=900 gives
                // Width 905.
                width = (ptMousePosition.X + _ptCursorOffset.X);
            }
            else if (borderSegment == this._sizingBorderBottomRight)
            {
                width = (ptMousePosition.X + _ptCursorOffset.X);
                height = (ptMousePosition.Y + _ptCursorOffset.Y);
            }
            else if (borderSegment == this._sizingBorderBottom)
            {
                height = (ptMousePosition.Y + _ptCursorOffset.Y);
            }
            else if (borderSegment == this._sizingBorderBottomLeft)
            {
                left += (ptMousePosition.X - _ptCursorOffset.X);
                width -= (ptMousePosition.X - _ptCursorOffset.X);
                height = (ptMousePosition.Y + _ptCursorOffset.Y);
            }



            // update custom window frame size and position
            if (width >= this.MinWidth)
            {
                this.Left = left;
                this.Width = width;
            }
            else
            {
                this.Width = this.MinWidth;
            }

            // Same rule vertically: Top moves only while the new height is at least MinHeight.
            if (height >= this.MinHeight)
            {
                this.Top = top;
                this.Height = height;
            }
            else
            {
                this.Height = this.MinHeight;
            }
        }

        /// <summary>
        /// Windowses the proc.
        /// </summary>
        /// <param name="hwnd">The HWND.</param>
        /// <param name="msg">The message.</param>
        /// <param name="wParam">The w param.</param>
        /// <param name="lParam">The l param.</param>
        /// <param name="handled">if set to <c>true</c> [handled].</param>
        /// <returns></returns>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // WARNING: this does not work correctly for RightToLeft coordinate
                // localization. If there is a desire to support such localization
                // then the messaging being captured will need to be dependent upon
                // the RightToLeft mode
                case 0x0024:	// WM_GETMINMAXINFO
                    WmGetMinMaxInfo(hwnd, lParam);
                    // Marking the message handled with a zero result stops WPF from applying its
                    // own min/max values over ours.
                    handled = true;
                    break;
            }

            return (IntPtr)0;
        }

        /// <summary>
        /// Processes the WM_GETMINMAXINFO system message.
        /// The system sends the WM_GETMINMAXINFO message to a window when the size or 
        /// position of the window is about to change. An application can use this message 
        /// to override the window's default maximized size and position, or its default 
        /// minimum or maximum tracking size.
        /// </summary>
        /// <param name="hwnd">The window handle.</param>
        /// <param name="lParam">The WM_GETMINMAXINFO parameter</param>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // marshal the native message parameter into the system structure
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // get the handle to the monitor for the window
            int flags = 2; //MONITOR_DEFAULTTONEAREST
            // MONITOR_DEFAULTTONEAREST gives the closest monitor even when the window is
            // off-screen or spans several.
            IntPtr monitor = MonitorFromWindow(hwnd, flags);

            // get the monitor information and update the max size and positions for the window
            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                // MONITORINFO is a class, so it is passed by reference and filled in place. Its
                // cbSize must already hold the structure size.
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;

                // ptMaxPosition is relative to the monitor, hence the work-area minus monitor
                // origin. With the monitor at 0,0-1920,1080 and a 60 px taskbar on the left (work
                // area 60,0-1920,1080), the window maximizes at 60,0 with size 1860x1080, leaving
                // the taskbar visible.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);

                // The OS enforces this minimum tracking width, in device pixels, during native
                // size changes. It is set only when a monitor was found.
                mmi.ptMinTrackSize.x = 1024;
            }

            // The edited copy must be written back; changes to the managed struct alone have no
            // effect on the message.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// Gets the monitor information.
        /// </summary>
        /// <param name="hMonitor">The monitor.</param>
        /// <param name="lpmi">The moninfo.</param>
        /// <returns></returns>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        /// <summary>
        /// Monitors from window.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="flags">The flags.</param>
        /// <returns></returns>
        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// POINT aka POINTAPI
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            /// <summary>
            /// x coordinate of point.
            /// </summary>
            public int x;
            /// <summary>
            /// y coordinate of point.
            /// </summary>
            public int y;

            /// <summary>
            /// Construct a point of coordinates (x,y).
            /// </summary>
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// MONITORINFO aka MONITORINFOEX
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>
            /// Size
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));

            public RECT rcMonitor = new RECT();

            public RECT rcWork = new RECT();

            public int dwFlags = 0;

        }

        /// <summary>
        /// Win32 RECT Structure
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;

            public int top;

            public int right;

            public int bottom;

            /// <summary>
            /// Gets the width.
            /// </summary>
            /// <value>The width.</value>
            public int Width
            {
                get { return Math.Abs(this.right - this.left); }  // Abs needed for BIDI OS
            }

            /// <summary>
            /// Gets the height.
            /// </summary>
            /// <value>The height.</value>
            public int Height
            {
                get { return this.bottom - this.top; }
            }

            public static readonly RECT Empty;

            /// <summary>
            /// Initializes a new instance of the <see cref="RECT"/> struct.
            /// </summary>
            /// <param name="left">The left.</param>
            /// <param name="top">The top.</param>
            /// <param name="right">The right.</param>
            /// <param name="bottom">The bottom.</param>
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }


            /// <summary>
            /// Initializes a new instance of the <see cref="CustomWindow.RECT"/> struct.
            /// </summary>
            /// <param name="rcSrc">The RC SRC.</param>
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            /// <summary>
            /// Gets a value indicating whether this instance is empty.
            /// </summary>
            /// <value>
            /// 	<c>true</c> if this instance is empty; otherwise, <c>false</c>.
            /// </value>
            public bool IsEmpty
            {
                get
                {
                    // BUGBUG : On Bidi OS (hebrew arabic) left > right
                    return left >= right || top >= bottom;
                }
            }

            /// <summary>
            /// Return a user friendly representation of this struct
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Empty is the default value, so any rectangle with all four edges zero prints as
                // empty.
                if (this == RECT.Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            /// <summary>
            /// Determine if 2 RECT are equal (deep compare)
            /// </summary>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                // The type check is needed before unboxing, or a non-RECT argument would throw.
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }

            /// <summary>
            /// Calculate hashcode
            /// </summary>
            /// <returns>hashcode</returns>
            public override int GetHashCode()
            {
                // Equal rectangles give equal sums, which keeps the hash consistent with ==.
                // Different rectangles can collide: 1,2,3,4 and 4,3,2,1 both give 10.
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }


            /// <summary>
            /// Determine if 2 RECT are equal (deep compare)
            /// </summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            /// <summary>
            /// Determine if 2 RECT are different(deep compare)
            /// </summary>
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }

        /// <summary>
        /// MINMAXINFO
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            /// <summary>
            /// Field order and types must match the native MINMAXINFO layout; reordering corrupts
            /// the marshalled data.
            /// </summary>
            public POINT ptReserved;
            
            public POINT ptMaxSize;
            
            public POINT ptMaxPosition;

            public POINT ptMinTrackSize;
            
            public POINT ptMaxTrackSize;
        };

        #endregion
    }
}
