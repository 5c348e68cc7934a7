using System.Windows;

namespace BrateNix
{
    public class CustomDialog : CustomWindow
    {
        public CustomDialog()
        {
            // Set in the constructor, before SourceInitialized, so dialogs skip the min/max hook
            // and load the Dialog theme.
            this.Layout = Layout.Dialog; 
        }
    }
}
