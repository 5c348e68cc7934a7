using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace Localization
{
    public class LString
    {
        public LString(string id, string defaultText) { }

        public LString(Guid id, string text) { }

        public static Localization.LString Empty { get; set; }

        public string Translated { get; set; }
    }
}
