using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public struct KeyIdentified
    {
        public KeyIdentified(uint hidPage, uint hidId) { }
    }
}
