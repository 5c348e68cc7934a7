using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace Localization
{
    public static class LanguageFilesUtils
    {
        public static IEnumerable<string> EnumerateLanguages()
        {
            throw new NotImplementedException();
        }

        public static string GetCurrentLanguage()
        {
            throw new NotImplementedException();
        }

        public static Dictionary<Guid, string> LoadLanguage(string language)
        {
            throw new NotImplementedException();
        }

        public static void SetCurrentLanguage(string language)
        {
            throw new NotImplementedException();
        }
    }
}
