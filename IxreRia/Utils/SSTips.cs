using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Localization;
using Utilities;

namespace IxreRia.Utils
{
    /// <summary>
    /// The tips shown for the element under the mouse pointer, by the element's translation id, read from the
    /// tips file shipped with the program (Data/Tips.xml) in the current language.
    /// </summary>
    public static class SSTips
    {
        /// <summary>
        /// The tips file, relative to the program / data folder.
        /// </summary>
        public const string TipsFile = "Data/Tips.xml";

        private static List<object> tipsItems = new List<object>();

        /// <summary>
        /// One tip: text, optional image, link and link name.
        /// </summary>
        public class SSTip
        {
            /// <summary>Translation id of the element the tip is for.</summary>
            public Guid Id { get; set; }

            /// <summary>Text in the current language.</summary>
            public string Text { get; set; }

            /// <summary>Absolute URI or path of the tip's image, or null.</summary>
            public string Image { get; set; }

            /// <summary>Absolute URI of the tip's link, or null.</summary>
            public string Link { get; set; }

            /// <summary>Caption of the link, or null.</summary>
            public string LinkName { get; set; }
        }

        static SSTips()
        {
            ConfigClass.DataFolderChanged += delegate { TipsItems.Clear(); };
        }

        /// <summary>
        /// The loaded tips (<see cref="SSTip"/>). Clearing the list makes the next look-up read the tips again
        /// (done after the language changed).
        /// </summary>
        public static List<object> TipsItems
        {
            get { return tipsItems; }
            set { tipsItems = value ?? new List<object>(); }
        }

        /// <summary>
        /// Text of the tip, or null when there is none.
        /// </summary>
        public static string GetSSTipsText(Guid id)
        {
            SSTip tip = Find(id);
            return tip == null ? null : tip.Text;
        }

        /// <summary>
        /// Absolute URI or path of the tip's image, or null when it has none.
        /// </summary>
        public static string GetSSTipsImage(Guid id)
        {
            SSTip tip = Find(id);
            return tip == null ? null : tip.Image;
        }

        /// <summary>
        /// Absolute URI of the tip's link, or null when it has none.
        /// </summary>
        public static string GetSSTipsLink(Guid id)
        {
            SSTip tip = Find(id);
            return tip == null ? null : tip.Link;
        }

        /// <summary>
        /// Caption of the tip's link, or null when it has none.
        /// </summary>
        public static string GetSSTipsLinkName(Guid id)
        {
            SSTip tip = Find(id);
            return tip == null ? null : tip.LinkName;
        }

        /// <summary>
        /// Whether a tip exists for the id.
        /// </summary>
        public static bool IsTipAvailable(Guid id)
        {
            return Find(id) != null;
        }

        private static SSTip Find(Guid id)
        {
            List<object> items = TipsItems;
            lock (items)
            {
                if (items.Count == 0)
                {
                    items.AddRange(Load());
                }
                return items.Cast<SSTip>().FirstOrDefault(t => t.Id == id);
            }
        }

        /// <summary>
        /// Reads the tips file in the current language; a missing or damaged file gives no tips.
        /// </summary>
        private static List<SSTip> Load()
        {
            List<SSTip> tips = new List<SSTip>();
            string file = ConfigClass.GetDataFile(TipsFile);
            if (!File.Exists(file))
            {
                return tips;
            }
            string language = LanguageFilesUtils.GetCurrentLanguage();
            try
            {
                foreach (XElement element in XDocument.Load(file).Root.Elements("Tip"))
                {
                    Guid id;
                    if (!Guid.TryParse((string)element.Attribute("Id"), out id))
                    {
                        continue;
                    }
                    XElement text = element.Elements("Text").FirstOrDefault(t => string.Equals((string)t.Attribute("Language"), language, StringComparison.OrdinalIgnoreCase))
                        ?? element.Elements("Text").FirstOrDefault(t => t.Attribute("Language") == null);
                    tips.Add(new SSTip
                    {
                        Id = id,
                        Text = text == null ? null : text.Value.Trim(),
                        Image = ResolveUri((string)element.Attribute("Image")),
                        Link = ResolveUri((string)element.Attribute("Link")),
                        LinkName = (string)element.Attribute("LinkName")
                    });
                }
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Tips file " + file + " could not be read: " + ex.Message);
                tips.Clear();
            }
            return tips;
        }

        /// <summary>
        /// An absolute URI stays as written; a relative one names a data file and gives its full path (null when
        /// the file is missing).
        /// </summary>
        private static string ResolveUri(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            Uri uri;
            if (Uri.TryCreate(value, UriKind.Absolute, out uri) && !uri.IsFile)
            {
                return value;
            }
            string file = Path.IsPathRooted(value) ? value : ConfigClass.GetDataFile(value);
            return File.Exists(file) ? Path.GetFullPath(file) : null;
        }
    }
}
