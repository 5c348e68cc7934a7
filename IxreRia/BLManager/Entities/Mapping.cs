using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class Mapping
    {
        public IxreRia.BLManager.Entities.Action Action { get; set; }

        public int Alternator { get; set; }

        public IxreRia.BLManager.Entities.Action DefaultAction { get; set; }

        public List<int> HID { get; set; }

        public Guid HotspotID { get; set; }

        public Guid ID { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsDirty { get; set; }

        public bool IsFresh { get; set; }

        public bool IsHotKey { get; set; }

        public bool IsOriginal { get; set; }

        public Rect LabelRectangle { get; set; }

        public int Page { get; set; }

        public IxreRia.BLManager.Entities.Profile Parent { get; set; }

        public IEnumerable<Point> Points { get; set; }

        public void Save(bool p0)
        {
            throw new NotImplementedException();
        }

        public int Type { get; set; }
    }
}
