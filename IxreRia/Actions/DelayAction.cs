using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class DelayAction : ActionAbstract
    {
        public DelayAction() { }

        public DelayAction(uint miliseconds) { }

        public uint Miliseconds { get; set; }
    }
}
