/*
 * Holds two WPF points, a line endpoint and an arc endpoint, and raises PropertyChanged with the
 * property name whenever either is set to a value different from its current one, so bound views
 * can redraw.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace BrateNix.Free.ViewModel
{
    public class DirectionalAdjustmentData : INotifyPropertyChanged
    {
        // declare fields
        private Point _lineEndpoint;
        private Point _arcEndpoint;

        public Point LineEndpoint
        {
            get { return _lineEndpoint; }
            set
            {
                if (_lineEndpoint != value)
                {
                    _lineEndpoint = value;
                    OnPropertyChanged("LineEndpoint");
                }
            }
        }

        public Point ArcEndpoint
        {
            get { return _arcEndpoint; }
            set
            {
                if (_arcEndpoint != value)
                {
                    _arcEndpoint = value;
                    OnPropertyChanged("ArcEndpoint");
                }
            }
        }

        public DirectionalAdjustmentData()
        {
            // Both fields already default to (0,0), so these assignments fail the inequality check
            // and raise no notification.
            LineEndpoint = new Point(0d, 0d);
            ArcEndpoint = new Point(0d, 0d);

        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName)
        {
            // With no subscribers attached, the notification is dropped.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
