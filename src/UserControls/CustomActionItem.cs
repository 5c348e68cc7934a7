/*
 * Read-only list item for one custom trigger, pairing its icon, caption, tooltip and id with the
 * trigger itself for display.
 */
using System;

using System.Windows;
using System.Windows.Media.Imaging;

using IxreRia.BLManager.Entities;

namespace BrateNix.UserControls
{
    public class CustomActionItem
    {

        private readonly BitmapImage image;
        private readonly CustomTrigger _CustomAction;
        private readonly string _caption;
        private readonly string _tooltip;
        private readonly string _hLabel;
        private readonly Guid _id;

        /// <summary>
        /// CustomAction must not be null, since its Name is read here. HLabel keeps that name as it
        /// was at construction, so later renames of the trigger do not reach it.
        /// </summary>
        public CustomActionItem(BitmapImage bmp, Guid id, string caption, string tooltip, CustomTrigger CustomAction)
        {
            image = bmp;
            _caption = caption;
            _tooltip = tooltip;
            _CustomAction = CustomAction;
            _id = id;
            _hLabel = CustomAction.Name;
        }

        public BitmapImage Img
        {
            get { return image; }
        }

        public string Caption
        {
            get { return _caption; }
        }

        public string Tooltip
        {
            get { return _tooltip; }
        }

        public string HLabel
        {
            get { return _hLabel; }
        }

        public Guid ID
        {
            get { return _id; }
        }

        public CustomTrigger CTrigger
        {
            get { return _CustomAction; }
        }
    }
}
