/*
 * Handles a fixed set of print-preview toolbar commands for the PrintingCtrl passed to the
 * constructor. CanHandleCommand reports which commands are taken over. HandleCommand carries each
 * one out through that control and sets handled so the printing system skips its own action. Page
 * setup opens the header and footer dialog, and Print prints from the preview. Each export writes
 * a file of the matching ExportType, then closes the preview and print dialogs.
 */
using DevExpress.XtraPrinting;

namespace Tallatix.Garmevo.DotNetControls
{
    class CommandHandler : ICommandHandler
    {
        /// <summary>
        /// Set once by the constructor; every HandleCommand branch except Save calls into it, so it
        /// must not be null when those commands arrive.
        /// </summary>
        PrintingCtrl printControl = null;
        public CommandHandler(PrintingCtrl prntControl)
        {
            printControl = prntControl;
        }
        #region ICommandHandler Members

        /// <summary>
        /// Claims nine commands: the eight listed cases, plus ExportGraphic through the default
        /// comparison; only the command itself is looked at.
        /// </summary>
        public bool CanHandleCommand(PrintingSystemCommand command, IPrintControl printControlHF)
        {
            switch (command)
            {
                case PrintingSystemCommand.PageSetup:
                case PrintingSystemCommand.ExportXls:
                case PrintingSystemCommand.Print:
                case PrintingSystemCommand.Save:
                case PrintingSystemCommand.ExportCsv:
                case PrintingSystemCommand.ExportTxt:
                case PrintingSystemCommand.ExportRtf:
                case PrintingSystemCommand.ExportPdf:
                    return true;
                default:
                    return command == PrintingSystemCommand.ExportGraphic;
            }
        }

        /// <summary>
        /// Commands outside the switch leave handled as the caller passed it.
        /// </summary>
        public void HandleCommand(PrintingSystemCommand command, object[] args, IPrintControl printControlHF, ref bool handled)
        {
            switch (command)
            {
                case PrintingSystemCommand.PageSetup:
                    printControl.PopHeaderFotterDlg();
                    handled = true;
                    break;
                // Save is marked handled with no action, so the printing system does not run its
                // own save.
                case PrintingSystemCommand.Save:
                    handled = true;
                    break;
                case PrintingSystemCommand.Print:
                    printControl.PrintDocumentFromPreview();
                    handled = true;
                    break;
                case PrintingSystemCommand.ExportXls:
                    // Each export casts its ExportType to int, then closes the preview before the
                    // print dialog.
                    printControl.ExportToFile((int)ExportType.Excel, false, null, "");
                    printControl.ClosePrintPreviewDialog();
                    printControl.ClosePrintDialog();
                    handled = true;
                    break;
                case PrintingSystemCommand.ExportCsv:
                    printControl.ExportToFile((int)ExportType.Csv, false, null, "");
                    printControl.ClosePrintPreviewDialog();
                    printControl.ClosePrintDialog();
                    handled = true;
                    break;
                case PrintingSystemCommand.ExportTxt:
                    printControl.ExportToFile((int)ExportType.Text, false, null, "");
                    printControl.ClosePrintPreviewDialog();
                    printControl.ClosePrintDialog();
                    handled = true;
                    break;
                case PrintingSystemCommand.ExportRtf:
                    printControl.ExportToFile((int)ExportType.Rtf, false, null, "");
                    printControl.ClosePrintPreviewDialog();
                    printControl.ClosePrintDialog();
                    handled = true;
                    break;
                case PrintingSystemCommand.ExportPdf:
                    printControl.ExportToFile((int)ExportType.Pdf, false, null, "");
                    printControl.ClosePrintPreviewDialog();
                    printControl.ClosePrintDialog();
                    handled = true;
                    break;
                case PrintingSystemCommand.ExportGraphic:
                    printControl.ExportToFile((int)ExportType.Img, false, null, "");
                    printControl.ClosePrintPreviewDialog();
                    printControl.ClosePrintDialog();
                    handled = true;
                    break;
            }
        }
        #endregion
    }
}
