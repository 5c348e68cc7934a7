using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class Mappings : List<Mapping>
    {
        public IxreRia.BLManager.Entities.Mapping this[Guid hotspotId] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
}
