/*
 * Tests the language, config and tip services against a fresh data folder per test, in which
 * assigning ConfigClass.DataFolder reads the config again. ApplyLanguage drives Translator the way
 * the settings dialog does, and it retranslates the registered elements and raises
 * LanguageChanged. SSTips keeps a list of tips that is cleared whenever the language or Tips.xml
 * changes, so the next lookup starts from an empty list. The Engine collection keeps these tests
 * from running in parallel with other tests that use the same static services. Dispose resets the
 * translations and the tips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using IxreRia.Utils;
using Localization;
using Utilities;
using Xunit;

namespace BrateNix.Tests
{
    /// <summary>
    /// Language, config, user settings, tips and log: the foundation the GUI's jobs rest on.
    /// </summary>
    [Collection("Engine")]
    public class FoundationTests : IDisposable
    {
        // Ids the GUI uses: "Auto Hide" (DockPane), "Pin to window" (DockPane), a Free-stick mouse grid (tip ids).
        private const string AutoHide = "844ad35a-29ec-47a4-b907-697987a77048";
        /// <summary>
        /// Written with braces while AutoHide has none; the Guid constructor accepts both forms,
        /// and AutoHide goes to LString as a string.
        /// </summary>
        private const string PinToWindow = "{68e1a880-aa06-49ad-b242-b0adb0395ebe}";
        private static readonly Guid MouseGridTip = new Guid("4cdb13e8-b9e3-4c16-95be-28852edd0009");

        private readonly string folder;

        /// <summary>
        /// A GUI element with a text, as the translator sees a label or a button.
        /// </summary>
        private class TextElement : DependencyObject
        {
            /// <summary>
            /// The translator writes into this plain property, so the assertions read Text after
            /// each language change.
            /// </summary>
            public string Text { get; set; }
        }

        public FoundationTests()
        {
            folder = Path.Combine(TestDataFolder.Create("foundation"), "data");
        }

        public void Dispose()
        {
            // Passes an empty table instead of a language's table and clears the tips, so the next
            // test does not start with this test's texts.
            Translator.TranslateAllRegisteredObjects(new Dictionary<Guid, string>());
            SSTips.TipsItems.Clear();
        }

        /// <summary>
        /// What the settings dialog does when the user picks a language.
        /// </summary>
        private static void ApplyLanguage(string language)
        {
            // The choice is stored first so that GetCurrentLanguage and LString return it, and
            // then every registered element is retranslated; the tips are cleared because their
            // texts were read in the previous language.
            LanguageFilesUtils.SetCurrentLanguage(language);
            Translator.TranslateAllRegisteredObjects(LanguageFilesUtils.LoadLanguage(language));
            SSTips.TipsItems.Clear();
        }

        [Fact]
        public void LanguageChangeRetranslatesRegisteredObjectsAndIsRememberedAfterRestart()
        {
            TextElement pin = new TextElement { Text = "Pin to window" };
            Translator.SetNewIdForControl(pin, new Guid(PinToWindow));
            int changes = 0;
            // Counts the LanguageChanged events, one per ApplyLanguage: 1 after German and 2 after
            // English. The finally block removes the handler from the static event.
            EventHandler handler = delegate { changes++; };
            Translator.LanguageChanged += handler;
            try
            {
                ApplyLanguage("German");
                Assert.Equal("An Fenster anheften", pin.Text);
                Assert.Equal(1, changes);

                ConfigClass.DataFolder = folder;   // restart: the config is read again
                Assert.Equal("German", LanguageFilesUtils.GetCurrentLanguage());
                Assert.Equal("Automatisch ausblenden", new LString(AutoHide, "Auto Hide").Translated);

                ApplyLanguage("English");
                Assert.Equal("Pin to window", pin.Text);
                Assert.Equal(2, changes);
            }
            finally
            {
                Translator.LanguageChanged -= handler;
            }
        }

        [Fact]
        public void LanguageWithoutFileOrDamagedFileGivesEnglish()
        {
            ConfigClass.ConfData.Language = "Klingon";
            Assert.Equal("English", LanguageFilesUtils.GetCurrentLanguage());

            string languages = Path.Combine(folder, "Data", "Languages");
            Directory.CreateDirectory(languages);
            // Truncated XML makes LoadLanguage return an empty table instead of throwing.
            File.WriteAllText(Path.Combine(languages, "German.xml"), "<Language><Text Id=");
            Assert.Empty(LanguageFilesUtils.LoadLanguage("German"));
        }

        [Fact]
        public void ConfigKeepsItsValuesAndAMissingOrDamagedFileGivesDefaults()
        {
            Assert.Equal(0, ConfigClass.ConfData.GuiState);
            Assert.Equal("English", ConfigClass.ConfData.Language);
            Assert.True(File.Exists(Path.Combine(folder, "Config.xml")));

            // SaveConf writes the values, and assigning DataFolder again reads them back as a
            // restart would.
            ConfigClass.ConfData.GuiState = 2;
            ConfigClass.ConfData.UpdateUrl = "file:///feeds/app";
            ConfigClass.SaveConf();
            ConfigClass.DataFolder = folder;
            Assert.Equal(2, ConfigClass.ConfData.GuiState);
            Assert.Equal("file:///feeds/app", ConfigClass.ConfData.UpdateUrl);

            File.WriteAllText(Path.Combine(folder, "Config.xml"), "<ConfData><GuiState>x");
            ConfigClass.DataFolder = folder;
            Assert.Equal(0, ConfigClass.ConfData.GuiState);
            Assert.Equal("English", ConfigClass.ConfData.Language);
        }

        [Fact]
        public void TipIsFoundByTheElementsIdInTheCurrentLanguageAndAMissingOneIsUnavailable()
        {
            TextElement grid = new TextElement();
            Translator.SetNewIdForControl(grid, MouseGridTip);
            // GetTID returns the id that SetNewIdForControl set, and Guid.Empty for an element
            // that never got one.
            Guid id = Translator.GetTID(grid);

            Assert.True(SSTips.IsTipAvailable(id));
            string english = SSTips.GetSSTipsText(id);
            Assert.StartsWith("The stick moves the mouse pointer.", english);
            Assert.Null(SSTips.GetSSTipsLink(id));

            ApplyLanguage("German");
            Assert.StartsWith("Der Stick bewegt den Mauszeiger.", SSTips.GetSSTipsText(id));

            // A new random Guid matches no tip, so every lookup for it gives false or null.
            Guid none = Guid.NewGuid();
            Assert.Equal(Guid.Empty, Translator.GetTID(new TextElement()));
            Assert.False(SSTips.IsTipAvailable(none));
            Assert.Null(SSTips.GetSSTipsText(none));
            Assert.Null(SSTips.GetSSTipsImage(none));
        }

        [Fact]
        public void TipImageAndLinkResolveAgainstTheDataFolder()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Data"));
            File.WriteAllBytes(Path.Combine(folder, "Data", "tip.png"), new byte[] { 1 });
            // The first tip points at an existing image and has a link; the second tip has a
            // random id and an image that does not exist.
            File.WriteAllText(Path.Combine(folder, "Data", "Tips.xml"),
                "<Tips><Tip Id='" + MouseGridTip + "' Image='Data/tip.png' Link='http://localhost/help' LinkName='Help'>"
                + "<Text>Text</Text></Tip><Tip Id='" + Guid.NewGuid() + "' Image='Data/gone.png'><Text>x</Text></Tip></Tips>");
            // Clears the list so that the next lookup reads this Tips.xml.
            SSTips.TipsItems.Clear();

            // The relative Image path is resolved against the data folder and returned as a full
            // path.
            Assert.Equal(Path.GetFullPath(Path.Combine(folder, "Data", "tip.png")), SSTips.GetSSTipsImage(MouseGridTip));
            Assert.Equal("http://localhost/help", SSTips.GetSSTipsLink(MouseGridTip));
            Assert.Equal("Help", SSTips.GetSSTipsLinkName(MouseGridTip));
            // The last tip in the list is the one whose image file is missing, so its image is
            // null.
            Assert.Null(SSTips.GetSSTipsImage(SSTips.TipsItems.Cast<SSTips.SSTip>().Last().Id));
        }
    }
}
