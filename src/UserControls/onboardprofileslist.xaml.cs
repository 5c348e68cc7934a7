/*
 * Lets each onboard profile slot act as a drag source and a drop target. A left press on a slot's
 * Grid remembers its Tag and the press point, and moving far enough with the button held starts a
 * move drag carrying that Tag under "mouseOBP". Dropping a saved profile under "profileOBP" onto a
 * slot uploads it to the device slot given by that slot's OBProfileID. The slot is then renamed to
 * the profile's name, cut to 16 characters. DragEnter refuses drags that carry neither format.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities;
using IxreRia;
using IxreRia.BLManager.Entities;
using IxreRia.BLManager;
using IxreRia.Utils;
using Localization;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for OnBoardProfilesList.xaml
    /// </summary>
    public partial class OnBoardProfilesList : UserControl
    {
        /// <summary>
        /// Window-relative point of the last left press, set in HotSpot_PreviewMouseLeftButtonDown
        /// and compared against in HotSpot_MouseMove.
        /// </summary>
        Point startPoint;
        /// <summary>
        /// Tag of the pressed slot; it is cleared as soon as a drag starts, so one press starts at
        /// most one drag.
        /// </summary>
        object dragWhichOBProfile;

        public OnBoardProfilesList()
        {

            this.InitializeComponent();
        }

        /// <summary>
        /// A drag starts only while the left button is held and the pointer has left the press
        /// point by more than the system drag distance on either axis. For example, if that
        /// distance is 4 and the press was at (10,10), moving to (15,10) gives |diff.X| = 5, so a
        /// drag begins.
        /// </summary>
        private void HotSpot_MouseMove(object sender, MouseEventArgs e)
        {
            // Get the current mouse position
            Point pNow = e.GetPosition(null);
            Vector diff = startPoint - pNow;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                   Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    Grid hotSpot = sender as Grid;
                    if (dragWhichOBProfile != null)
                    {
                        // The payload is cleared before DoDragDrop, which blocks until the drop
                        // ends, so moves reported later do not start a second drag.
                        IDataObject data = new DataObject("mouseOBP", dragWhichOBProfile);
                        dragWhichOBProfile = null;
                        try
                        {
                            DragDrop.DoDragDrop(hotSpot, data, DragDropEffects.Move);
                        }
                        catch (Exception oEx)
                        {
                            // A failed drag is only logged; the user sees no message.
                            LogWriter.LogSystem(oEx.ToString());
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Handles only the "profileOBP" format; a "mouseOBP" drop is accepted but changes nothing.
        /// </summary>
        private void HotSpot_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (HasDragData(e))
                {
                    if (e.Data.GetDataPresent("profileOBP"))
                    {
                        // The payload must be a ProfileInfoStruct, and the target Grid's Tag must
                        // be an OBProfile whose ID is a boxed int. Otherwise a cast throws, and
                        // the catch below reports it as an upload failure.
                        ProfileInfoStruct prof = (ProfileInfoStruct)e.Data.GetData("profileOBP");
                        Grid btn = sender as Grid;
                        OBProfile obProfile = (OBProfile)btn.Tag;
                        int p = (int)obProfile.OBProfileID;
                        // Loads the dropped profile for the device currently selected in the
                        // device list panel, then uploads it to slot p.
                        MasterProfile myProfile = new MasterProfile(prof.ID, GuiManager.Instance.MainGui.deviceListPanel.currentDevice.UUID);
                        myProfile.Profile.UploadContentToSensei((uint)p);
                        // A 20-character name keeps only its first 16 characters. Setting
                        // OBProfileName updates the dependency property, so bound views show the
                        // new name.
                        if (myProfile.Name.Length > 16)
                        {
                            obProfile.OBProfileName = (myProfile.Name).Substring(0, 16);
                        }
                        else
                        {
                            obProfile.OBProfileName = myProfile.Name;
                        }
                        GuiManager.ShowResultMessageBoxFromOtherThread(new LString("{324d5833-747c-4576-80ed-a7a08c2aea0b}", "Mouse profile data uploaded succesfully.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Time);
                    }
                    else if (e.Data.GetDataPresent("mouseOBP"))
                    {
                    }
                    // Marks the drop handled whenever either format is present, including the
                    // "mouseOBP" case that does nothing.
                    e.Handled = true;
                }
            }
            catch (Exception oEx)
            {
                // Any failure, from the casts, the load or the upload, is logged and shown as an
                // upload-failure message.
                LogWriter.LogSystem(oEx.ToString());
                GuiManager.ShowResultMessageBoxFromOtherThread(new LString("{41f7f33c-f8f6-4fcc-91b9-94e679dcbbb8}", "Mouse profile data upload failed.").Translated, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Error);
            }
        }

        private void HotSpot_DragEnter(object sender, DragEventArgs e)
        {

            // Only drags with neither format are refused; for the others the default effects are
            // left unchanged.
            if (!HasDragData(e))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private static bool HasDragData(DragEventArgs e)
        {
            bool dataToDrop = false;
            if (e.Data.GetDataPresent("profileOBP"))
            {
                dataToDrop = true;
            }
            else if (e.Data.GetDataPresent("mouseOBP"))
            {
                dataToDrop = true;
            }
            return dataToDrop;
        }

        private void HotSpot_DragOver(object sender, DragEventArgs e)
        {
        }

        private void HotSpot_DragLeave(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// The press point is recorded on every press, but the payload only when the Grid has a
        /// Tag.
        /// </summary>
        private void HotSpot_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid hotSpot = sender as Grid;
            if (hotSpot.Tag != null)
            {
                dragWhichOBProfile = hotSpot.Tag;

            }
            startPoint = e.GetPosition(null);
        }

        private void HotSpot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void keylist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
