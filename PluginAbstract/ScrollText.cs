using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PluginAbstract
{
    /// <summary>
    /// A slider over a set of named values (e.g. polling rates, illumination levels): the user slides through the
    /// values in key order and the name of the chosen value is shown beside the slider.
    /// </summary>
    public partial class ScrollText : UserControl
    {
        /// <summary>
        /// Raised (bubbling) when the user chooses another value; not raised when <see cref="Rez"/> is set by code.
        /// </summary>
        public static readonly RoutedEvent OnChangeEvent = EventManager.RegisterRoutedEvent(
            "OnChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ScrollText));

        private List<KeyValuePair<uint, string>> values = new List<KeyValuePair<uint, string>>();
        private uint rez;
        private bool updating;

        /// <summary>
        /// Creates the control with no values.
        /// </summary>
        public ScrollText()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised when the user chooses another value.
        /// </summary>
        public event RoutedEventHandler OnChange
        {
            add { AddHandler(OnChangeEvent, value); }
            remove { RemoveHandler(OnChangeEvent, value); }
        }

        /// <summary>
        /// The chosen value (a key of the names). Setting it moves the slider to that value; a value without a
        /// name is kept but shown as its number.
        /// </summary>
        public uint Rez
        {
            get { return rez; }
            set
            {
                rez = value;
                ShowRez();
            }
        }

        /// <summary>
        /// Sets the values and their names (key = value); the chosen value stays.
        /// </summary>
        public void SetValueNames(Dictionary<uint, string> names)
        {
            values = names == null ? new List<KeyValuePair<uint, string>>() : names.OrderBy(p => p.Key).ToList();
            updating = true;
            slider.Maximum = Math.Max(0, values.Count - 1);
            updating = false;
            ShowRez();
        }

        private void ShowRez()
        {
            int index = values.FindIndex(p => p.Key == rez);
            updating = true;
            if (index >= 0)
            {
                slider.Value = index;
            }
            updating = false;
            valueText.Text = index >= 0 ? values[index].Value : rez.ToString();
        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (updating || values.Count == 0)
            {
                return;
            }
            int index = Math.Max(0, Math.Min(values.Count - 1, (int)Math.Round(e.NewValue)));
            if (values[index].Key == rez)
            {
                return;
            }
            rez = values[index].Key;
            valueText.Text = values[index].Value;
            RaiseEvent(new RoutedEventArgs(OnChangeEvent, this));
        }
    }
}
