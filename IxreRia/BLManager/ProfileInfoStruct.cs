using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager
{
    public struct ProfileInfoStruct
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public IxreRia.BLManager.Entities.ProfileStateEnum State { get; set; }
    }
}
