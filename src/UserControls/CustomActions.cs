/*
 * Observable list of CustomActionItem that starts empty and is filled one item at a time through
 * ManualUpdate, so bound list controls see each addition.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Windows.Media.Imaging;
using System.IO;

using Utilities;

using IxreRia;
using IxreRia.BLManager.Entities;
using PluginAbstract;
using Localization;

namespace BrateNix.UserControls
{
    public class CustomActions : ObservableCollection<CustomActionItem>, INotifyCollectionChanged
    {
        /// <summary>
        /// Refers to the most recently constructed collection; each new instance replaces it.
        /// </summary>
        public static CustomActions Instance;



        public CustomActions()
        {
            Instance = this;
            Update();
        }

        private void Update()
        {
            Clear();
        }

        public void ManualUpdate(Guid id, BitmapImage bImg, string caption, string tooltip, CustomTrigger ct)
        {
            try
            {
                // A missing icon is replaced with the bundled default icon.
                if (bImg == null)
                    bImg = new BitmapImage(new Uri("pack://application:,,,/BrateNix;component/Themes/Images/good.ico"));

                Add(new CustomActionItem(bImg, id, caption, tooltip, ct));
            }
            catch (DirectoryNotFoundException dnfEx)
            {
                LogWriter.LogSystem(dnfEx.ToString());
                MessageBox.Show(new LString("{060daa3d-45ee-44d5-86e6-781b12c5c01f}","No Such CustomAction").Translated);
            }
        }
    }
}
