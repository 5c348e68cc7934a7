/*
 * Code-behind for a notification bar that shows a text message by making itself visible, and hides
 * again on request.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for NotificationBar.xaml
    /// </summary>
    public partial class NotificationBar : UserControl
    {
        public NotificationBar()
        {
            InitializeComponent();
        }

        public void ShowText(string text)
        {
            textDisplay.Content = text;
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            // Hidden rather than Collapsed, so the bar keeps its layout space while invisible.
            Visibility = Visibility.Hidden;
        }

    }
}
