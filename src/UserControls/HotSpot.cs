using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix.UserControls
{
    public class HotSpot : DependencyObject
    {
        public void AplyNewValues(IxreRia.BLManager.Entities.Action action)
        {
            throw new NotImplementedException();
        }

        public bool FreeAutoCorner { get; set; }

        public string HLabel { get; set; }

        public double HLabelW { get; set; }

        public int HotSpotType { get; set; }

        public Guid ID { get; set; }

        public IxreRia.BLManager.Entities.Mapping MappingObj { get; set; }

        public bool RestoreMappToOriginal { get; set; }

        public bool UserMouseOver { get; set; }
    }
}
