using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Tallatix.Garmevo.DotNetControls;
using Xunit;

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    public class DirectExportingTests
    {
        private const string Font = "<FontInfo><FontName>Arial</FontName><FontSize>9</FontSize><FontColor>Black</FontColor><FontStyle>Normal</FontStyle></FontInfo>";

        private static readonly string Document =
            "<Steuerformular><FormatData>" + Font + "<RowHeight>16</RowHeight></FormatData>" +
            "<ReportHeader><FormatData>" + Font + "</FormatData><HdrRow><LeftText>Anlage KAP</LeftText><CenterText>2026</CenterText><RightText>Max Mustermann</RightText></HdrRow></ReportHeader>" +
            "<PageHeader><FormatData>" + Font + "</FormatData><HdrRow><Cells><Cell><CellData>Steuernummer 12/345/67890</CellData></Cell><Cell><CellData>x</CellData><FormatData>1</FormatData></Cell></Cells></HdrRow></PageHeader>" +
            "<ColumnHeader><HdrRow><ColmnHdrFormat>" + Font + "</ColmnHdrFormat><Columns>" +
            "<Col><ColumnData>Zeile</ColumnData><ColumnFormat><Width>1</Width><Alignment>Left</Alignment></ColumnFormat></Col>" +
            "<Col><ColumnData>Bezeichnung</ColumnData><ColumnFormat><Width>4</Width><Alignment>Left</Alignment></ColumnFormat></Col>" +
            "<Col><ColumnData>Betrag</ColumnData><ColumnFormat><Width>2</Width><Alignment>Right</Alignment></ColumnFormat></Col>" +
            "</Columns></HdrRow></ColumnHeader><Rows>" +
            "<Row><Cells><Cell><CellData>7</CellData></Cell><Cell><CellData>Kapitalerträge</CellData></Cell><Cell><CellData>1.234,56</CellData></Cell></Cells></Row>" +
            "<Row><Cells><Cell><CellData>12</CellData></Cell><Cell><CellData>Sparer-Pauschbetrag</CellData></Cell><Cell><CellData>1.000,00</CellData></Cell></Cells></Row>" +
            "</Rows><ReportFooter><FtrRow><FormatData><TextHorzAlignment>Left</TextHorzAlignment></FormatData><FtrRowText>Erstellt mit Garmevo</FtrRowText></FtrRow></ReportFooter></Steuerformular>";

        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "direct-" + Guid.NewGuid());

        private static string[] Fields(string file) =>
            File.ReadAllLines(file).Select(l => string.Join(";", l.Split('\t').Select(f => f.Trim()).Where(f => f != ""))).ToArray();

        [Fact]
        public void ExportDocumentWritesTheTaxFormInOrder()
        {
            Directory.CreateDirectory(Folder);
            string file = Path.Combine(Folder, "anlage.pdf");
            using (var exporting = new DirectExporting())
            {
                Assert.True(exporting.ExportDocument(Document, (int)ExportType.Pdf, false, file));
            }
            Assert.Equal(new[]
            {
                "Anlage KAP;2026;Max Mustermann", "Steuernummer 12/345/67890;1 von 1", "Zeile;Bezeichnung;Betrag",
                "7;Kapitalerträge;1.234,56", "12;Sparer-Pauschbetrag;1.000,00", "Erstellt mit Garmevo"
            }, Fields(file));
        }

        [Fact]
        public void EachFormatIsWrittenToTheGivenFileWithoutADialog()
        {
            Directory.CreateDirectory(Folder);
            var formats = new Dictionary<ExportType, string> { { ExportType.Csv, "csv" }, { ExportType.Excel, "xls" }, { ExportType.Excel_X, "xlsx" }, { ExportType.Rtf, "rtf" }, { ExportType.Text, "txt" }, { ExportType.Img, "bmp" } };
            foreach (var format in formats)
            {
                string file = Path.Combine(Folder, "formular." + format.Value);
                using (var exporting = new DirectExporting())
                {
                    Assert.True(exporting.ExportDocument(Document, (int)format.Key, false, file));
                }
                Assert.True(new FileInfo(file).Length > 0);
                if (format.Key != ExportType.Img)
                {
                    Assert.Contains("Sparer-Pauschbetrag", File.ReadAllText(file));
                }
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
                ReportHost.SaveAs(file);
                Assert.True(exporting.ExportDocument(Document, (int)ExportType.Rtf, false, ""));
            }
            Assert.Contains("Erstellt mit Garmevo", Fields(file));
        }

        [Fact]
        public void NoXmlOrBrokenXmlExportsNothing()
        {
            var logged = new List<string>();
            Logger.errorReporting = (text, level) => logged.Add(text);
            string file = Path.Combine(Folder, "nichts.pdf");
            using (var exporting = new DirectExporting())
            {
                Assert.False(exporting.ExportDocument("", (int)ExportType.Pdf, false, file));
                Assert.False(exporting.ExportDocument("<Steuerformular><Rows>", (int)ExportType.Pdf, false, file));
            }
            Logger.errorReporting = null;
            Assert.False(File.Exists(file));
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
                PrintingBaseClass.SetMaxCellCountInRow(246);
                ReportHost.AnswerNextDialog(box =>
                {
                    caption = box.Text;
                    box.Close();
                });
                exporting.ExportDocument(Document, (int)ExportType.Excel, false, file);
            }
            Assert.Equal("Fehler: ", caption);
            Assert.False(File.Exists(file));
            Assert.Equal(0, PrintingBaseClass.RetrieveMaxCellCountInRow());
        }
    }
}
