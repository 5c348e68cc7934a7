/*
 * Provides the node data and helpers behind a tree view. SomeDataObject extends HotSpotAction with
 * dependency properties that bindings and triggers can watch, plus a sortable child collection.
 * Its AplyNewValues overloads fill it from an Action, a plain string or a ProfileInfoStruct; for
 * an action, it keeps copying the action's later font, name and tooltip changes.
 * LeftMarginMultiplierConverter indents a TreeViewItem by the nesting depth that
 * TreeViewItemExtensions.GetDepth computes from the visual tree. SortableObservableCollection
 * reorders its items in place, and SomeDataObjectSorter compares captions case-insensitively.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using Action = IxreRia.BLManager.Entities.Action;
using IxreRia.CommunicationsManager.CommunicationsManager;
using Localization;


using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Collections.ObjectModel;
using PluginAbstract;


namespace BrateNix.UserControls
{
    public class SomeDataObject : HotSpotAction
    {
        /// <summary>
        /// Registered as dependency properties so bindings and style triggers get change
        /// notification. Defaults are false here, 0 for ImageNameDP, -1 for BatteryIconDP, and true
        /// for IsHeader and IsDefault.
        /// </summary>
        public static DependencyProperty UserNodeDPProperty = DependencyProperty.Register("UserNodeDP", typeof(bool), typeof(SomeDataObject), new UIPropertyMetadata(false));
        public bool UserNodeDP
        {
            get { return (bool)GetValue(UserNodeDPProperty); }
            set { SetValue(UserNodeDPProperty, value); }
        }

        public static DependencyProperty ImageNameDPProperty = DependencyProperty.Register("ImageNameDP", typeof(int), typeof(SomeDataObject), new UIPropertyMetadata(0));
        public int ImageNameDP
        {
            get { return (int)GetValue(ImageNameDPProperty); }
            set { SetValue(ImageNameDPProperty, value); }
        }

        public static DependencyProperty BatteryIconDPProperty = DependencyProperty.Register("BatteryIconDP", typeof(int), typeof(SomeDataObject), new UIPropertyMetadata(-1));
        public int BatteryIconDP
        {
            get { return (int)GetValue(BatteryIconDPProperty); }
            set { SetValue(BatteryIconDPProperty, value); }
        }
        readonly int _id;

        public static DependencyProperty IsCollapsedProperty = DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(SomeDataObject), new UIPropertyMetadata(false));
        public bool IsCollapsed
        {
            get { return (bool) GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }
        
        /// <summary>
        /// Nodes start as headers; the Action and profile overloads of AplyNewValues clear this.
        /// </summary>
        public static DependencyProperty IsHeaderProperty = DependencyProperty.Register("IsHeader", typeof(bool), typeof(SomeDataObject), new UIPropertyMetadata(true));
        public bool IsHeader
        {
            get { return (bool)GetValue(IsHeaderProperty); }
            set { SetValue(IsHeaderProperty, value); }
        }

        public static DependencyProperty IsActionProperty = DependencyProperty.Register("IsAction", typeof(bool), typeof(SomeDataObject), new UIPropertyMetadata(false));
        public bool IsAction
        {
            get { return (bool)GetValue(IsActionProperty); }
            set { SetValue(IsActionProperty, value); }

        }
        
        /// <summary>
        /// Starts true. Only an edited or profile-level action, or a user profile, clears it, and
        /// nothing in this class sets it back.
        /// </summary>
        public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.Register("IsDefault", typeof(bool), typeof(SomeDataObject), new UIPropertyMetadata(true));

        public bool IsDefault
        {
            get { return (bool)GetValue(IsDefaultProperty); }
            set { SetValue(IsDefaultProperty, value); }

        }
        
        public static DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(bool), typeof(SomeDataObject), new UIPropertyMetadata(false));

        public bool UserMouseOver
        {
            get
            {
                return (bool)GetValue(UserMouseOverProperty);
            }

            set
            {
                SetValue(UserMouseOverProperty, value);
            }
        }

        /// <summary>
        /// The id stays fixed for the node's lifetime, and children start empty.
        /// </summary>
        public SomeDataObject( int id)
        {
            _id = id;
            _children = new SortableObservableCollection<SomeDataObject>();
        }

        public void AplyNewValues(Action a)
        {
            // A null action leaves the node unchanged. Otherwise the node becomes a non-header
            // action child carrying the action's name and ID.
            if (a != null)
            {
                Caption = a.Name;
                Obj = a;
                UUID = a.ID;
                DataType = NodeType.Child;
                IsHeader = false; 
                IsAction = true;
                // Only the Edited and ProfileAction states mark the node as non-default; other
                // states keep the current IsDefault value.
                if(a.State==ActionStateEnum.Edited || a.State==ActionStateEnum.ProfileAction)
                    IsDefault = false;
                action = a;
                // From here on, action_PropertyChanged copies later edits of the action onto this
                // node.
                action.PropertyChanged += action_PropertyChanged;
            }
        }

        /// <summary>
        /// Maps each changed action property to the matching display property. Font style goes
        /// through GuiManager.FontStyleFromWF, a Normal weight becomes FontWeights.Normal and any
        /// other value becomes Bold, and the family is rebuilt from its name. Other property names
        /// are ignored.
        /// </summary>
        void action_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "FontSize")
                MyFontSize = action.FontSize;
            else if (e.PropertyName == "FontStyle")
                MyFontStyle = GuiManager.FontStyleFromWF(action.FontStyle);
            else if (e.PropertyName == "FontWeight")
                MyFontWeight = action.FontWeight == FontWeightEnum.Normal ? FontWeights.Normal : FontWeights.Bold;
            else if (e.PropertyName == "FontFamily")
                MyFontFamily = new FontFamily(action.FontFamily.Name);
            else if (e.PropertyName == "Name")
                Caption = action.Name;
            else if (e.PropertyName == "ToolTip")
                MyTooltip = action.ToolTip;
        }

        public void AplyNewValues(string text)
        {
            // Only the caption changes; a null string is ignored.
            if (text != null)
            {
                Caption = text;
            }
        }

        

        /// <summary>
        /// Sets the profile fields without marking the node as an action. IsDefault is cleared only
        /// for a user profile.
        /// </summary>
        public void AplyNewValues(ProfileInfoStruct profileInfo)
        {
            Obj = profileInfo;
            Caption = profileInfo.Name;
            UUID = profileInfo.ID;
            DataType = NodeType.Child;
            IsHeader = false;
            if (profileInfo.State == ProfileStateEnum.User)
                IsDefault = false;
        }

        public bool DoScale { get; set; }
        public bool DriverNode { get; set; }
        public bool UserNode { get; set; }
        public int Id {get { return _id; }}

        public Object Obj { get; set; }

        public Guid UUID { get; set; }

        NodeType nType;
        public NodeType DataType
        {
            get { return nType; }
            set { nType = value; }
        }

        /// <summary>
        /// True when DataType is NodeType.Header; it reads the same field as DataType.
        /// </summary>
        public bool NType
        {
            get
            {
                return nType == NodeType.Header;
            }
        }

        readonly SortableObservableCollection<SomeDataObject> _children;
        public SortableObservableCollection<SomeDataObject> Children { get { return _children; } }

        Action action;
    }
    public class LeftMarginMultiplierConverter : IValueConverter
    {
        public double Length { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            TreeViewItem item = value as TreeViewItem;

            // Values that are not a TreeViewItem get a zero margin. Otherwise the left margin is
            // Length times depth, so Length 19 at depth 2 gives a left inset of 38.
            if (item == null)
            {
                return new Thickness(0);
            }
            return new Thickness(Length * item.GetDepth(), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way.
            throw new NotSupportedException();
        }

    }
    public static class TreeViewItemExtensions
    {
        /// <summary>
        /// Walks the visual parent chain and skips non-TreeViewItem elements. A top-level item is
        /// depth 0, and each enclosing TreeViewItem adds 1.
        /// </summary>
        public static int GetDepth(this TreeViewItem item)
        {
            // Stops at the nearest TreeViewItem ancestor and recurses from it, so each nesting
            // level is counted once. An item two TreeViewItems deep yields 1 + (1 + 0) = 2.
            for (DependencyObject elem = item; VisualTreeHelper.GetParent(elem) != null; elem = VisualTreeHelper.GetParent(elem))
            {
                TreeViewItem parent = VisualTreeHelper.GetParent(elem) as TreeViewItem;
                if (parent != null)
                    return GetDepth(parent) + 1;
            }
            return 0;
        }
    }
    /// <summary>
    /// Represents a dynamic data collection that provides notifications when 
    /// items get added, removed, or when the whole list is refreshed.
    /// This is just a generic override of ObservableCollection(Of T) adding
    /// the ability to Sort by calling 
    ///   ObservableCollection.Sort(...)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Sort collection
        /// </summary>
        /// <typeparam name="TKey">Type of element in collection</typeparam>
        /// <param name="keySelector">Method for getting key of property</param>
        public void Sort<TKey>(Func<T, TKey> keySelector)
        {
            // OrderBy buffers the whole source when enumeration starts, so InternalSort can
            // overwrite Items while iterating the sorted sequence. The sort is stable, so equal
            // keys keep their relative order.
            InternalSort(this.Items.OrderBy(keySelector));
        }

        /// <summary>
        /// Sort collection
        /// </summary>
        /// <typeparam name="TKey">Type of element in collection</typeparam>
        /// <param name="keySelector">Method for getting key of property</param>
        /// <param name="comparer">Comparer</param>
        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            InternalSort(this.Items.OrderBy(keySelector, comparer));
        }

        /// <summary>
        /// Writes each sorted item back by index with SetItem. This raises a Replace notification
        /// per position rather than a Reset, and keeps the same collection instance bound.
        /// </summary>
        private void InternalSort(IEnumerable<T> sortedItems)
        {
            int ndx = 0;
            foreach (T item in sortedItems)
            {
                this.SetItem(ndx, item);
                ndx++;
            }
        }
    }
     public class SomeDataObjectSorter : IComparer<SomeDataObject>
    {
         public int Compare(SomeDataObject x, SomeDataObject y)
         {
             // Uses String.Compare with ignoreCase true, so the comparison is case-insensitive
             // under the current culture.
             return String.Compare(x.Caption, y.Caption, true);
         }
    }
}
