using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class ClipboardAction : ActionAbstract
    {
        public ClipboardAction() { }

        public string Command { get; set; }

        public int Delay { get; set; }

        public IxreRia.Actions.ActionList EndKey { get; set; }

        public IxreRia.Actions.ActionList StartKey { get; set; }
    }
}
