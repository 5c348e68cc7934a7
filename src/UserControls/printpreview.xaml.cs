/*
 * Shows a paginated document in a preview window. When the user prints, the print dialog is preset
 * to the default printer and landscape, and the document is sent there as XPS.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Printing;
using System.Windows.Xps;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for PrintPreview.xaml
    /// </summary>
    public partial class PrintPreview : Window
    {
        public PrintPreview()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Passes the document straight through to the viewer in the window's markup.
        /// </summary>
        public IDocumentPaginatorSource Document
        {
            get
            {
                return this.myViewer.Document;
            }
            set
            {
                this.myViewer.Document = value;
            }
        }
    }
    public class MyDocumentViewer : DocumentViewer
    {
        protected override void OnPrintCommand()
        {
            PrintDialog printDlg = new PrintDialog();
            // The local default queue and its default ticket are preselected before the dialog
            // opens.
            printDlg.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();

            printDlg.PrintTicket = printDlg.PrintQueue.DefaultPrintTicket;

            // The print path expects a FixedDocumentSequence; the ticket chosen in the dialog is
            // attached to it before writing.
            FixedDocumentSequence fds = this.Document as FixedDocumentSequence;
            printDlg.PrintTicket.PageOrientation = PageOrientation.Landscape;
            if (printDlg.ShowDialog() == true)
            {
                fds.PrintTicket = printDlg.PrintTicket;
                XpsDocumentWriter xdw = PrintQueue.CreateXpsDocumentWriter(printDlg.PrintQueue);
                // WriteAsync returns at once, and the job keeps writing in the background.
                xdw.WriteAsync(fds, printDlg.PrintTicket);
            }
        }
    }
}
