using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxreRia.Utils;
using Utilities;

namespace Localization
{
    /// <summary>
    /// The language files: plain XML files Data/Languages/&lt;Language&gt;.xml beside the program (or, after an
    /// update, in the data folder), each holding &lt;Text Id="guid"&gt;text&lt;/Text&gt; entries.
    /// English is the built-in language and needs no file. The chosen language is kept in the config.
    /// </summary>
    public static class LanguageFilesUtils
    {
        /// <summary>
        /// The built-in language.
        /// </summary>
        public const string DefaultLanguage = "English";

        /// <summary>
        /// Folder of the language files, relative to the program / data folder.
        /// </summary>
        public const string LanguagesFolder = "Data/Languages";

        /// <summary>
        /// English first, then every language that has a file, by name.
        /// </summary>
        public static IEnumerable<string> EnumerateLanguages()
        {
            List<string> found = new List<string>();
            foreach (string root in new[] { AppDomain.CurrentDomain.BaseDirectory, ConfigClass.DataFolder })
            {
                string folder = Path.Combine(root, LanguagesFolder);
                if (Directory.Exists(folder))
                {
                    found.AddRange(Directory.GetFiles(folder, "*.xml").Select(Path.GetFileNameWithoutExtension));
                }
            }
            List<string> languages = new List<string> { DefaultLanguage };
            languages.AddRange(found.Where(l => !string.Equals(l, DefaultLanguage, StringComparison.OrdinalIgnoreCase))
                .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(l => l, StringComparer.OrdinalIgnoreCase));
            return languages;
        }

        /// <summary>
        /// The language kept in the config; English when none is kept or its file is gone.
        /// </summary>
        public static string GetCurrentLanguage()
        {
            string language = ConfigClass.ConfData.Language;
            if (string.IsNullOrEmpty(language))
            {
                return DefaultLanguage;
            }
            string known = EnumerateLanguages().FirstOrDefault(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
            return known ?? DefaultLanguage;
        }

        /// <summary>
        /// Keeps the language in the config (Config.xml).
        /// </summary>
        public static void SetCurrentLanguage(string language)
        {
            ConfigClass.ConfData.Language = string.IsNullOrEmpty(language) ? DefaultLanguage : language;
            ConfigClass.SaveConf();
        }

        /// <summary>
        /// Reads a language file into an id -> text table. English, a missing or a damaged file give an empty
        /// table (every text keeps its English default).
        /// </summary>
        public static Dictionary<Guid, string> LoadLanguage(string language)
        {
            Dictionary<Guid, string> texts = new Dictionary<Guid, string>();
            if (string.IsNullOrEmpty(language) || string.Equals(language, DefaultLanguage, StringComparison.OrdinalIgnoreCase))
            {
                return texts;
            }
            string file = ConfigClass.GetDataFile(LanguagesFolder + "/" + language + ".xml");
            if (!File.Exists(file))
            {
                LogWriter.LogSystem("Language file missing: " + file);
                return texts;
            }
            try
            {
                foreach (XElement text in XDocument.Load(file).Root.Elements("Text"))
                {
                    Guid id;
                    if (Guid.TryParse((string)text.Attribute("Id"), out id))
                    {
                        texts[id] = text.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Language file " + file + " could not be read: " + ex.Message);
                texts.Clear();
            }
            return texts;
        }
    }
}
