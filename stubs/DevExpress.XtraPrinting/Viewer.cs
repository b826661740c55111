// Stand-in for DevExpress XtraPrinting (a printing and preview engine, not rebuilt here):
// the viewer that paints the selected page, its commands, and the preview window.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Control;
using DevExpress.XtraPrinting.Drawing;

namespace DevExpress.XtraPrinting
{
    /// <summary>Draws one page in paper pixels, as the viewer, the image export and printing show it.</summary>
    internal static class PageRenderer
    {
        internal static void Draw(Graphics graphics, PrintingSystem printingSystem, int index)
        {
            XtraPageSettings settings = printingSystem.PageSettings;
            Page page = printingSystem.Pages.Items[index];
            var paper = new RectangleF(0, 0, XtraPageSettings.ToPixels(settings.PaperSize.Width), XtraPageSettings.ToPixels(settings.PaperSize.Height));
            graphics.FillRectangle(Brushes.White, paper);
            foreach (Brick brick in page.Bricks.Where(b => b.Marginal))
            {
                DrawBrick(graphics, brick, page.Number, printingSystem.Pages.Count);
            }
            var state = graphics.Save();
            graphics.TranslateTransform(XtraPageSettings.ToPixels(settings.LeftMargin), XtraPageSettings.ToPixels(settings.TopMargin));
            graphics.ScaleTransform(printingSystem.Document.ScaleFactor, printingSystem.Document.ScaleFactor);
            foreach (Brick brick in page.Bricks.Where(b => !b.Marginal))
            {
                DrawBrick(graphics, brick, page.Number, printingSystem.Pages.Count);
            }
            graphics.Restore(state);
            Watermark watermark = printingSystem.Watermark;
            if (!string.IsNullOrEmpty(watermark.Text))
            {
                using (var brush = new SolidBrush(Color.FromArgb(255 - watermark.TextTransparency, watermark.ForeColor)))
                using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    graphics.DrawString(watermark.Text, (Font)watermark.Font, brush, paper, format);
                }
            }
        }

        private static void DrawBrick(Graphics graphics, Brick brick, int pageNumber, int pageCount)
        {
            RectangleF rect = brick.Rect;
            var visual = brick as VisualBrick;
            // White needs no paint on white paper (and Mono's printing graphics misplaces fills).
            if (visual != null && visual.BackColor.A != 0 && visual.BackColor.ToArgb() != Color.White.ToArgb())
            {
                using (var back = new SolidBrush(visual.BackColor))
                {
                    graphics.FillRectangle(back, rect);
                }
            }
            var text = brick as TextBrick;
            if (text != null)
            {
                using (var fore = new SolidBrush(text.ForeColor))
                // NoClip: Mono's printing graphics keeps the clip of a laid-out string for the next ones.
                using (var format = new StringFormat(text.StringFormat.FormatFlags | StringFormatFlags.NoClip) { Trimming = text.StringFormat.Trimming })
                {
                    format.Alignment = text.HorzAlignment == HorzAlignment.Center ? StringAlignment.Center
                        : text.HorzAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
                    format.LineAlignment = text.VertAlignment == VertAlignment.Center ? StringAlignment.Center
                        : text.VertAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Near;
                    graphics.DrawString(text.Shown(pageNumber, pageCount), (Font)text.Font ?? SystemFonts.DefaultFont, fore, rect, format);
                }
            }
            var image = brick as ImageBrick;
            if (image?.Image != null)
            {
                graphics.DrawImage(image.Image, rect.X + (rect.Width - image.Image.Width) / 2, rect.Y + (rect.Height - image.Image.Height) / 2, image.Image.Width, image.Image.Height);
            }
            var line = brick as LineBrick;
            if (line != null)
            {
                using (var pen = new Pen(line.BorderColor, line.LineWidth))
                {
                    graphics.DrawLine(pen, rect.Left, rect.Top, line.LineDirection == XtraReports.UI.LineDirection.Vertical ? rect.Left : rect.Right, line.LineDirection == XtraReports.UI.LineDirection.Vertical ? rect.Bottom : rect.Top);
                }
            }
            if (visual != null && visual.Sides != BorderSide.None)
            {
                using (var pen = new Pen(visual.BorderColor, visual.BorderWidth))
                {
                    if ((visual.Sides & BorderSide.Left) != 0) graphics.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
                    if ((visual.Sides & BorderSide.Top) != 0) graphics.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                    if ((visual.Sides & BorderSide.Right) != 0) graphics.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
                    if ((visual.Sides & BorderSide.Bottom) != 0) graphics.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                }
            }
        }
    }
}

namespace DevExpress.XtraPrinting.Control
{
    public class PrintControl : System.Windows.Forms.Control, IPrintControl
    {
        private PrintingSystem printingSystem;

        public PrintingSystem PrintingSystem
        {
            get => printingSystem;
            set
            {
                if (printingSystem != null)
                {
                    printingSystem.DocumentChanged -= OnDocumentChanged;
                }
                printingSystem = value;
                printingSystem.DocumentChanged += OnDocumentChanged;
            }
        }

        private void OnDocumentChanged(object sender, EventArgs e) => Invalidate();

        /// <summary>Offers the command to the added handlers first; what none handles runs here.</summary>
        public void ExecCommand(PrintingSystemCommand command)
        {
            foreach (ICommandHandler handler in PrintingSystem.CommandHandlers.ToList())
            {
                bool handled = false;
                if (handler.CanHandleCommand(command, this))
                {
                    handler.HandleCommand(command, new object[0], this, ref handled);
                    if (handled)
                    {
                        return;
                    }
                }
            }
            OnCommand(command);
        }

        /// <summary>
        /// Only PrintDirect and ExportXlsx do anything in this stub, and every other command, such
        /// as Print, PageSetup, Save or the other exports, is ignored, unlike DevExpress, whose
        /// print control carries these commands out.
        /// </summary>
        protected virtual void OnCommand(PrintingSystemCommand command)
        {
            switch (command)
            {
                case PrintingSystemCommand.PrintDirect:
                    PrintingSystem.Print();
                    break;
                case PrintingSystemCommand.ExportXlsx:
                    using (var dialog = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" })
                    {
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            PrintingSystem.ExportToXlsx(dialog.FileName);
                        }
                    }
                    break;
            }
        }
    }
}

namespace DevExpress.XtraPrinting.Preview
{
    public class DocumentViewer : PrintControl
    {
        private int selectedPageIndex;

        public DocumentViewer()
        {
            DoubleBuffered = true;
        }

        public event EventHandler SelectedPageChanged;

        public bool IsMetric { get; set; }

        public int SelectedPageIndex
        {
            get => selectedPageIndex;
            set
            {
                int index = Math.Max(0, Math.Min(value, (PrintingSystem?.Pages.Count ?? 1) - 1));
                if (index != selectedPageIndex)
                {
                    selectedPageIndex = index;
                    Invalidate();
                    SelectedPageChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnCommand(PrintingSystemCommand command)
        {
            switch (command)
            {
                case PrintingSystemCommand.FirstPage: SelectedPageIndex = 0; break;
                case PrintingSystemCommand.LastPage: SelectedPageIndex = PrintingSystem.Pages.Count - 1; break;
                case PrintingSystemCommand.NextPage: SelectedPageIndex++; break;
                case PrintingSystemCommand.PrevPage: SelectedPageIndex--; break;
                default: base.OnCommand(command); break;
            }
        }

        /// <summary>Paints the selected page at the control's width.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // This stub paints only the selected page, fitted to the control's width with a 10
            // pixel margin and with no scrolling, zoom or multi-page view, unlike the DevExpress
            // document viewer, which offers these.
            e.Graphics.Clear(Color.Gray);
            if (PrintingSystem == null || selectedPageIndex >= PrintingSystem.Pages.Count)
            {
                return;
            }
            float zoom = Math.Max(0.05f, (Width - 20) / XtraPageSettings.ToPixels(PrintingSystem.PageSettings.PaperSize.Width));
            e.Graphics.TranslateTransform(10, 10);
            e.Graphics.ScaleTransform(zoom, zoom);
            PageRenderer.Draw(e.Graphics, PrintingSystem, selectedPageIndex);
        }
    }

    /// <summary>The preview window: a viewer of the same printing system and a toolbar of commands.</summary>
    public class PrintPreviewFormEx : Form
    {
        private static readonly PrintingSystemCommand[] Commands =
        {
            PrintingSystemCommand.PageSetup, PrintingSystemCommand.Print, PrintingSystemCommand.Save,
            PrintingSystemCommand.ExportXls, PrintingSystemCommand.ExportCsv, PrintingSystemCommand.ExportTxt,
            PrintingSystemCommand.ExportRtf, PrintingSystemCommand.ExportPdf, PrintingSystemCommand.ExportGraphic
        };

        internal PrintPreviewFormEx(PrintingSystem printingSystem)
        {
            // This stub's preview window is a plain ToolStrip with one button per command in
            // Commands, each named after its command, unlike the DevExpress preview form, whose
            // bars hold its full set of print, navigation and zoom commands.
            var viewer = new DocumentViewer { PrintingSystem = printingSystem, Dock = DockStyle.Fill };
            var toolStrip = new ToolStrip();
            foreach (PrintingSystemCommand command in Commands)
            {
                toolStrip.Items.Add(new ToolStripButton(command.ToString(), null, (sender, e) => viewer.ExecCommand(command)) { Name = command.ToString() });
            }
            Controls.Add(viewer);
            Controls.Add(toolStrip);
            Size = new Size(700, 900);
            Text = "Vorschau";
        }

        public bool SaveState { get; set; }
    }
}
