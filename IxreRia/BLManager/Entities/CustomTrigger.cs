using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class CustomTrigger
    {
        public IxreRia.Actions.ActionList Action { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }

        public void ResetCustomTrigger()
        {
            throw new NotImplementedException();
        }

        public object TriggerData { get; set; }
    }
}
