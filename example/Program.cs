using System;
using System.IO;
using System.Windows.Forms;

namespace Tallatix.Garmevo.DotNetControls.Example
{
    /// <summary>
    /// Shows a list report in a PrintingCtrl: Example.exe report.xml [headerfooter.xml]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var form = new Form { Text = "Bericht", Width = 820, Height = 1000 };
            var printing = new PrintingCtrl { Dock = DockStyle.Fill };
            printing.OnActionEvent += (sender, e) =>
            {
                if (e.CommandId == PrintDialogActionType.GetPrintPreviewData)
                {
                    e.PrintPreviewInfo = File.ReadAllText(args[0]);
                }
            };
            form.Controls.Add(printing);
            form.Load += (sender, e) =>
            {
                printing.InitializeDocument(PrintType.ListView);
                printing.OpenDocument(PrintType.ListView, true);
                if (args.Length > 1)
                {
                    printing.SetHeaderFooter(File.ReadAllText(args[1]));
                    printing.CreatePrintDocument();
                }
                printing.ResizeDialog(form.ClientSize.Width, form.ClientSize.Height);
            };
            form.Resize += (sender, e) => printing.ResizeDialog(form.ClientSize.Width, form.ClientSize.Height);
            Application.Run(form);
        }
    }
}
