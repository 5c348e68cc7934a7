using System;

namespace Localization
{
    /// <summary>
    /// A translatable text: an id (Guid) and its default (English) text.
    /// <see cref="Translated"/> gives the text of the loaded language for that id, else the default text.
    /// </summary>
    public class LString
    {
        /// <summary>
        /// Id of the text in the language files.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// The built-in (English) text.
        /// </summary>
        public string DefaultText { get; private set; }

        /// <summary>
        /// Creates a text from its id written as a string ("{...}" or plain); an id that is no Guid gives Guid.Empty.
        /// </summary>
        public LString(string id, string defaultText)
        {
            Guid guid;
            Id = Guid.TryParse(id, out guid) ? guid : Guid.Empty;
            DefaultText = defaultText;
        }

        /// <summary>
        /// Creates a text from its id.
        /// </summary>
        public LString(Guid id, string text)
        {
            Id = id;
            DefaultText = text;
        }

        static LString()
        {
            Empty = new LString(Guid.Empty, string.Empty);
        }

        /// <summary>
        /// A text with no id and no characters.
        /// </summary>
        public static Localization.LString Empty { get; set; }

        /// <summary>
        /// The text in the current language; setting it replaces the default text.
        /// </summary>
        public string Translated
        {
            get { return Translator.TranslateForward(Id, DefaultText); }
            set { DefaultText = value; }
        }

        /// <summary>
        /// Returns <see cref="Translated"/>.
        /// </summary>
        public override string ToString()
        {
            return Translated;
        }
    }
}
