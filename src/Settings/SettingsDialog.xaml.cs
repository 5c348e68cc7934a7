/*
 * Runs a dialog where the user picks a display language, a skin and whether the program starts
 * with Windows. On load it fills the language combo with LanguageString wrappers, keeps them in a
 * dictionary keyed by language name, selects the current language and records it as the initial
 * choice. It then sets up the skin combo and reads the per-user Run registry key. The OK handler
 * compares the selection with that initial choice to decide whether to reload translations, then
 * stores or applies the skin and writes or removes the Run value. When the translator's language
 * changes, the same dictionary is used to rebuild the combo so the items show the new text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Localization;
using Microsoft.Win32;
using IxreRia;
using IxreRia.BLManager;
using IxreRia.Utils;
using BrateNix.Properties;

namespace BrateNix.Settings
{
  /// <summary>
  /// Interaction logic for SettingsDialog.xaml
  /// </summary>
  public partial class SettingsDialog : CustomDialog
  {
    /// <summary>
    /// Pairs a language name with a localized display name; ToString supplies the text the combo
    /// box shows, so items appear translated.
    /// </summary>
    private class LanguageString
    {
      public Guid Id { get; private set; }
      public string Language { get; private set; }
      public LString Translation { get; private set; }

      public LanguageString(string language)
      {
        // Id must be set before Translation because the LString is built from it; a name the
        // switch does not know gets Guid.Empty.
        Id = ResolveId(language);
        Language = language;
        Translation = new LString(Id, language);
      }

      /// <summary>
      /// Maps each known language name to a fixed key by exact, case-sensitive match, so "english"
      /// falls through to the default.
      /// </summary>
      private Guid ResolveId(string language)
      {
        switch (language)
        {
          case "English":
            return new Guid("f65b9696-1882-4f35-abc1-e90f598ea86c");
          case "German":
            return new Guid("8cd3d553-3955-4585-b3a5-4af3949f69df");
          case "Spanish":
            return new Guid("c1a08875-1de2-4d43-b8f8-f6f9ef3e17c4");
          case "Italian":
            return new Guid("54f39287-27cb-4799-970d-c9cc43770791");
          case "Russian":
            return new Guid("0464cb00-9249-4d6d-a716-0264a4ce3392");
          case "Korean":
            return new Guid("597c3bff-c9ab-41de-8d3b-17975c82d273");
          case "Simplified Chinese":
            return new Guid("0193d25c-a0c1-4d52-a544-2124806a72ae");
          case "French":
            return new Guid("936ac2f7-d42c-4de6-b40b-9247ca62b768");
          case "Japanese":
            return new Guid("45285d31-3ebc-4dbd-8ac7-efe4d0ce90c0");
          case "Traditional Chinese":
            return new Guid("c5439ffb-66ab-4a3f-bfc2-778a4dd6214d");
          default:
            return Guid.Empty;
        }
      }

      /// <summary>
      /// Falls back to the plain language name when there is no translation object.
      /// </summary>
      public override string ToString()
      {
        if (Translation == null) return Language;
        else return Translation.Translated;
      }
    }

    /// <summary>
    /// Keyed by the names from EnumerateLanguages; GetCurrentLanguage's result is looked up against
    /// these keys.
    /// </summary>
    Dictionary<string, LanguageString> languages;
    /// <summary>
    /// Language name selected when the dialog loaded; Button_Click compares against it so an
    /// unchanged choice skips the reload.
    /// </summary>
    private string initialItem;
    private bool guiVisible;

    #region Constructor and Destructor

    public SettingsDialog()
    {
      InitializeComponent();

      // Subscribed here so the title and combo items are refreshed whenever the translator reports
      // a language change.
      Localization.Translator.LanguageChanged += new EventHandler(OnTranslatorLanguageChanged);
      Title = new LString("b33ecd75-c714-4843-9909-864b059946f5", "SteelSeries Settings Dialog").Translated;

      languages = new Dictionary<string, LanguageString>();

      Loaded += new RoutedEventHandler(SettingsDialog_Loaded);
    }

    void OnTranslatorLanguageChanged(object sender, EventArgs e)
    {
      Title = new LString("b33ecd75-c714-4843-9909-864b059946f5", "SteelSeries Settings Dialog").Translated;

      // Clears and re-adds the same LanguageString objects so the combo reads their ToString
      // again; clearing drops the selection, so it is set again afterwards.
      languagesCmb.Items.Clear();
      foreach (LanguageString language in languages.Values)
      {
        languagesCmb.Items.Add(language);
      }

      languagesCmb.SelectedItem = languages[LanguageFilesUtils.GetCurrentLanguage()];
    }

    #endregion

    #region Event handlers

    void SettingsDialog_Loaded(object sender, RoutedEventArgs e)
    {
      // Leaves DialogResult unset on load, until OK or Cancel assigns it.
      DialogResult = null;
    }

    #endregion

    #region UI Event handlers

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      //Get languages
      languagesCmb.Items.Clear();
      LanguageString ls;
      foreach (string language in LanguageFilesUtils.EnumerateLanguages())
      {
        ls = new LanguageString(language);
        // Dictionary.Add throws on a duplicate key, so EnumerateLanguages must yield each name
        // only once.
        languages.Add(language, ls);
        languagesCmb.Items.Add(ls);
      }

      // The indexer throws if the current language is not one of the enumerated names.
      languagesCmb.SelectedItem = languages[LanguageFilesUtils.GetCurrentLanguage()];

      //Keep the language that was set when the screen was opened
      initialItem = ((LanguageString)languagesCmb.SelectedItem).Language;

      UpdateSkinComboBox();

      // The checkbox only reflects whether a value with this name exists in the Run key; its
      // content is not checked.
      if (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run", "SteelSeries Engine", null) == null) chkLaunchAtStartup.IsChecked = false;
      else chkLaunchAtStartup.IsChecked = true;
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      // Only a changed selection reloads translations; otherwise DialogResult is set to false.
      if (initialItem != ((LanguageString)languagesCmb.SelectedItem).Language)
        ApplyNewLanguage();
      else
        DialogResult = false;

      // With no GuiManager instance the choice is only stored in settings; otherwise it is applied
      // at once. Indexes 0, 1 and 2 follow the same skin order that UpdateSkinComboBox uses.
      if (GuiManager.Instance == null)
      {
        if (SkinCmb.SelectedIndex == 0)
          Properties.Settings.Default.GuiCurrentSkin = (int)GuiSkin.Diablo3;
        else if (SkinCmb.SelectedIndex == 1)
          Properties.Settings.Default.GuiCurrentSkin = (int)GuiSkin.Black;
        else if (SkinCmb.SelectedIndex == 2)
          Properties.Settings.Default.GuiCurrentSkin = (int)GuiSkin.WOW;
      }
      else if (SkinCmb.SelectedIndex == 0)
        GuiManager.Instance.ApplySkin(GuiSkin.Diablo3);
      else if (SkinCmb.SelectedIndex == 1)
        GuiManager.Instance.ApplySkin(GuiSkin.Black);
      else if (SkinCmb.SelectedIndex == 2)
        GuiManager.Instance.ApplySkin(GuiSkin.WOW);

      try
      {
        if (chkLaunchAtStartup.IsChecked.Value)
        {
          // Stores the entry assembly's path so Windows starts this executable at logon.
          Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run", "SteelSeries Engine", System.Reflection.Assembly.GetEntryAssembly().Location);
        }
        else
        {
          RegistryKey runKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run",true);
          // Passing false means a missing value is not an error; any exception in this block is
          // shown in a message box, and the dialog still closes.
          runKey.DeleteValue("SteelSeries Engine",false);
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }

      Close();
      Hide();
    }

    /// <summary>
    /// The new language is saved as current first, then its table is loaded and passed to every
    /// registered object.
    /// </summary>
    public void ApplyNewLanguage()
    {
      string language = ((LanguageString)languagesCmb.SelectedItem).Language;

      //Set the new language as current language on the files
      LanguageFilesUtils.SetCurrentLanguage(language);

      //Load the new language
      Dictionary<Guid, string> translations = LanguageFilesUtils.LoadLanguage(language);

      //Apply the language to all the controls
      Translator.TranslateAllRegisteredObjects(translations);

      if (guiVisible) Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
      {
      }), DispatcherPriority.ApplicationIdle);

      //Clear the tips
      IxreRia.Utils.SSTips.TipsItems.Clear();
    }

    /// <summary>
    /// Cancel changes no settings.
    /// </summary>
    private void cancelBtn_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;

      Close();
      Hide();
    }

    #endregion

    #region Skin Method
    private static Action fs;
    #endregion

    private void chkLaunchAtStartup_Click(object sender, RoutedEventArgs e)
    {
      // Only unchecking asks for confirmation: Cancel puts the tick back, while OK leaves it
      // cleared until the dialog's OK button removes the Run value.
      if (chkLaunchAtStartup.IsChecked.Value == false)
      {
        WPFMessageBoxResult result = GuiManager.ShowResultMessageBoxFromOtherThread(new LString("9060075e-23a3-44a5-8b65-795945e8e19a", "If you do not start the SteelSeries Engine with Windows, the extended functionality like profiles and macros (with the exception of on-board profiles for certain devices) will stop working. Are you sure you want to proceed?").Translated, WPFMessageBoxButtons.OkCancel, WPFMessageBoxImage.Stop);
        if (result == WPFMessageBoxResult.Cancel) chkLaunchAtStartup.IsChecked = true;
      }
    }

    #region Misc

    /// <summary>
    /// Sets which skin items are enabled and visible from remembered or connected devices, then
    /// selects the item for the stored skin.
    /// </summary>
    public void UpdateSkinComboBox()
    {
      GuiSkin currentSkin = (GuiSkin)Properties.Settings.Default.GuiCurrentSkin;

      d3item.IsEnabled = true;
      WoWitem.IsEnabled = true;

      // When the free device is connected, the two themed items are disabled and the selection is
      // forced to index 1 whatever skin is stored.
      if (BLManager.IsFreeConnected)
      {
        d3item.IsEnabled = false;
        WoWitem.IsEnabled = false;
        currentSkin = GuiSkin.Black;
      }

      if (Properties.Settings.Default.D3device || BLManager.IsD3Connected)
      {
        d3item.Visibility = Visibility.Visible;
      }

      if (Properties.Settings.Default.WoWDevice || BLManager.IsWoWConnected)
      {
        WoWitem.Visibility = Visibility.Visible;
      }

      // For example, a stored third skin with no free device selects index 2; any value other than
      // the two themed skins selects index 1.
      if (currentSkin == GuiSkin.Diablo3)
      {
        SkinCmb.SelectedIndex = 0;
      }
      else if (currentSkin == GuiSkin.WOW)
      {
        SkinCmb.SelectedIndex = 2;
      }
      else
      {
        SkinCmb.SelectedIndex = 1;
      }

      // The whole skin panel is shown only when a themed device is remembered or connected;
      // otherwise it is collapsed.
      if (Properties.Settings.Default.D3device || Properties.Settings.Default.WoWDevice || BLManager.IsWoWConnected || BLManager.IsD3Connected ) dpSkin.Visibility = Visibility.Visible;
      else dpSkin.Visibility = Visibility.Collapsed;
    }

    #endregion
  }
}
