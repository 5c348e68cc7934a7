using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class ExternalAction : ActionAbstract
    {
        public ExternalAction() { }

        public ExternalAction(string command, bool p1) { }

        public string Command { get; set; }
    }
}
