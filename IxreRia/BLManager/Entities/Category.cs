using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class Category
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}
