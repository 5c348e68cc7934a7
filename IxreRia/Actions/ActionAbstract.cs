using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public abstract class ActionAbstract
    {
        public string GenericName { get; set; }

        public string ToReadableString()
        {
            throw new NotImplementedException();
        }
    }
}
