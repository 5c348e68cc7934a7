namespace BrateNix.UserControls
{
    /// <summary>
    /// Which FREE controller view is shown. The value is the index of the device picture
    /// (DevicePicture.Images) and the hotspot filter of MainDevicePanel: None shows the buttons
    /// (hotspot type 0), the mouse modes show the stick's own hotspots (type 1 left, 4 right) and
    /// the 8-way modes add the pressed-stick ones (types 1-2 left, 4-5 right).
    /// </summary>
    public enum FreeBtnType
    {
        None = 0,
        LJoyMouse = 1,
        LJoy8 = 2,
        RJoyMouse = 4,
        RJoy8 = 5
    }
}
