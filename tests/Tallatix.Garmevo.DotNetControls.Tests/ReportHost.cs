using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using Tallatix.Garmevo.DotNetControls;

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    /// <summary>A host program as a user of the library writes it: a Form with a PrintingCtrl.</summary>
    public sealed class ReportHost : IDisposable
    {
        public readonly Form Form = new Form { Width = 800, Height = 1000 };
        public readonly PrintingCtrl Control = new PrintingCtrl();
        public readonly List<PrintDialogActionEventArgs> Actions = new List<PrintDialogActionEventArgs>();
        public readonly List<string> Logged = new List<string>();
        public string ReportXml;
        public Action<PrintDialogActionEventArgs> OnAction = e => { };

        public ReportHost(string reportXml)
        {
            ReportXml = reportXml;
            Logger.errorReporting = (text, level) => Logged.Add(text);
            Form.Controls.Add(Control);
            Control.OnActionEvent += (sender, e) =>
            {
                Actions.Add(e);
                if (e.CommandId == PrintDialogActionType.GetPrintPreviewData)
                {
                    e.PrintPreviewInfo = ReportXml;
                }
                if (e.CommandId == PrintDialogActionType.GetIconBitmap)
                {
                    e.HandleBitmap = new Bitmap(9, 9).GetHbitmap();
                }
                OnAction(e);
            };
            Form.Show();
        }

        /// <summary>The host's first steps: initialize and open the list report.</summary>
        public ReportHost Open(PrintType type = PrintType.ListView)
        {
            Control.InitializeDocument(type);
            Control.OpenDocument(type, true);
            Application.DoEvents();
            return this;
        }

        public int Last(PrintDialogActionType type) => Actions.Last(a => a.CommandId == type).DataInfo1;

        /// <summary>The report's text as the control writes it to a pdf file (straight, no dialog).</summary>
        public string[] ExportedText()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            Control.ExportToFile((int)ExportType.Pdf, false, file, "");
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            File.Delete(file);
            return lines;
        }

        /// <summary>The text bricks of the document as it is now, with their places on the pages.</summary>
        public List<TextBrick> TextBricks() =>
            Control.printControl.PrintingSystem.Pages.Cast<Page>().SelectMany(page => page.Cast<Brick>()).OfType<TextBrick>().ToList();

        private static string Cells(params string[] texts) =>
            "<Cells>" + string.Concat(texts.Select(text => "<Cell><CellData>" + text + "</CellData></Cell>")) + "</Cells>";

        /// <summary>A statement on four columns 100 wide: a hidden title and a two-area report header
        /// row, a group row, a parent row with a tree marker and two children merged into its
        /// second cell in Excel, an amount with a rule above and below, a total row (left area 100, right area 100 aligned right) and a column footer; no
        /// ExtraInfo section.</summary>
        public static readonly string Statement =
            "<Report><PageHeader><Row><RowType>1</RowType><PrintRow>0</PrintRow><CenterText>Umsatzliste</CenterText></Row>" +
            "<Row><RowType>0</RowType><PrintRow>1</PrintRow><LeftText>Konto 4711</LeftText><RightText>Stand 31.12.</RightText></Row></PageHeader>" +
            "<ListInfo><FormatData><DefRowHeight>18</DefRowHeight><HdrHeight>20</HdrHeight><IndentWidth>20</IndentWidth><MaxIndentLevel>3</MaxIndentLevel><DisplayColID>0</DisplayColID>" +
            "<TotalRowInfo><LeftAreaWidth>100</LeftAreaWidth><LeftAlignment>0</LeftAlignment><LeftTextAlignment>0</LeftTextAlignment><RightAreaWidth>100</RightAreaWidth><RightAlignment>2</RightAlignment><RightTextAlignment>2</RightTextAlignment></TotalRowInfo>" +
            "</FormatData><Columns>" +
            string.Concat(new[] { "Kategorie", "Text", "Info", "Betrag" }.Select((column, i) => "<Col><Width>96</Width><UseInExcelOnly>0</UseInExcelOnly><HideColInFlatView>0</HideColInFlatView><ColData>" + column + "</ColData><FooterData>" + (i == 0 ? "Summe" : i == 3 ? "1.000,00" : "") + "</FooterData></Col>")) +
            "</Columns></ListInfo><ListviewData><Rows>" +
            "<Row><FormatData><IndentLevel>2</IndentLevel><GroupRow>1</GroupRow></FormatData>" + Cells("Gruppe Lebensmittel", "", "", "5,00") + "</Row>" +
            "<Row><FormatData><IndentLevel>1</IndentLevel><RowType>1</RowType><NoChildRow>2</NoChildRow><Color>9</Color><RowBkColor>12632256</RowBkColor><RowHeight>30</RowHeight></FormatData>" +
            "<Cells><Cell><CellData>Miete</CellData><Format><TreeIcon>31</TreeIcon></Format></Cell><Cell><CellData>Monate: </CellData><Format><CellType>1</CellType></Format></Cell><Cell><CellData></CellData></Cell>" +
            "<Cell><CellData>900,00</CellData><Format><CellBorders>1</CellBorders><CellBorderTopStyle>0</CellBorderTopStyle><CellBorderBtmStyle>1</CellBorderBtmStyle></Format></Cell></Cells></Row>" +
            "<Row><FormatData><IndentLevel>1</IndentLevel><RowType>2</RowType></FormatData>" + Cells("Januar") + "</Row>" +
            "<Row><FormatData><IndentLevel>1</IndentLevel><RowType>2</RowType></FormatData>" + Cells("Februar") + "</Row>" +
            "<Row><FormatData><IndentLevel>1</IndentLevel><TotalRow>1</TotalRow></FormatData>" + Cells("Summe", "", "1,00", "") + "</Row>" +
            "</Rows></ListviewData></Report>";

        /// <summary>A list report: three columns, a title and the given number of rows.</summary>
        public static string ListReport(int rows, string title = "Kontoumsätze", string extra = "", int wideColumns = 0)
        {
            var xml = new StringBuilder("<Report><PageHeader><Row><RowType>1</RowType><PrintRow>1</PrintRow><CenterText>" + title + "</CenterText></Row></PageHeader>");
            xml.Append("<ListInfo><FormatData><DefRowHeight>18</DefRowHeight><HdrHeight>20</HdrHeight><Currency>EUR</Currency></FormatData><Columns>");
            foreach (string column in new[] { "Datum", "Empfänger", "Betrag" }.Concat(Enumerable.Range(1, wideColumns).Select(i => "S" + i)))
            {
                xml.Append("<Col><Width>200</Width><UseInExcelOnly>0</UseInExcelOnly><HideColInFlatView>0</HideColInFlatView><ColData>" + column + "</ColData></Col>");
            }
            xml.Append("</Columns></ListInfo><ListviewData><Rows>");
            for (int i = 1; i <= rows; i++)
            {
                xml.Append("<Row><FormatData><IndentLevel>1</IndentLevel></FormatData><Cells><Cell><CellData>" + i + ".12.2026</CellData></Cell><Cell><CellData>Empfänger " + i + "</CellData></Cell><Cell><CellData>" + i + ",00</CellData></Cell>" + string.Concat(Enumerable.Repeat("<Cell><CellData>x</CellData></Cell>", wideColumns)) + "</Cells></Row>");
            }
            xml.Append("</Rows></ListviewData>" + extra + "<ExtraInfo><ExtraRow>Ende des Berichts</ExtraRow></ExtraInfo></Report>");
            return xml.ToString();
        }

        /// <summary>Does what a user does in the next modal window that opens (a dialog or a message box).</summary>
        public static void AnswerNextDialog(Action<Form> answer)
        {
            var timer = new Timer { Interval = 100 };
            Answering.Add(timer);
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog != null)
                {
                    timer.Dispose();
                    answer(dialog);
                }
            };
            timer.Start();
        }

        private static readonly List<Timer> Answering = new List<Timer>();

        /// <summary>Types the file name into the save dialog and saves; then closes the box that
        /// says that the file cannot be opened here, if one comes.</summary>
        public static void SaveAs(string file) => AnswerNextDialog(dialog =>
        {
            Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            ((Button)dialog.AcceptButton).PerformClick();
            AnswerNextDialog(box => box.Close());
        });

        public static IEnumerable<Control> Controls(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        public void Dispose()
        {
            Logger.errorReporting = null;
            Answering.ForEach(timer => timer.Dispose());
            Answering.Clear();
            Form.Close();
            Form.Dispose();
        }
    }
}
