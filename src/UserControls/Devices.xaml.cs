/*
 * Defines a device list user control and simple view-model types. oneDevice wraps an image and an
 * untyped device object for binding. AllDevices is an observable collection that exposes the most
 * recently constructed instance through a static field. Node is a text tree node whose child list
 * is created on first access.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for DeviceListView.xaml
    /// </summary>
    public partial class DeviceListView : UserControl
    {
        public DeviceListView()
        {
            InitializeComponent();
        }
    }
    public class oneDevice
    {
        private readonly BitmapImage image;

        private readonly object _device;

        public oneDevice(BitmapImage bmp, object dp)
        {
            // Caption and tooltip are readonly and only assigned here, so every instance exposes
            // empty strings for both.
            caption = "";
            tooltip = "";
            image = bmp;
            _device = dp;
        }
        public BitmapImage Img
        {
            get
            {
                return image;
            }
        }


        private readonly string caption;
        public string Caption
        {
            get
            {
                return caption;
            }
        }

        private readonly string tooltip;
        public string Tooltip
        {
            get
            {
                return tooltip;
            }
        }

        /// <summary>
        /// Returned untyped, so callers must cast it back to whatever device type was passed to the
        /// constructor.
        /// </summary>
        public object MyDevice
        {
            get { return _device; }
        }
    }

    public class AllDevices : ObservableCollection<oneDevice>
    {
        public static AllDevices Instance;
        public AllDevices()
        {

            // Each construction overwrites Instance, so it always refers to the last AllDevices
            // created.
            Instance = this;
            Update();
        }

        void Update()
        {

            // Update only empties the collection, so a new AllDevices starts with no items.
            this.Clear();
        }
    }


    public class Node
    {
        private List<Node> childNodes;

        public Node()
        {
        }

        public Node(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public List<Node> ChildNodes
        {
            get
            {
                // Created lazily so leaf nodes allocate no list; the getter never returns null.
                if (childNodes == null) childNodes = new List<Node>();
                return childNodes;
            }
        }


    }
}
