/*
 * Code-behind for a hotspot list control, whose XAML markup attaches its selection, mouse and
 * drag-and-drop events to the handlers below.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace BrateNix.UserControls
{
    public partial class HotspotList : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the markup and connects its named elements and handlers, so it
        /// must run before any of them is used.
        /// </summary>
        public HotspotList()
        {
            this.InitializeComponent();
        }

        private void keylist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void HotSpot_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void HotSpot_Drop(object sender, DragEventArgs e)
        {
        }

        private void HotSpot_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void HotSpot_DragOver(object sender, DragEventArgs e)
        {
        }

        private void HotSpot_DragLeave(object sender, DragEventArgs e)
        {
        }

        private void HotSpot_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void HotSpot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
