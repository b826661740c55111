// Stand-in for DevExpress XtraPrinting (a printing and preview engine, not rebuilt here):
// the printing system, its page settings, the link that builds a document area by area, the
// pages and page breaks, and the exports, which write the document's text row by row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Preview;

namespace DevExpress.XtraPrinting
{
    public enum PrintingSystemCommand
    {
        PageSetup, Print, PrintDirect, Save, ZoomPageWidth, FirstPage, LastPage, NextPage, PrevPage,
        ExportXls, ExportXlsx, ExportCsv, ExportTxt, ExportRtf, ExportPdf, ExportGraphic, ShowOptionsPdf, ShowOptionsImage
    }

    public enum CommandVisibility { None, All }

    public enum SaveMode { UsingSaveFileDialog }

    public enum PdfJpegImageQuality { Medium }

    public enum TextExportMode { Value }

    public enum VerticalContentSplitting { Smart }

    public enum MarginSide { Left, Right, Top, Bottom }

    public interface IPrintControl
    {
    }

    public interface ICommandHandler
    {
        bool CanHandleCommand(PrintingSystemCommand command, IPrintControl printControl);

        void HandleCommand(PrintingSystemCommand command, object[] args, IPrintControl printControl, ref bool handled);
    }

    public class PrintDocumentEventArgs : EventArgs
    {
        public PrintDocumentEventArgs(PrintDocument printDocument)
        {
            PrintDocument = printDocument;
        }

        public PrintDocument PrintDocument { get; }
    }

    public delegate void PrintDocumentEventHandler(object sender, PrintDocumentEventArgs e);

    public class MarginsChangeEventArgs : EventArgs
    {
        public MarginsChangeEventArgs(MarginSide side, float value)
        {
            Side = side;
            Value = value;
        }

        public MarginSide Side { get; }
        public float Value { get; }
    }

    public delegate void MarginsChangeEventHandler(object sender, MarginsChangeEventArgs e);

    public class ExportOptions
    {
        public class PrintPreviewOptions { public SaveMode SaveMode { get; set; } }
        public class TextOptions { public Encoding Encoding { get; set; } = Encoding.UTF8; public string Separator { get; set; } = "\t"; public bool QuoteStringsWithSeparators { get; set; } }
        public class CsvOptions { public Encoding Encoding { get; set; } = Encoding.UTF8; public string Separator { get; set; } = ","; }
        public class ImageOptions { public DXImageFormat Format { get; set; } = (DXImageFormat)ImageFormat.Png; }
        public class XlsOptions { public bool ShowGridLines { get; set; } public TextExportMode TextExportMode { get; set; } }
        public class PdfOptions { public bool Compressed { get; set; } public PdfJpegImageQuality ImageQuality { get; set; } }

        public PrintPreviewOptions PrintPreview { get; private set; } = new PrintPreviewOptions();
        public TextOptions Text { get; private set; } = new TextOptions();
        public CsvOptions Csv { get; private set; } = new CsvOptions();
        public ImageOptions Image { get; private set; } = new ImageOptions();
        public XlsOptions Xls { get; private set; } = new XlsOptions();
        public XlsOptions Xlsx { get; private set; } = new XlsOptions();
        public PdfOptions Pdf { get; private set; } = new PdfOptions();

        public void Assign(ExportOptions source)
        {
            PrintPreview = source.PrintPreview;
            Text = source.Text;
            Csv = source.Csv;
            Image = source.Image;
            Xls = source.Xls;
            Xlsx = source.Xlsx;
            Pdf = source.Pdf;
        }
    }

    /// <summary>Page size and margins in hundredths of an inch, as System.Drawing.Printing.</summary>
    public class XtraPageSettings
    {
        private readonly PrintingSystem printingSystem;
        private readonly int[] margins = { 100, 100, 100, 100 };
        private Size customSize;

        internal XtraPageSettings(PrintingSystem printingSystem)
        {
            this.printingSystem = printingSystem;
        }

        public DXPaperKind PaperKind { get; set; } = DXPaperKind.A4;
        public bool Landscape { get; set; }
        public int LeftMargin { get => margins[0]; set => SetMargin(MarginSide.Left, value); }
        public int RightMargin { get => margins[1]; set => SetMargin(MarginSide.Right, value); }
        public int TopMargin { get => margins[2]; set => SetMargin(MarginSide.Top, value); }
        public int BottomMargin { get => margins[3]; set => SetMargin(MarginSide.Bottom, value); }
        public DXMargins Margins => new DXMargins(LeftMargin, RightMargin, TopMargin, BottomMargin);
        public DXMargins MinMargins { get; private set; } = new DXMargins(25, 25, 25, 25);

        public void Assign(DXMargins pageMargins, DXMargins minMargins, DXPaperKind paperKind, Size customPaperSize, bool landscape)
        {
            MinMargins = minMargins;
            PaperKind = paperKind;
            customSize = customPaperSize;
            Landscape = landscape;
            LeftMargin = pageMargins.Left;
            RightMargin = pageMargins.Right;
            TopMargin = pageMargins.Top;
            BottomMargin = pageMargins.Bottom;
        }

        private void SetMargin(MarginSide side, int value)
        {
            if (margins[(int)side] != value)
            {
                margins[(int)side] = value;
                printingSystem.OnAfterMarginsChange(new MarginsChangeEventArgs(side, value));
            }
        }

        /// <summary>The paper in hundredths of an inch, turned for landscape.</summary>
        internal Size PaperSize
        {
            get
            {
                Size size;
                switch ((int)PaperKind)
                {
                    case 1: size = new Size(850, 1100); break;
                    case 5: size = new Size(850, 1400); break;
                    case 8: size = new Size(1169, 1654); break;
                    case 11: size = new Size(583, 827); break;
                    default:
                        size = PaperKind == DXPaperKind.Custom && customSize.Width > 0 ? customSize : new Size(827, 1169);
                        break;
                }
                return Landscape ? new Size(size.Height, size.Width) : size;
            }
        }

        internal static float ToPixels(float hundredths) => hundredths * 96f / 100f;

        internal SizeF ClientSize => new SizeF(ToPixels(PaperSize.Width - LeftMargin - RightMargin), ToPixels(PaperSize.Height - TopMargin - BottomMargin));
    }

    public class Page : IEnumerable
    {
        internal readonly List<Brick> Bricks = new List<Brick>();
        internal int Number;

        public IEnumerator GetEnumerator() => Bricks.GetEnumerator();
    }

    public class PageList : IEnumerable
    {
        internal readonly List<Page> Items = new List<Page>();

        public int Count => Items.Count;

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class Document : IDisposable
    {
        internal enum Area { ReportHeader, InnerPageHeader, DetailHeader, Detail, ReportFooter }

        private readonly PrintingSystem printingSystem;
        private int autoFitToPagesWidth;
        private float scaleFactor = 1;
        internal readonly Dictionary<Area, List<KeyValuePair<Brick, RectangleF>>> Areas = new Dictionary<Area, List<KeyValuePair<Brick, RectangleF>>>();
        internal Link Link;
        internal readonly PageList Pages = new PageList();

        internal Document(PrintingSystem printingSystem)
        {
            this.printingSystem = printingSystem;
        }

        public int AutoFitToPagesWidth
        {
            get => autoFitToPagesWidth;
            set
            {
                autoFitToPagesWidth = value;
                Paginate();
            }
        }

        public float ScaleFactor
        {
            get => scaleFactor;
            set
            {
                scaleFactor = value;
                Paginate();
            }
        }

        public void Dispose()
        {
            Areas.Clear();
            Pages.Items.Clear();
        }

        private Page page;
        private float cursor, contentTop, pageHeight;

        /// <summary>Lays the drawn areas out on pages, breaking where a row does not fit.</summary>
        internal void Paginate()
        {
            Pages.Items.Clear();
            if (Link == null)
            {
                return;
            }
            SizeF client = printingSystem.PageSettings.ClientSize;
            if (autoFitToPagesWidth > 0)
            {
                float widest = Areas.Values.SelectMany(a => a).Select(b => b.Value.Right).DefaultIfEmpty(0).Max();
                if (widest > 0)
                {
                    scaleFactor = Math.Min(1f, autoFitToPagesWidth * client.Width / widest);
                }
            }
            pageHeight = client.Height / scaleFactor;
            NewPage();
            foreach (Area area in Enum.GetValues(typeof(Area)))
            {
                Place(area, true);
            }
            foreach (Page each in Pages.Items)
            {
                AddMarginals(each);
            }
            printingSystem.OnDocumentChanged();
        }

        /// <summary>Starts a page; after the first, the inner page header and detail header come again.</summary>
        private void NewPage()
        {
            page = new Page { Number = Pages.Count + 1 };
            Pages.Items.Add(page);
            cursor = 0;
            if (Pages.Count > 1)
            {
                Place(Area.InnerPageHeader, false);
                Place(Area.DetailHeader, false);
            }
            contentTop = cursor;
        }

        /// <summary>Places an area's rows below the cursor; a row that does not fit starts a new page.</summary>
        private void Place(Area area, bool mayBreak)
        {
            List<KeyValuePair<Brick, RectangleF>> drawn;
            if (!Areas.TryGetValue(area, out drawn))
            {
                return;
            }
            float offset = cursor, bottom = cursor;
            foreach (var row in drawn.GroupBy(b => b.Value.Y).OrderBy(g => g.Key))
            {
                float top = offset + row.Key;
                float height = row.Max(b => b.Value.Bottom) - row.Key;
                if (mayBreak && top + height > pageHeight && top > contentTop)
                {
                    NewPage();
                    offset = cursor - row.Key;
                    top = bottom = cursor;
                }
                foreach (var brick in row)
                {
                    page.Bricks.Add(brick.Key.Clone(new RectangleF(brick.Value.X, top, brick.Value.Width, brick.Value.Height)));
                }
                bottom = Math.Max(bottom, top + height);
            }
            cursor = bottom;
        }

        /// <summary>Adds the page header and footer, in paper pixels, with their placeholders filled.</summary>
        private void AddMarginals(Page page)
        {
            var headerFooter = Link.PageHeaderFooter as PageHeaderFooter;
            if (headerFooter == null)
            {
                return;
            }
            XtraPageSettings settings = printingSystem.PageSettings;
            float left = XtraPageSettings.ToPixels(settings.LeftMargin);
            float width = XtraPageSettings.ToPixels(settings.PaperSize.Width - settings.LeftMargin - settings.RightMargin) / 3;
            float paperHeight = XtraPageSettings.ToPixels(settings.PaperSize.Height);
            var header = new RectangleF(left, XtraPageSettings.ToPixels(settings.MinMargins.Top), width, XtraPageSettings.ToPixels(settings.TopMargin - settings.MinMargins.Top));
            var footer = new RectangleF(left, paperHeight - XtraPageSettings.ToPixels(settings.BottomMargin), width, XtraPageSettings.ToPixels(settings.BottomMargin - settings.MinMargins.Bottom));
            AddMarginal(page, headerFooter.Header, header);
            AddMarginal(page, headerFooter.Footer, footer);
        }

        private void AddMarginal(Page page, PageArea area, RectangleF band)
        {
            HorzAlignment[] alignments = { HorzAlignment.Near, HorzAlignment.Center, HorzAlignment.Far };
            for (int i = 0; i < area.Content.Count && i < 3; i++)
            {
                var rect = new RectangleF(band.X + i * band.Width, band.Y, band.Width, band.Height);
                string text = area.Content[i]
                    .Replace("[Seite # von #]", page.Number + " von " + Pages.Count)
                    .Replace("[Seite #]", page.Number.ToString());
                foreach (Match match in Regex.Matches(text, @"\[Image (\d+)\]"))
                {
                    int index = int.Parse(match.Groups[1].Value);
                    if (index < Link.Images.Count)
                    {
                        page.Bricks.Add(new ImageBrick { Image = Link.Images[index], SizeMode = ImageSizeMode.CenterImage, Rect = rect, Marginal = true });
                    }
                }
                text = Regex.Replace(text, @"\[Image \d+\]", "");
                VertAlignment vertical = area.LineAlignment == BrickAlignment.Far ? VertAlignment.Bottom
                    : area.LineAlignment == BrickAlignment.Center ? VertAlignment.Center : VertAlignment.Top;
                page.Bricks.Add(new TextBrick { Text = text, Font = area.Font, HorzAlignment = alignments[i], VertAlignment = vertical, Rect = rect, Marginal = true });
            }
        }

        /// <summary>The text of each page, row by row: bricks of the same top, left to right.</summary>
        internal List<List<string>> TextRows()
        {
            var rows = new List<List<string>>();
            float top = XtraPageSettings.ToPixels(printingSystem.PageSettings.TopMargin);
            foreach (Page page in Pages.Items)
            {
                foreach (var row in page.Bricks.OfType<TextBrick>().GroupBy(b => (int)Math.Round(b.Marginal ? b.Rect.Y : top + b.Rect.Y * scaleFactor)).OrderBy(g => g.Key))
                {
                    List<string> texts = row.OrderBy(b => b.Rect.X).Select(b => b.Shown(page.Number, Pages.Count)).ToList();
                    if (texts.Any(t => !string.IsNullOrWhiteSpace(t)))
                    {
                        rows.Add(texts);
                    }
                }
            }
            return rows;
        }
    }

    public class PrintingSystemBase : Component
    {
        internal Document document;

        public void ClearContent()
        {
            document.Dispose();
        }
    }

    public class LinkCollection
    {
        private readonly PrintingSystem printingSystem;

        internal LinkCollection(PrintingSystem printingSystem)
        {
            this.printingSystem = printingSystem;
        }

        public void AddRange(object[] links)
        {
            foreach (Link link in links)
            {
                link.PrintingSystem = printingSystem;
            }
        }
    }

    public class PrintingSystem : PrintingSystemBase, ISupportInitialize
    {
        private readonly List<ICommandHandler> commandHandlers = new List<ICommandHandler>();
        private PrintPreviewFormEx previewForm;

        public PrintingSystem()
        {
            document = new Document(this);
            PageSettings = new XtraPageSettings(this);
            Graph = new BrickGraphics(this);
            Links = new LinkCollection(this);
        }

        public PrintingSystem(IContainer container) : this()
        {
            container.Add(this);
        }

        public event PrintDocumentEventHandler StartPrint;
        public event MarginsChangeEventHandler AfterMarginsChange;

        public LinkCollection Links { get; }
        public XtraPageSettings PageSettings { get; }
        public DXMargins PageMargins => PageSettings.Margins;
        public Document Document => document;
        public PageList Pages => document.Pages;
        public BrickGraphics Graph { get; }
        public ExportOptions ExportOptions { get; } = new ExportOptions();
        public Watermark Watermark { get; } = new Watermark();

        public PrintPreviewFormEx PreviewFormEx
        {
            get
            {
                if (previewForm == null || previewForm.IsDisposed)
                {
                    previewForm = new PrintPreviewFormEx(this);
                }
                return previewForm;
            }
        }

        internal IEnumerable<ICommandHandler> CommandHandlers => commandHandlers;

        internal event EventHandler DocumentChanged;

        internal void OnDocumentChanged() => DocumentChanged?.Invoke(this, EventArgs.Empty);

        internal void OnAfterMarginsChange(MarginsChangeEventArgs e) => AfterMarginsChange?.Invoke(this, e);

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void SetCommandVisibility(PrintingSystemCommand command, CommandVisibility visibility)
        {
        }

        public void SetCommandVisibility(PrintingSystemCommand[] commands, CommandVisibility visibility)
        {
        }

        public void AddCommandHandler(ICommandHandler handler) => commandHandlers.Add(handler);

        /// <summary>Prints the pages from the printer settings' FromPage to ToPage, as the viewer draws them.</summary>
        public void Print()
        {
            using (var printDocument = new PrintDocument())
            {
                StartPrint?.Invoke(this, new PrintDocumentEventArgs(printDocument));
                PrinterSettings printer = printDocument.PrinterSettings;
                printDocument.DefaultPageSettings.Landscape = PageSettings.Landscape;
                int page = Math.Max(1, printer.FromPage) - 1;
                int last = printer.ToPage > 0 ? Math.Min(printer.ToPage, Pages.Count) : Pages.Count;
                printDocument.PrintPage += (sender, e) =>
                {
                    // Mono draws on the printer in points, whatever unit the graphics names.
                    e.Graphics.ScaleTransform(72f / 96f, 72f / 96f);
                    PageRenderer.Draw(e.Graphics, this, page++);
                    e.HasMorePages = page < last;
                };
                if (page < last)
                {
                    printDocument.Print();
                }
            }
        }

        public void ExportToCsv(string path) => WriteRows(path, ExportOptions.Csv.Separator, ExportOptions.Csv.Encoding, false);

        public void ExportToText(string path) => WriteRows(path, ExportOptions.Text.Separator, ExportOptions.Text.Encoding, ExportOptions.Text.QuoteStringsWithSeparators);

        public void ExportToXls(string path) => WriteRows(path, "\t", Encoding.UTF8, false);

        public void ExportToXlsx(string path) => WriteRows(path, "\t", Encoding.UTF8, false);

        public void ExportToRtf(string path) => WriteRows(path, "\t", Encoding.UTF8, false);

        public void ExportToPdf(string path) => WriteRows(path, "\t", Encoding.UTF8, false);

        /// <summary>Draws the pages one below the other into one bitmap.</summary>
        public void ExportToImage(string path)
        {
            Size paper = PageSettings.PaperSize;
            int width = (int)XtraPageSettings.ToPixels(paper.Width), height = (int)XtraPageSettings.ToPixels(paper.Height);
            using (var bitmap = new Bitmap(width, Math.Max(1, height * Pages.Count)))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    graphics.ResetTransform();
                    graphics.TranslateTransform(0, i * height);
                    PageRenderer.Draw(graphics, this, i);
                }
                bitmap.Save(path, ExportOptions.Image.Format.Format);
            }
        }

        private void WriteRows(string path, string separator, Encoding encoding, bool quote)
        {
            var text = new StringBuilder();
            foreach (List<string> row in document.TextRows())
            {
                text.AppendLine(string.Join(separator, row.Select(t => quote && t.Contains(separator) ? "\"" + t + "\"" : t)));
            }
            File.WriteAllText(path, text.ToString(), encoding);
        }
    }

    public class Link : Component
    {
        public Link()
        {
        }

        public Link(IContainer container)
        {
            container.Add(this);
        }

        public event CreateAreaEventHandler CreateReportHeaderArea;
        public event CreateAreaEventHandler CreateInnerPageHeaderArea;
        public event CreateAreaEventHandler CreateDetailHeaderArea;
        public event CreateAreaEventHandler CreateDetailArea;
        public event CreateAreaEventHandler CreateReportFooterArea;

        public PrintingSystem PrintingSystem { get; set; }
        public object PageHeaderFooter { get; } = new PageHeaderFooter();
        public Images Images { get; } = new Images();
        public ImageCollectionStreamer ImageStream { get; set; }
        public DXMargins Margins { get; set; }
        public bool Landscape { get; set; }
        public DXPaperKind PaperKind { get; set; }
        public Size CustomPaperSize { get; set; }
        public VerticalContentSplitting VerticalContentSplitting { get; set; }

        public void CreateDocument(PrintingSystem printingSystem)
        {
            PrintingSystem = printingSystem;
            CreateDocument();
        }

        /// <summary>Raises the area events in order, each drawing below the one before.</summary>
        public void CreateDocument()
        {
            Document document = PrintingSystem.Document;
            document.Dispose();
            document.Link = this;
            Raise(document, Document.Area.ReportHeader, CreateReportHeaderArea);
            Raise(document, Document.Area.InnerPageHeader, CreateInnerPageHeaderArea);
            Raise(document, Document.Area.DetailHeader, CreateDetailHeaderArea);
            Raise(document, Document.Area.Detail, CreateDetailArea);
            Raise(document, Document.Area.ReportFooter, CreateReportFooterArea);
            document.Paginate();
        }

        private void Raise(Document document, Document.Area area, CreateAreaEventHandler handler)
        {
            BrickGraphics graph = PrintingSystem.Graph;
            graph.Drawn = new List<KeyValuePair<Brick, RectangleF>>();
            handler?.Invoke(this, new CreateAreaEventArgs(graph));
            document.Areas[area] = graph.Drawn;
        }

        public void ShowPreview()
        {
            PrintPreviewFormEx form = PrintingSystem.PreviewFormEx;
            form.Show();
            form.BringToFront();
        }
    }
}

namespace DevExpress.XtraPrinting.Drawing
{
    public enum DirectionMode { Horizontal, ForwardDiagonal, BackwardDiagonal, Vertical }

    public enum ImageViewMode { Clip, Stretch, Zoom }

    public class Watermark : IDisposable
    {
        public DXFont Font { get; set; } = new DXFont(FontFamily.GenericSansSerif.Name, 36, FontStyle.Regular);
        public Color ForeColor { get; set; } = Color.Red;
        public bool ShowBehind { get; set; } = true;
        public string PageRange { get; set; } = "";
        public string Text { get; set; } = "";
        public DirectionMode TextDirection { get; set; } = DirectionMode.ForwardDiagonal;
        public int TextTransparency { get; set; } = 50;
        public Image Image { get; set; }
        public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleCenter;
        public bool ImageTiling { get; set; }
        public int ImageTransparency { get; set; }
        public ImageViewMode ImageViewMode { get; set; }

        public void CopyFrom(Watermark source)
        {
            Font = source.Font;
            ForeColor = source.ForeColor;
            ShowBehind = source.ShowBehind;
            PageRange = source.PageRange;
            Text = source.Text;
            TextDirection = source.TextDirection;
            TextTransparency = source.TextTransparency;
            Image = source.Image;
            ImageAlign = source.ImageAlign;
            ImageTiling = source.ImageTiling;
            ImageTransparency = source.ImageTransparency;
            ImageViewMode = source.ImageViewMode;
        }

        private object[] Values() => new object[]
        {
            Font.Name, Font.Size, Font.Style, ForeColor.ToArgb(), ShowBehind, PageRange, Text, TextDirection,
            TextTransparency, Image, ImageAlign, ImageTiling, ImageTransparency, ImageViewMode
        };

        public override bool Equals(object obj) => obj is Watermark other && Values().SequenceEqual(other.Values());

        public override int GetHashCode() => Text.GetHashCode();

        public void Dispose()
        {
        }
    }
}
