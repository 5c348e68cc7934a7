using System.Windows;
using System.Windows.Controls;

namespace BrateNix
{
    /// <summary>
    /// Wrap a WPF UIElement.
    /// </summary>
    public class UIElementPanel : DockPanel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UIElementPanel"/> class.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        public UIElementPanel(UIElement item)
        {
            // The single child fills the whole panel, since a DockPanel stretches its last child
            // by default.
            this.Children.Add(item);
        }
    }
}
