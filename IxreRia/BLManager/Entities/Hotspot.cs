using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class Hotspot
    {
        public IEnumerable<Point> Coordinates { get; set; }

        public Guid Id { get; set; }

        public int Key { get; set; }

        public Rect LabelRectangle { get; set; }

        public string Name { get; set; }

        public int Page { get; set; }

        public int Type { get; set; }
    }
}
