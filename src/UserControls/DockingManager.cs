/*
 * Arranges four menus around the main window's DGrid: Devices and Profiles on the left, Actions
 * and Tips on the right. Each menu starts inside its own slide panel, which is listed in a side
 * buttons panel placed in grid column 0 or 4. Pointing at a side button shows that button's slide
 * panel over columns 1 to 3, and leaving a slide panel hides it again. Pinning moves a menu out of
 * its slide panel into a fixed slot of the side menu for its side, in column 1 or 3, and removes
 * its button. Unpinning moves the menu back and restores the button.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrateNix.UserControls
{
    class DockingManager
    {

        /// <summary>
        /// The window whose DGrid hosts every panel this class adds or removes.
        /// </summary>
        private MainGuiWindow parent;

        /// <summary>
        /// Each area has one slide panel and one menu, and these pairs stay fixed.
        /// </summary>
        leftSlidePanel panelSlideDevice = new leftSlidePanel();
        leftSlidePanel panelSlideProfile = new leftSlidePanel();

        RightSlidePanel panelSlideActions = new RightSlidePanel();
        RightSlidePanel panelSlideTips = new RightSlidePanel();

        menuPanel DeviceMenu = new menuPanel();
        menuPanel ProfileMenu = new menuPanel();

        menuPanel ActionMenu = new menuPanel();
        menuPanel TipsMenu = new menuPanel();

        /// <summary>
        /// Hold pinned menus, each with a top and a bottom slot: Devices and Actions go in the top
        /// slot, Profiles and Tips in the bottom slot.
        /// </summary>
        SideMenuPanel RightMenu = new SideMenuPanel();
        SideMenuPanel LeftMenu = new SideMenuPanel();
        

        SideButtonsPanel sideBtnsLeft = new SideButtonsPanel(System.Windows.Controls.Dock.Left);
        SideButtonsPanel sideBtnsRight = new SideButtonsPanel(System.Windows.Controls.Dock.Right);





        public DockingManager(MainGuiWindow mg)
        {
            parent = mg;

            // Unpin events from the side menus send each slot's menu back to its own slide panel.
            RightMenu.OnTopMenuUnpin += new EventHandler(RightMenu_OnTopMenuUnpin);
            RightMenu.OnBottomMenuUnpin += new EventHandler(RightMenu_OnBottomMenuUnpin);
            LeftMenu.OnBottomMenuUnpin += new EventHandler(LeftMenu_OnBottomMenuUnpin);
            LeftMenu.OnTopMenuUnpin += new EventHandler(LeftMenu_OnTopMenuUnpin);


            panelSlideDevice.Name = "Devices";
            DeviceMenu.BoxColor = Brushes.RosyBrown;
            panelSlideDevice.AddPanel(DeviceMenu);
            panelSlideDevice.OnPinPanel += new EventHandler(uiLSPred_OnPinPanel);
            // MouseLeave, not MouseEnter, is wired to parent_MouseEnter, so the slide panel hides
            // once the pointer leaves it.
            panelSlideDevice.MouseLeave += new System.Windows.Input.MouseEventHandler(parent_MouseEnter);

            panelSlideProfile.Name = "Profiles";
            ProfileMenu.BoxColor = Brushes.SeaGreen;
            panelSlideProfile.AddPanel(ProfileMenu);
            panelSlideProfile.OnPinPanel += new EventHandler(uiLSPblue_OnPinPanel);
            panelSlideProfile.MouseLeave += new System.Windows.Input.MouseEventHandler(parent_MouseEnter);

            panelSlideActions.Name ="Actions";
            ActionMenu.BoxColor = Brushes.SlateGray;
            panelSlideActions.AddPanel(ActionMenu);
            panelSlideActions.OnPinPanel += new EventHandler(uiRSPred_OnPinPanel);
            panelSlideActions.MouseLeave += new System.Windows.Input.MouseEventHandler(parent_MouseEnter);

            panelSlideTips.Name = "Tips";
            TipsMenu.BoxColor = Brushes.Aquamarine;
            panelSlideTips.AddPanel(TipsMenu);
            panelSlideTips.OnPinPanel += new EventHandler(uiRSPblue_OnPinPanel);
            panelSlideTips.MouseLeave += new System.Windows.Input.MouseEventHandler(parent_MouseEnter);




            sideBtnsLeft.AddPanel(panelSlideDevice);
            sideBtnsLeft.AddPanel(panelSlideProfile);
            // Side buttons take the outer columns, 0 here and 4 below, leaving columns 1 to 3 for
            // the side menus and the slid-out panels.
            parent.DGrid.Children.Add(sideBtnsLeft);
            Grid.SetColumn(sideBtnsLeft, 0);
            sideBtnsLeft.OnBtnMouseEnter += new EventHandler(sideBtnsLeft_OnBtnMouseEnter);
            sideBtnsLeft.OnBtnClick += new EventHandler(sideBtnsLeft_OnBtnClick);

            sideBtnsRight.AddPanel(panelSlideActions);
            sideBtnsRight.AddPanel(panelSlideTips);
            parent.DGrid.Children.Add(sideBtnsRight);
            Grid.SetColumn(sideBtnsRight, 4);
            sideBtnsRight.OnBtnMouseEnter += new EventHandler(sideBtnsRight_OnBtnMouseEnter);
            sideBtnsRight.OnBtnClick += new EventHandler(sideBtnsRight_OnBtnClick);
        }

        void sideBtnsRight_OnBtnClick(object sender, EventArgs e)
        {
            
        }

        void sideBtnsLeft_OnBtnClick(object sender, EventArgs e)
        {
            
        }

        void LeftMenu_OnTopMenuUnpin(object sender, EventArgs e)
        {
            // Reverses the Devices pin: the top slot is emptied, the menu goes back into its slide
            // panel, and the slide panel gets its side button again.
            LeftMenu.RemoveTopPanel();
            panelSlideDevice.AddPanel(DeviceMenu);
            sideBtnsLeft.AddPanel(panelSlideDevice);
        }

        void LeftMenu_OnBottomMenuUnpin(object sender, EventArgs e)
        {
            
            // Same reversal for Profiles, which lives in the bottom slot.
            LeftMenu.RemoveBottomPanel();
            panelSlideProfile.AddPanel(ProfileMenu);
            sideBtnsLeft.AddPanel(panelSlideProfile);
        }

        void RightMenu_OnTopMenuUnpin(object sender, EventArgs e)
        {
            
            RightMenu.RemoveTopPanel();
            panelSlideActions.AddPanel(ActionMenu);
            sideBtnsRight.AddPanel(panelSlideActions);
        }

        void RightMenu_OnBottomMenuUnpin(object sender, EventArgs e)
        {
            RightMenu.RemoveBottomPanel();
            panelSlideTips.AddPanel(TipsMenu);
            sideBtnsRight.AddPanel(panelSlideTips);


        }

        void uiRSPblue_OnPinPanel(object sender, EventArgs e)
        {
            // Any slide panel on show is hidden first, so the pinned menu is not also left in a
            // slid-out view.
            RemoveSlidePanels();
            // A WPF element can have only one parent, so the menu is taken out of the slide
            // panel's container before it goes into the side menu.
            panelSlideTips.mainContainer.Children.Remove(TipsMenu);
            RightMenu.AddBottomPanel(TipsMenu);

            // The side menu is added to the grid only on the first pin on its side; later pins
            // reuse it.
            if (!parent.DGrid.Children.Contains(RightMenu))
            {
                parent.DGrid.Children.Add(RightMenu);
                Grid.SetColumn(RightMenu, 3);
            }
            // Without its button, the slide panel cannot be opened while its menu is pinned.
            sideBtnsRight.RemovePanel(panelSlideTips);
        }

        void uiRSPred_OnPinPanel(object sender, EventArgs e)
        {
            RemoveSlidePanels();
            panelSlideActions.mainContainer.Children.Remove(ActionMenu);
            RightMenu.AddTopPanel(ActionMenu);

            if (!parent.DGrid.Children.Contains(RightMenu))
            {
                parent.DGrid.Children.Add(RightMenu);
                Grid.SetColumn(RightMenu, 3);
            }
            sideBtnsRight.RemovePanel(panelSlideActions);
        }

        void uiLSPblue_OnPinPanel(object sender, EventArgs e)
        {
            RemoveSlidePanels();
            panelSlideProfile.mainContainer.Children.Remove(ProfileMenu);
            LeftMenu.AddBottomPanel(ProfileMenu);
            
            if (!parent.DGrid.Children.Contains(LeftMenu))
            {
                parent.DGrid.Children.Add(LeftMenu);
                Grid.SetColumn(LeftMenu, 1);
            }
            sideBtnsLeft.RemovePanel(panelSlideProfile);
        }

        void uiLSPred_OnPinPanel(object sender, EventArgs e)
        {
            RemoveSlidePanels();
            panelSlideDevice.mainContainer.Children.Remove(DeviceMenu);
            LeftMenu.AddTopPanel(DeviceMenu);
            
            if (!parent.DGrid.Children.Contains(LeftMenu))
            {
                parent.DGrid.Children.Add(LeftMenu);
                Grid.SetColumn(LeftMenu, 1);
            }
            sideBtnsLeft.RemovePanel(panelSlideDevice);
        }


        /// <summary>
        /// AddSlidePanels clears before it adds, so at most one slide panel is in the grid at a
        /// time; this hides whichever one it is.
        /// </summary>
        private void RemoveSlidePanels()
        {
            if (parent.DGrid.Children.Contains(panelSlideDevice))
            {
                parent.DGrid.Children.Remove(panelSlideDevice);
            }

            if (parent.DGrid.Children.Contains(panelSlideProfile))
            {
                parent.DGrid.Children.Remove(panelSlideProfile);
            }

            if (parent.DGrid.Children.Contains(panelSlideActions))
            {
                parent.DGrid.Children.Remove(panelSlideActions);
            }

            if (parent.DGrid.Children.Contains(panelSlideTips))
            {
                parent.DGrid.Children.Remove(panelSlideTips);
            }
        }

        /// <summary>
        /// Shows one slide panel over columns 1 to 3 and three rows, added after any side menus in
        /// those columns.
        /// </summary>
        private void AddSlidePanels(UserControl uc)
        {
            RemoveSlidePanels();
            parent.DGrid.Children.Add(uc);
            Grid.SetColumn(uc, 1);
            Grid.SetColumnSpan(uc, 3);
            Grid.SetRowSpan(uc, 3);
        }


        void sideBtnsRight_OnBtnMouseEnter(object sender, EventArgs e)
        {
            
            // The button's Tag is taken as the slide panel to show; a sender that is not a Button,
            // or a Tag that is not a UserControl, makes the cast throw.
            var b = (Button) sender;
            AddSlidePanels((UserControl) b.Tag);
        }

        void sideBtnsLeft_OnBtnMouseEnter(object sender, EventArgs e)
        {
            
            var b = (Button) sender;
            AddSlidePanels((UserControl)b.Tag);
        }

        void parent_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            RemoveSlidePanels();
        }
       

       

    }

    
}
