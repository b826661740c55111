// Stand-in for DevExpress XtraPrinting (a printing and preview engine, not rebuilt here):
// fonts, image formats, margins, paper kinds and the small utility types its callers use.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace DevExpress.Drawing
{
    public class DXFont
    {
        private Font font;

        public DXFont(string name, float size, FontStyle style)
        {
            Name = name;
            Size = size;
            Style = style;
        }

        public string Name { get; }
        public float Size { get; }
        public FontStyle Style { get; }
        public bool Bold => (Style & FontStyle.Bold) != 0;
        public bool Italic => (Style & FontStyle.Italic) != 0;
        public bool Strikeout => (Style & FontStyle.Strikeout) != 0;
        public bool Underline => (Style & FontStyle.Underline) != 0;

        public static implicit operator DXFont(Font font) =>
            font == null ? null : new DXFont(font.Name, font.SizeInPoints, font.Style) { font = font };

        public static explicit operator Font(DXFont font) =>
            font == null ? null : font.font ?? (font.font = new Font(font.Name, font.Size, font.Style));
    }

    public class DXImageFormat
    {
        internal ImageFormat Format;

        public static explicit operator DXImageFormat(ImageFormat format) => new DXImageFormat { Format = format };
    }

    public class DXMargins
    {
        public DXMargins(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }

        public static explicit operator DXMargins(Margins margins) =>
            new DXMargins(margins.Left, margins.Right, margins.Top, margins.Bottom);
    }
}

namespace DevExpress.Drawing.Printing
{
    /// <summary>Values as System.Drawing.Printing.PaperKind.</summary>
    public enum DXPaperKind
    {
        Custom = 0,
        A4 = 9
    }
}

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Default, Top, Center, Bottom }

    public enum DefaultBoolean { True, False }

    public class Images
    {
        private readonly List<Image> list = new List<Image>();

        public int Count => list.Count;

        public Image this[int index] => list[index];

        public int Add(Image image)
        {
            list.Add(image);
            return list.Count - 1;
        }

        public void Insert(int index, Image image) => list.Insert(index, image);

        public void RemoveAt(int index) => list.RemoveAt(index);

        public void Clear() => list.Clear();
    }

    public class ImageCollectionStreamer
    {
    }
}

namespace DevExpress.XtraReports.UI
{
    public enum LineDirection { Horizontal, Vertical }
}

namespace DevExpress.XtraPrinting.Native
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.XtraPrintingLinks
{
    internal static class NamespaceMarker
    {
    }
}
