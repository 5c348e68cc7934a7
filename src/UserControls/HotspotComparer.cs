using System.Collections;
using System.ComponentModel;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Order of the key lists of MainDevicePanel (HotSpot items) and StatisticDevicePanel
    /// (StatHotSpot items), set as CustomSort of their shared view: by the label the lists show
    /// (HLabel), case-insensitive, numbers by value ("G2" before "G10").
    /// </summary>
    public class HotspotComparer : IComparer
    {
        private readonly AlphanumComparer labelComparer = new AlphanumComparer();

        public int Compare(object x, object y)
        {
            return labelComparer.Compare(LabelOf(x), LabelOf(y));
        }

        /// <summary>
        /// HLabel of item in lower case, read by name as the list templates bind it, so any item
        /// type with an HLabel sorts; items without one sort first, as empty text.
        /// </summary>
        private static string LabelOf(object item)
        {
            PropertyDescriptor label = item == null ? null : TypeDescriptor.GetProperties(item.GetType())["HLabel"];
            object text = label == null ? null : label.GetValue(item);
            return text == null ? string.Empty : text.ToString().ToLowerInvariant();
        }
    }
}
