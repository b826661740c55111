/*
 * Exports one tax-form document through DirectExporting.ExportDocument in each export type and
 * checks what reaches the disk. Each test makes its own DirectExporting in a using block and
 * writes into one temp folder. Results are checked by reading text lines back through Fields, or
 * by measuring the dark text on an exported page image through FirstLineHeights. ReportHost takes
 * the place of the user in two tests: SaveAs answers a save dialog, and AnswerNextDialog hands the
 * next dialog to a callback. Tests set and then clear static state: Logger.errorReporting and
 * PrintingBaseClass's maximum cell count in a row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Tallatix.Garmevo.DotNetControls;
using Xunit;

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    public class DirectExportingTests
    {
        /// <summary>
        /// The plain FontInfo block, reused in the format, page header and column header sections;
        /// only the report header uses its own font (Times New Roman 14 bold).
        /// </summary>
        private const string Font = "<FontInfo><FontName>Arial</FontName><FontSize>9</FontSize><FontColor>Black</FontColor><FontStyle>Normal</FontStyle></FontInfo>";

        /// <summary>
        /// The single form every test exports: a report header with left, center and right texts, a
        /// two-row page header, a column header of three columns with widths 1, 4 and 2, two data
        /// rows and one footer line.
        /// </summary>
        private static readonly string Document =
            "<Steuerformular><FormatData>" + Font + "<RowHeight>16</RowHeight></FormatData>" +
            "<ReportHeader><FormatData><FontInfo><FontName>Times New Roman</FontName><FontSize>14</FontSize><FontColor>Black</FontColor><FontStyle>Bold</FontStyle></FontInfo></FormatData>" +
            "<HdrRow><LeftText>Anlage KAP</LeftText><CenterText>Steuerjahr 2026</CenterText><CFontStyle>Italic</CFontStyle><RightText>Jürgen Mustermann</RightText></HdrRow></ReportHeader>" +
            "<PageHeader><FormatData>" + Font + "</FormatData><HdrRow><Cells><Cell><CellData>x</CellData><FormatData>1</FormatData></Cell></Cells></HdrRow>" +
            "<HdrRow><Cells><Cell><CellData>Steuernummer 12/345/67890</CellData></Cell></Cells></HdrRow></PageHeader>" +
            "<ColumnHeader><HdrRow><ColmnHdrFormat>" + Font + "</ColmnHdrFormat><Columns>" +
            "<Col><ColumnData>Zeile</ColumnData><ColumnFormat><Width>1</Width><Alignment>Left</Alignment></ColumnFormat></Col>" +
            "<Col><ColumnData>Bezeichnung</ColumnData><ColumnFormat><Width>4</Width><Alignment>Left</Alignment></ColumnFormat></Col>" +
            "<Col><ColumnData>Betrag</ColumnData><ColumnFormat><Width>2</Width><Alignment>Right</Alignment></ColumnFormat></Col>" +
            "</Columns></HdrRow></ColumnHeader><Rows>" +
            "<Row><Cells><Cell><CellData>7</CellData></Cell><Cell><CellData>Kapitalerträge</CellData></Cell><Cell><CellData>1.234,56</CellData></Cell></Cells></Row>" +
            "<Row><Cells><Cell><CellData>12</CellData></Cell><Cell><CellData>Sparer-Pauschbetrag</CellData></Cell><Cell><CellData>1.000,00</CellData></Cell></Cells></Row>" +
            "</Rows><ReportFooter><FtrRow><FormatData><TextHorzAlignment>Left</TextHorzAlignment></FormatData><FtrRowText>Erstellt mit Garmevo</FtrRowText></FtrRow></ReportFooter></Steuerformular>";

        /// <summary>
        /// Static, so all tests in a run share one new temp folder; each test that writes files
        /// creates the folder first, and CreateDirectory on an existing folder does nothing.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "direct-" + Guid.NewGuid());

        /// <summary>
        /// Each line is split at tabs, its fields are trimmed, empty fields are dropped and the
        /// rest are joined with semicolons, so "7\t Kapitalerträge \t\t1.234,56" gives
        /// "7;Kapitalerträge;1.234,56".
        /// </summary>
        private static string[] Fields(string file) =>
            File.ReadAllLines(file).Select(l => string.Join(";", l.Split('\t').Select(f => f.Trim()).Where(f => f != ""))).ToArray();

        /// <summary>The heights of the texts on the first line of a page, left to right.</summary>
        private static List<int> FirstLineHeights(Bitmap page)
        {
            // A pixel counts as ink when its brightness is below one half, so white paper and
            // light gray are background and black text is ink.
            Func<int, int, bool> ink = (x, y) => page.GetPixel(x, y).GetBrightness() < 0.5f;
            Func<int, bool> inkRow = y => Enumerable.Range(0, page.Width).Any(x => ink(x, y));
            // The first line is the band from the first row with any ink down to the next row
            // without ink; First throws if the page has no ink or if that band reaches the bottom
            // row.
            int top = Enumerable.Range(0, page.Height).First(inkRow);
            int bottom = Enumerable.Range(top, page.Height - top).First(y => !inkRow(y));
            var heights = new List<int>();
            // runTop and runBottom hold the highest and lowest ink of the open text, where
            // int.MaxValue and -1 mean no text is open; blank counts consecutive columns without
            // ink.
            int runTop = int.MaxValue, runBottom = -1, blank = 0;
            for (int x = 0; x < page.Width; x++)
            {
                int[] rows = Enumerable.Range(top, bottom - top).Where(y => ink(x, y)).ToArray();
                if (rows.Length > 0)
                {
                    runTop = Math.Min(runTop, rows.First());
                    runBottom = Math.Max(runBottom, rows.Last());
                    blank = 0;
                }
                else if (++blank == 20 && runBottom >= 0)
                {
                    // A text ends after 20 blank columns in a row, so gaps between letters and
                    // words stay inside one text, and because blank keeps counting past 20 a long
                    // gap closes a text only once. Example: ink in columns 40 to 120 is recorded
                    // at column 140. A text still running within 20 columns of the right edge is
                    // never added.
                    heights.Add(runBottom - runTop + 1);
                    runTop = int.MaxValue;
                    runBottom = -1;
                }
            }
            return heights;
        }

        [Fact]
        public void ExportDocumentWritesTheTaxFormInOrder()
        {
            Directory.CreateDirectory(Folder);
            string file = Path.Combine(Folder, "anlage.pdf");
            using (var exporting = new DirectExporting())
            {
                Assert.True(exporting.ExportDocument(Document, (int)ExportType.Pdf, false, file));
            }
            // The page header's first cell has CellData x and FormatData 1, and the test expects
            // "1 von 1" in its place. The report header's three areas are expected on one line.
            Assert.Equal(new[]
            {
                "Anlage KAP;Steuerjahr 2026;Jürgen Mustermann", "1 von 1", "Steuernummer 12/345/67890", "Zeile;Bezeichnung;Betrag",
                "7;Kapitalerträge;1.234,56", "12;Sparer-Pauschbetrag;1.000,00", "Erstellt mit Garmevo"
            }, Fields(file));

            // A column without a Width is 0 wide, and the rows below the column header stay.
            using (var exporting = new DirectExporting())
            {
                // Only the Zeile column has Width 1, so this Replace removes the width of that
                // column alone.
                Assert.True(exporting.ExportDocument(Document.Replace("<Width>1</Width>", ""), (int)ExportType.Pdf, false, file));
            }
            Assert.Contains("12;Sparer-Pauschbetrag;1.000,00", Fields(file));
        }

        [Fact]
        public void EachFormatIsWrittenToTheGivenFileWithoutADialog()
        {
            Directory.CreateDirectory(Folder);
            // Each type maps to the extension of its file name; Img gets bmp here and png further
            // down, because the image follows the extension.
            var formats = new Dictionary<ExportType, string> { { ExportType.Csv, "csv" }, { ExportType.Excel, "xls" }, { ExportType.Excel_X, "xlsx" }, { ExportType.Rtf, "rtf" }, { ExportType.Text, "txt" }, { ExportType.Img, "bmp" } };
            foreach (var format in formats)
            {
                string file = Path.Combine(Folder, "formular." + format.Value);
                using (var exporting = new DirectExporting())
                {
                    Assert.True(exporting.ExportDocument(Document, (int)format.Key, false, file));
                }
                // The given path alone decides where each format is written, and the file must not
                // be empty.
                Assert.True(new FileInfo(file).Length > 0);
                if (format.Key != ExportType.Img)
                {
                    // For every type except the image, the row text must be found in the file's
                    // raw contents read as text.
                    Assert.Contains("Sparer-Pauschbetrag", File.ReadAllText(file));
                }
                else
                {
                    // The report header's three areas are drawn in its FontInfo font, so their texts are equally high.
                    using (var page = new Bitmap(file))
                    {
                        List<int> heights = FirstLineHeights(page);
                        Assert.Equal(3, heights.Count);
                        // A spread of at most 2 pixels passes, so heights 18, 19 and 17 pass while
                        // 18, 25 and 18 fail, and the heights go into the failure message.
                        Assert.True(heights.Max() - heights.Min() <= 2, string.Join(", ", heights));
                    }
                }
            }

            // An image is written in the format that the file name's extension names.
            string png = Path.Combine(Folder, "formular.png");
            using (var exporting = new DirectExporting())
            {
                Assert.True(exporting.ExportDocument(Document, (int)ExportType.Img, false, png));
            }
            using (var image = Image.FromFile(png))
            {
                // ImageFormat equality compares the format's Guid, so a PNG read back equals
                // ImageFormat.Png.
                Assert.Equal(ImageFormat.Png, image.RawFormat);
            }
        }

        [Fact]
        public void WithoutAFileNameTheSaveDialogAsksForIt()
        {
            Directory.CreateDirectory(Folder);
            string file = Path.Combine(Folder, "gefragt.rtf");
            using (var host = new ReportHost(""))
            using (var exporting = new DirectExporting())
            {
                // The answer is set before the export because the empty file name makes
                // ExportDocument open the save dialog, which then gets this path.
                ReportHost.SaveAs(file);
                Assert.True(exporting.ExportDocument(Document, (int)ExportType.Rtf, false, ""));
            }
            Assert.Contains("Erstellt mit Garmevo", Fields(file));
        }

        [Fact]
        public void NoXmlOrBrokenXmlExportsNothing()
        {
            var logged = new List<string>();
            // Errors go into this list while the two calls run; the hook is set back to null
            // afterwards.
            Logger.errorReporting = (text, level) => logged.Add(text);
            string file = Path.Combine(Folder, "nichts.pdf");
            using (var exporting = new DirectExporting())
            {
                // Both an empty string and a cut-off document must make ExportDocument return
                // false.
                Assert.False(exporting.ExportDocument("", (int)ExportType.Pdf, false, file));
                Assert.False(exporting.ExportDocument("<Steuerformular><Rows>", (int)ExportType.Pdf, false, file));
            }
            Logger.errorReporting = null;
            Assert.False(File.Exists(file));
            // Exactly one logged entry must start with this prefix; entries with other text are
            // not counted.
            Assert.Single(logged, l => l.StartsWith("Fehler: CreatePreviewDocument - "));
        }

        [Fact]
        public void XlsRefusesWhenTheWidestRowReached246Cells()
        {
            Directory.CreateDirectory(Folder);
            string file = Path.Combine(Folder, "breit.xls");
            string caption = null;
            using (var host = new ReportHost(""))
            using (var exporting = new DirectExporting())
            {
                // The document's rows hold at most three cells, so the count of 246 comes only
                // from this preset static value.
                PrintingBaseClass.SetMaxCellCountInRow(246);
                // Registered before the export so that the dialog it opens is answered: its
                // caption is kept and the dialog is closed.
                ReportHost.AnswerNextDialog(box =>
                {
                    caption = box.Text;
                    box.Close();
                });
                exporting.ExportDocument(Document, (int)ExportType.Excel, false, file);
            }
            // The export must show a dialog titled "Fehler: ", write no file, and leave the static
            // count at 0.
            Assert.Equal("Fehler: ", caption);
            Assert.False(File.Exists(file));
            Assert.Equal(0, PrintingBaseClass.RetrieveMaxCellCountInRow());
        }
    }
}
