using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using IxreRia.Utils;

namespace Localization
{
    /// <summary>
    /// Translation service. Holds the texts of the current language (id -> text), gives each registered GUI object
    /// a translation id (TID, also the id of its tip) and sets the text of the registered objects when the
    /// language changes, then raises <see cref="LanguageChanged"/> so that code-built texts are rebuilt.
    /// </summary>
    public static class Translator
    {
        /// <summary>
        /// Names of the properties that carry an object's text, in the order they are tried.
        /// </summary>
        private static readonly string[] textProperties = { "Text", "Content", "Header", "Title" };

        private static readonly object sync = new object();
        private static readonly List<WeakReference> registered = new List<WeakReference>();
        private static readonly ConditionalWeakTable<DependencyObject, Registration> registrations =
            new ConditionalWeakTable<DependencyObject, Registration>();
        private static Dictionary<Guid, string> translations;

        /// <summary>
        /// What is known about a registered object: its id and the text property with its default (English) text.
        /// </summary>
        private class Registration
        {
            public Guid Id;
            public PropertyInfo TextProperty;
            public string DefaultText;
        }

        static Translator()
        {
            ConfigClass.DataFolderChanged += delegate { lock (sync) { translations = null; } };
        }

        /// <summary>
        /// Raised after a new language was applied to the registered objects.
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Texts of the current language (id -> text); loaded from the language kept in the config on first use.
        /// Empty for English, the built-in language.
        /// </summary>
        public static Dictionary<Guid, string> CurrentTranslations
        {
            get
            {
                lock (sync)
                {
                    if (translations == null)
                    {
                        translations = LanguageFilesUtils.LoadLanguage(LanguageFilesUtils.GetCurrentLanguage());
                    }
                    return translations;
                }
            }
        }

        #region Registered objects

        /// <summary>
        /// Translation id of an element (Guid.Empty when it has none). The tips panel shows the tip of this id.
        /// </summary>
        public static Guid GetTID(DependencyObject element)
        {
            Registration reg;
            if (element != null && registrations.TryGetValue(element, out reg))
            {
                return reg.Id;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Registers an element under a translation id: its current text (Text, Content, Header or Title, when that
        /// holds a string) becomes its default text, and it gets the current language's text for the id.
        /// </summary>
        public static void SetTID(DependencyObject element, Guid id)
        {
            if (element == null)
            {
                return;
            }
            lock (sync)
            {
                Registration reg;
                if (!registrations.TryGetValue(element, out reg))
                {
                    reg = new Registration();
                    foreach (string name in textProperties)
                    {
                        PropertyInfo property = element.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                        if (property != null && property.CanRead && property.CanWrite
                            && property.GetIndexParameters().Length == 0 && property.PropertyType.IsAssignableFrom(typeof(string)))
                        {
                            string text = property.GetValue(element, null) as string;
                            if (text != null)
                            {
                                reg.TextProperty = property;
                                reg.DefaultText = text;
                                break;
                            }
                        }
                    }
                    registrations.Add(element, reg);
                    registered.Add(new WeakReference(element));
                }
                reg.Id = id;
            }
            Translate(element, CurrentTranslations);
        }

        /// <summary>
        /// Gives a control a new translation id (e.g. when its meaning, and so its tip, changes).
        /// </summary>
        public static void SetNewIdForControl(DependencyObject element, Guid id)
        {
            SetTID(element, id);
        }

        /// <summary>
        /// Makes the given texts the current language, sets the text of every registered object (an id missing
        /// from the texts gives the object's default text back) and raises <see cref="LanguageChanged"/>.
        /// </summary>
        /// <param name="translations">id -> text of the new language (see LanguageFilesUtils.LoadLanguage)</param>
        public static void TranslateAllRegisteredObjects(Dictionary<Guid, string> translations)
        {
            List<DependencyObject> alive = new List<DependencyObject>();
            lock (sync)
            {
                Translator.translations = translations ?? new Dictionary<Guid, string>();
                registered.RemoveAll(w => !w.IsAlive);
                foreach (WeakReference w in registered)
                {
                    DependencyObject element = w.Target as DependencyObject;
                    if (element != null)
                    {
                        alive.Add(element);
                    }
                }
            }
            foreach (DependencyObject element in alive)
            {
                Translate(element, Translator.translations);
            }
            EventHandler handler = LanguageChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        private static void Translate(DependencyObject element, Dictionary<Guid, string> texts)
        {
            Registration reg;
            if (!registrations.TryGetValue(element, out reg) || reg.TextProperty == null)
            {
                return;
            }
            string text;
            if (!texts.TryGetValue(reg.Id, out text))
            {
                text = reg.DefaultText;
            }
            try
            {
                reg.TextProperty.SetValue(element, text, null);
            }
            catch (TargetInvocationException ex)
            {
                Utilities.LogWriter.LogSystem("Translation of " + element.GetType().Name + " failed: " + ex.InnerException.Message);
            }
        }

        #endregion

        /// <summary>
        /// Text of an id in the current language; the given (English) text when the language has none.
        /// </summary>
        public static string TranslateForward(Guid id, string text)
        {
            string translated;
            if (id != Guid.Empty && CurrentTranslations.TryGetValue(id, out translated))
            {
                return translated;
            }
            return text;
        }
    }
}
