using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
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
                OnAction(e);
            };
            Form.Show();
        }

        /// <summary>The host's first steps: initialize and open the list report.</summary>
        public ReportHost Open()
        {
            Control.InitializeDocument(PrintType.ListView);
            Control.OpenDocument(PrintType.ListView, true);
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
