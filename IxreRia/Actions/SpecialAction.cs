using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class SpecialAction : ActionAbstract
    {
        public SpecialAction() { }

        public SpecialAction(uint specialHidID, uint a, uint b, bool p3) { }

        public uint A { get; set; }

        public uint B { get; set; }

        public uint SpecialHidID { get; set; }
    }
}
