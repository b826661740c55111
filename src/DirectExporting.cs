/*
 * Exports documents built from XML through a DevExpress PrintingSystem into CSV, XLS, XLSX, image,
 * PDF, RTF or text files, and also holds two token classes that are serialized to XML and
 * encrypted to hex text. ExportDocument builds and exports only when CreatePreviewDocument returns
 * true. It then has the single Link build the document, and building raises the Link's area
 * events, whose handlers pass each area's graphics to PrintPreview. ExportToFile sets format
 * options and then writes either to the given path or to one picked in a save dialog.
 * ActivationToken and ExportToken each pair AsEncryptedXml with DeserializeObject, and both calls
 * must use the same password to rebuild the object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using Tallatix.Garmevo.DotNetControls.Properties;

namespace Tallatix.Garmevo.DotNetControls
{
    /// <summary>
    /// This class supports the direct export of tax form documents.
    /// 
    /// You first have to call the <see cref="DirectExporting.ExportDocument(System.String, Int32, Boolean, System.String)">ExportDocument</see> method with 
    /// the xmlData. You only have to specify an action event handler if you choose to export to Excel. In this handler you have to execute the appropriate 
    /// commands for creating a new Excel file. Everything is then entered in the Excel file and stored there. 
    /// </summary>
    public partial class DirectExporting : IDisposable
    {
        /// <summary>
        /// This delegate is triggered once when an Excel Export is performed.
        /// Within the delegate the user has to create a new excel file with the
        /// associated command actions.
        /// </summary>
        public delegate void MyActionHandlingFunction(object sender, PrintDialogActionEventArgs e);

        /// <summary>
        /// Owns the single link below and carries the page settings and export options used by
        /// every export; it is released in Dispose(bool).
        /// </summary>
        private PrintingSystem printingSystem;

        /// <summary>
        /// The only link in printingSystem. Its Create*Area events drive all drawing, so calling
        /// CreateDocument on it fills printingSystem's pages.
        /// </summary>
        private Link link;

        public event EventHandler<PrintDialogActionEventArgs> OnActionEvent;

        /// <summary>
        /// Receives every area handler's graphics. While it is null the handlers draw nothing and
        /// the Excel branches skip their rebuild.
        /// </summary>
        private PrintingBaseClass PrintPreview;

        /// <summary>
        /// Static, yet reassigned by every constructor, so all instances share the manager loaded
        /// last; it supplies the msgError prefix of every log entry and the Excel refusal text.
        /// </summary>
        static ResourceManager rsManager;

        /// <summary>
        /// ExportToFile refuses the xls export once PrintingBaseClass reports a row cell count of
        /// 246 or more; the xlsx branch has no such check.
        /// </summary>
        private const int MAX_CELL_COUNT_IN_ROW = 246;

        public static MyActionHandlingFunction eActionEventHandlingFunc;  

        /// <summary>
        /// General constructor.
        /// </summary>
        public DirectExporting()
        {
            // ResourceManager looks resources up lazily, so a wrong base name only shows when
            // GetString is first called, typically inside a catch block while logging.
            rsManager = new ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources", Assembly.GetExecutingAssembly());           

            // Initialize DevEx direct export elements
            printingSystem = new PrintingSystem();
            // The link has no data source of its own; its whole content comes from the area event
            // handlers wired below.
            link = new Link(); 

            #region Create and assign document sources to links; setup them
            
            // Add the link to the collection of Printing System links.
            printingSystem.Links.AddRange(new object[] { link }); 

            #endregion 

             // Add handling methods to the links
             link.CreateReportFooterArea += new CreateAreaEventHandler(link_CreateReportFooterArea);
             // The handlers must be attached before the first CreateDocument call, because
             // building the document raises these events once per area. Each handler only forwards
             // e.Graph to the matching PrintPreview drawing method.
             link.CreateDetailArea += new CreateAreaEventHandler(link_CreateDetailArea);
             link.CreateDetailHeaderArea += new CreateAreaEventHandler(this.link_CreateDetailHeaderArea);
             link.CreateInnerPageHeaderArea += new CreateAreaEventHandler(this.link_CreateInnerPageHeaderArea);
             link.CreateReportHeaderArea += new CreateAreaEventHandler(this.link_CreateReportHeaderArea);
            
            
        }

        /// <summary>
        /// With true, disposes link, then printingSystem, then PrintPreview, in that order. Any
        /// exception is logged with the method name and swallowed, so a failure on one object
        /// leaves the objects after it undisposed and the call itself never throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                // With false nothing is released.
                if (disposing)
                {
                    link.Dispose();
                    printingSystem.Dispose();
                    PrintPreview.Dispose();
                }
            }
            catch (System.ObjectDisposedException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + e.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Public entry of the dispose pattern: runs Dispose(true), then tells the GC not to
        /// finalize this instance. Errors are logged, not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            { // Call virtual Dispose for disposal of resources
                //      from the most derived class to the base class.
                Dispose(true);
                // Allow the garbage collector to reclaim the
                //      the memory that is associated with this object
                //      after this finalizer method has run.
                System.GC.SuppressFinalize(this);
            }
            catch (System.ObjectDisposedException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + e.Message, LoggingLevel.LevelError);
            }
        }       

        /// <summary>
        /// Export the data through direct export to file.
        /// </summary>
        /// <param name="xmlStr">The Xml-Data.</param>
        /// <param name="iExportType">Export Format specifier.</param>
        /// <param name="bOpenExportedFile">Specifies whether the generated export file shall be opened after generation or not.</param>
        /// <param name="fileName">The name of the export file.</param>
        /// <returns>Returns true if the export to file succeeded, otherwise false.</returns>
        public bool ExportDocument(string xmlStr, int iExportType, bool bOpenExportedFile, string fileName)
        {
            // Stays false for empty input, for a false CreatePreviewDocument result and whenever
            // ExportToFile reports that no file was written.
            bool bRet = false;
            try
            {
                // A null xmlStr throws here; the NullReferenceException is caught below and the
                // method returns false.
                if (xmlStr.Length == 0)
                    return bRet;

                // CreatePreviewDocument receives the export type along with the XML; only a true
                // result leads to building and exporting.
                if (CreatePreviewDocument(xmlStr, iExportType) == true)
                {
                    // Building raises the link's area events, so the handlers draw through
                    // PrintPreview at this point. This has to happen before ExportToFile, which
                    // exports whatever pages printingSystem then holds.
                    link.CreateDocument();
                    
                    // Page setup is applied after the document is built: A4 paper, with all four
                    // margins at 50.
                    printingSystem.PageSettings.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;

                    printingSystem.PageSettings.LeftMargin = 50;
                    printingSystem.PageSettings.RightMargin = 50;
                    printingSystem.PageSettings.TopMargin = 50;
                    printingSystem.PageSettings.BottomMargin = 50;


                    // The result only says whether a file was written; a cancelled save dialog
                    // also yields false.
                    bRet = ExportToFile(iExportType, bOpenExportedFile, fileName);                   
                }
            }
            catch (System.NullReferenceException e)
            {
                // Only NullReferenceException is caught here. Other exceptions from
                // CreatePreviewDocument or CreateDocument reach the caller, while those from
                // ExportToFile are already handled inside it.
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ExportDocument - " + e.Message, LoggingLevel.LevelError);
            }
            return bRet;
        }

        /// <summary>
        /// Export the data in XML format to a file.
        /// </summary>
        /// <param name="iIndex">Export Format specifier.</param>
        /// <param name="bOpenExportedFile">Specifies whether the generated export file shall be opened after generation or not.</param>
        /// <param name="strFileName">The name of the export file.</param>     
        private bool ExportToFile(int iIndex, bool bOpenExportedFile, string strFileName)
        {
            bool bRet = false;
            SaveFileDialog saveExportFileDialog = null;
            try
            {
                // Set only after an Export call has returned; it decides both the return value and
                // whether the file is opened.
                bool bProcessCompleted = false;
                // Stays null when strFileName is empty, and then every format branch shows the
                // save dialog.
                string strDirectoryName = null;

                //Initialize export options.
                ExportOptions exportOptions = printingSystem.ExportOptions;
                // Options shared by all formats are set first; the branches below override or
                // extend them for their format.
                exportOptions.PrintPreview.SaveMode = SaveMode.UsingSaveFileDialog;
                exportOptions.Text.Encoding = System.Text.Encoding.Unicode;
                // The text separator follows the current culture's list separator, for example ';'
                // under many European cultures and ',' under en-US.
                exportOptions.Text.Separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;      
                // Bmp is only the starting image format; the image branch replaces it with the
                // format matching the chosen file's extension.
                exportOptions.Image.Format = (DevExpress.Drawing.DXImageFormat)System.Drawing.Imaging.ImageFormat.Bmp;                         

                // Path where the export file shall be saved.
                 saveExportFileDialog = new SaveFileDialog();
                // RestoreDirectory resets the process's current directory after the dialog closes,
                // and AddExtension appends the filter's extension when the user types none.
                saveExportFileDialog.RestoreDirectory = true;
                saveExportFileDialog.AddExtension = true;
                // OverwritePrompt only acts inside the dialog; a direct export to a given path
                // writes without asking.
                saveExportFileDialog.OverwritePrompt = true;

                // A null strFileName throws here and ends in the catch below, which returns false.
                if (strFileName.Length != 0) // The user has set a specific file path.
                {
                    saveExportFileDialog.FileName = strFileName;
                    // GetDirectoryName chooses between direct export and the dialog. For
                    // reports\a.pdf it yields reports, so the file is written without a dialog.
                    // For a bare a.pdf it yields an empty string, so the dialog opens with a.pdf
                    // prefilled.
                    strDirectoryName = System.IO.Path.GetDirectoryName(strFileName);
                }
                
                // iIndex is compared with ExportType values cast to int. A value matching no case
                // writes nothing, and the method returns false.
                switch (iIndex)
                {            
                    case (int)ExportType.Csv:
                        {
                            // CSV has its own encoding and separator options; they are set to the
                            // same values as the text options above.
                            exportOptions.Csv.Encoding = System.Text.Encoding.Unicode;
                            exportOptions.Csv.Separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

                            saveExportFileDialog.Filter = "CSV-Datei (*.csv)|*.csv";

                            // Every branch uses this pattern: with no directory part the user
                            // picks the path, otherwise strFileName is used as given.
                            if (string.IsNullOrEmpty(strDirectoryName))
                            {
                                // Cancelling the dialog leaves bProcessCompleted false, so nothing
                                // is opened and false is returned.
                                if (DialogResult.OK == saveExportFileDialog.ShowDialog())
                                {
                                    printingSystem.ExportToCsv(saveExportFileDialog.FileName);
                                    bProcessCompleted = true;
                                }
                            }
                            else
                            {
                                printingSystem.ExportToCsv(strFileName);
                                bProcessCompleted = true;
                            }

                        }
                        break;

                    // The xls export checks the row width first, then rebuilds the document in
                    // Excel mode, then writes.
                    case (int)ExportType.Excel:
                        {
                            //Check if the number of elements does not exceed the maximum cell count in a row.
                            if (PrintingBaseClass.RetrieveMaxCellCountInRow() >= MAX_CELL_COUNT_IN_ROW)
                            {
                                // Shown when the limit is reached. The counter is then reset to 0,
                                // so a later export starts a fresh count, and nothing is written.
                                MessageBox.Show(rsManager.GetString("msgCanNotExportToExcel"), Resources.ResourceManager.GetString("msgError"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);

                                //Reinit  the cell count.
                                PrintingBaseClass.SetMaxCellCountInRow(0);
                                // Leaves the whole switch, not only this if block, so all xls
                                // settings and the write are skipped and ExportToFile returns
                                // false.
                                break;
                            }

                            // These repeat the text options set at the top;
                            // QuoteStringsWithSeparators additionally puts quotes around values
                            // that contain the separator.
                            exportOptions.Text.Encoding = System.Text.Encoding.Unicode;
                            exportOptions.Text.Separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                            exportOptions.Text.QuoteStringsWithSeparators = true;

                            exportOptions.Xls.ShowGridLines = true;
                            // TextExportMode.Value writes cell values rather than their formatted
                            // display text into the sheet.
                            exportOptions.Xls.TextExportMode = TextExportMode.Value;                          

                            // The flag is set before the content is cleared and rebuilt, so that
                            // the area handlers draw the rebuilt pages in Excel mode.
                            if (PrintPreview != null)
                            {
                                PrintPreview.SetExcelExportFlag();

                                // Drops the pages from ExportDocument's first build, so the
                                // rebuild starts from an empty document.
                                link.PrintingSystem.ClearContent();                                
                              
                                link.CreateDocument();
                            }
                            saveExportFileDialog.Filter = "Tabellenkalkulation (*.xls)|*.xls";

                       
                            if (string.IsNullOrEmpty(strDirectoryName))
                            {
                                if (DialogResult.OK == saveExportFileDialog.ShowDialog())
                                {
                                    printingSystem.ExportToXls(saveExportFileDialog.FileName);
                                    bProcessCompleted = true;
                                }
                            }
                            else
                            {
                                printingSystem.ExportToXls(strFileName);
                                bProcessCompleted = true;
                            }
                        }
                        break;

                    // The xlsx export repeats the xls steps but without the row cell count check.
                    case (int)ExportType.Excel_X:
                        {                            
                            exportOptions.Text.Encoding = System.Text.Encoding.Unicode;
                            exportOptions.Text.Separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                            exportOptions.Text.QuoteStringsWithSeparators = true;
                                                    
                            exportOptions.Xlsx.ShowGridLines = true;
                            exportOptions.Xlsx.TextExportMode = TextExportMode.Value;

                            // Same rebuild as for xls: set the Excel flag, clear the pages, build
                            // again.
                            if (PrintPreview != null)
                            {
                                PrintPreview.SetExcelExportFlag();

                                link.PrintingSystem.ClearContent();
                                
                                link.CreateDocument();
                            }
                            saveExportFileDialog.Filter = "Tabellenkalkulation (*.xlsx)|*.xlsx";
                                                      
                            if (string.IsNullOrEmpty(strDirectoryName))
                            {
                                if (DialogResult.OK == saveExportFileDialog.ShowDialog())
                                {
                                    printingSystem.ExportToXlsx(saveExportFileDialog.FileName);
                                    bProcessCompleted = true;
                                }
                            }
                            else
                            {
                                printingSystem.ExportToXlsx(strFileName);
                                bProcessCompleted = true;
                            }
                        }
                        break;

                    // The filter offers several image types, but the written format is derived
                    // from the file name's extension, not from the selected filter index.
                    case (int)ExportType.Img:
                        {
                            saveExportFileDialog.Filter = 
                                "BMP Bitmap Format (*.bmp)|*.bmp " + 
                                "|GIF Graphics Interchange Format (*.gif) | *.gif " + 
                                "|JPEG File Interchange Format (*.jpg) | *.jpg " + 
                                "|PNG Portable Network Graphcs Format (*.png) |*.png " + 
                                "|TIFF Tag Bild Dataiformat (*.tiff) |*.tiff " + 
                                "|EMF Enhanced Windows Metadatei (*.emf)|*.emf " + 
                                "|WMF Windows Metadatei (*.wmf) |*.wmf";

                            if (String.IsNullOrEmpty(strDirectoryName))
                            {
                                if (DialogResult.OK == saveExportFileDialog.ShowDialog())
                                {
                                    // Utilities.GetImageFormat maps the chosen path to a
                                    // System.Drawing format, which is converted to the DevExpress
                                    // format just before the export.
                                    exportOptions.Image.Format = (DevExpress.Drawing.DXImageFormat)Utilities.GetImageFormat(saveExportFileDialog.FileName);
                                    printingSystem.ExportToImage(saveExportFileDialog.FileName);
                                    bProcessCompleted = true;
                                }
                            }
                            else
                            {
                                // With a preset path the format is likewise taken from
                                // strFileName's extension.
                                exportOptions.Image.Format = (DevExpress.Drawing.DXImageFormat)Utilities.GetImageFormat(strFileName);
                                printingSystem.ExportToImage(strFileName);
                                bProcessCompleted = true;
                            }
                        }
                        break;

                    case (int)ExportType.Pdf:
                        {
                            // PDF output is compressed, and embedded images are stored at medium
                            // JPEG quality.
                            exportOptions.Pdf.Compressed = true;
                            exportOptions.Pdf.ImageQuality = DevExpress.XtraPrinting.PdfJpegImageQuality.Medium;

                            saveExportFileDialog.Filter =
                                "PDF-Format (*.pdf)|*.pdf";

                            if (String.IsNullOrEmpty(strDirectoryName))
                            {
                                if (DialogResult.OK == saveExportFileDialog.ShowDialog())
                                {
                                    printingSystem.ExportToPdf(saveExportFileDialog.FileName);
                                    bProcessCompleted = true;
                                }
                            }
                            else
                            {
                                printingSystem.ExportToPdf(strFileName);
                                bProcessCompleted = true;
                            }
                        }
                        break;

                    case (int)ExportType.Rtf:
                        {
                            // RTF uses no format-specific options; only the filter and target path
                            // are set.
                            saveExportFileDialog.Filter = "Rich-Text-Datei (*.rtf)|*.rtf";

                            if (String.IsNullOrEmpty(strDirectoryName))
                            {
                                if (DialogResult.OK == saveExportFileDialog.ShowDialog())
                                {
                                    printingSystem.ExportToRtf(saveExportFileDialog.FileName);
                                    bProcessCompleted = true;
                                }
                            }
                            else
                            {
                                printingSystem.ExportToRtf(strFileName);
                                bProcessCompleted = true;
                            }
                        }
                        break;                   
                    case (int)ExportType.Text:
                        {
                            // Text export uses the Unicode encoding and culture separator set on
                            // exportOptions.Text at the top.
                            saveExportFileDialog.Filter = "Textdatei (*.txt)|*.txt";
                            
                            if (String.IsNullOrEmpty(strDirectoryName))
                            {
                                if (DialogResult.OK == saveExportFileDialog.ShowDialog())
                                {
                                    printingSystem.ExportToText(saveExportFileDialog.FileName);
                                    bProcessCompleted = true;
                                }
                            }
                            else
                            {
                                printingSystem.ExportToText(strFileName);
                                bProcessCompleted = true;
                            }
                        }
                        break;                    
                }

                // Opening happens only after a successful write. saveExportFileDialog.FileName
                // holds the written path in both cases, because a given strFileName was copied
                // into it earlier.
                if (bProcessCompleted == true && bOpenExportedFile)
                {
                    // For ExportType values up to Excel the file is opened only when
                    // Utilities.GetMimeType finds a type for it; higher values are opened without
                    // that check. The split depends on the numeric order of ExportType.
                    if ((iIndex <= (int)ExportType.Excel) && (Utilities.GetMimeType(saveExportFileDialog.FileName) != null))
                        Utilities.OpenExportedFile(saveExportFileDialog.FileName);
                    else if (iIndex > (int)ExportType.Excel)
                        Utilities.OpenExportedFile(saveExportFileDialog.FileName);
                }

                // Only a written file is a success, not a refused xls export or a cancelled dialog.
                bRet = bProcessCompleted;
            }
            catch (System.NullReferenceException e)
            {
                // NullReferenceException and all other exceptions are logged the same way and lead
                // to a false result.
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ExportToFile - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ExportToFile - " + e.Message, LoggingLevel.LevelError);
            }
            finally
            {
                // Runs after success and failure alike, so the dialog's window resources are
                // released.
                saveExportFileDialog.Dispose();
            }
            return bRet;
        }            

        /// <summary>
        /// Perfoeme the link_CreateDetailArea action.
        /// </summary>
        /// <param name="sender">The object generated this event.</param>
        /// <param name="e">The event arguments.</param>
        private void link_CreateDetailArea(object sender, CreateAreaEventArgs e)
        {
            // Called during link.CreateDocument for the detail area; e.Graph is the graphics for
            // that area, which PrintPreview fills.
            try
            {
                if (PrintPreview != null)
                    PrintPreview.DrawReportDetailArea(e.Graph);
            }
            catch (System.NullReferenceException error)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateDetailArea - " + error.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Perform the link_CreateDetailHeaderArea action.
        /// </summary>
        /// <param name="sender">The object generated this event.</param>
        /// <param name="e">The event arguments.</param>
        private void link_CreateDetailHeaderArea(object sender, CreateAreaEventArgs e)
        {
            // Called during link.CreateDocument for the detail header area; without a PrintPreview
            // the area stays empty.
            try
            {
                if (PrintPreview != null)
                    PrintPreview.DrawReportDetailHeaderArea(e.Graph);
            }
            catch (System.NullReferenceException error)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateInnerPageHeaderArea - " + error.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Performs the link_CreateReportHeaderArea action.
        /// </summary>
        /// <param name="sender">The object generated this event.</param>
        /// <param name="e">The event arguments.</param>
        private void link_CreateReportHeaderArea(object sender, CreateAreaEventArgs e)
        {
            // Called during link.CreateDocument for the report header, which PrintPreview draws
            // through e.Graph.
            try
            {
                if (PrintPreview != null)
                    PrintPreview.DrawReportHeaderArea(e.Graph);
            }
            catch (System.NullReferenceException error)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateReportHeaderArea - " + error.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Perfoems the link_CreateInnerPageHeaderArea action.
        /// </summary>
        /// <param name="sender">The object generated this event.</param>
        /// <param name="e">The event arguments.</param>
        private void link_CreateInnerPageHeaderArea(object sender, CreateAreaEventArgs e)
        {
            // Called during link.CreateDocument for the header area inside each page; PrintPreview
            // draws it.
            try
            {
                if (PrintPreview != null)
                    PrintPreview.DrawInnerPageHeaderArea(e.Graph);
            }
            catch (System.NullReferenceException error)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateInnerPageHeaderArea - " + error.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Performs the link_CreateReportFooterArea action.
        /// </summary>
        /// <param name="sender">The object generated this event.</param>
        /// <param name="e">The event arguments.</param>
        private void link_CreateReportFooterArea(object sender, CreateAreaEventArgs e)
        {
            // Called during link.CreateDocument for the report footer; as in the other handlers,
            // only a NullReferenceException is caught and logged.
            try
            {
                if (PrintPreview != null)                
                    PrintPreview.DrawReportFooterArea(e.Graph);                
            }
            catch (System.NullReferenceException error)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "link_CreateReportFooterArea - " + error.Message, LoggingLevel.LevelError);
            }
        }       

    }

    /// <summary>
    /// <see cref="Tallatix.Garmevo.DotNetControls.ActivationToken">Class</see> representing an ActivationToken.
    /// </summary>
    public class ActivationToken
    {
        /// <summary>
        /// Empty constructor.
        /// <remarks>Normally not used in the code but necessary for XmlSerialization.</remarks>
        /// </summary>
        public ActivationToken()
        {
        }
        /// <summary>
        /// Standard Constructor.
        /// </summary>
        /// <param name="dateTime">The DateTime as <see cref="DateTime">the DateTime</see>.</param>
        /// <param name="productId">The unique product Id.</param>
        public ActivationToken(DateTime dateTime, string productId)
        {
            // Stored as text in the pattern dd.MM.yyyy HH:mm:ss, so seconds are the finest unit
            // kept; the DateTime getter parses this same pattern back.
            DateTimeAsString = dateTime.ToString("dd.MM.yyyy HH:mm:ss");
            ProductId = productId;
        }        
        /// <summary>
        /// Returns or sets the DateTime as a type <see cref="DateTime">the DateTime</see>.
        /// </summary>
        /// <remarks>Doesn't need to be complete but has to be enough to uniquely identify the time.</remarks>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime DateTime
        {
            // Parsed on every read. If DateTimeAsString is null or does not match the pattern,
            // TryParseExact fails and DateTime.MinValue is returned instead of an exception.
            // XmlIgnore keeps this property out of the XML, where only DateTimeAsString is
            // written.
            get {
                    var parsedDateTime = System.DateTime.MinValue;
                    System.DateTime.TryParseExact(DateTimeAsString, "dd.MM.yyyy HH:mm:ss", 
                                                  CultureInfo.InvariantCulture, 
                                                  System.Globalization.DateTimeStyles.None, out parsedDateTime);
                    return parsedDateTime;
                }
        }
        /// <summary>
        /// Returns or sets the DateTime as type <see cref="string">a string</see>.
        /// </summary>
        /// <remarks>Doesn't need to be complete but has to be enough to uniquely identify the time.</remarks>
        public string DateTimeAsString { get; set; }
        /// <summary>
        /// Returns or sets the unique product Id as type <see cref="string">a string</see>.
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// Returns the encrypted Xml-Representation of the activation token as type <see cref="string">a string</see>.
        /// </summary>
        /// <param name="encryptionPassword">The decryption password used to encrypt the Activation <see cref="string">as a string</see>.</param>
        /// <returns>The encrypted <see cref="string">Xml string</see>.</returns>
        public string AsEncryptedXml(string encryptionPassword)
        {
            // Not disposed explicitly: disposing the StreamWriter below closes it, and ToArray
            // still works on a closed MemoryStream.
            var memoryStream = new System.IO.MemoryStream();
            // The writer has to be disposed before ToArray is called, so that its buffered text is
            // flushed into the stream.
            using (System.IO.TextWriter textWriter = new System.IO.StreamWriter(memoryStream))
            {                
                // Writes the public read-write properties DateTimeAsString and ProductId; the
                // getter-only DateTime is skipped.
                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                xmlSerializer.Serialize(textWriter, this);
            }

            // The UTF-8 bytes become the XML string, which Encrypt turns into a four-digit length
            // prefix followed by hex cipher text; DeserializeObject reverses these steps with the
            // same password.
            return Encrypt(ByteArrayToString(memoryStream.ToArray()), encryptionPassword);
        }
        /// <summary>
        /// Returns the an activation token build from the given encrypted Xml string and decryption password.
        /// </summary>
        /// <param name="encryptedXml">The encrypted <see cref="string">Xml string</see>.</param>
        /// <param name="decryptionPassword">The decryption password used to decrypt the Activation <see cref="string">as a string</see>.</param>
        /// <returns>The activation token object as <see cref="ActivationToken">activation token as type</see>.</returns>
        public static ActivationToken DeserializeObject(string encryptedXml, string decryptionPassword)
        {
            // Decrypt restores the XML text, and its UTF-8 bytes are read back by XmlSerializer
            // into a new token.
            using (var memoryStream = new System.IO.MemoryStream(StringToByteArray(Decrypt(encryptedXml, decryptionPassword))))
            {
                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ActivationToken));
                return (ActivationToken)xmlSerializer.Deserialize(memoryStream);
            }
        } 
        /// <summary>
        /// Decrypt the encrypted source string using the given password.
        /// </summary>
        /// <param name="source">The encrypted <see cref="string">string</see>.</param>
        /// <param name="password">The password used to decrypt the source <see cref="string">as a string</see>.</param>
        /// <remarks>The source string in encrypted in Format: The length would be encrypted in the first 4 chars of the string , and the rest in Hex Format</remarks>
        private static string Decrypt(string source, string password)
        {
            // Layout of source: four decimal digits holding the plain text length in chars, then
            // two lowercase hex digits per cipher byte.
            const int lengthDigits = 4;

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Obtain the original string length
            string lengthStr = source.Substring(0, lengthDigits);

            // Remove the lenght digits from the source string
            source = source.Substring(lengthDigits);

            // The Substring calls above throw ArgumentOutOfRangeException for a source shorter
            // than four chars. Example: 0003 followed by 64 hex digits gives originalLength 3 and
            // 32 cipher bytes.
            int originalLength = -1;
            // A prefix that is not an integer throws a plain Exception with the message below.
            if (!int.TryParse(lengthStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out originalLength))
            {
                throw new Exception("Could not parse the original string length. This method expects that the first 4 chars of the string repesent the original lenght, in chars");
            }

            // Each byte takes two hex chars; because of the integer division, a trailing odd char
            // is ignored.
            int valueLength = (source.Length / 2);
            byte[] value = new byte[valueLength];

            for (int i = 0; i < valueLength; i++)
            {
                string hex = source[i * 2].ToString() + source[i * 2+ 1].ToString();
                // Convert.ToByte with base 16 accepts the 0x prefix; a pair that is not hex throws
                // FormatException.
                var b = Convert.ToByte("0x" + hex, 16);
                value[i] = b;
            }

            // The password's UTF-8 bytes also serve as the salt, so Encrypt and Decrypt derive the
            // same key and IV from the password alone.
            var saltBytes = System.Text.Encoding.UTF8.GetBytes(password);

            //Create uninitialized Rijndael encryption object
            byte[] decrypted = null;
            string result = null;
            using (System.Security.Cryptography.AesManaged aes = new System.Security.Cryptography.AesManaged())
            {                
                // Rfc2898DeriveBytes requires a salt of at least 8 bytes, so a password shorter
                // than 8 UTF-8 bytes throws ArgumentException here; the default iteration count is
                // used.
                System.Security.Cryptography.Rfc2898DeriveBytes rfc = new System.Security.Cryptography.Rfc2898DeriveBytes(password, saltBytes);

                // Note that we should set both the block size
                // and the key sizes.

                aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                // For AesManaged these maxima are a 128-bit block and a 256-bit key.
                aes.KeySize = aes.LegalKeySizes[0].MaxSize;

                // The key (32 bytes) is taken first, then the IV (16 bytes), from the same
                // derivation stream. Encrypt takes them in the same order, and a different order
                // would give different values.
                aes.Key = rfc.GetBytes(aes.KeySize / 8);
                aes.IV = rfc.GetBytes(aes.BlockSize / 8);

                // Create a decrytor to perform the stream transform.
                using (System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        // Cipher bytes written through the decryptor end up as plain text bytes in
                        // memoryStream.
                        System.Security.Cryptography.CryptoStream csDecrypt = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);

                        // Decrypt the secret message and get the output length.
                        csDecrypt.Write(value, 0, value.Length);
                        csDecrypt.Flush();

                        decrypted = memoryStream.ToArray();
                        result = System.Text.Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
                        // Removes the zero bytes Encrypt appended to reach a multiple of 16; a NUL
                        // inside the text itself is removed as well.
                        result = result.Replace("\0", "");

                        // originalLength counts chars of the source string and is compared with
                        // chars of the decoded text. Example: abc decodes to abc, 3 >= 3, so abc
                        // is kept; a shorter result is returned unchanged.
                        if (!string.IsNullOrEmpty(result) && (result.Length >= originalLength))
                        {
                            result = result.Substring(0, originalLength);
                        }
                    }
                }
            }

            return result;

        }
        /// <summary>
        /// Encrypt the source string using the given password.
        /// </summary>
        /// <param name="source">The the source <see cref="string">string</see>.</param>
        /// <param name="password">The password used to encrypt the source <see cref="string">as a string</see>.</param>
        /// <returns>The encrypted <see cref="string">string</see>.</returns>
        /// <remarks>The source string in encrypted in Format: The length would be encrypted in the first 4 chars of the string , and the rest in Hex Format</remarks>
        private static string Encrypt(string source, string password)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Encrypted data is written here.
            byte[] encrypted = null;
            // The padding below works on UTF-8 bytes, while the length prefix records
            // source.Length in chars; the two differ for text outside ASCII.
            var toEncryptBytes = System.Text.Encoding.UTF8.GetBytes(source);            
            var originalLength = source.Length;            

            // When we encrypt into a CryptoStream, we must
            // have a full block, or else it won't realize
            // that it is finished.

            byte[] fullBlock = toEncryptBytes;

            // Zero-pads the input to the next multiple of 16. Example: 20 bytes become 20 + (16 -
            // 4) = 32 bytes, the last 12 being zeros; an input of exactly 32 bytes stays at 32.
            if ((toEncryptBytes.Length % 16) != 0)
            {
                // This is not a full block, so we must pad it.

                int numOfBytesNeeded = toEncryptBytes.Length + (16 - (toEncryptBytes.Length % 16));
                // A new byte array is zero-filled, so the tail after the copied bytes is the
                // padding that Decrypt later strips as NUL chars.
                fullBlock = new byte[numOfBytesNeeded];

                // Copy the memory over.
                System.Array.Copy(toEncryptBytes, fullBlock, toEncryptBytes.Length);
            }

            // Create uninitialized Rijndael encryption object
            var saltBytes = System.Text.Encoding.UTF8.GetBytes(password);
            System.Text.StringBuilder sb = null;
            string result = string.Empty;
                        
            using (System.Security.Cryptography.AesManaged aes = new System.Security.Cryptography.AesManaged())
            {
                // Same derivation as in Decrypt: the password acts as both secret and salt, so the
                // 8-byte minimum salt length applies here too.
                System.Security.Cryptography.Rfc2898DeriveBytes rfc = new System.Security.Cryptography.Rfc2898DeriveBytes(password, saltBytes);

                // Because both the legal key
                // sizes and legal block sizes
                // are arrays that can have more
                // than one value in them, you must
                // set BlockSize and Key size.

                aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                // 128-bit block and 256-bit key, matching Decrypt.
                aes.KeySize = aes.LegalKeySizes[0].MaxSize;

                // Key before IV from one derivation stream, in the same order as Decrypt.
                aes.Key = rfc.GetBytes(aes.KeySize / 8);
                aes.IV = rfc.GetBytes(aes.BlockSize / 8);
                
                // Create a decrytor to perform the stream transform.
                using (System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    using (System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream())
                    {
                        // AesManaged defaults to CBC mode with PKCS7 padding, so the cipher text
                        // is one block longer than fullBlock; for example, 16 input bytes give 32
                        // output bytes.
                        using (System.Security.Cryptography.CryptoStream csEncrypt = new System.Security.Cryptography.CryptoStream(msEncrypt, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                        {
                            // Write all data to the crypto stream and flush it.
                            csEncrypt.Write(fullBlock, 0, fullBlock.Length);
                            csEncrypt.Flush();
                            // Closing writes the final padded block; ToArray is called afterwards,
                            // which a closed MemoryStream still allows.
                            csEncrypt.Close();

                            // Get encrypted array of bytes.
                            encrypted = msEncrypt.ToArray();

                            sb = new System.Text.StringBuilder();

                            // Each byte becomes two lowercase hex digits, the form Decrypt parses
                            // back.
                            foreach (var hex in encrypted)
                                sb.AppendFormat("{0:x2}", hex);

                            result = sb.ToString();
                        }
                    }
                }
            }

            // The prefix has at least four digits and Decrypt reads exactly four back, so lengths
            // 0 to 9999 round-trip. Example: abc yields 0003 followed by 64 hex digits.
            return originalLength.ToString("0000", CultureInfo.InvariantCulture) + result;
        }   
        /// <summary>
        /// Returns the Xml string as a byte array.
        /// </summary>
        /// <param name="xml">The Xml string.</param>
        /// <returns>The Xml as <see cref="array of type bytes">byte[] array of byte</see>.</returns>
        private static byte[] StringToByteArray(string xml)
        {
            // UTF-8 counterpart of ByteArrayToString; it turns the decrypted XML text into the
            // bytes XmlSerializer reads.
            return System.Text.Encoding.UTF8.GetBytes(xml);
        }
        /// <summary>
        /// Returns the Xml as a string.
        /// </summary>
        /// <param name="byteArray">The Xml as <see cref="array of type bytes">byte[] array of byte</see>.</param>        
        /// <returns>The Xml string.</returns>
        private static string ByteArrayToString(byte[] byteArray)
        {
            // Decodes the serialized stream's bytes as UTF-8, the encoding the StreamWriter wrote.
            return System.Text.Encoding.UTF8.GetString(byteArray, 0, byteArray.Length);
        }
    }

    /// <summary>
    /// EventARgs holding information for Dialog actions.
    /// </summary>
    public class PrintDialogActionEventArgs : System.EventArgs
    {
        /// <summary>
        /// Each constructor fills only some of these fields; the rest keep their defaults of 0,
        /// null or IntPtr.Zero.
        /// </summary>
        PrintDialogActionType iCommandId;
        string strResponse;
        Int32 dataInfo2;
        Int32 dataInfo1;
        float scaleValue;
        Int32 dataInfo3;
        Int32 dataInfo4;
        IntPtr hBitmap;
        IntPtr hWnd;

        /// <summary>
        /// The bitmap handle argument is stored as Int32 in DataInfo2, not in HandleBitmap, which
        /// stays IntPtr.Zero.
        /// </summary>
        public PrintDialogActionEventArgs(PrintDialogActionType cmdId, Int32 info, String strPrintPreviewData, Int32 handleToBitmap)
        {
            iCommandId = cmdId;
            strResponse = strPrintPreviewData;
            dataInfo1 = info;
            dataInfo2 = handleToBitmap;

            hBitmap = IntPtr.Zero;
        }

        /// <summary>
        /// Stores only the scale value; the data fields stay 0 and PrintPreviewInfo is empty.
        /// </summary>
        public PrintDialogActionEventArgs(PrintDialogActionType cmdId, float fPageInfo )
        {
            iCommandId = cmdId;
            strResponse = "";
            scaleValue = fPageInfo;

            hBitmap = IntPtr.Zero;
        }

        /// <summary>
        /// Stores one number in DataInfo1 with an empty PrintPreviewInfo.
        /// </summary>
        public PrintDialogActionEventArgs(PrintDialogActionType cmdId, Int32 dataInfo)
        {
            iCommandId = cmdId;
            strResponse = "";
            dataInfo1 = dataInfo;

            hBitmap = IntPtr.Zero;
        }

        /// <summary>
        /// Only the command and the window handle are set, so PrintPreviewInfo stays null here,
        /// while the first three overloads set it to an empty string.
        /// </summary>
        public PrintDialogActionEventArgs( PrintDialogActionType cmdId, IntPtr hParentWnd )
        {
            iCommandId = cmdId;           
            hWnd = hParentWnd;
        }

        /// <summary>
        /// Fills all four data fields; PrintPreviewInfo stays null and both handles stay
        /// IntPtr.Zero.
        /// </summary>
        public PrintDialogActionEventArgs(PrintDialogActionType cmdId, Int32 info1, Int32 info2, Int32 info3, Int32 info4)
        {
            iCommandId = cmdId;
            dataInfo1 = info1;
            dataInfo2 = info2;
            dataInfo3 = info3;
            dataInfo4 = info4;
        }

        /// <summary>
        /// Read-only, while the other values can still be changed by handlers after construction.
        /// </summary>
        public PrintDialogActionType CommandId
        {
            get { return iCommandId; }
        }

        public string PrintPreviewInfo
        {
            set { strResponse = value; }
            get { return strResponse; }
        }

        public Int32 DataInfo1
        {
            set { dataInfo1 = value; }
            get { return dataInfo1; }
        }

        public Int32 DataInfo2
        {
            set { dataInfo2 = value; }
            get { return dataInfo2; }
        }

        public Int32 DataInfo3
        {
            set { dataInfo3 = value; }
            get { return dataInfo3; }
        }

        public Int32 DataInfo4
        {
            set { dataInfo4 = value; }
            get { return dataInfo4; }
        }

        public float ScaleValue
        {
            set { scaleValue = value; }
            get { return scaleValue; }
        }

        public IntPtr HandleBitmap
        {
            set { hBitmap = value; }
            get { return hBitmap; }
        }

        public IntPtr WindowHandle
        {
            set { hWnd = value; }
            get { return hWnd; }
        }
    }

    /// <summary>
    /// <see cref="Tallatix.Garmevo.DotNetControls.ExportToken">Class</see> representing an Export token as Xml.
    /// </summary>
    public class ExportToken
    {
        /// <summary>
        /// Empty constructor.
        /// <remarks>Normally not used in the code, but necessary for XmlSerialization.</remarks>
        /// </summary>
        public ExportToken()
        {
        }
        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="epochTime">The epoch time as type long.</param>
        /// <param name="productId">The ID of the product with which the Xml is generated as type string.</param>
        public ExportToken(long epochTime, string productId, string versionNo)
        {
            // Written with the invariant culture, so the digits and any sign do not depend on the
            // current culture.
            EpochTimeString = epochTime.ToString(CultureInfo.InvariantCulture);
            ProductId = productId;
            VersionNo = versionNo;
        }        
        /// <summary>
        /// Returns or sets the epoch time as a string as type string.
        /// </summary>        
        public string EpochTimeString { get; set; }
        /// <summary>
        /// Returns or sets the product id as a string as type string.
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// Return or sets the version number as type string.
        /// </summary>
        public string VersionNo { get; set; }        
        /// <summary>
        /// Returns the encrypted Xml-Representation of the activation token as type <see cref="string">a string</see>.
        /// </summary>
        /// <param name="encryptionPassword">The decryption password used to encrypt the Activation <see cref="string">as a string</see>.</param>
        /// <returns>The encrypted <see cref="string">Xml string</see>.</returns>
        public string AsEncryptedXml(string encryptionPassword)
        {
            string xml;
            // Serializes EpochTimeString, ProductId and VersionNo; the stream's bytes are then
            // decoded as UTF-8 and passed to Encrypt.
            using (var memoryStream = new System.IO.MemoryStream())
            {
                System.IO.TextWriter textWriter = new System.IO.StreamWriter(memoryStream);
                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                xmlSerializer.Serialize(textWriter, this);

                xml = ByteArrayToString(memoryStream.ToArray());
            }
            return Encrypt(xml, encryptionPassword);
        }
        /// <summary>
        /// Returns the an export token build from the given encrypted Xml string and decryption password.
        /// </summary>
        /// <param name="encryptedXml">The encrypted <see cref="string">Xml string</see>.</param>
        /// <param name="decryptionPassword">The decryption password used to decrypt the Activation <see cref="string">as a string</see>.</param>
        /// <returns>The export token object as <see cref="ExportToken">export token as type</see>.</returns>
        public static ExportToken DeserializeObject(string encryptedXml, string decryptionPassword)
        {
            // Decrypt restores the XML text, and XmlSerializer builds a new ExportToken from its
            // UTF-8 bytes using the same password as AsEncryptedXml.
            using (var memoryStream = new System.IO.MemoryStream(StringToByteArray(Decrypt(encryptedXml, decryptionPassword))))
            {
                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ExportToken));
                return (ExportToken)xmlSerializer.Deserialize(memoryStream);
            }
        }
        /// <summary>
        /// Decrypt the encrypted source string using the given password.
        /// </summary>
        /// <param name="source">The encrypted <see cref="string">string</see>.</param>
        /// <param name="password">The password used to decrypt the source <see cref="string">as a string</see>.</param>
        /// <remarks>The source string in encrypted in Format: The length would be encrypted in the first 4 chars of the string , and the rest in Hex Format</remarks>
        private static string Decrypt(string source, string password)
        {
            // Same layout as ActivationToken.Decrypt: four length digits, then two hex digits per
            // cipher byte.
            const int lengthDigits = 4;

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Obtain the original string length
            string lengthStr = source.Substring(0, lengthDigits);

            // Remove the lenght digits from the source string
            source = source.Substring(lengthDigits);

            int originalLength = -1;
            if (!int.TryParse(lengthStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out originalLength))
            {
                // Unlike ActivationToken, a bad prefix throws InvalidOperationException here.
                throw new InvalidOperationException("Could not parse the original string length. This method expects that the first 4 chars of the string repesent the original lenght, in chars");
            }

            // Two hex chars per byte; a trailing odd char is dropped by the integer division.
            int valueLength = (source.Length / 2);
            byte[] value = new byte[valueLength];

            for (int i = 0; i < valueLength; i++)
            {
                string hex = source[i * 2].ToString(CultureInfo.InvariantCulture) + source[i * 2 + 1].ToString(CultureInfo.InvariantCulture);
                var b = Convert.ToByte("0x" + hex, 16);
                value[i] = b;
            }

            // The password is used as its own salt and must be at least 8 UTF-8 bytes long for
            // Rfc2898DeriveBytes.
            var saltBytes = System.Text.Encoding.UTF8.GetBytes(password);

            //Create uninitialized Rijndael encryption object
            
            using (System.Security.Cryptography.AesManaged aes = new System.Security.Cryptography.AesManaged())
            {
                // Needed only to take the key and IV, so it is disposed before the decryptor is
                // created.
                using (System.Security.Cryptography.Rfc2898DeriveBytes rfc = new System.Security.Cryptography.Rfc2898DeriveBytes(password, saltBytes))
                {
                    // Note that we should set both the block size
                    // and the key sizes.

                    aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                    aes.KeySize = aes.LegalKeySizes[0].MaxSize;

                    // Key (32 bytes) before IV (16 bytes), the order Encrypt uses.
                    aes.Key = rfc.GetBytes(aes.KeySize / 8);
                    aes.IV = rfc.GetBytes(aes.BlockSize / 8);
                }
                // Create a decryptor to perform the stream transform.
                using (System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        System.Security.Cryptography.CryptoStream csDecrypt = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);

                        // Decrypt the secret message and get the output length.
                        csDecrypt.Write(value, 0, value.Length);
                        csDecrypt.Flush();

                        var decrypted = memoryStream.ToArray();
                        var result = System.Text.Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
                        // Strips the zero padding added by Encrypt, together with any NUL in the
                        // text itself.
                        result = result.Replace("\0", "");

                        // Cuts the decoded text to the char count from the prefix when it is at
                        // least that long; a shorter text is returned as it is.
                        if (!string.IsNullOrEmpty(result) && (result.Length >= originalLength))
                        {
                            result = result.Substring(0, originalLength);
                        }

                        return result;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the Xml string as a byte array.
        /// </summary>
        /// <param name="xml">The Xml string.</param>
        /// <returns>The Xml as <see cref="array of type bytes">byte[] array of byte</see>.</returns>
        private static byte[] StringToByteArray(string xml)
        {
            // UTF-8 bytes of the decrypted XML, fed to XmlSerializer in DeserializeObject.
            return System.Text.Encoding.UTF8.GetBytes(xml);
        }
        /// <summary>
        /// Encrypt the source string using the given password.
        /// </summary>
        /// <param name="source">The the source <see cref="string">string</see>.</param>
        /// <param name="password">The password used to encrypt the source <see cref="string">as a string</see>.</param>
        /// <returns>The encrypted <see cref="string">string</see>.</returns>
        /// <remarks>The source string in encrypted in Format: The length would be encrypted in the first 4 chars of the string , and the rest in Hex Format</remarks>
        private static string Encrypt(string source, string password)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Encrypted data is written here.
            byte[] encrypted = null;
            var toEncryptBytes = System.Text.Encoding.UTF8.GetBytes(source);
            // The char count recorded in the prefix; padding below uses the UTF-8 byte count
            // instead.
            var originalLength = source.Length;

            // When we encrypt into a CryptoStream, we must
            // have a full block, or else it won't realize
            // that it is finished.

            byte[] fullBlock = toEncryptBytes;

            // Pads to a multiple of 16 with zeros. Example: 5 bytes become 16, with 11 zeros
            // appended.
            if ((toEncryptBytes.Length % 16) != 0)
            {
                // This is not a full block, so we must pad it.

                int numOfBytesNeeded = toEncryptBytes.Length + (16 - (toEncryptBytes.Length % 16));
                fullBlock = new byte[numOfBytesNeeded];

                // Copy the memory over.
                Array.Copy(toEncryptBytes, fullBlock, toEncryptBytes.Length);
            }

            // Create uninitialized Rijndael encryption object
            var saltBytes = System.Text.Encoding.UTF8.GetBytes(password);
            
            string result = string.Empty;

            using (System.Security.Cryptography.AesManaged aes = new System.Security.Cryptography.AesManaged())
            {
                // Same derivation as in Decrypt, disposed once the key and IV are taken.
                using (System.Security.Cryptography.Rfc2898DeriveBytes rfc = new System.Security.Cryptography.Rfc2898DeriveBytes(password, saltBytes))
                {
                    // Note that we should set both the block size
                    // and the key sizes.

                    aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                    aes.KeySize = aes.LegalKeySizes[0].MaxSize;

                    aes.Key = rfc.GetBytes(aes.KeySize / 8);
                    // Key first, then IV, matching Decrypt so both sides derive identical values.
                    aes.IV = rfc.GetBytes(aes.BlockSize / 8);
                }
                // Create a decrytor to perform the stream transform.
                using (System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor())
                {                    
                    using (System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream())
                    {
                        // Default CBC with PKCS7 padding adds one full block on top of the already
                        // zero-padded input.
                        using (System.Security.Cryptography.CryptoStream csEncrypt = new System.Security.Cryptography.CryptoStream(msEncrypt, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                        {
                            // Write all data to the crypto stream and flush it.
                            if (fullBlock != null)
                            {
                                csEncrypt.Write(fullBlock, 0, fullBlock.Length);
                            }
                            csEncrypt.Flush();
                            // Closing emits the final block; msEncrypt.ToArray still works
                            // afterwards.
                            csEncrypt.Close();

                            // Get encrypted array of bytes.
                            encrypted = msEncrypt.ToArray();

                            var sb = new System.Text.StringBuilder();

                            // Two lowercase hex digits per byte, as Decrypt expects.
                            foreach (var hex in encrypted)
                                sb.AppendFormat("{0:x2}", hex);

                            result = sb.ToString();
                        }
                    }
                }
            }

            // Four-digit char count followed by hex; Decrypt reads exactly four digits, so lengths
            // 0 to 9999 round-trip.
            return originalLength.ToString("0000", CultureInfo.InvariantCulture) + result;
        }
        /// <summary>
        /// Returns the Xml as a string.
        /// </summary>
        /// <param name="byteArray">The Xml as <see cref="array of type bytes">byte[] array of byte</see>.</param>        
        /// <returns>The Xml string.</returns>
        private static string ByteArrayToString(byte[] byteArray)
        {
            // Decodes with UTF-8, matching StringToByteArray, so the two methods are inverses for
            // valid text.
            return System.Text.Encoding.UTF8.GetString(byteArray, 0, byteArray.Length);
        }
    }
}
