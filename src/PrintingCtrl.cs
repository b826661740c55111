/*
 * Hosts a print preview inside a user control and drives a DevExpress printing system through one
 * link, whose area events call into the PrintPreview report object to draw each part of the
 * report. A host calls InitializeDocument first, then OpenDocument, which asks the host through
 * OnActionEvent for report XML, parses it and builds the pages. Later calls change the scale,
 * fit-to-width, orientation, margins, paper, header and footer and watermark, or print and export.
 * Page building is gated by bReportInitialized, which is set only after XML has been parsed.
 * Status such as current page, page count, scale and orientation goes back to the host as
 * PrintDialogActionEventArgs raised through RaiseActionEvent. Print range, copies, printer and
 * duplex are kept in fields and applied when printing starts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Control;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Preview;
using System.Globalization;
using System.IO;
using System.Drawing.Printing;
using System.Reflection;

namespace Tallatix.Garmevo.DotNetControls
{
    public partial class PrintingCtrl : UserControl
    {

        #region Public Events

        /// <summary>
        /// Delegate for Action handler
        /// </summary>
        public event EventHandler<PrintDialogActionEventArgs> OnActionEvent;

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// Initialize Document
        /// </summary>
        /// <param name="printPreviewType">Print Preview Type to initialize</param>
        public void InitializeDocument(PrintType printPreviewType)
        {
            // Resets the maximum cell count kept by PrintingBaseClass, which ExportToFile compares
            // with MAX_CELL_COUNT_IN_ROW before an xls export. It then hides the PDF and image
            // option commands, creates the report object once, and tells the host the viewer is on
            // page 1 of 0 pages. Only NullReferenceException is caught here; other exceptions
            // reach the caller.
            try
            {
                PrintingBaseClass.SetMaxCellCountInRow(0);

                printingSystem.SetCommandVisibility(DevExpress.XtraPrinting.PrintingSystemCommand.ShowOptionsPdf, DevExpress.XtraPrinting.CommandVisibility.None);
                printingSystem.SetCommandVisibility(DevExpress.XtraPrinting.PrintingSystemCommand.ShowOptionsImage, DevExpress.XtraPrinting.CommandVisibility.None);
                
                if (PrintPreview == null)
                {
                    // The report object is created only on the first call and reused after that.
                    // It gets the handlers subscribed to OnActionEvent at this moment. Its third
                    // argument is true only for the Report, MemorisedReport and GroupStyle types.
                    PrintPreview = new ListviewPrinting(OnActionEvent, true, printPreviewType == PrintType.Report || printPreviewType == PrintType.MemorisedReport || printPreviewType == PrintType.GroupStyle);
                }
                // Registers a CommandHandler built around this control with the printing system,
                // so that printing system commands can be routed to it.
                printingSystem.AddCommandHandler(new CommandHandler(this));
                int iCurrentPageNo = 1;
                // Paper is reset to A4 on every call; SetPageType and OpenPageSetupDlg change it
                // later.
                printingSystem.PageSettings.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
                PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.CurrentPageNumberChanged, iCurrentPageNo, "", 0);
                RaiseActionEvent(null, eventArgs);

                // Zooms the viewer so that one page fills its width.
                printControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.ZoomPageWidth);
                
                // The total sent is 0 because no pages are built here; OpenDocument reports the
                // real count once the document exists.
                int iTotalNumberOfPages = 0;
                eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.TotalPageNumberChanged, iTotalNumberOfPages, "", 0);
                RaiseActionEvent(null, eventArgs);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "InitializeDocument - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Opens the Document
        /// </summary>
        /// <param name="printPreviewType">Print Preview Type to set</param>
        /// <param name="bCreateDetailAreaBricks"> describes if bricks are deleted before creating a new document</param> 
        public void OpenDocument(PrintType printPreviewType, bool bCreateDetailAreaBricks)
        {
            try
            {
                // link_CreateDetailArea reads this flag while the document is built below. False
                // leaves the detail area empty for this one build only, because the flag is set
                // back to true right after.
                bCreateDetailAreaBrks = bCreateDetailAreaBricks;
                PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.GetPrintPreviewData, 0, "", 0);
                // The host fills PrintPreviewInfo on the same event args object while it handles
                // the event, so the value is read back after the call returns. An empty string
                // skips parsing. The document is then built from report data loaded earlier, or
                // not at all if none has been loaded yet.
                RaiseActionEvent(null, eventArgs);
                if (eventArgs.PrintPreviewInfo.Length != 0)
                {
                    CreatePreviewDocument(eventArgs.PrintPreviewInfo, printPreviewType);
                }
                CreateDocumentInternal();
                bCreateDetailAreaBrks = true;
                // The count is read after the build, so the host gets the new page total.
                int iTotalNumberOfPages = this.printingSystem.Pages.Count;
                eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.TotalPageNumberChanged, iTotalNumberOfPages, "", 0);
                RaiseActionEvent(null, eventArgs);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "OpenDocument - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Set the Header and Footer infromation.
        /// </summary>
        /// <param name="headerFooterData">Header and footer data.</param>
        public void SetHeaderFooter(string headerFooterData)
        {
            try
            {
                // A non-empty string builds the page header and footer from the host data. An
                // empty one clears both and disposes the link's images instead.
                if (headerFooterData.Length != 0)
                {
                    HFPrinting = new HeaderFooterPrinting();
                    HFPrinting.PageHF = link.PageHeaderFooter as DevExpress.XtraPrinting.PageHeaderFooter;
                    HFPrinting.HFImages = link.Images;

                    // Report name, description and currency symbol stay null when there is no
                    // report object, and are passed on as null.
                    string strReportName = null, strReportDesc = null, strCurrencySymbol = null;
                    if (PrintPreview != null)
                    {
                        strReportName = PrintPreview.RetrieveReportName();
                        strReportDesc = PrintPreview.RetrieveReportDesc();
                        strCurrencySymbol = PrintPreview.RetrieveCurrencySymbol();
                    }
                    // The heights passed on are the space between each page margin and the minimum
                    // margin. For example, a top margin of 100 with a minimum of 20 gives 80 for
                    // the header.
                    HFPrinting.HeaderFooterData(headerFooterData, strReportName, strReportDesc, strCurrencySymbol, printingSystem.Graph, (int)(printingSystem.PageMargins.Top - printingSystem.PageSettings.MinMargins.Top),
                                                                            (int)(printingSystem.PageMargins.Bottom - printingSystem.PageSettings.MinMargins.Bottom));
                    // The sizes that HeaderFooterData left on the fonts are kept as the baseline
                    // that UpdatePHFAreaFont divides by the scale factor. The helper is disposed
                    // and the field cleared once they have been read.
                    originalHeaderFontSize = HFPrinting.PageHF.Header.Font.Size;
                    originalFooterFontSize = HFPrinting.PageHF.Footer.Font.Size;
                    HFPrinting.Dispose();
                    HFPrinting = null;

                    printingSystem.AddCommandHandler(new CommandHandler(this));
                }
                else
                {
                    DevExpress.XtraPrinting.PageHeaderFooter pageHeaderFooter = link.PageHeaderFooter as DevExpress.XtraPrinting.PageHeaderFooter;
                    pageHeaderFooter.Header.Content.Clear();
                    pageHeaderFooter.Footer.Content.Clear();

                    // Each image is disposed before the collection is cleared, so clearing does
                    // not leave undisposed images behind.
                    for (int iCount = 0; iCount < link.Images.Count; iCount++)
                    {
                        link.Images[iCount].Dispose();
                    }
                    link.Images.Clear();
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetHeaderFooter - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Opens the WaterMark dialog.
        /// </summary>
        /// <param name="watermarkData">watermark data.</param>
        /// <param name="bDisplayDlg">True to display the watmark dialog else false.</param>
        /// <returns>If watermark is modified return its modified data otherwise return empty string.</returns>
        public String PopWaterMarkDlg(string watermarkData, bool bDisplayDlg, ref bool isModified)
        {
            // Returns the serialized watermark only when the dialog was shown. Otherwise, and
            // after any exception, the result is an empty string and isModified stays false.
            string strWatermark = "";
            try
            {
                isModified = false;
                // The printing system's watermark is reset to a fresh default on every call, so an
                // earlier watermark does not carry over. The snapshot taken next starts as this
                // default.
                printingSystem.Watermark.CopyFrom(new DevExpress.XtraPrinting.Drawing.Watermark());
                DevExpress.XtraPrinting.Drawing.Watermark oldWaterMark = new DevExpress.XtraPrinting.Drawing.Watermark();
                oldWaterMark.CopyFrom(printingSystem.Watermark);
                
                // With host data, SetWatermark applies the parsed watermark to the printing system
                // and also returns it, and the snapshot becomes that parsed state. The comparison
                // below therefore measures only what the dialog changed.
                if (watermarkData.Length != 0)
                {
                    oldWaterMark.CopyFrom(SetWatermark(watermarkData, printingSystem));
                }

                if (bDisplayDlg)
                {
                    // Runs the page setup command on the viewer. Afterwards the current watermark
                    // is compared with the snapshot, and isModified is set when Equals reports
                    // them different.
                    printControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.PageSetup);

                    if (!oldWaterMark.Equals(printingSystem.Watermark))
                    {
                        isModified = true;
                    }

                    // The result uses the same tab-separated layout that SetWatermark reads, so
                    // the host can pass it back on a later call.
                    strWatermark = GetWatermark(printingSystem);
                }
                oldWaterMark.Dispose();
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PopWaterMarkDlg - " + exception.Message, LoggingLevel.LevelInfo);
                strWatermark = "";
            }
            catch (ArgumentException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PopWaterMarkDlg - " + exception.Message, LoggingLevel.LevelInfo);
                strWatermark = "";
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PopWaterMarkDlg - " + exception.Message, LoggingLevel.LevelInfo);
                strWatermark = "";
            }
            return strWatermark;
        }

        /// <summary>
        /// Create print document.
        /// </summary>
        public void CreatePrintDocument()
        {
            try
            {
                // Rebuilds the pages from the loaded report, then reports the new page count and
                // the scale to the host, in that order.
                CreateDocumentInternal();
                UpdateTotalPageNumber();
                UpdateScaleChanged();
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreatePrintDocument - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreatePrintDocument - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Print the current document.
        /// </summary>
        public void PrintDocument()
        {
            try
            {
                // The StartPrint handler copies the stored page range, copies, collate flag,
                // printer and duplex onto the print document just before the print runs.
                printingSystem.StartPrint += new PrintDocumentEventHandler(printingSystemStartPrint);
                printingSystem.Print();
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintDocument - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintDocument - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Open print preview dialog.
        /// </summary>
        public void OpenPrintPreviewDialog()
        {
            try
            {
                printingSystem.AddCommandHandler(new CommandHandler(this));
                // Shows the link's document in the printing system's preview form, which the
                // following lines read and adjust.
                link.ShowPreview();
                // The preview window is restored if it opens minimized. The close handler is
                // attached once, also when the window is shown again.
                if (printingSystem.PreviewFormEx.WindowState == FormWindowState.Minimized)
                {
                    printingSystem.PreviewFormEx.WindowState = FormWindowState.Normal;
                }
                printingSystem.PreviewFormEx.FormClosed -= new FormClosedEventHandler(PreviewFormEx_FormClosed);
                printingSystem.PreviewFormEx.FormClosed += new FormClosedEventHandler(PreviewFormEx_FormClosed);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "OpenPrintPreviewDialog - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "OpenPrintPreviewDialog - " + exception.Message, LoggingLevel.LevelError);
            }

        }

        /// <summary>
        /// Close the Print preview wnd for print dialog.
        /// </summary>
        public void ClosePrintPreviewDialog()
        {
            try
            {
                // Closing the form raises FormClosed. When OpenPrintPreviewDialog attached its
                // handler, that handler sends the layout, scale and page count back to the host.
                printingSystem.PreviewFormEx.Close();
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ClosePrintPreviewWnd - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Print Landscape for current document.
        /// </summary>
        public void PrintLandscape()
        {
            try
            {
                // Nothing changes when the page is already landscape. With fit-to active, the
                // column width target is the pages-wide count times the page width read after the
                // switch, e.g. 2 pages of 1000 units give 2000.
                if (!printingSystem.PageSettings.Landscape)
                {
                    printingSystem.PageSettings.Landscape = true;
                    if (printingSystem.Document.AutoFitToPagesWidth != 0)
                    {
                        PrintPreview.SetColWidthScalefactor(printingSystem.Document.AutoFitToPagesWidth * printingSystem.Graph.ClientPageSize.Width);
                    }
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintLandscape - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Print the print Portrait.
        /// </summary>
        public void PrintPortrait()
        {
            try
            {
                // Mirrors PrintLandscape: it only acts when the page is landscape, and then
                // recomputes the column width target from the portrait page width if fit-to is
                // active.
                if (printingSystem.PageSettings.Landscape)
                {
                    printingSystem.PageSettings.Landscape = false;
                    if (printingSystem.Document.AutoFitToPagesWidth != 0)
                    {
                        PrintPreview.SetColWidthScalefactor(printingSystem.Document.AutoFitToPagesWidth * printingSystem.Graph.ClientPageSize.Width);
                    }
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintPortrait - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Moves the cursor to the first page of print preview.
        /// </summary>
        public void MoveToFirstPage()
        {
            try
            {
                // Runs the viewer's first-page command. Failures are logged and not thrown, like
                // the other page navigation methods below.
                printControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.FirstPage);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MoveToFirstPage - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MoveToFirstPage - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Moves the cursor to the last page of print preview.
        /// </summary>
        public void MoveToLastPage()
        {
            try
            {
                // Runs the viewer's last-page command.
                printControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.LastPage);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MoveToLastPage - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MoveToLastPage - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Moves the cursor to the next page to print preview.
        /// </summary>
        public void MoveToNextPage()
        {
            try
            {
                // Runs the viewer's next-page command.
                printControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.NextPage);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MoveToNextPage - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MoveToNextPage - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Moves the cursor to the Prev page of print preview.
        /// </summary>
        public void MoveToPrevPage()
        {
            try
            {
                // Runs the viewer's previous-page command.
                printControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.PrevPage);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MoveToPrevPage - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MoveToPrevPage - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Export to various format like Csv, Excel,Image, Pdf, Rtf, HTML, MHtml, Txt
        /// </summary>
        /// <param name="iIndex">Index</param>
        /// <param name="bIsOpenExportedFile">True to Open default application else false</param>
        /// <param name="strFileName">File name to export</param>
        /// <param name="strDirPath">Directory path</param>
        public string ExportToFile(int iIndex, bool bIsOpenExportedFile, string strFileName, string strDirPath)
        {
            // Returns the folder of the saved file. It returns null when the dialog is cancelled,
            // the export fails, or the chosen type writes no file through this method (SendPdf,
            // SendExcel).
            string strFolder = null;
            try
            {
                bool bHasFileName = false;
                bool bIsConfirm = false;

                // A caller-supplied file name is used only by the Pdf case, which then saves
                // without a dialog. It also decides which file may be opened at the end.
                if (strFileName != null && strFileName.Length != 0)
                {
                    bHasFileName = true;
                }

                // These options are set on the printing system itself, so they stay in effect for
                // later exports too. Text export writes Unicode with the current culture's list
                // separator, and images default to BMP.
                DevExpress.XtraPrinting.ExportOptions EO = printingSystem.ExportOptions;
                EO.PrintPreview.SaveMode = SaveMode.UsingSaveFileDialog;
                EO.Text.Encoding = System.Text.Encoding.Unicode;
                EO.Text.Separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                EO.Image.Format = (DevExpress.Drawing.DXImageFormat)System.Drawing.Imaging.ImageFormat.Bmp;

                // One dialog serves every export type, and each case sets its own filter before
                // showing it.
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.AddExtension = true;
                saveFileDialog.OverwritePrompt = true;

                // The suggested name is the report name with / ? * < > | : \ and the double quote
                // removed, followed by an underscore and a local timestamp in yyyyMMdd_HHmmss
                // form. For example, A/B:C becomes ABC_ plus the timestamp. If PrintPreview is
                // null, the resulting NullReferenceException is caught at the end and null is
                // returned.
                string strFileNameToSave = PrintPreview.RetrieveReportName();
                if (strFileNameToSave != null && strFileNameToSave.Length > 0)
                {
                    string sInvalidChars = @"/?*<>|:\" + "\"";
                    for (int iCount = 0; iCount < sInvalidChars.Length; iCount++)
                    {
                        strFileNameToSave = strFileNameToSave.Replace(sInvalidChars[iCount].ToString(), "");
                    }
                    strFileNameToSave = strFileNameToSave + "_";

                    strFileNameToSave = strFileNameToSave + DateTime.UtcNow.ToLocalTime().ToString("yyyyMMdd_HHmmss");
                    saveFileDialog.FileName = strFileNameToSave;
                }

                // When there is no report name, the dialog gets a fixed default name, so the file
                // name is not empty when the dialog opens.
                if (saveFileDialog.FileName.Length == 0)
                {
                    saveFileDialog.FileName = "Bericht";
                }

                saveFileDialog.InitialDirectory = strDirPath;

                // iIndex is matched against ExportType values. A value that matches no case
                // exports nothing, returns null, and can still open the caller's file if
                // bIsOpenExportedFile is set.
                switch (iIndex)
                {
                    case (int)ExportType.Csv:
                        EO.Csv.Encoding = System.Text.Encoding.Unicode;
						EO.Csv.Separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                        saveFileDialog.Filter = "CSV (*.csv)|*.csv";
                        if (DialogResult.OK == saveFileDialog.ShowDialog())
                        {
                            // Calls CreateFlatList on the report object, then clears and rebuilds
                            // the document, so the CSV comes from the rebuilt content and not from
                            // the pages shown before.
                            PrintPreview.CreateFlatList();
                            link.PrintingSystem.ClearContent();
                            link.CreateDocument();
                            try
                            {
                                printingSystem.ExportToCsv(saveFileDialog.FileName);
                                strFolder = Path.GetDirectoryName(saveFileDialog.FileName);
                                bIsConfirm = true;
                            }
                            catch (Exception exception)
                            {
                                // Export errors are shown to the user instead of logged.
                                // bIsConfirm stays false, so the file is not opened and the
                                // returned folder stays null.
                                MessageBox.Show(exception.Message, rsManager.GetString("msgError"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                                bIsConfirm = false;
                            }
                        }
                        break;
                    case (int)ExportType.Excel:
                        // An xls export is refused when the maximum cell count recorded by
                        // PrintingBaseClass has reached MAX_CELL_COUNT_IN_ROW. The count is then
                        // reset to 0 and nothing is saved.
                        if (PrintingBaseClass.RetrieveMaxCellCountInRow() >= MAX_CELL_COUNT_IN_ROW)
                        {
                            MessageBox.Show(
                                rsManager.GetString("msgCanNotExportToExcel"),
                                rsManager.GetString("msgError"), MessageBoxButtons.OK, MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                            PrintingBaseClass.SetMaxCellCountInRow(0);
                        }
                        else
                        {
                            if (PrintPreview != null)
                            {
                                EO.Text.QuoteStringsWithSeparators = true;
                                EO.Xls.ShowGridLines = true;
                                saveFileDialog.Filter = "Tabellenkalkulation (*.xls)|*.xls";
                                if (DialogResult.OK == saveFileDialog.ShowDialog())
                                {
                                    // SetExcelExportFlag is called and the document rebuilt before
                                    // the save, so the xls file comes from the rebuilt document.
                                    PrintPreview.SetExcelExportFlag();
                                    link.PrintingSystem.ClearContent();
                                    link.CreateDocument();
                                    try
                                    {
                                        printingSystem.ExportToXls(saveFileDialog.FileName);
                                        strFolder = Path.GetDirectoryName(saveFileDialog.FileName);
                                        bIsConfirm = true;
                                    }
                                    catch (Exception exception)
                                    {
                                        MessageBox.Show(exception.Message, rsManager.GetString("msgError"),
                                            MessageBoxButtons.OK, MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                                        bIsConfirm = false;
                                    }
                                }
                            }
                        }
                        break;
                    // The xlsx path prepares the document the same way as xls but has no cell
                    // count check.
                    case (int)ExportType.Excel_X:
                        if (PrintPreview != null)
                        {
                            EO.Text.QuoteStringsWithSeparators = true;
                            EO.Xls.ShowGridLines = true;
                            saveFileDialog.Filter = "Tabellenkalkulation (*.xlsx)|*.xlsx";
                            if (DialogResult.OK == saveFileDialog.ShowDialog())
                            {
                                PrintPreview.SetExcelExportFlag();
                                link.PrintingSystem.ClearContent();
                                link.CreateDocument();
                                try
                                {
                                    printingSystem.ExportToXlsx(saveFileDialog.FileName);
                                    strFolder = Path.GetDirectoryName(saveFileDialog.FileName);
                                    bIsConfirm = true;
                                }
                                catch (Exception exception)
                                {
                                    MessageBox.Show(exception.Message, rsManager.GetString("msgError"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                                    bIsConfirm = false;
                                }
                            }
                        }
                        break;
                    // The filter lists seven image types. The chosen type is not read from the
                    // filter; the format is derived from the file name below.
                    case (int)ExportType.Img:
                        saveFileDialog.Filter =
                            "BMP Bitmap Format (*.bmp)|*.bmp " +
                            "|GIF Graphics Interchange Format (*.gif) | *.gif " +
                            "|JPEG File Interchange Format (*.jpg) | *.jpg " +
                            "|PNG Portable Network Graphcs Format (*.png) |*.png " +
                            "|TIFF Tag Bild Dataiformat (*.tiff) |*.tiff " +
                            "|EMF Enhanced Windows Metadatei (*.emf)|*.emf " +
                            "|WMF Windows Metadatei (*.wmf) |*.wmf";

                        if (DialogResult.OK == saveFileDialog.ShowDialog())
                        {
                            // The format comes from the chosen file name through
                            // Utilities.GetImageFormat and replaces the BMP default set above.
                            // This case has no inner try, so an export failure reaches the outer
                            // catch and null is returned.
                            EO.Image.Format = (DevExpress.Drawing.DXImageFormat)Utilities.GetImageFormat(saveFileDialog.FileName);
                            printingSystem.ExportToImage(saveFileDialog.FileName);
                            strFolder = Path.GetDirectoryName(saveFileDialog.FileName);
                            bIsConfirm = true;
                        }
                        break;
                    case (int)ExportType.Pdf:
                        // PDF output is compressed, with medium JPEG quality for images.
                        EO.Pdf.Compressed = true;
                        EO.Pdf.ImageQuality = PdfJpegImageQuality.Medium;
                        saveFileDialog.Filter = "PDF (*.pdf)|*.pdf";
                        // Without a caller file name the dialog picks the target. With one, the
                        // file is written directly, bIsConfirm stays false, and an error reaches
                        // the outer catch instead of a message box.
                        if (!bHasFileName)
                        {
                            if (DialogResult.OK == saveFileDialog.ShowDialog())
                            {
                                try
                                {
                                    printingSystem.ExportToPdf(saveFileDialog.FileName);
                                    strFolder = Path.GetDirectoryName(saveFileDialog.FileName);
                                    bIsConfirm = true;
                                }
                                catch (Exception exception)
                                {
                                    MessageBox.Show(exception.Message, rsManager.GetString("msgError"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                                    bIsConfirm = false;
                                }
                            }
                        }
                        if (bHasFileName)
                        {
                            printingSystem.ExportToPdf(strFileName);
                            strFolder = Path.GetDirectoryName(strFileName);
                        }
                        break;
                    case (int)ExportType.Rtf:
                        // Rich text export uses the document as it is, without a rebuild.
                        saveFileDialog.Filter = "Rich-Text-Format (*.rtf)|*.rtf";
                        if (DialogResult.OK == saveFileDialog.ShowDialog())
                        {
                            try
                            {
                                printingSystem.ExportToRtf(saveFileDialog.FileName);
                                strFolder = Path.GetDirectoryName(saveFileDialog.FileName);
                                bIsConfirm = true;
                            }
                            catch (Exception exception)
                            {
                                MessageBox.Show(exception.Message, rsManager.GetString("msgError"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                                bIsConfirm = false;
                            }
                        }
                        break;
                    case (int)ExportType.Text:
                        // Plain text export uses the Unicode encoding and separator set on the
                        // options above.
                        saveFileDialog.Filter = "Textdatei (*.txt)|*.txt";
                        if (DialogResult.OK == saveFileDialog.ShowDialog())
                        {
                            try
                            {
                                printingSystem.ExportToText(saveFileDialog.FileName);
                                strFolder = Path.GetDirectoryName(saveFileDialog.FileName);
                                bIsConfirm = true;
                            }
                            catch (Exception exception)
                            {
                                MessageBox.Show(exception.Message, rsManager.GetString("msgError"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                                bIsConfirm = false;
                            }
                        }
                        break;

                    // SendPdf prints directly, and SendExcel opens the xlsx export through a
                    // separate viewer. Neither one sets the returned folder, and the exported file
                    // is not opened for either.
                    case (int)ExportType.SendPdf:
                        printControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.PrintDirect);
                        break;
                    case (int)ExportType.SendExcel:
                        // A second viewer and printing system take the same link and copy this
                        // system's export options. The document is rebuilt and the second viewer's
                        // xlsx export command runs. The extra printing system is registered with
                        // this control's components container, and only the viewer is disposed
                        // here.
                        PrintPreview.SetExcelExportFlag();
                        DevExpress.XtraPrinting.Control.PrintControl exportControl = new DevExpress.XtraPrinting.Control.PrintControl();
                        DevExpress.XtraPrinting.PrintingSystem exportPrintingSystem = new DevExpress.XtraPrinting.PrintingSystem(components);
                        exportControl.PrintingSystem = exportPrintingSystem;
                        exportPrintingSystem.Links.AddRange(new object[] { link });
                        exportPrintingSystem.SetCommandVisibility(new DevExpress.XtraPrinting.PrintingSystemCommand[] { DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx, DevExpress.XtraPrinting.PrintingSystemCommand.ExportXls }, DevExpress.XtraPrinting.CommandVisibility.All);
                        exportPrintingSystem.ExportOptions.Assign(printingSystem.ExportOptions);
                        link.PrintingSystem.ClearContent();
                        link.CreateDocument();
                        exportControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx);
                        exportControl.Dispose();
                        break;
                }

                // This stores the folder that the call returns, null when nothing was saved.
                DirectoryPath = strFolder;

                // The dialog-chosen file is opened only after a confirmed save of a dialog-driven
                // type other than Csv. In every other case bIsOpenExportedFile alone decides
                // whether the caller's file name is opened.
                if (iIndex != (int)ExportType.Csv && iIndex != (int)ExportType.SendExcel && iIndex != (int)ExportType.SendPdf
                    && saveFileDialog.FileName.Length != 0
                    && !bHasFileName
                    && bIsConfirm)
                {
                    Utilities.OpenExportedFile(saveFileDialog.FileName);
                }
                else if (bIsOpenExportedFile)
                {
                    Utilities.OpenExportedFile(strFileName);
                }
            }
            catch (NullReferenceException exception)
            {
                strFolder = null;
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ExportToFile - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                strFolder = null;
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ExportToFile - " + exception.Message, LoggingLevel.LevelError);
            }
            
            return strFolder;
        }

        /// <summary>
        /// Prints the selected pages.
        /// </summary>
        public void PrintPages(int iFirstPage, int iLastPage, short iNoCopies, bool bCollate)
        {
            try
            {
                // Values are only stored here, and printingSystemStartPrint applies them when a
                // print starts. The range is kept if first is not after last and last is within
                // the page count. For example, with 5 pages (2,4) is kept, while (4,2) or (1,7)
                // becomes 1 to 5.
                iNoOfCopies = iNoCopies;
                bColl = bCollate;
                if (iFirstPage <= iLastPage && iLastPage <= printingSystem.Pages.Count)
                {
                    iFirst = iFirstPage;
                    iLast = iLastPage;
                }
                else
                {
                    iFirst = 1;
                    iLast = printingSystem.Pages.Count;
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintPages - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// To check the printer supports the duplex operation and also set the printer.
        /// </summary>
        /// <param name="szCurrentPrinterName">Printer name</param>
        /// <param name="bIsDuplex">true if supports duplex else false</param>
        /// <returns>true if supports duplex else false</returns>
        public bool CheckPrinterForDuplexAndSetPrinter(string szCurrentPrinterName, ref bool bIsDuplex)
        {
            // Returns true when the named printer is valid and can duplex; bIsDuplex then tells
            // whether its default setting is already two-sided. Page settings are derived again
            // only when the printer differs from the last one applied.
            bool bUseDuplex = false;
            try
            {
                System.Drawing.Printing.PrinterSettings ps = new PrinterSettings();
                ps.PrinterName = szCurrentPrinterName;

                if (ps.IsValid)
                {
                    // szPrinterName is updated first. Even if paper handling below throws
                    // ArgumentException, the same printer is not processed again on the next call,
                    // and printingSystemStartPrint still prints to it.
                    if (!szCurrentPrinterName.Equals(szPrinterName))
                    {
                        try
                        {
                            szPrinterName = szCurrentPrinterName;
                            bool bIsPaperNameValid = false;
                            // If no paper size of the printer has a non-zero raw kind equal to the
                            // current paper kind, the paper kind becomes Custom.
                            foreach (PaperSize paperSize in ps.PaperSizes)
                            {
                                if (paperSize.RawKind == (int)printingSystem.PageSettings.PaperKind
                                    && paperSize.RawKind != 0)
                                {
                                    bIsPaperNameValid = true;
                                }
                            }
                            if (!bIsPaperNameValid)
                            {
                                printingSystem.PageSettings.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
                            }

                            // Margins come from the printer's printable area, in hundredths of an
                            // inch. Left and top are the area's offsets, right is paper width
                            // minus the area's right edge, and bottom is paper height minus its
                            // bottom edge, floored at 0. For example, width 827 with an area from
                            // 25 to 802 gives a right margin of 25.
                            RectangleF PrintAreaRect = ps.DefaultPageSettings.PrintableArea;

                            int iBottomValue = (int)(ps.DefaultPageSettings.PaperSize.Height - PrintAreaRect.Bottom);
                            if (iBottomValue < 0)
                            {
                                iBottomValue = 0;
                            }

                            // The margins, the kept or Custom paper kind, the printer's default
                            // paper size and the current orientation are assigned together in one
                            // call.
                            printingSystem.PageSettings.Assign(printingSystem.PageMargins, (DevExpress.Drawing.DXMargins)new Margins((int)PrintAreaRect.Left, (int)(ps.DefaultPageSettings.PaperSize.Width - PrintAreaRect.Right), (int)PrintAreaRect.Top, iBottomValue),
                            printingSystem.PageSettings.PaperKind, new Size(ps.DefaultPageSettings.PaperSize.Width, ps.DefaultPageSettings.PaperSize.Height), printingSystem.PageSettings.Landscape);
                        }
                        catch (System.ArgumentException exception)
                        {
                            Logger.WriteLogEntry(rsManager.GetString("msgError") + "CheckPrinterForDuplexAndSetPrinter - " + exception.Message, LoggingLevel.LevelInfo);
                        }
                    }

                    // bIsDuplex is left as it was when the printer cannot duplex. Simplex and
                    // Default both count as single-sided.
                    if (ps.CanDuplex)
                    {
                        bUseDuplex = true;
                        if (ps.Duplex == Duplex.Simplex || ps.Duplex == Duplex.Default)
                        {
                            bIsDuplex = false;
                        }
                        else
                        {
                            bIsDuplex = true;
                        }
                    }
                }
            }
            catch (ArgumentException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CheckPrinterForDuplexAndSetPrinter - " + exception.Message, LoggingLevel.LevelInfo);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CheckPrinterForDuplexAndSetPrinter - " + exception.Message, LoggingLevel.LevelInfo);
                bIsDuplex = false;
            }

            return bUseDuplex;
        }

        /// <summary>
        /// Sets printing duplex.
        /// </summary>
        /// <param name="bDuplexPrinting">true if duplex is set otherwise false.</param>
        public void SetPrintingToDuplex(bool bDuplexPrinting)
        {
            try
            {
                // The flag is only stored here. printingSystemStartPrint picks horizontal or
                // vertical duplex from it when a print starts.
                bDuplex = bDuplexPrinting;
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetPrintingToDuplex - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Sets the dialog dimension.
        /// </summary>
        /// <param name="iWidth">Width</param>
        /// <param name="iHeight">Height</param>
        public void ResizeDialog(int iWidth, int iHeight)
        {
            try
            {
                if (iWidth < Int32.MinValue)
                {
                    throw new System.ArgumentOutOfRangeException("iWidth", "iWidth must be greater  than Int32.MinValue");
                }
                if (iHeight < Int32.MinValue)
                {
                    throw new System.ArgumentOutOfRangeException("iHeight", "iHeight must be greater than Int32.MinValue");
                }

                // The selected page is saved and restored around the resize. The control is made 5
                // pixels smaller than the given size and the viewer 10, so 800 by 600 gives a
                // control of 795 by 595 and a viewer of 790 by 590.
                int iPageNo;
                iPageNo = printControl.SelectedPageIndex;
                this.Left = 0;
                this.Width = iWidth - iPrintingCtrlMinusSize;
                this.Top = 0;
                this.Height = iHeight - iPrintingCtrlMinusSize;
                printControl.Left = 0;
                printControl.Width = iWidth - iPrintControlMinusSize;
                printControl.Top = 0;
                printControl.Height = iHeight - iPrintControlMinusSize;
                printControl.SelectedPageIndex = iPageNo;
                
                this.Refresh();
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ResizeDialog - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Change the Scale of print.
        /// </summary>
        /// <param name="iScalingFactor">Scaling factor of the print.</param>
        public void ScaleChange(int iScalingFactor)
        {
            try
            {
                // Manual scaling first turns fit-to off and clears the column width target with
                // -1, then sets the factor, e.g. 150 becomes 1.5. The report is centered, and the
                // header and footer fonts are divided by the new factor.
                if (PrintPreview != null)
                {
                    printingSystem.Document.AutoFitToPagesWidth = 0;
                    PrintPreview.SetColWidthScalefactor(-1);

                    printingSystem.Document.ScaleFactor = iScalingFactor / 100f;
                    PrintPreview.SetReportInCenter(true);
                    UpdatePHFAreaFont(false);
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ScaleChange - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ScaleChange - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Default fitTo printing
        /// </summary>
        /// <param name="iFitToPage">Fit to page</param>
        public void DefaultFitTo(int iFitToPage)
        {
            try
            {
                // Sets the pages-wide count directly, without centering. Header and footer fonts
                // follow the current scale factor instead of going back to their recorded sizes.
                if (PrintPreview != null)
                {
                    PrintPreview.SetColWidthScalefactor(-1);
                    printingSystem.Document.AutoFitToPagesWidth = iFitToPage;
                    PrintPreview.SetReportInCenter(false);
                    UpdatePHFAreaFont(false);
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DefaultFitTo - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DefaultFitTo - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Wither the print will fit to page or not
        /// </summary>
        /// <returns>Return int to represent the fit to page</returns>
        public int CalMaxPageWidth()
        {
            int iFitPageWidth = 0;
            try
            {
                // The result is five times the pages-wide count divided by the scale factor read
                // after that count is set, rounded down; with fit-to off the count is taken as 1.
                // For example, 1 page at factor 0.5 gives 10, and 2 pages at 0.8 give 12. Returns
                // 0 when there is no report object.
                if (PrintPreview != null)
                {
                    PrintPreview.SetColWidthScalefactor(-1);

                    int iFitToPageTemp = printingSystem.Document.AutoFitToPagesWidth;
                    float fScaleFactorTemp = printingSystem.Document.ScaleFactor;
                    if (printingSystem.Document.AutoFitToPagesWidth == 0)
                        printingSystem.Document.AutoFitToPagesWidth = 1;
                    iFitPageWidth = (int)Math.Floor(5d * printingSystem.Document.AutoFitToPagesWidth / printingSystem.Document.ScaleFactor);
                    // The original mode is put back. With fit-to active, the pages-wide count is
                    // restored; with manual scale, fit-to goes back to 0 before the scale factor
                    // is restored, as a scale is ignored while fit-to is on.
                    if (iFitToPageTemp != 0)
                    {
                        printingSystem.Document.AutoFitToPagesWidth = iFitToPageTemp;
                    }
                    else
                    {
                        printingSystem.Document.AutoFitToPagesWidth = 0;
                        printingSystem.Document.ScaleFactor = fScaleFactorTemp;
                    }
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CalMaxPageWidth - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CalMaxPageWidth - " + exception.Message, LoggingLevel.LevelError);
            }
            return iFitPageWidth;
        }

        /// <summary>
        /// FitTo printing
        /// </summary>
        /// <param name="iFitTo">Value of FitTo</param>
        public void FitTo(int iFitTo)
        {
            try
            {
                if (PrintPreview != null)
                {
                    if (iFitTo == -1)
                    {
                        PrintPreview.SetColWidthScalefactor(-1);
                    }
                    else
                    {
                        // The column width target is the number of pages wide times the usable
                        // page width, e.g. 2 pages of 700 units gives 1400. -1 turns fit-to off,
                        // which is stored as an AutoFitToPagesWidth of 0.
                        PrintPreview.SetColWidthScalefactor(iFitTo * printingSystem.Graph.ClientPageSize.Width);
                    }
                    printingSystem.Document.AutoFitToPagesWidth = Math.Max(iFitTo, 0);

                    // Unlike DefaultFitTo, this centers the report and passes true, so header and
                    // footer fonts return to their recorded sizes (factor 1).
                    PrintPreview.SetReportInCenter(true);
                    UpdatePHFAreaFont(true);
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "FitTo - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "FitTo - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Sets the graph.
        /// </summary>
        /// <param name="hBitmap">Bitmap of the graph</param>
        public void SetGraphBitmap(IntPtr hBitmap)
        {
            try
            {
                // A zero handle disposes the current graph image. Any other handle becomes a new
                // image, which is handed to the report object when one exists; the control is then
                // repainted.
                if (hBitmap == System.IntPtr.Zero)
                {
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
                else
                {
                    image = System.Drawing.Image.FromHbitmap(hBitmap);
                    if (PrintPreview != null)
                    {
                        PrintPreview.SetImage(image);
                    }
                }

                this.Refresh();
            }
            catch (ObjectDisposedException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetGraphBitmap - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetGraphBitmap - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Open Header and Footer Dialog Box
        /// </summary>
        public void PopHeaderFotterDlg()
        {
            // The host gets the preview form's window handle with the request. Unlike most methods
            // here, no exception is caught.
            PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.PopHeaderFooterDlg, link.PrintingSystem.PreviewFormEx.Handle);
            RaiseActionEvent(null, eventArgs);
        }

        /// <summary>
        /// Retrive margins.
        /// </summary>
        public void RetrivePageMargins()
        {
            // Margins are truncated to whole numbers before they are sent to the host.
            PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.SetPageMargins,
                         (int)printingSystem.PageMargins.Left, (int)printingSystem.PageMargins.Right, (int)printingSystem.PageMargins.Top, (int)printingSystem.PageMargins.Bottom);
            RaiseActionEvent(null, eventArgs);
        }

        /// <summary>
        /// Sets the margins.
        /// </summary>
        /// <param name="left">Left margin</param>
        /// <param name="right">Right margin</param>
        /// <param name="top">Top margin</param>
        /// <param name="bottom">Bottom Margin</param>
        public void SetMargins(int left, int right, int top, int bottom)
        {
            // Margins are written straight into the page settings; the document is not rebuilt
            // here.
            printingSystem.PageSettings.LeftMargin = left;
            printingSystem.PageSettings.RightMargin = right;
            printingSystem.PageSettings.TopMargin = top;
            printingSystem.PageSettings.BottomMargin = bottom;
        }

        /// <summary>
        /// Open page setup dialog
        /// </summary>
        /// <param name="printerName">Printer name</param>
        /// <param name="bIsLanscape">true for landscape false for portrait</param>
        /// <returns>true on print else false</returns>
        public bool OpenPageSetupDlg(string printerName, ref bool bIsLanscape)
        {
            bool bIsPageChanged = false;
            try
            {
                // The dialog works on new settings objects with printer selection turned off. The
                // named printer is set on the dialog's printer settings.
                PageSetupDialog pageSetupDlg = new PageSetupDialog();
                pageSetupDlg.AllowPrinter = false;
                pageSetupDlg.PageSettings = new PageSettings();
                pageSetupDlg.PrinterSettings = new PrinterSettings();

                pageSetupDlg.PrinterSettings.PrinterName = printerName;

                pageSetupDlg.EnableMetric = true;

                // The current paper kind is passed to the dialog as the raw kind of a new
                // PaperSize.
                PaperSize size = new PaperSize();
                size.RawKind = (int)printingSystem.PageSettings.PaperKind;
                pageSetupDlg.PageSettings.PaperSize = size;

                // Current margins and orientation are copied in so the dialog opens on them, and
                // they are copied back only when the user confirms with OK.
                pageSetupDlg.PageSettings.Margins.Left = printingSystem.PageSettings.LeftMargin;
                pageSetupDlg.PageSettings.Margins.Right = printingSystem.PageSettings.RightMargin;
                pageSetupDlg.PageSettings.Margins.Bottom = printingSystem.PageSettings.BottomMargin;
                pageSetupDlg.PageSettings.Margins.Top = printingSystem.PageSettings.TopMargin;
                pageSetupDlg.PageSettings.Landscape = printingSystem.PageSettings.Landscape;

                if (pageSetupDlg.ShowDialog() == DialogResult.OK)
                {
                    printingSystem.PageSettings.LeftMargin = pageSetupDlg.PageSettings.Margins.Left;
                    printingSystem.PageSettings.RightMargin = pageSetupDlg.PageSettings.Margins.Right;
                    printingSystem.PageSettings.BottomMargin = pageSetupDlg.PageSettings.Margins.Bottom;
                    printingSystem.PageSettings.TopMargin = pageSetupDlg.PageSettings.Margins.Top;

                    // Orientation is assigned before the page width is read, so with fit-to active
                    // the column width target uses the new orientation. The document is then
                    // rebuilt at once.
                    if (printingSystem.PageSettings.Landscape != pageSetupDlg.PageSettings.Landscape &&
                        printingSystem.Document.AutoFitToPagesWidth != 0)
                    {
                        bIsLanscape = printingSystem.PageSettings.Landscape = pageSetupDlg.PageSettings.Landscape;
                        PrintPreview.SetColWidthScalefactor(printingSystem.Document.AutoFitToPagesWidth * printingSystem.Graph.ClientPageSize.Width);
                        CreateDocumentInternal();
                    }
                    else
                    {
                        bIsLanscape = printingSystem.PageSettings.Landscape = pageSetupDlg.PageSettings.Landscape;
                    }
                    // The chosen paper's raw kind is cast straight to the paper kind enumeration.
                    printingSystem.PageSettings.PaperKind = (DevExpress.Drawing.Printing.DXPaperKind)pageSetupDlg.PageSettings.PaperSize.RawKind;
                    bIsPageChanged = true;
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "OpenPageSetupDlg - " + exception.Message, LoggingLevel.LevelError);
            }
            return bIsPageChanged;
        }

        /// <summary>
        /// Dispose the data.
        /// </summary>
        public void DisposeData()
        {
            // Clears the link's header and footer content, then disposes and clears its images:
            // the same work SetHeaderFooter does for empty data.
            DevExpress.XtraPrinting.PageHeaderFooter pageHeaderFooter = link.PageHeaderFooter as DevExpress.XtraPrinting.PageHeaderFooter;
            pageHeaderFooter.Header.Content.Clear();
            pageHeaderFooter.Footer.Content.Clear();

            for (int iCount = 0; iCount < link.Images.Count; iCount++)
            {
                link.Images[iCount].Dispose();
            }
            link.Images.Clear();
        }

        /// <summary>
        /// Dispose the printingSystem objects before destroying PrintingCtrl
        /// </summary>
        public void DisposeComponents()
        {
            // Every brick on every page is disposed, then the document, the report object and the
            // control itself, so the control must not be used afterwards.
            foreach (DevExpress.XtraPrinting.Page page in printingSystem.Pages)
            {
                foreach (DevExpress.XtraPrinting.Brick brick in page)
                {
                    brick.Dispose();
                }
            }
            printingSystem.Document.Dispose();
            PrintPreview.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Set the page type.
        /// </summary>
        /// <param name="iPageType">Page type</param>
        public void SetPageType(int iPageType)
        {
            try
            {
                // 65535 is mapped to A4; any other value is cast directly to the paper kind.
                if (iPageType == 65535)
                {
                    printingSystem.PageSettings.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
                }
                else
                {
                    printingSystem.PageSettings.PaperKind = (DevExpress.Drawing.Printing.DXPaperKind)iPageType;
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetPageType - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Rettive the page type.
        /// </summary>
        /// <param name="lPageType">Page type</param>
        public void RetrivePageType(ref int lPageType)
        {
            // Returns the paper kind as its integer value.
            lPageType = (int)printingSystem.PageSettings.PaperKind;
        }

        /// <summary>
        /// Print document from the Preview.
        /// </summary>
        public void PrintDocumentFromPreview()
        {
            // This method and the two below only raise a request to the host through
            // OnActionEvent.
            PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.PrintDocumentFromPreview, 0);
            RaiseActionEvent(null, eventArgs);
        }

        /// <summary>
        /// close Print dialog
        /// </summary>
        public void ClosePrintDialog()
        {
            PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.ClosePrintDialog, 0);
            RaiseActionEvent(null, eventArgs);
        }

        /// <summary>
        /// Enable layout button.
        /// </summary>
        public void EnableLayoutButton()
        {
            PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.EnableLayoutButton, 0);
            RaiseActionEvent(null, eventArgs);
        }

        /// <summary>
        /// Creates the document of the link; always returns true.
        /// </summary>
        private bool CreateDocumentInternal()
        {
            try
            {
                // Nothing is built until CreatePreviewDocument has parsed report XML. Margins,
                // orientation and paper kind are copied from the page settings to the link first,
                // so the link builds with the same values.
                if (link != null && bReportInitialized == true)
                {
                    link.Margins = printingSystem.PageSettings.Margins;
                    link.Landscape = printingSystem.PageSettings.Landscape;
                    link.PaperKind = printingSystem.PageSettings.PaperKind;
                    link.CreateDocument(printingSystem);
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateDocumentInternal - " + exception.Message, LoggingLevel.LevelError);
            }
            return true;
        }

        /// <summary>
        /// Loads the report XML the host gave and hands its sections to the report object.
        /// </summary>
        private void CreatePreviewDocument(string printPreviewData, PrintType printPreviewType)
        {
            try
            {
                // The string is parsed with no XML resolver, so no external resources are fetched,
                // and the root's child nodes are handed to the report object. Invalid XML is
                // logged and leaves bReportInitialized as it was, so CreateDocumentInternal keeps
                // skipping if nothing was loaded before.
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                xDoc.XmlResolver = null;
                using (StringReader sReader = new StringReader(printPreviewData))
                {
                    xDoc.Load(sReader);
                }
                PrintPreview.ProcessXmlData(xDoc.DocumentElement.ChildNodes);
                bReportInitialized = true;
            }
            catch (System.Xml.XmlException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreatePreviewDocument - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Draws a sample line when there is no report object.
        /// </summary>
        private static void CreatePrintPreviewSample(BrickGraphics gr)
        {
            // The text brick spans the full page width and is 20 units high.
            gr.DrawBrick(new TextBrick { Text = "Druckvorschau", Rect = new RectangleF(0, 0, gr.ClientPageSize.Width, 20) });
        }

        /// <summary>
        /// Applies values stored by PrintPages, CheckPrinterForDuplexAndSetPrinter and
        /// SetPrintingToDuplex. Duplex starts as Simplex; when it is enabled, landscape prints with
        /// horizontal duplex and portrait with vertical duplex.
        /// </summary>
        private void printingSystemStartPrint(object sender, PrintDocumentEventArgs e)
        {
            try
            {
                e.PrintDocument.PrinterSettings.FromPage = iFirst;
                e.PrintDocument.PrinterSettings.ToPage = iLast;
                e.PrintDocument.PrinterSettings.Copies = iNoOfCopies;
                e.PrintDocument.PrinterSettings.Collate = bColl;
                e.PrintDocument.PrinterSettings.PrinterName = szPrinterName;
                e.PrintDocument.PrinterSettings.Duplex = Duplex.Simplex;
                if (bDuplex)
                {
                    if (printingSystem.PageSettings.Landscape)
                    {
                        e.PrintDocument.PrinterSettings.Duplex = Duplex.Horizontal;
                    }
                    else
                    {
                        e.PrintDocument.PrinterSettings.Duplex = Duplex.Vertical;
                    }
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "printingSystemStartPrint - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void PrintControl_SelectedPageChanged(object sender, EventArgs e)
        {
            try
            {
                // The viewer's index is zero-based, so index 0 is reported as page 1.
                int iCurrentPageNo = (sender as DocumentViewer).SelectedPageIndex + 1;
                PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.CurrentPageNumberChanged, iCurrentPageNo, "", 0);
                RaiseActionEvent(null, eventArgs);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "printControl_SelectedPageChanged - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void printingSystem_AfterMarginsChange(object sender, MarginsChangeEventArgs e)
        {
            try
            {
                // With fit-to active, only a left or right margin change recomputes the column
                // width target from the new page width.
                if (printingSystem.Document.AutoFitToPagesWidth != 0)
                {
                    if (e.Side == MarginSide.Left || e.Side == MarginSide.Right)
                    {
                        PrintPreview.SetColWidthScalefactor(printingSystem.Document.AutoFitToPagesWidth * printingSystem.Graph.ClientPageSize.Width);
                    }
                }

                // A top or bottom change resizes the header or footer images to the new margin
                // minus the minimum margin, e.g. a top margin of 120 with a minimum of 20 gives
                // 100. Content is then cleared before the rebuild below. With no images, only the
                // helper is created.
                if (e.Side == MarginSide.Top || e.Side == MarginSide.Bottom)
                {
                    HFPrinting = new HeaderFooterPrinting();
                    HFPrinting.PageHF = link.PageHeaderFooter as DevExpress.XtraPrinting.PageHeaderFooter;
                    HFPrinting.HFImages = link.Images;

                    if (HFPrinting.HFImages.Count > 0)
                    {
                        if (e.Side == MarginSide.Top)
                        {
                            HFPrinting.UpdateImagesWidth(true, e.Value - printingSystem.PageSettings.MinMargins.Top);
                        }
                        else
                        {
                            HFPrinting.UpdateImagesWidth(false, e.Value - printingSystem.PageSettings.MinMargins.Bottom);
                        }
                        link.PrintingSystem.ClearContent();
                        HFPrinting.Dispose();
                    }
                }

                // The document is rebuilt for every margin side. The host is then told to enable
                // its layout button and given the new page count.
                CreateDocumentInternal();
                EnableLayoutButton();
                UpdateTotalPageNumber();
                // The field is cleared so the helper does not outlive this handler.
                if (HFPrinting != null)
                {
                    HFPrinting.Dispose();
                    HFPrinting = null;
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "printingSystem_AfterMarginsChange - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void UpdateTotalPageNumber()
        {
            try
            {
                // The count is read through the viewer, which InitializeComponent wired to
                // printingSystem. Any exception is logged and not thrown.
                int iTotalNumberOfPages = printControl.PrintingSystem.Pages.Count;
                PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.TotalPageNumberChanged, iTotalNumberOfPages, "", 0);
                RaiseActionEvent(null, eventArgs);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "FitTo - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void UpdateFitTo()
        {
            try
            {
                // Sends the pages-wide count, which is 0 when fit-to is off.
                int iFitToValue = printingSystem.Document.AutoFitToPagesWidth;
                PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.FitToChanged, iFitToValue);
                RaiseActionEvent(null, eventArgs);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "UpdateFitTo - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void UpdateScaleChanged()
        {
            try
            {
                // The factor is sent as a rounded percentage, e.g. 1.25 gives 125 and 0.333 gives
                // 33.
                float scaleFactor = printingSystem.Document.ScaleFactor;
                PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.ScaleChanged, (float)Math.Round(scaleFactor * 100f));
                RaiseActionEvent(null, eventArgs);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "UpdateScaleChanged - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void UpdatePrintingLayoutChange()
        {
            try
            {
                int i;
                // Landscape is sent as 1 and portrait as 0.
                if (printingSystem.PageSettings.Landscape)
                {
                    i = 1;
                }
                else
                {
                    i = 0;
                }
                PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.PrintingLayoutChanged, i);
                RaiseActionEvent(null, eventArgs);
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintingLayoutChanged - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void UpdatePHFAreaFont(bool isDefault)
        {
            // Header and footer fonts become the recorded sizes divided by the factor, e.g. a 12
            // point header at 1.5 becomes 8. isDefault uses factor 1, which restores the recorded
            // sizes. A recorded size of 0 means SetHeaderFooter has not run, and that font is left
            // alone.
            float scaleFactor = isDefault ? 1.0f : printingSystem.Document.ScaleFactor;
            DevExpress.XtraPrinting.PageHeaderFooter pageHeaderFooter = link.PageHeaderFooter as DevExpress.XtraPrinting.PageHeaderFooter;
            if (originalHeaderFontSize != default(float))
            {
                pageHeaderFooter.Header.Font = new DevExpress.Drawing.DXFont(pageHeaderFooter.Header.Font.Name, originalHeaderFontSize / scaleFactor, pageHeaderFooter.Header.Font.Style);
            }

            if (originalFooterFontSize != default(float))
            {
                pageHeaderFooter.Footer.Font = new DevExpress.Drawing.DXFont(pageHeaderFooter.Footer.Font.Name, originalFooterFontSize / scaleFactor, pageHeaderFooter.Footer.Font.Style);
            }
        }

        private void PreviewFormEx_FormClosed(object sender, FormClosedEventArgs e)
        {
            // After the preview form closes, the host gets orientation, scale and page count, then
            // a request to enable its dialog buttons.
            UpdatePrintingLayoutChange();
            UpdateScaleChanged();
            UpdateTotalPageNumber();
            PrintDialogActionEventArgs eventArgs = new PrintDialogActionEventArgs(PrintDialogActionType.EnableDlgButtons, 0);
            RaiseActionEvent(null, eventArgs);
        }

        private void RaiseActionEvent(object obj, PrintDialogActionEventArgs e)
        {
            try
            {
                // Handlers always receive null as sender. Exceptions from handlers are logged and
                // not passed on, so a failing handler does not stop the method that raised the
                // event.
                if (OnActionEvent != null)
                {
                    OnActionEvent(null, e);
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "RaiseActionEvent - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (System.Runtime.InteropServices.ExternalException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "RaiseActionEvent - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "RaiseActionEvent - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void link_CreateDetailArea(object sender, DevExpress.XtraPrinting.CreateAreaEventArgs e)
        {
            try
            {
                // With the flag false the detail area stays empty. Without a report object, a
                // single sample line is drawn in place of the report's detail.
                if (bCreateDetailAreaBrks)
                {
                    if (PrintPreview != null)
                    {
                        PrintPreview.DrawReportDetailArea(e.Graph);
                    }
                    else
                    {
                        CreatePrintPreviewSample(e.Graph);
                    }
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateDetailArea - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void link_CreateDetailHeaderArea(object sender, DevExpress.XtraPrinting.CreateAreaEventArgs e)
        {
            try
            {
                // The detail header is drawn only when a report object exists; otherwise the area
                // stays empty.
                if (PrintPreview != null)
                {
                    PrintPreview.DrawReportDetailHeaderArea(e.Graph);
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateDetailHeaderArea - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void link_CreateReportHeaderArea(object sender, DevExpress.XtraPrinting.CreateAreaEventArgs e)
        {
            try
            {
                // The report header is drawn only when a report object exists.
                if (PrintPreview != null)
                {
                    PrintPreview.DrawReportHeaderArea(e.Graph);
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateReportHeaderArea - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        private void link_CreateReportFooterArea(object sender, DevExpress.XtraPrinting.CreateAreaEventArgs e)
        {
            try
            {
                // The report footer is drawn only when a report object exists.
                if (PrintPreview != null)
                {
                    PrintPreview.DrawReportFooterArea(e.Graph);
                }
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateReportFooterArea - " + exception.Message, LoggingLevel.LevelError);
            }
        }
        #endregion Private Methods

        #region Private Properties
        /// <summary>
        /// Contains information about Watermark Data.
        /// </summary>
        private enum WaterMarkDataIndex
        {
            /// <summary>
            /// Positions of the tab-separated watermark fields, which SetWatermark reads and
            /// GetWatermark writes in the same order.
            /// </summary>
            FontName = 0,
            FontSize,
            /// <summary>
            /// Holds an ARGB value as a signed integer, e.g. -16777216 for opaque black.
            /// </summary>
            FontColor,
            /// <summary>
            /// Bold through UnderLine, ShowBehind and ImageTiling hold 1 for on; any other text
            /// counts as off.
            /// </summary>
            Bold,
            Italic,
            StrikeOut,
            UnderLine,
            ShowBehind,
            PageRange,
            Text,
            TextDirection,
            TextTransparency,
            /// <summary>
            /// Holds the image as Base64 text, or a blank field when there is no image.
            /// </summary>
            ImageAvail,
            ImageAlignment,
            ImageTiling,
            ImageViewMode,
            ImageTransparency,
            /// <summary>
            /// Not a field of its own; its value 17 equals the number of fields.
            /// </summary>
            LastIndex
        }

        /// <summary>
        /// Read by link_CreateDetailArea. It is false only while OpenDocument builds with detail
        /// bricks turned off.
        /// </summary>
        private bool bCreateDetailAreaBrks = false;
        /// <summary>
        /// First and last page to print, 1-based. PrintPages sets them and printingSystemStartPrint
        /// applies them.
        /// </summary>
        private int iFirst;
        private int iLast;
        /// <summary>
        /// Copies and collate flag from PrintPages, applied when printing starts.
        /// </summary>
        private short iNoOfCopies;
        private bool bColl;
        /// <summary>
        /// Set once report XML has been parsed; CreateDocumentInternal does nothing until then.
        /// </summary>
        private bool bReportInitialized = false;
        /// <summary>
        /// Last printer applied by CheckPrinterForDuplexAndSetPrinter, and also the printer name
        /// used when printing.
        /// </summary>
        private String szPrinterName;
        /// <summary>
        /// Set by SetPrintingToDuplex and read when printing starts.
        /// </summary>
        private bool bDuplex = false;
        /// <summary>
        /// Pixels by which ResizeDialog shrinks the control; the next constant does the same for
        /// the viewer.
        /// </summary>
        private const int iPrintingCtrlMinusSize = 5;
        private const int iPrintControlMinusSize = 10;
        /// <summary>
        /// Static, so each new control replaces the shared manager. It supplies the error prefix
        /// for every log entry in this class.
        /// </summary>
        private static ResourceManager rsManager;
        /// <summary>
        /// Report object that parses the host XML and draws each area. It is null until
        /// InitializeDocument runs.
        /// </summary>
        private PrintingBaseClass PrintPreview;
        /// <summary>
        /// Exists only during header and footer work, and is disposed and set to null afterwards.
        /// </summary>
        private HeaderFooterPrinting HFPrinting;
        /// <summary>
        /// Graph image from SetGraphBitmap, handed to the report object.
        /// </summary>
        private System.Drawing.Image image;
        /// <summary>
        /// Limit that RetrieveMaxCellCountInRow is checked against before an xls export.
        /// </summary>
        private const int MAX_CELL_COUNT_IN_ROW = 246;
        private string strDirectoryPath;
        /// <summary>
        /// Header and footer font sizes recorded by SetHeaderFooter. They stay 0 until then, and
        /// UpdatePHFAreaFont skips a font whose size is 0.
        /// </summary>
        private float originalHeaderFontSize;
        private float originalFooterFontSize;
        #endregion Private Properties

        #region Public Properties
        /// <summary>
        /// gets or sets directory path.
        /// </summary>
        public string DirectoryPath
        {
            // ExportToFile sets this to the folder of the last export, or to null when nothing was
            // saved.
            get { return strDirectoryPath; }
            set { strDirectoryPath = value; }
        }


        public PrintingCtrl()
        {
            // The resource manager is created before InitializeComponent so the catch handlers
            // below can build their messages. Page range and copies start at 1.
            try
            {
                rsManager = new ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources",
                    Assembly.GetExecutingAssembly());
                iFirst = 1;
                iLast = 1;
                iNoOfCopies = 1;
                ResizeRedraw = true;
                InitializeComponent();

                // After the designer setup, the preview form's SaveState is turned off and the
                // viewer's IsMetric is set to true, replacing the false the designer assigned.
                printingSystem.PreviewFormEx.SaveState = false;
                printControl.IsMetric = true;
            }
            catch (NullReferenceException exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintingCtrl - " + exception.Message, LoggingLevel.LevelError);
            }
            catch (Exception exception)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintingCtrl - " + exception.Message, LoggingLevel.LevelError);
            }
        }

        #endregion Public Properties

        #region Additional Methods

        private static Watermark SetWatermark(string watermarkData, PrintingSystem ps)
        {
            // Input with fewer tab-separated fields than the enum throws IndexOutOfRangeException
            // on the first missing index. PopWaterMarkDlg catches that in its general handler.
            char[] Seperator = { '\t' };
            // The fields are in WaterMarkDataIndex order. GetWatermark adds a space before every
            // tab, so the trailing spaces are dropped before a field is read.
            string[] dataList = Array.ConvertAll(watermarkData.Split(Seperator), field => field.TrimEnd(' '));
            // The font style is built by OR-ing the four style fields, each of which is on only
            // when it is exactly 1.
            Watermark watermark = new Watermark();
            FontStyle fontStyle = FontStyle.Regular;
            if (dataList[(int)WaterMarkDataIndex.Bold] == "1")
            {
                fontStyle |= FontStyle.Bold;
            }
            if (dataList[(int)WaterMarkDataIndex.Italic] == "1")
            {
                fontStyle |= FontStyle.Italic;
            }

            if (dataList[(int)WaterMarkDataIndex.StrikeOut] == "1")
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (dataList[(int)WaterMarkDataIndex.UnderLine] == "1")
            {
                fontStyle |= FontStyle.Underline;
            }
            // Size and color are parsed with the current culture. InitializeComponent sets that
            // culture to de-DE for the thread, so a size written by GetWatermark as 12,5 reads
            // back as 12.5.
            watermark.Font = new Font(dataList[(int)WaterMarkDataIndex.FontName], float.Parse(dataList[(int)WaterMarkDataIndex.FontSize],
                CultureInfo.CurrentCulture.NumberFormat), fontStyle);
            watermark.ForeColor = Color.FromArgb(int.Parse(dataList[(int)WaterMarkDataIndex.FontColor], CultureInfo.CurrentCulture.NumberFormat));
            if (dataList[(int)WaterMarkDataIndex.ShowBehind] == "1")
            {
                watermark.ShowBehind = true;
            }
            else
            {
                watermark.ShowBehind = false;
            }

            watermark.PageRange = dataList[(int)WaterMarkDataIndex.PageRange];
            watermark.Text = dataList[(int)WaterMarkDataIndex.Text];
            // Text direction, alignment and view mode are stored as the integer values of their
            // enumerations.
            watermark.TextDirection = (DirectionMode)int.Parse(dataList[(int)WaterMarkDataIndex.TextDirection], CultureInfo.CurrentCulture.NumberFormat);
            watermark.TextTransparency = int.Parse(dataList[(int)WaterMarkDataIndex.TextTransparency], CultureInfo.CurrentCulture.NumberFormat);
            // An image is decoded only when the field holds more than one character, so an empty
            // or one-character field means no image.
            if (dataList[(int)WaterMarkDataIndex.ImageAvail].Length != 0
                && dataList[(int)WaterMarkDataIndex.ImageAvail].Length != 1)
            {
                // The Base64 field is decoded into bytes and loaded as an image from a memory
                // stream.
                System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(dataList[(int)WaterMarkDataIndex.ImageAvail])));
                watermark.Image = img;
            }
            watermark.ImageAlign =
                (ContentAlignment)int.Parse(dataList[(int)WaterMarkDataIndex.ImageAlignment], CultureInfo.CurrentCulture.NumberFormat);

            // Only "1" sets tiling; anything else leaves the default from the new Watermark.
            if (dataList[(int)WaterMarkDataIndex.ImageTiling] == "1")
            {
                watermark.ImageTiling = true;
            }

            watermark.ImageTransparency = int.Parse(dataList[(int)WaterMarkDataIndex.ImageTransparency], CultureInfo.CurrentCulture.NumberFormat);
            watermark.ImageViewMode = (ImageViewMode)int.Parse(dataList[(int)WaterMarkDataIndex.ImageViewMode],
                CultureInfo.CurrentCulture.NumberFormat);
            // The parsed watermark is copied into the printing system and also returned, so the
            // caller can keep it as a snapshot.
            ps.Watermark.CopyFrom(watermark);
            return watermark;
        }

        /// <summary>
        /// Writes the 17 fields in WaterMarkDataIndex order, each followed by a space and a tab, so
        /// the string ends with a tab and splits into 18 parts, the last one empty. For example, a
        /// bold non-italic font gives 1 \t0 \t for those two fields. An image is written as Base64
        /// of its bytes in the image's own raw format; without one the field is a single space.
        /// </summary>
        private static string GetWatermark(PrintingSystem ps)
        {
            string properties = "";

            properties = (ps.Watermark as Watermark).Font.Name + " \t";
            properties = properties + (ps.Watermark as Watermark).Font.Size + " \t";
            properties = properties + (ps.Watermark as Watermark).ForeColor.ToArgb() + " \t";
            properties = properties + ((ps.Watermark as Watermark).Font.Bold == true ? "1" : "0") + " \t";
            properties = properties + ((ps.Watermark as Watermark).Font.Italic == true ? "1" : "0") + " \t";
            properties = properties + ((ps.Watermark as Watermark).Font.Strikeout == true ? "1" : "0") + " \t";
            properties = properties + ((ps.Watermark as Watermark).Font.Underline == true ? "1" : "0") + " \t";
            properties = properties + ((ps.Watermark as Watermark).ShowBehind == true ? "1" : "0") + " \t";
            properties = properties + ps.Watermark.PageRange + " \t";
            properties = properties + (ps.Watermark as Watermark).Text + " \t";
            properties = properties + (int)(ps.Watermark as Watermark).TextDirection + " \t";
            properties = properties + (ps.Watermark as Watermark).TextTransparency + " \t";

            if ((ps.Watermark as Watermark).Image != null)
            {
                MemoryStream strm = new MemoryStream();
                (ps.Watermark as Watermark).Image.Save(strm, (ps.Watermark as Watermark).Image.RawFormat);
                byte[] img = strm.ToArray();
                properties = properties + Convert.ToBase64String(img) + " \t";
            }
            else
            {
                properties = properties + " \t";
            }
            properties = properties + (int)(ps.Watermark as Watermark).ImageAlign + " \t";
            properties = properties + ((ps.Watermark as Watermark).ImageTiling == true ? "1" : "0") + " \t";
            properties = properties + (int)(ps.Watermark as Watermark).ImageViewMode + " \t";
            properties = properties + (ps.Watermark as Watermark).ImageTransparency + " \t";

            return properties;
        }
        /// <summary>
        /// Disposing the Images, Control instances used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Components, link and viewer are disposed only on an explicit dispose, before the
            // base class runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (link != null)
                {
                    link.Dispose();
                }
                if (printControl != null)
                {
                    printControl.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary>
        /// Sets the thread's culture and UI culture to de-DE, which sets the number format used in
        /// watermark strings and the list separator used for text and CSV export. It then creates
        /// the viewer, printing system and link, adds the link to the system, and wires the page,
        /// margin and area events to this control's handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintingCtrl));
            this.printControl = new DevExpress.XtraPrinting.Preview.DocumentViewer();
            this.printingSystem = new DevExpress.XtraPrinting.PrintingSystem(this.components);
            this.link = new DevExpress.XtraPrinting.Link(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).BeginInit();
            this.SuspendLayout();
            // 
            // printControl
            // 
            this.printControl.BackColor = System.Drawing.SystemColors.Control;
            this.printControl.ForeColor = System.Drawing.Color.White;
            this.printControl.IsMetric = false;
            this.printControl.Location = new System.Drawing.Point(2, 3);
            this.printControl.Name = "printControl";
            this.printControl.PrintingSystem = this.printingSystem;
            this.printControl.Size = new System.Drawing.Size(304, 238);
            this.printControl.TabIndex = 0;
            this.printControl.SelectedPageChanged += new System.EventHandler(this.PrintControl_SelectedPageChanged);
            // 
            // printingSystem
            // 
            this.printingSystem.Links.AddRange(new object[] {
            this.link});
            this.printingSystem.AfterMarginsChange += new DevExpress.XtraPrinting.MarginsChangeEventHandler(this.printingSystem_AfterMarginsChange);
            // 
            // link
            // 
            this.link.CustomPaperSize = new System.Drawing.Size(0, 0);
            this.link.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("link.ImageStream")));
            this.link.PrintingSystem = this.printingSystem;
            this.link.VerticalContentSplitting = DevExpress.XtraPrinting.VerticalContentSplitting.Smart;
            this.link.CreateReportFooterArea += new DevExpress.XtraPrinting.CreateAreaEventHandler(this.link_CreateReportFooterArea);
            this.link.CreateDetailArea += new DevExpress.XtraPrinting.CreateAreaEventHandler(this.link_CreateDetailArea);
            this.link.CreateDetailHeaderArea += new DevExpress.XtraPrinting.CreateAreaEventHandler(this.link_CreateDetailHeaderArea);
            this.link.CreateReportHeaderArea += new DevExpress.XtraPrinting.CreateAreaEventHandler(this.link_CreateReportHeaderArea);
            // 
            // PrintingCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.printControl);
            this.Name = "PrintingCtrl";
            this.Size = new System.Drawing.Size(305, 320);
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).EndInit();
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Container that owns the printing system and link created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Viewer showing the printing system's pages; page navigation and zoom commands run on it.
        /// </summary>
        public DevExpress.XtraPrinting.Preview.DocumentViewer printControl;
        /// <summary>
        /// The single link, whose area events draw the report through PrintPreview.
        /// </summary>
        private DevExpress.XtraPrinting.Link link;
        private DevExpress.XtraPrinting.PrintingSystem printingSystem;

        #endregion Component Designer generated code

        #endregion Additional Methods
    }
}
