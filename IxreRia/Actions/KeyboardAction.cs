using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class KeyboardAction : ActionAbstract
    {
        public KeyboardAction() { }

        public KeyboardAction(uint hidPage, uint hidId, bool pressKey, string genericName, bool p4) { }

        public IxreRia.Actions.KeyboardAction Clone()
        {
            throw new NotImplementedException();
        }

        public ushort HidId { get; set; }

        public ushort HidPage { get; set; }

        public bool PressKey { get; set; }
    }
}
