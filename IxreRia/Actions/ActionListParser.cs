using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class ActionListParser
    {
        public ActionListParser() { }

        public static IxreRia.Actions.ActionList DataFromJSON(string text)
        {
            throw new NotImplementedException();
        }

        public static string JSONFromData(IxreRia.Actions.ActionList actions)
        {
            throw new NotImplementedException();
        }

        public IxreRia.Actions.UserStringStruct UserStringFromData(IxreRia.Actions.ActionList actions)
        {
            throw new NotImplementedException();
        }
    }
}
