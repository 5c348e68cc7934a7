using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace Localization
{
    public static class Translator
    {
        public static Guid GetTID(DependencyObject element)
        {
            throw new NotImplementedException();
        }

        public static event EventHandler LanguageChanged;

        public static void SetNewIdForControl(DependencyObject element, Guid id)
        {
            throw new NotImplementedException();
        }

        public static void TranslateAllRegisteredObjects(Dictionary<Guid, string> translations)
        {
            throw new NotImplementedException();
        }

        public static string TranslateForward(Guid id, string text)
        {
            throw new NotImplementedException();
        }
    }
}
