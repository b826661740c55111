/*
 * Drives the report control's file exports, direct printing and preview toolbar end to end through
 * a ReportHost opened on generated reports. Dialog exports go through ExportThroughDialog, which
 * gives ReportHost.SaveAs the target path and then calls ExportToFile without a file name, so the
 * test can read back the file at that path. Other one-off dialogs are answered with
 * ReportHost.AnswerNextDialog, and printing checks read back text through PrintedText. Every test
 * writes into the shared Folder, so files of the same name are overwritten.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Preview;
using Tallatix.Garmevo.DotNetControls;
using Xunit;

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    public class ExportPrintPreviewTests
    {
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "exports-" + Guid.NewGuid());

        /// <summary>
        /// Creates Folder first, since nothing else makes it beforehand, and returns the result of
        /// ExportToFile, which callers compare with Folder or with null.
        /// </summary>
        private static string ExportThroughDialog(ReportHost host, ExportType type, string file)
        {
            Directory.CreateDirectory(Folder);
            ReportHost.SaveAs(Path.Combine(Folder, file));
            return host.Control.ExportToFile((int)type, false, null, Folder);
        }

        [Fact]
        public void ExportToFileWritesTheReportInEachFormat()
        {
            using (var host = new ReportHost(ReportHost.ListReport(50)).Open())
            {
                // Text, RTF and both Excel formats are read back as plain lines; Replace turns the
                // tab-separated first data row into the same semicolon form that the CSV check
                // uses.
                foreach (var export in new[] { Tuple.Create(ExportType.Text, "bericht.txt"), Tuple.Create(ExportType.Rtf, "bericht.rtf"), Tuple.Create(ExportType.Excel_X, "bericht.xlsx"), Tuple.Create(ExportType.Excel, "bericht.xls") })
                {
                    Assert.Equal(Folder, ExportThroughDialog(host, export.Item1, export.Item2));
                    // After a dialog export the control reports the chosen folder in
                    // DirectoryPath.
                    Assert.Equal(Folder, host.Control.DirectoryPath);
                    string[] lines = File.ReadAllLines(Path.Combine(Folder, export.Item2));
                    Assert.Contains(lines, l => l.Replace('\t', ';') == "1.12.2026;Empfänger 1;1,00");
                }
                Assert.Equal(Folder, ExportThroughDialog(host, ExportType.Img, "bericht.bmp"));
                using (var image = Image.FromFile(Path.Combine(Folder, "bericht.bmp")))
                {
                    Assert.Equal(2 * 1122, image.Height);
                }
                // The user picks the PNG filter and types the name alone: the image is a PNG file.
                ReportHost.AnswerNextDialog(dialog =>
                {
                    // Among the dialog's controls, the only combo box with seven entries is the
                    // type list, and the editable one takes the file name, which is typed here
                    // without an extension.
                    ReportHost.Controls(dialog).OfType<ComboBox>().Single(c => c.Items.Count == 7).SelectedIndex = 3;
                    ReportHost.Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = Path.Combine(Folder, "grafik");
                    ((Button)dialog.AcceptButton).PerformClick();
                    ReportHost.AnswerNextDialog(box => box.Close());
                });
                Assert.Equal(Folder, host.Control.ExportToFile((int)ExportType.Img, false, null, Folder));
                using (var image = Image.FromFile(Path.Combine(Folder, "grafik.png")))
                {
                    // Only grafik was typed, yet the file found is grafik.png in PNG format, so
                    // the extension follows the chosen type.
                    Assert.Equal(ImageFormat.Png, image.RawFormat);
                }
                Assert.Equal(Folder, ExportThroughDialog(host, ExportType.Csv, "bericht.csv"));
                // CSV is read as UTF-16 (Encoding.Unicode): line one holds the headers and line
                // two the first row, with ';' between cells and German number format.
                string[] csv = File.ReadAllLines(Path.Combine(Folder, "bericht.csv"), Encoding.Unicode);
                Assert.Equal("Datum;Empfänger;Betrag", csv[0]);
                Assert.Equal("1.12.2026;Empfänger 1;1,00", csv[1]);

                string pdf = Path.Combine(Folder, "direkt.pdf");
                // A full path with an empty directory exports without a dialog; the return value
                // is not checked, only that row 50 appears as a tab-separated line.
                host.Control.ExportToFile((int)ExportType.Pdf, false, pdf, "");
                Assert.Contains("50.12.2026\tEmpfänger 50\t50,00", File.ReadAllLines(pdf));
            }
        }

        [Fact]
        public void ExcelExportKeepsEveryHeaderAreaTheFooterRowAndTheMergedRowsFormat()
        {
            using (var host = new ReportHost(ReportHost.Statement).Open())
            {
                // The statement's XLS export keeps the header line, the indented row with its
                // merged month text, and the footer total as the last line.
                Assert.Equal(Folder, ExportThroughDialog(host, ExportType.Excel, "konto.xls"));
                string[] lines = File.ReadAllLines(Path.Combine(Folder, "konto.xls"));
                Assert.Equal("Konto 4711\tStand 31.12.", lines[0]);
                Assert.Contains(" + Miete\tMonate: JanuarFebruar\t\t900,00", lines);
                Assert.Equal("Summe\t\t\t1.000,00", lines.Last());
                TextBrick merged = host.TextBricks().Single(b => b.Text == "Monate: JanuarFebruar");
                Assert.Equal(Color.Red, merged.ForeColor);
                Assert.Equal(Color.FromArgb(192, 192, 192), merged.BackColor);
                Assert.Equal(30, merged.Rect.Height);
                Assert.Equal(BorderSide.Top | BorderSide.Bottom, host.TextBricks().Single(b => b.Text == "900,00").Sides);
            }
        }

        [Fact]
        public void CsvOfAReportDocumentWritesAGroupRowWithoutIndentation()
        {
            // With PrintType.Report, the group row's CSV line starts without the leading spaces
            // that the ' + Miete' row has in the Excel text.
            using (var host = new ReportHost(ReportHost.Statement).Open(PrintType.Report))
            {
                Assert.Equal(Folder, ExportThroughDialog(host, ExportType.Csv, "konto.csv"));
                Assert.Equal("Gruppe Lebensmittel;5,00", File.ReadAllLines(Path.Combine(Folder, "konto.csv"), Encoding.Unicode)[1]);
            }
        }

        [Fact]
        public void XlsxThroughASecondViewerAsksForTheFile()
        {
            using (var host = new ReportHost(ReportHost.ListReport(5)).Open())
            {
                // SendExcel returns null and leaves DirectoryPath unset, yet the file still
                // appears at the path given to SaveAs.
                Assert.Null(ExportThroughDialog(host, ExportType.SendExcel, "zweiter.xlsx"));
                Assert.Null(host.Control.DirectoryPath);
                Assert.Contains("5.12.2026\tEmpfänger 5\t5,00", File.ReadAllLines(Path.Combine(Folder, "zweiter.xlsx")));
            }
        }

        [Fact]
        public void XlsRefusesAReportWhoseWidestRowReached246Cells()
        {
            using (var host = new ReportHost(ReportHost.ListReport(2, wideColumns: 243)).Open())
            {
                string caption = null;
                // The refusal shows a message box; its caption is kept and the box is closed so
                // that ExportToFile can return null, after which the row cell count reads as zero.
                ReportHost.AnswerNextDialog(box =>
                {
                    caption = box.Text;
                    box.Close();
                });
                Assert.Null(host.Control.ExportToFile((int)ExportType.Excel, false, null, ""));
                Assert.Equal("Fehler: ", caption);
                Assert.Equal(0, PrintingBaseClass.RetrieveMaxCellCountInRow());
            }
        }

        /// <summary>
        /// Runs the print action, then polls the PDF folder under the user profile up to 100 times,
        /// 200 ms apart, for the newest non-empty PDF written since one second before the call.
        /// Once a file is found it waits another 500 ms, pipes the file through pdftotext -layout
        /// to standard output and returns that text. If nothing appears within about 20 seconds it
        /// returns an empty string.
        /// </summary>
        private static string PrintedText(Action print)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            DateTime before = DateTime.Now.AddSeconds(-1);
            print();
            for (int i = 0; i < 100; i++)
            {
                FileInfo pdf = Directory.Exists(folder) ? new DirectoryInfo(folder).GetFiles("*.pdf").Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).LastOrDefault() : null;
                if (pdf != null && pdf.Length > 0)
                {
                    Thread.Sleep(500);
                    var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + pdf.FullName + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
                    return pdftotext.StandardOutput.ReadToEnd();
                }
                Thread.Sleep(200);
            }
            return "";
        }

        [Fact]
        public void PrintPagesPrintsThosePagesOnTheInstalledPrinter()
        {
            using (var host = new ReportHost(ReportHost.ListReport(120)).Open())
            {
                bool duplex = true;
                Assert.False(host.Control.CheckPrinterForDuplexAndSetPrinter("PDF", ref duplex));
                host.Control.SetPrintingToDuplex(false);
                host.Control.PrintPages(2, 3, 1, false);
                string text = PrintedText(host.Control.PrintDocument);
                Assert.Contains("Empfänger 90", text);
                // The trailing space keeps rows 20 to 29 from matching, so only row 2 itself
                // counts.
                Assert.DoesNotContain("Empfänger 2 ", text);
            }
        }

        [Fact]
        public void APrintRangeOutsideTheDocumentPrintsAllPages()
        {
            using (var host = new ReportHost(ReportHost.ListReport(120)).Open())
            {
                // Pages 2 to 9 go beyond the three pages that 120 rows fill, so the text sent as
                // PDF must hold both row 2 and row 120.
                host.Control.PrintPages(2, 9, 1, false);
                string text = PrintedText(() => host.Control.ExportToFile((int)ExportType.SendPdf, false, null, ""));
                System.Console.WriteLine("TEXT[" + text + "]");
                Assert.Contains("Empfänger 2 ", text);
                Assert.Contains("Empfänger 120", text);
            }
        }

        [Fact]
        public void AnUnknownPrinterAnswersFalseAndKeepsThePaper()
        {
            using (var host = new ReportHost(ReportHost.ListReport(5)).Open())
            {
                bool duplex = false;
                int paper = 0;
                Assert.False(host.Control.CheckPrinterForDuplexAndSetPrinter("KeinDrucker", ref duplex));
                host.Control.RetrivePageType(ref paper);
                Assert.Equal(9, paper);
            }
        }

        [Fact]
        public void ThePreviewWindowRunsItsToolbarThroughTheControl()
        {
            using (var host = new ReportHost(ReportHost.ListReport(5)).Open())
            {
                host.Control.OpenPrintPreviewDialog();
                Form preview = Application.OpenForms.OfType<PrintPreviewFormEx>().Single(f => f.Visible);
                ToolStripItemCollection buttons = preview.Controls.OfType<ToolStrip>().Single().Items;
                // Clearing Actions leaves only the toolbar's events: PageSetup and Print report
                // one action each, and Save reports none.
                host.Actions.Clear();
                buttons["PageSetup"].PerformClick();
                buttons["Print"].PerformClick();
                buttons["Save"].PerformClick();
                Assert.Equal(new[] { PrintDialogActionType.PopHeaderFooterDlg, PrintDialogActionType.PrintDocumentFromPreview }, host.Actions.Select(a => a.CommandId).ToArray());

                Directory.CreateDirectory(Folder);
                ReportHost.SaveAs(Path.Combine(Folder, "vorschau.txt"));
                // DoEvents runs pending window messages before the checks. By then the TXT export
                // has written the SaveAs path, hidden the preview and reported the listed actions
                // after the first two, ending with ClosePrintDialog.
                buttons["ExportTxt"].PerformClick();
                Application.DoEvents();
                Assert.True(File.Exists(Path.Combine(Folder, "vorschau.txt")));
                Assert.False(preview.Visible);
                Assert.Equal(new[] { PrintDialogActionType.PrintingLayoutChanged, PrintDialogActionType.ScaleChanged, PrintDialogActionType.TotalPageNumberChanged, PrintDialogActionType.EnableDlgButtons, PrintDialogActionType.ClosePrintDialog },
                    host.Actions.Skip(2).Select(a => a.CommandId).ToArray());
            }
        }
    }
}
