/*
 * Exercises how the print control builds its document through a ReportHost: header and footer XML
 * with placeholders, watermark data, margins, paper type, orientation, scale, page navigation and
 * the page setup dialog. Most checks read the PrintDialogActionType actions the control sends back
 * to the host, where host.Last gives the newest value of one action, or they read the text lines
 * of the exported document. The tests call CreatePrintDocument after changing a setting; a margin
 * change rebuilds the document on its own.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tallatix.Garmevo.DotNetControls;
using Xunit;

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    public class PrintingCtrlTests
    {
        /// <summary>
        /// Bracketed placeholders fill in the file name, the page number with and without the page
        /// total, and the first header image; when an image is used, the tests insert IMAGEPATH
        /// before FILENAME.
        /// </summary>
        private const string HeaderFooter =
            "<HEADERFOOTERROOT><FILENAME>konten.gmv</FILENAME>" +
            "<HEADER><FONTINFO><FONTNAME>Arial</FONTNAME><FONTSIZE>10</FONTSIZE></FONTINFO><ALIGNMENT>1</ALIGNMENT>" +
            "<LEFTAREA>[Dateiname]</LEFTAREA><CENTERAREA>Kopfzeile</CENTERAREA><RIGHTAREA>[Seite # von #]</RIGHTAREA></HEADER>" +
            "<FOOTER><LEFTAREA>Fußzeile</LEFTAREA><CENTERAREA>[Seite #]</CENTERAREA><RIGHTAREA>[Grafik-0]</RIGHTAREA></FOOTER></HEADERFOOTERROOT>";

        private static string Logo()
        {
            string image = Path.Combine(Path.GetTempPath(), "logo-" + Guid.NewGuid() + ".png");
            new Bitmap(40, 20).Save(image);
            return image;
        }

        private static string HeaderLeft(string text, string image = null) =>
            "<HEADERFOOTERROOT>" + (image == null ? "" : "<IMAGEPATH>" + image + "</IMAGEPATH>") + "<HEADER><FONTINFO><FONTNAME>Arial</FONTNAME><FONTSIZE>10</FONTSIZE></FONTINFO><LEFTAREA>" + text + "</LEFTAREA></HEADER></HEADERFOOTERROOT>";

        /// <summary>
        /// Seventeen tab-separated watermark fields, starting with a font name and size; the
        /// dialog's result is compared with them field by field.
        /// </summary>
        private static readonly string Watermark = FontFamily.GenericSansSerif.Name + "\t48\t-16777216\t1\t0\t0\t0\t1\t1-2\tENTWURF\t1\t100\t\t32\t0\t2\t10";

        [Fact]
        public void CreatePrintDocumentRebuildsAndReportsPagesAndScale()
        {
            using (var host = new ReportHost(ReportHost.ListReport(120)).Open())
            {
                host.Actions.Clear();
                host.Control.CreatePrintDocument();
                Assert.Equal(3, host.Last(PrintDialogActionType.TotalPageNumberChanged));
                Assert.Equal(100f, host.Actions.Last(a => a.CommandId == PrintDialogActionType.ScaleChanged).ScaleValue);
            }
        }

        [Fact]
        public void HeaderAndFooterStandOnEveryPageWithPageNumbersAndImages()
        {
            using (var host = new ReportHost(ReportHost.ListReport(120)).Open())
            {
                host.Control.SetHeaderFooter(HeaderFooter.Replace("<FILENAME>", "<IMAGEPATH>" + Logo() + "</IMAGEPATH><FILENAME>"));
                host.Control.CreatePrintDocument();
                string[] text = host.ExportedText();
                // Each of the three pages gets one header line with the file name, the centre text
                // and the page numbers. The footer line of page 3 reads Seite: 3, and the image
                // leaves no text behind.
                Assert.Equal(3, text.Count(l => l.StartsWith(" konten.gmv \tKopfzeile\t Seite: ")));
                Assert.Contains(" konten.gmv \tKopfzeile\t Seite: 2 von 3 ", text);
                Assert.Contains("Fußzeile\t Seite: 3\t", text);
                Assert.DoesNotContain(text, l => l.Contains("Grafik") || l.Contains("Image"));

                // An empty string removes header and footer. After DisposeData, a header set just
                // before is also dropped when the document is rebuilt.
                host.Control.SetHeaderFooter("");
                host.Control.CreatePrintDocument();
                Assert.DoesNotContain(host.ExportedText(), l => l.Contains("Kopfzeile") || l.Contains("Fußzeile"));

                host.Control.SetHeaderFooter(HeaderFooter);
                host.Control.DisposeData();
                host.Control.CreatePrintDocument();
                Assert.DoesNotContain(host.ExportedText(), l => l.Contains("Kopfzeile") || l.Contains("Fußzeile"));
            }
        }

        [Fact]
        public void HeaderTextWiderThanItsAreaBreaksBetweenWordsAndBeforeAPlaceholder()
        {
            using (var host = new ReportHost(ReportHost.ListReport(3)).Open())
            {
                foreach (string left in new[] { "Sparkasse Girokonto Kontoauszug 2026", "Konto Girokonto Depot", "Übersicht Bausparvertrag Kontoauszug 2026" })
                {
                    host.Control.SetHeaderFooter(HeaderLeft(left + " [Seite #]"));
                    host.Control.CreatePrintDocument();
                    // The header lines are all lines above the report title. However the text
                    // wraps, joining and splitting them on spaces gives back the original words
                    // followed by Seite: 1, and the page number stands alone on the last line, so
                    // the break falls before the placeholder.
                    string[] header = host.ExportedText().TakeWhile(l => l.Trim() != "Kontoumsätze").ToArray();
                    Assert.Equal((left + " Seite: 1").Split(' '), string.Join(" ", header).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    Assert.Equal("1", header.Last());
                }
                host.Control.SetMargins(250, 250, 100, 100);
                // With wide side margins, a text joined directly to an image placeholder gives one
                // line with the text and one empty line.
                host.Control.SetHeaderFooter(HeaderLeft("Girokonto[Grafik-0]", Logo()));
                host.Control.CreatePrintDocument();
                Assert.Equal(new[] { "Girokonto", "" }, host.ExportedText().TakeWhile(l => l.Trim() != "Kontoumsätze"));
            }
        }

        [Fact]
        public void ATopMarginChangeRebuildsTheDocumentAndTellsTheHost()
        {
            using (var host = new ReportHost(ReportHost.ListReport(120)).Open())
            {
                host.Control.SetHeaderFooter(HeaderFooter.Replace("<FILENAME>", "<IMAGEPATH>" + Logo() + "</IMAGEPATH><FILENAME>").Replace("Kopfzeile", "[Grafik-0]"));
                host.Actions.Clear();
                // A top margin of 600 with an image in the header takes the 120 rows to 6 pages
                // without a call to CreatePrintDocument, enables the layout button and logs
                // nothing.
                host.Control.SetMargins(100, 100, 600, 100);
                Assert.Contains(host.Actions, a => a.CommandId == PrintDialogActionType.EnableLayoutButton);
                Assert.Equal(6, host.Last(PrintDialogActionType.TotalPageNumberChanged));
                Assert.Empty(host.Logged);
            }
        }

        [Fact]
        public void PopWaterMarkDlgAppliesTheWatermarkAndReturnsItWithTheDialog()
        {
            using (var host = new ReportHost(ReportHost.ListReport(5)).Open())
            {
                bool modified = true;
                string shown = host.Control.PopWaterMarkDlg(Watermark, true, ref modified);
                // The returned string holds the 17 fields, possibly padded with spaces, and
                // passing it back unchanged returns it again. modified comes back false even
                // though true was passed in, the host receives PopHeaderFooterDlg, and false as
                // the second argument gives an empty string.
                Assert.Equal(Watermark.Split('\t'), shown.Split('\t').Take(17).Select(f => f.Trim()));
                Assert.False(modified);
                Assert.Equal(shown, host.Control.PopWaterMarkDlg(shown, true, ref modified));
                Assert.Contains(host.Actions, a => a.CommandId == PrintDialogActionType.PopHeaderFooterDlg);
                Assert.Equal("", host.Control.PopWaterMarkDlg(Watermark, false, ref modified));
            }
        }

        [Fact]
        public void WatermarkDataWithTooFewFieldsIsLoggedAndGivesNothing()
        {
            using (var host = new ReportHost(ReportHost.ListReport(5)).Open())
            {
                bool modified = false;
                // Only three fields are given, so the call returns an empty string and logs a
                // message starting with Fehler: PopWaterMarkDlg - .
                Assert.Equal("", host.Control.PopWaterMarkDlg("Arial\t48\t-16777216", true, ref modified));
                Assert.Contains(host.Logged, l => l.StartsWith("Fehler: PopWaterMarkDlg - "));
            }
        }

        [Fact]
        public void PageNavigationReportsTheShownPage()
        {
            using (var host = new ReportHost(ReportHost.ListReport(120)).Open())
            {
                host.Control.MoveToNextPage();
                Assert.Equal(2, host.Last(PrintDialogActionType.CurrentPageNumberChanged));
                host.Control.MoveToLastPage();
                Assert.Equal(3, host.Last(PrintDialogActionType.CurrentPageNumberChanged));
                host.Control.MoveToPrevPage();
                Assert.Equal(2, host.Last(PrintDialogActionType.CurrentPageNumberChanged));
                host.Control.MoveToFirstPage();
                Assert.Equal(1, host.Last(PrintDialogActionType.CurrentPageNumberChanged));
            }
        }

        [Fact]
        public void LayoutChangesTurnScaleAndFitThePages()
        {
            using (var host = new ReportHost(ReportHost.ListReport(120)).Open())
            {
                host.Control.PrintLandscape();
                host.Control.CreatePrintDocument();
                Assert.Equal(5, host.Last(PrintDialogActionType.TotalPageNumberChanged));
                host.Control.PrintPortrait();
                // Landscape gives 5 pages; back in portrait, scale 50 fits the 120 rows on 2 pages
                // and ScaleChanged reports 50.
                host.Control.ScaleChange(50);
                host.Control.CalMaxPageWidth();
                host.Control.CreatePrintDocument();
                Assert.Equal(2, host.Last(PrintDialogActionType.TotalPageNumberChanged));
                Assert.Equal(50f, host.Actions.Last(a => a.CommandId == PrintDialogActionType.ScaleChanged).ScaleValue);
                // FitTo(2) brings the scale back to 100 and CalMaxPageWidth to 10; FitTo(-1) and
                // DefaultFitTo(0) are then expected to give the same width as each other.
                host.Control.FitTo(2);
                host.Control.CreatePrintDocument();
                Assert.Equal(100f, host.Actions.Last(a => a.CommandId == PrintDialogActionType.ScaleChanged).ScaleValue);
                Assert.Equal(10, host.Control.CalMaxPageWidth());
                host.Control.FitTo(-1);
                int fitToOff = host.Control.CalMaxPageWidth();
                host.Control.DefaultFitTo(0);
                Assert.Equal(host.Control.CalMaxPageWidth(), fitToOff);
            }
        }

        [Fact]
        public void MarginsPaperAndSizeAreKept()
        {
            using (var host = new ReportHost(ReportHost.ListReport(5)).Open())
            {
                host.Control.SetMargins(50, 60, 70, 80);
                host.Control.RetrivePageMargins();
                PrintDialogActionEventArgs margins = host.Actions.Last(a => a.CommandId == PrintDialogActionType.SetPageMargins);
                Assert.Equal(new[] { 50, 60, 70, 80 }, new[] { margins.DataInfo1, margins.DataInfo2, margins.DataInfo3, margins.DataInfo4 });
                int paper = 0;
                host.Control.SetPageType(1);
                host.Control.RetrivePageType(ref paper);
                Assert.Equal(1, paper);
                // An unsupported page type such as 65535 leaves paper type 9, the same value an
                // unknown printer leaves.
                host.Control.SetPageType(65535);
                host.Control.RetrivePageType(ref paper);
                Assert.Equal(9, paper);
                // Each nesting level is 5 units smaller: for a 600 by 500 request the control is
                // 595 by 495 and its printControl is 590 by 490.
                host.Control.ResizeDialog(600, 500);
                Assert.Equal(new Size(595, 495), host.Control.Size);
                Assert.Equal(new Size(590, 490), host.Control.printControl.Size);
            }
        }

        [Fact]
        public void PageSetupDialogAppliesWhatTheUserChose()
        {
            using (var host = new ReportHost(ReportHost.ListReport(5)).Open())
            {
                ReportHost.AnswerNextDialog(dialog =>
                {
                    ReportHost.Controls(dialog).OfType<RadioButton>().First(r => r.Name == "radio_landscape").Checked = true;
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                bool landscape = false;
                Assert.True(host.Control.OpenPageSetupDlg("PDF", ref landscape));
                Assert.True(landscape);
            }
        }

        [Fact]
        public void AGraphSectionAsksTheHostAndItsBitmapReplacesTheRows()
        {
            string graph = "<GraphData><GraphReportName>Ausgaben</GraphReportName><GraphHandle>4711</GraphHandle></GraphData>";
            using (var host = new ReportHost(ReportHost.ListReport(20, "", graph)))
            {
                int asked = 0;
                // The handler is set before Open because the graph request is raised while the
                // document is built. DataInfo2 carries the GraphHandle 4711, and the host answers
                // with an HBITMAP through SetGraphBitmap. The bitmap then takes the place of the
                // data rows, while the column header line remains.
                host.OnAction = e =>
                {
                    if (e.CommandId == PrintDialogActionType.SetGraphImage)
                    {
                        asked = e.DataInfo2;
                        host.Control.SetGraphBitmap(new Bitmap(300, 200).GetHbitmap());
                    }
                };
                host.Open();
                Assert.Equal(4711, asked);
                string[] text = host.ExportedText();
                Assert.Contains("Datum\tEmpfänger\tBetrag", text);
                Assert.DoesNotContain(text, l => l.Contains("Empfänger 1"));
            }
        }
    }
}
