/*
 * Lays out a printable report from an XML description by turning each section into DevExpress text
 * bricks drawn on a BrickGraphics surface. ProcessXmlData must run first: it stores the child node
 * list of each named section in fields, reads the default font, colour and row height, and totals
 * the column widths. Each Draw override then lays out one section, placing rows top to bottom from
 * y 0 and sizing each cell by measuring its text. The column header stores per-column widths and
 * alignments that the detail rows read by cell position, so rows follow the last column header
 * processed. All methods but the constructor catch and log exceptions with a resource message
 * prefix, so a failure ends the current step instead of propagating.
 */
using System;
using System.Collections;
using System.Resources;

using DevExpress.Utils;
using DevExpress.XtraPrinting;
using System.Xml;
using System.Reflection;
using System.Globalization;
using System.Xml.XPath;
using System.Drawing;

namespace Tallatix.Garmevo.DotNetControls
{
	/// <summary> 
	/// Summary description for OnlineAcctDoc.
	/// </summary>
	public class OnlineAcctDoc : PrintingBaseClass
	{
		#region OAD Data Structure
		/// <summary>
		/// Holds the format defaults shared by every section. The constructor,
		/// SaveDefaultInformation, CalColumnsTotalWidth and ProcessColumnHeader fill it. Because it
		/// is a struct held in a field, it is changed in place through defaultPreviewData, and
		/// GetFontInfo can take its fontColor by ref.
		/// </summary>
		private struct OADDefaultData
		{
			/// <summary>
			/// Default text colour, black at construction, reset to black by SaveDefaultInformation
			/// before a FontInfo entry may change it; each section copies it into its bricks.
			/// </summary>
			public System.Drawing.Color fontColor;
			/// <summary>
			/// Default row height, 15 unless a RowHeight entry sets it. The column header uses it
			/// as a minimum, the footer falls back to it for empty text, and GetRequiredBrickHeight
			/// uses it per line when text measures zero high.
			/// </summary>
			public int rowHeight;
			public string textHrAlignment;
			/// <summary>
			/// Boxed float widths, one per column, already scaled to the page width; index i is the
			/// i-th column of the last Columns element ProcessColumnHeader read.
			/// </summary>
			public ArrayList colWidth;
            /// <summary>
            /// Boxed alignments, one per column in the same order as colWidth; ProcessRowData
            /// unboxes them as HorzAlignment.
            /// </summary>
            public ArrayList colAlignment;
			/// <summary>
			/// Sum of the raw Width values of the first column header row; each column's share of
			/// the page is its Width divided by this total.
			/// </summary>
			public float fTotalColWidth;
			/// <summary>
			/// Arial 10 regular once SaveDefaultInformation gets a FormatData list, possibly
			/// replaced by its FontInfo entry; null before that. GetFontInfo and CreateFont fall
			/// back to it.
			/// </summary>
			public System.Drawing.Font defaultFont;
		}
		#endregion

		#region Class Enumerations
		/// <summary>
		/// Names the three report header areas in the order ProcessReportInfo indexes them: 0 left,
		/// 1 center, 2 right.
		/// </summary>
		private enum ReportHeaderArea
		{
			Left,
			Center,
			Right
		}
		#endregion

		/// <summary>
		/// Static and reassigned by every new instance; its msgError string prefixes each log
		/// entry, including those written by the static helpers.
		/// </summary>
		private static System.Resources.ResourceManager rsManager = null;
		private OADDefaultData defaultPreviewData;
		/// <summary>
		/// Number of report header areas; each area gets fPageWidth divided by this, so a 600 wide
		/// page gives three 200 wide areas.
		/// </summary>
		private const int ciNoHdrArea = 3;
        /// <summary>
        /// Child lists of the named XML sections, set by ProcessXmlData and read by the Process
        /// methods; null means the section is absent and its Process method returns without
        /// drawing. A later call that lacks a section leaves the earlier list in place.
        /// </summary>
        private XmlNodeList ReportHeaderData;
        private XmlNodeList PageHeaderData;
        private XmlNodeList ColumnHeaderData;
        private XmlNodeList RowData;
        private XmlNodeList ReportFooterData;

		/// <summary>
		/// Sets up the resource manager and the format defaults; the default font stays null here
		/// and is created by SaveDefaultInformation.
		/// </summary>
		public OnlineAcctDoc()
		{
            rsManager = new ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources",Assembly.GetExecutingAssembly());
			defaultPreviewData = new OADDefaultData();
			
			// Set default column collection width
			defaultPreviewData.colWidth = new ArrayList();
			// Both column lists start empty, so until ProcessColumnHeader fills them
			// ProcessRowData has no column width to read.
			defaultPreviewData.colAlignment = new ArrayList();

			//default row height 
			defaultPreviewData.rowHeight = 15;
			// Treats widths as percentages until CalColumnsTotalWidth replaces the total, which
			// ProcessXmlData does on every call.
			defaultPreviewData.fTotalColWidth = 100;
			defaultPreviewData.fontColor = System.Drawing.Color.Black;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // An exception from the base disposal is logged and swallowed rather than passed to
            // the caller.
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + e.Message, LoggingLevel.LevelError);
            }
		}

		/// <summary>
		/// This function process the contents of the pased in XML data
		/// </summary>
        /// <param name="printDataInfo">XML data containing the instructions to print the report being printed</param>
		public override float ProcessXmlData(XmlNodeList printDataInfo)
		{
            try
            {

                XmlNodeList FormatData = null;
                // With a null list no section field changes; SaveDefaultInformation then returns
                // at once while CalColumnsTotalWidth still recomputes the total from the existing
                // column header.
                if (printDataInfo != null)
                {
                    // Parse the XML node passed in. It contains the required formatting information and the data to print
                    foreach (XmlNode parentNode in printDataInfo)
                    {
                        // Names are matched exactly and case-sensitively; unknown children are
                        // skipped, and a repeated name replaces the list stored for the earlier
                        // one.
                        switch (parentNode.Name)
                        {
                            case "FormatData":
                                FormatData = parentNode.ChildNodes;
                                break;
                            case "ReportHeader":
                                this.ReportHeaderData = parentNode.ChildNodes;
                                break;
                            case "PageHeader":
                                PageHeaderData = parentNode.ChildNodes;
                                break;
                            case "ColumnHeader":
                                ColumnHeaderData = parentNode.ChildNodes;
                                break;
                            case "Rows":
                                RowData = parentNode.ChildNodes;
                                break;
                            case "ReportFooter":
                                ReportFooterData = parentNode.ChildNodes;
                                break;
                        }//switch
                    }//for each node in data
                }
                // Defaults are read before the total width because drawing relies on both:
                // ProcessColumnHeader divides each Width by fTotalColWidth and every section
                // measures text with the default font.
                SaveDefaultInformation(FormatData);
                CalColumnsTotalWidth();
            }
            catch (XmlException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessXmlData - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessXmlData - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessXmlData - " + e.Message, LoggingLevel.LevelError);
            }

			// The result is 0 whether parsing succeeded or an exception was logged.
			return (0);
		}

		/// <summary>
		/// Each Draw override delegates to one Process method: column header to
		/// ProcessColumnHeader, inner page header to ProcessPageHeader, report header to
		/// ProcessReportInfo, detail to ProcessRowData and footer to ProcessReportFooterData.
		/// </summary>
		public override void DrawReportDetailHeaderArea(BrickGraphics gr)
		{
            try
            {
                ProcessColumnHeader(gr);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportDetailHeaderArea - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportDetailHeaderArea - " + e.Message, LoggingLevel.LevelError);
            }
		}

		public override void DrawInnerPageHeaderArea(BrickGraphics gr)
		{
            try
            {
                ProcessPageHeader(gr);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportDetailHeaderArea - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportDetailHeaderArea - " + e.Message, LoggingLevel.LevelError);
            }
		}
		
		public override void DrawReportHeaderArea(BrickGraphics gr)
		{
            try
            {
                ProcessReportInfo(gr);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportDetailHeaderArea - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportDetailHeaderArea - " + e.Message, LoggingLevel.LevelError);
            }
		}
		
		/// <summary>
		/// Rows take their widths and alignments from the lists ProcessColumnHeader stored, so the
		/// column header must have been processed for rows to be laid out.
		/// </summary>
		public override void DrawReportDetailArea(BrickGraphics gr)
		{
            try
            {
                ProcessRowData(gr);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportDetailArea - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportDetailArea - " + e.Message, LoggingLevel.LevelError);
            }

		}

		public override void DrawReportFooterArea(BrickGraphics gr)
		{
            try
            {
                ProcessReportFooterData(gr);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportFooterArea - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "DrawReportFooterArea - " + e.Message, LoggingLevel.LevelError);
            }
		}

		/// <summary>
		/// Pass in XML node containing the format information
		/// </summary>
		private void SaveDefaultInformation(XmlNodeList FormatData)
		{
            try
            {
                // A null list returns before the font is set, so defaultFont keeps its earlier
                // value, which is null on a first call.
                if (FormatData == null)
                    return;

                // Arial 10 regular in black is the base; a FontInfo entry overrides only the parts
                // it names because GetFontInfo starts from defaultFont.
                float fFontSize = 10;
                defaultPreviewData.defaultFont = new Font("Arial", fFontSize, FontStyle.Regular);
                defaultPreviewData.fontColor = System.Drawing.Color.Black;

                foreach (XmlNode formatDataNode in FormatData)
                {
                    switch (formatDataNode.Name)
                    {
                        case "FontInfo":
                            defaultPreviewData.defaultFont = GetFontInfo(formatDataNode, ref defaultPreviewData.fontColor);
                            break;
                        case "RowHeight":
                            // A height not above the font size grows by 10: with a 10 point font,
                            // RowHeight 8 becomes 18 and RowHeight 12 stays 12. The check uses the
                            // font read so far, so a FontInfo after RowHeight is not considered; a
                            // parse failure skips the remaining format entries.
                            defaultPreviewData.rowHeight = int.Parse(formatDataNode.InnerText, CultureInfo.CurrentCulture);
                            if (defaultPreviewData.rowHeight <= defaultPreviewData.defaultFont.Size)
                                defaultPreviewData.rowHeight += 10;
                            break;
                        case "TextAlignment":
                            defaultPreviewData.textHrAlignment = formatDataNode.InnerText;
                            break;
                        default:
                            break;
                    } // end of switch
                }// end of foreach for different format data
            } // end of try
            catch (XmlException fd)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SaveDefaultInformation - " + fd.Message, LoggingLevel.LevelError);
            }
            catch (FormatException fd)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SaveDefaultInformation - " + fd.Message, LoggingLevel.LevelError);
            }
            catch (Exception fd)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SaveDefaultInformation - " + fd.Message, LoggingLevel.LevelError);
            }
		}// end of function

		/// <summary>
		/// Draws the report header as rows of three equal areas, left, center and right, each with
		/// its own text and font style, stretches the areas of a row to the same height and ends
		/// with an empty full-width brick below the last row.
		/// </summary>
		private void ProcessReportInfo(BrickGraphics gr)
		{
            try
            {
                // One BrickData and one font per area; brkData and font persist across all header
                // rows.
                PrintingBaseClass.BrickData[] brkData = new PrintingBaseClass.BrickData[ciNoHdrArea];
                Font[] font = new Font[ciNoHdrArea];

                // The page width is stored before the null check, so it is set even when there is
                // no report header.
                fPageWidth = gr.ClientPageSize.Width;

                if (this.ReportHeaderData == null)
                    return;

                // Areas start with the default font and colour, aligned Near; a font style set in
                // one HdrRow stays for later rows until changed.
                for (int i = 0; i < ciNoHdrArea; i++)
                {
                    brkData[i] = PrintingBaseClass.SetDefaultBrickData();
                    brkData[i].ForeColor = defaultPreviewData.fontColor;
                    brkData[i].Alignment = HorzAlignment.Near;
                    font[i] = defaultPreviewData.defaultFont;
                }

                float x_cord = 0;
                float y_cord = 0;
                float x = 0;
                float y = 0;

                // Base font for the L, C and R FontStyle entries: only its name and size are used,
                // the style comes from the entry.
                Font tempFont = defaultPreviewData.defaultFont;

                foreach (XmlNode hdrRowNode in this.ReportHeaderData)
                {
                    TableRow tableRow = new TableRow();
                    switch (hdrRowNode.Name)
                    {
                        case "FormatData":
                            // A FontInfo here resets the colour of all three areas and their
                            // fonts, discarding any style chosen by an earlier HdrRow.
                            foreach (XmlNode formatDataNode in hdrRowNode.ChildNodes)
                            {
                                switch (formatDataNode.Name)
                                {
                                    case "FontInfo":
                                        Color tempColor = defaultPreviewData.fontColor;
                                        tempFont = GetFontInfo(formatDataNode, ref tempColor);
                                        // A FontInfo font and colour apply to all three areas. Its
                                        // font is also the base for later L/C/R FontStyle entries.
                                        for (int i = 0; i < ciNoHdrArea; i++)
                                        {
                                            brkData[i].ForeColor=tempColor;
                                            font[i] = tempFont;
                                        }
                                        break;
                                }
                            }
                            break;

                        case "HdrRow":

                            foreach (XmlNode hdrRowNodes in hdrRowNode.ChildNodes)
                            {
                                switch (hdrRowNodes.Name)
                                {
                                    case "LeftText":
                                        // The two characters backslash and n in the XML text
                                        // become CR LF, which GetRequiredBrickHeight splits on:
                                        // "A\nB" measures as two lines.
                                        brkData[0].cellText = hdrRowNodes.InnerText.Replace("\\n", "\r\n");
                                        break;
                                    case "LFontStyle":
                                        // CreateFont builds the style word into a new font; an
                                        // unknown word gives Regular and a construction failure
                                        // gives the default font.
                                        font[0] = this.CreateFont(tempFont.Name, tempFont.Size, hdrRowNodes.InnerText);
                                        break;
                                    case "CenterText":
                                        brkData[1].cellText = hdrRowNodes.InnerText.Replace("\\n", "\r\n");
                                        break;
                                    case "CFontStyle":
                                        font[1] = this.CreateFont(tempFont.Name, tempFont.Size, hdrRowNodes.InnerText);
                                        break;
                                    case "RightText":
                                        brkData[2].cellText = hdrRowNodes.InnerText.Replace("\\n", "\r\n");
                                        break;
                                    case "RFontStyle":
                                        font[2] = this.CreateFont(tempFont.Name, tempFont.Size, hdrRowNodes.InnerText);
                                        break;
                                }
                            }
                            break;
                    }

                    //Begin Processing

                    float w = fPageWidth / ciNoHdrArea;
                    float row_height = 0;

                    // Every child of the header, whatever its name, reaches this step and draws
                    // one row of three bricks from the current texts, which are empty after a
                    // reset.
                    for (int i = 0; i < ciNoHdrArea; i++)
                    {
                        if (font[i] != null)
                        {
                            brkData[i].CellFont = font[i];
                            brkData[i].Height = defaultPreviewData.rowHeight;


                        }
                        else
                        {
                            brkData[i].Height = defaultPreviewData.rowHeight;
                        }

                        
                        brkData[i].Width = w;
                        // Height comes from measuring the text wrapped to the area width; empty
                        // text measures as zero lines and gives 0.
                        brkData[i].Height = this.GetRequiredBrickHeight(gr, brkData[i].cellText, brkData[i].CellFont,brkData[i].Width);
                        
                        // row_height goes to CreateTextBrick by reference; the value it holds
                        // afterwards is the height every brick in the row is stretched to and the
                        // step down to the next row.
                        tableRow.Bricks.Add(this.CreateTextBrick(brkData[i], ref row_height));
                        // Text, extent and width are cleared so the next row starts blank; fonts
                        // and colours are kept.
                        brkData[i].cellText = "";
                        brkData[i].TextExtent = new System.Drawing.SizeF(0, 0);
                        brkData[i].Width = 0;
                    }

                    // Bricks are stretched to row_height and placed side by side from x 0, each x
                    // advancing by the previous brick's width.
                    foreach (Brick brick in tableRow.Bricks)
                    {
                        if (brick.Rect.Height != row_height)
                        {
                            brick.Rect = new RectangleF(brick.Rect.X, brick.Rect.Y, brick.Rect.Width, row_height);
                        }
                        x = brick.Rect.Width;
                        y = brick.Rect.Height;
                        brick.Rect = new System.Drawing.RectangleF(x_cord, y_cord, x, y);
                        gr.DrawBrick(brick);
                        x_cord += x;
                    }


                    y_cord += row_height;
                    x_cord = 0;
                }
                x = 0;
                // After the rows, an empty brick one default row high and the full page width is
                // drawn below the last row; x only serves as the by-reference height argument.
                PrintingBaseClass.BrickData tempText = PrintingBaseClass.SetDefaultBrickData();

                tempText.Width = gr.ClientPageSize.Width;
                tempText.Height = defaultPreviewData.rowHeight;
                tempText.cellText = "";
                tempText.xCord = (int)x_cord;
                tempText.yCord = (int)y_cord;
                gr.DrawBrick(this.CreateTextBrick(tempText, ref x));
            }
            catch (XmlException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessReportInfo - " + e.Message, LoggingLevel.LevelError);
            }
            catch (FormatException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessReportInfo - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessReportInfo - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessReportInfo - " + e.Message, LoggingLevel.LevelError);
            }

		} // end of processReportInfo

		/// <summary>
		/// Measures a string in a given font by swapping gr.Font, measuring and restoring it; a
		/// null font measures in gr's current font. A failure is logged and returns 0 by 0.
		/// </summary>
		private static SizeF MeasureStringExtent(BrickGraphics gr, string str, Font font)
		{
            SizeF strExtent = new SizeF(0,0);
            try
            {
                Font oldFont = (Font)gr.Font;
                if (font != null)
                {
                    gr.Font = font;
                }
                strExtent = gr.MeasureString(str);
                if (font != null)
                {
                    gr.Font = oldFont;
                }
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MeasureStringExtent - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MeasureStringExtent - " + e.Message, LoggingLevel.LevelError);
            }
            return (strExtent);
		}

		/// <summary>
		/// This function process XML data pertaining to the column headers
		/// The xml data contains the column headers and the formatting instructions
		/// </summary>
		/// <param name="gr"></param>
		private void ProcessColumnHeader(BrickGraphics gr)
		{
            try
            {
                if (ColumnHeaderData == null)
                    return;

                TableRow tableRow = new TableRow();
                float row_height = 0;
                // One BrickData is reused for every column, so a column without its own text,
                // Width or Alignment inherits the previous column's value.
                PrintingBaseClass.BrickData brktemp = PrintingBaseClass.SetDefaultBrickData();

                brktemp.ForeColor = defaultPreviewData.fontColor;
                // Header cells have lines on the top and bottom edges only, one unit wide and
                // black.
                brktemp.BorderSide = BorderSide.Top | BorderSide.Bottom;
                brktemp.BorderWidth = 1;
                brktemp.Height = defaultPreviewData.rowHeight;
                brktemp.BorderColor = System.Drawing.Color.Black;
                brktemp.Alignment = HorzAlignment.Near;

                float x_cord = 0;
                float y_cord = 0;

                // Each child is one header row; its cells are counted from i 0, and its row height
                // is at least the default row height.
                foreach (XmlNode colmnChildNode in ColumnHeaderData)
                {
                    XmlNodeList colmnLeafNode = colmnChildNode.ChildNodes;

                    // The font resets to the default for each header row, but a colour set by
                    // FontInfo carries into later rows.
                    brktemp.CellFont = defaultPreviewData.defaultFont;
                    int i = 0;
                    foreach (XmlNode colmnHdrNode in colmnLeafNode)
                    {
                        switch (colmnHdrNode.Name)
                        {
                            case "ColmnHdrFormat":
                                // We have format data
                                foreach (XmlNode cfmt in colmnHdrNode.ChildNodes)
                                {
                                    switch (cfmt.Name)
                                    {
                                        case "FontInfo":
                                            // GetFontInfo writes a FontColor straight into the
                                            // shared brick's colour.
                                            brktemp.CellFont = GetFontInfo(cfmt, ref brktemp.ForeColor);
                                            break;

                                    }
                                }
                                break;
                            case "Columns":
                                // The lists are cleared for each Columns element, so rows use the
                                // widths and alignments of the last one processed.
                                defaultPreviewData.colAlignment.Clear();
                                defaultPreviewData.colWidth.Clear();

                                foreach (XmlNode colNode in colmnHdrNode.ChildNodes)
                                {
                                    // Reserves slot i in both lists so the indexed assignments
                                    // below are in range. A column without Width or Alignment
                                    // keeps 0 in that slot; the width is a float, as the rows read it.
                                    defaultPreviewData.colAlignment.Insert(i, 0);
                                    defaultPreviewData.colWidth.Insert(i, 0f);
                                    foreach (XmlNode colNodeData in colNode.ChildNodes)
                                    {
                                        switch (colNodeData.Name)
                                        {
                                            case "ColumnData":
                                                brktemp.cellText = colNodeData.InnerText.Replace("\\n", "\r\n");
                                                break;
                                            case "ColumnFormat":
                                                foreach (XmlNode cfmt in colNodeData.ChildNodes)
                                                {
                                                    switch (cfmt.Name)
                                                    {
                                                        case "Width":
                                                            float actualWidthVal = float.Parse(cfmt.InnerText, CultureInfo.CurrentCulture);
                                                            // Width becomes a share of the page: widths 20, 30
                                                            // and 50 give a total of 100, so on a 600 wide page
                                                            // the second column gets 30 / 100 * 600 = 180.
                                                            defaultPreviewData.colWidth[i] = actualWidthVal / defaultPreviewData.fTotalColWidth * gr.ClientPageSize.Width;
                                                            brktemp.Width = (float)defaultPreviewData.colWidth[i];
                                                            break;
                                                        case "Alignment":
                                                            // Left, Center, Right and Default map to
                                                            // HorzAlignment values; anything else becomes Near.
                                                            brktemp.Alignment = CellHorzAllignment(cfmt.InnerText);
                                                            defaultPreviewData.colAlignment[i] = brktemp.Alignment;

                                                            break;
                                                    }
                                                }
                                                break;
                                        }
                                    }

                                    // Height is the text measured with line wrapping at the column
                                    // width.
                                    brktemp.Height = this.GetRequiredBrickHeight(gr, brktemp.cellText, brktemp.CellFont, brktemp.Width);
                                    tableRow.Bricks.Add(this.CreateTextBrick(brktemp, ref row_height));
                                    i++;
                                }
                                break;
                        }

                    }

                    // Raises short header rows to the default row height, then stretches every
                    // brick to the row height and places them left to right.
                    if (row_height < defaultPreviewData.rowHeight)
                    {
                        row_height = defaultPreviewData.rowHeight;
                    }
                    foreach (Brick brick in tableRow.Bricks)
                    {
                        if (brick.Rect.Height != row_height)
                        {
                            brick.Rect = new RectangleF(brick.Rect.X, brick.Rect.Y, brick.Rect.Width, row_height);
                        }
                        float x = brick.Rect.Width;
                        float y = brick.Rect.Height;
                        brick.Rect = new System.Drawing.RectangleF(x_cord, y_cord, x, y);
                        gr.DrawBrick(brick);
                        x_cord += x;
                    }
                    y_cord += row_height;
                    x_cord = 0;
                }
            }
            catch (XmlException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessColumnHeader - " + e.Message, LoggingLevel.LevelError);
            }
            catch (FormatException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessColumnHeader - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessColumnHeader - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessColumnHeader - " + e.Message, LoggingLevel.LevelError);
            }
		}

		/// <summary>
		/// Draws the page header rows; each HdrRow splits the page width equally among its cells,
		/// and a cell can be a page counter instead of text. Rows stack from y 0, and an empty
		/// full-width brick follows the last row.
		/// </summary>
		private void ProcessPageHeader(BrickGraphics gr)
		{
            try
            {
                if (PageHeaderData == null)
                    return;

                TableRow tableRow = new TableRow();
                float row_height = 0;
                // One BrickData is shared by every cell, with no borders; a cell without CellData
                // keeps the previous cell's text.
                PrintingBaseClass.BrickData brktemp = PrintingBaseClass.SetDefaultBrickData();
                brktemp.BorderSide = BorderSide.None;
                brktemp.BorderWidth = 1;
                brktemp.Height = defaultPreviewData.rowHeight;
                brktemp.BorderColor = System.Drawing.Color.Black;
                brktemp.Alignment = HorzAlignment.Near;
                brktemp.CellFont = defaultPreviewData.defaultFont;
                brktemp.ForeColor = defaultPreviewData.fontColor;

                float x_cord = 0;
                float y_cord = 0;

                foreach (XmlNode hdrRow in this.PageHeaderData)
                {
                    // Only HdrRow entries draw bricks and advance y by their own row height.
                    tableRow.Bricks.Clear();
                    switch (hdrRow.Name)
                    {
                        // A FontInfo here sets the font and colour for all later HdrRow cells of
                        // this header.
                        case "FormatData":
                            foreach (XmlNode dataNode in hdrRow.ChildNodes)
                            {
                                switch (dataNode.Name)
                                {
                                    case "FontInfo":
                                        Color tempColor = defaultPreviewData.fontColor;
                                        brktemp.CellFont = GetFontInfo(dataNode, ref tempColor);
                                        brktemp.ForeColor = tempColor;
                                        break;
                                }

                            }
                            break;
                        case "HdrRow":

                            foreach (XmlNode padDataNode in hdrRow.ChildNodes)
                            {
                                switch (padDataNode.Name)
                                {
                                    case "Cells":

                                        XmlNodeList hdrNodeLst = padDataNode.ChildNodes;

                                        foreach (XmlNode cellNode in hdrNodeLst)
                                        {
                                            // Every cell gets an equal share of the page: three
                                            // cells on a 600 wide page are 200 wide each.
                                            brktemp.Width = gr.ClientPageSize.Width / hdrNodeLst.Count;

                                            // A cell's FormatData integer of 1 makes it a page
                                            // counter; 0, a missing entry or any other number
                                            // gives a text cell. Text that does not parse as an
                                            // integer throws and ends the page header.
                                            int pageBrick = 0;
                                            foreach (XmlNode cells in cellNode.ChildNodes)
                                            {
                                                switch (cells.Name)
                                                {
                                                    case "CellData":
                                                        brktemp.cellText = cells.InnerText.Replace("\\n", "\r\n");
                                                        break;
                                                    case "FormatData":
                                                        pageBrick = int.Parse(cells.InnerText, CultureInfo.CurrentCulture);
                                                        break;
                                                }
                                            }
                                            brktemp.Height = this.GetRequiredBrickHeight(gr, brktemp.cellText, brktemp.CellFont, brktemp.Width);

                                            if (pageBrick == 1)
                                            {
                                                // The page info brick fills in the page numbers when
                                                // printed; with NumberOfTotal the format's {0} takes
                                                // the current page and {1} the page total.
                                                DevExpress.XtraPrinting.PageInfoTextBrick pgBrk = new DevExpress.XtraPrinting.PageInfoTextBrick();
                                                // The counter is as high as its cell's text, and the
                                                // row is at least that high.
                                                pgBrk.Rect = new RectangleF(0, 0, brktemp.Width, brktemp.Height);
                                                if (row_height < brktemp.Height)
                                                    row_height = brktemp.Height;
                                                pgBrk.PageInfo = PageInfo.NumberOfTotal;
                                                pgBrk.Format = "{0} von {1}";
                                                pgBrk.Sides = BorderSide.None;
                                                pgBrk.BorderStyle = DevExpress.XtraPrinting.BrickBorderStyle.Inset;
                                                pgBrk.BorderWidth = 1;
                                                pgBrk.BorderColor = System.Drawing.Color.Black;
                                                pgBrk.ForeColor = brktemp.ForeColor;
                                                pgBrk.Modifier = DevExpress.XtraPrinting.BrickModifier.AdjustPageCountToUserPageRange;
                                                pgBrk.Font = brktemp.CellFont;

                                                tableRow.Bricks.Add(pgBrk);
                                            }
                                            else
                                                tableRow.Bricks.Add(this.CreateTextBrick(brktemp, ref row_height));
                                        }
                                        break;

                                }
                            }
                            // Bricks keep their own heights here and are placed left to right from
                            // x 0.
                            foreach (Brick brick in tableRow.Bricks)
                            {
                                float x = brick.Rect.Width;
                                float y = brick.Rect.Height;
                                brick.Rect = new System.Drawing.RectangleF(x_cord, y_cord, x, y);
                                gr.DrawBrick(brick);
                                x_cord += x;
                            }

                            break;
                    }
                    // row_height stays 0 for children other than HdrRow, so they take no vertical
                    // space; it resets after each child.
                    y_cord += row_height;
                    row_height = 0;
                    x_cord = 0;
                }
                float brickHeight = 0;
                // After the rows, an empty brick one default row high spans the page below them.
                PrintingBaseClass.BrickData tempText = PrintingBaseClass.SetDefaultBrickData();

                tempText.Width = gr.ClientPageSize.Width;
                tempText.Height = defaultPreviewData.rowHeight;
                tempText.cellText = "";
                tempText.xCord = (int)x_cord;
                tempText.yCord = (int)y_cord;
                gr.DrawBrick(this.CreateTextBrick(tempText, ref brickHeight));
            }
            catch (XmlException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessPageHeader - " + e.Message, LoggingLevel.LevelError);
            }
            catch (FormatException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessPageHeader - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessPageHeader - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessPageHeader - " + e.Message, LoggingLevel.LevelError);
            }
} // end of ProcessPageHeader

		/// <summary>
		/// Draws each FtrRow as one full-width text brick whose height fits its wrapped text,
		/// stacked from y 0.
		/// </summary>
		private void ProcessReportFooterData(BrickGraphics gr)
		{
			XmlNodeList reportFooterData = this.ReportFooterData;
            try
            {
                // selecting footer rows
                if (reportFooterData != null)
                {
                    // The footer also stores the page width in fPageWidth before laying out rows.
                    fPageWidth = gr.ClientPageSize.Width;

                    // Font and brick data persist across footer rows, so a FontInfo in one row
                    // applies to later rows; its colour goes straight into the brick.
                    Font tempFont = defaultPreviewData.defaultFont;
                    PrintingBaseClass.BrickData brktemp = PrintingBaseClass.SetDefaultBrickData();

                    brktemp.ForeColor = defaultPreviewData.fontColor;
                    float y_cord = 0;

                    foreach (XmlNode node in reportFooterData)
                    {
                        switch (node.Name)
                        {
                            case "FtrRow":
                                XmlNodeList footerRow = node.ChildNodes;
                                // Alignment resets to Left for every row.
                                string textHzAlignment = "Left";

                                foreach (XmlNode footerRowNodes in footerRow)
                                {
                                    switch (footerRowNodes.Name)
                                    {
                                        case "FormatData":
                                            foreach (XmlNode defaultChld in footerRowNodes.ChildNodes)
                                            {
                                                switch (defaultChld.Name)
                                                {
                                                    case "FontInfo":
                                                        tempFont = GetFontInfo(defaultChld, ref brktemp.ForeColor);
                                                        break;
                                                    case "TextHorzAlignment":
                                                        // An empty TextHorzAlignment keeps the alignment
                                                        // read so far.
                                                        if (defaultChld.InnerText.Length == 0)
                                                            break;
                                                        textHzAlignment = defaultChld.InnerText;
                                                        break;
                                                }

                                            }
                                            break;
                                        case "FtrRowText":
                                            brktemp.cellText = footerRowNodes.InnerText.Replace("\\n", "\r\n");
                                            // Alignment is applied when the text is read, so the
                                            // row's FormatData must come before FtrRowText to
                                            // affect it.
                                            brktemp.Alignment = CellHorzAllignment(textHzAlignment);
                                            break;
                                    }
                                }

                                if (tempFont != null)
                                {
                                    brktemp.CellFont = tempFont;
                                    brktemp.Height = defaultPreviewData.rowHeight;

                                }
                                else
                                {
                                    brktemp.Height = defaultPreviewData.rowHeight;
                                }

                                brktemp.Width = fPageWidth;
                                // Height is the text wrapped to the full page width; empty text
                                // gives 0.
                                brktemp.Height = GetRequiredBrickHeight(gr, brktemp.cellText, tempFont, fPageWidth);

                                // Falls back to the default row height so an empty footer row
                                // still takes space.
                                if (brktemp.Height == 0)
                                    brktemp.Height = defaultPreviewData.rowHeight;

                                float x = 0;
                                brktemp.xCord = 0;
                                // Each row starts where the previous ended: heights 15 and 30
                                // place rows at y 0 and 15, with the next at 45.
                                brktemp.yCord = (int)y_cord;
                                y_cord += brktemp.Height;
                                DevExpress.XtraPrinting.Brick tempBrick = this.CreateTextBrick(brktemp, ref x);
                                tempBrick = gr.DrawBrick(tempBrick);
                                // Separable is set on the brick returned by DrawBrick, the one on
                                // the page, so DevExpress may split it at a page break.
                                tempBrick.Separable = true;
                                // Text, extent and width are cleared so the next row does not
                                // reuse them.
                                brktemp.cellText = "";

                                brktemp.TextExtent = new System.Drawing.SizeF(0, 0);
                                brktemp.Width = 0;
                                break;
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessFooter - " + e.Message, LoggingLevel.LevelError);
            }
            catch (FormatException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessFooter - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessFooter - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessFooter - " + e.Message, LoggingLevel.LevelError);
            }

		}

		/// <summary>
		/// Draws the detail rows as cells placed by the stored column widths, stretching each row's
		/// cells to its tallest one.
		/// </summary>
		private void ProcessRowData(BrickGraphics gr)
		{
            try
            {
                if (this.RowData == null)
                    return;

                // Sets the surface font to the default; MeasureStringExtent restores this font
                // after each measurement.
                gr.Font = defaultPreviewData.defaultFont;

                PrintingBaseClass.BrickData brktemp = PrintingBaseClass.SetDefaultBrickData();
                float row_height = 0;
                float x_cord = 0;
                float y_cord = 0;

                brktemp.BorderSide = BorderSide.Top | BorderSide.Bottom;
                brktemp.CellFont = defaultPreviewData.defaultFont;
                brktemp.BorderColor = System.Drawing.Color.Black;

                TableRow tableRow = new TableRow();

                foreach (XmlNode rowNode in RowData)
                {
                    row_height = 0;
                    // Background and colour reset for every row, and colour again for every cell.
                    brktemp.BkgColor = System.Drawing.Color.White;
                    brktemp.ForeColor = defaultPreviewData.fontColor;
                    brktemp.Height = defaultPreviewData.rowHeight;
                    switch (rowNode.Name)
                    {
                        case "Row":
                            XmlNodeList rowElementNode = rowNode.ChildNodes;
                            int nCellCount = 0;
                            foreach (XmlNode childRowNode in rowElementNode)
                            {
                                // Only the first child of a Row is read: if it is not Cells the
                                // row draws nothing, and after a Cells list the loop stops.
                                if (childRowNode.Name != "Cells")
                                    break;

                                foreach (XmlNode cell in childRowNode.ChildNodes)
                                {
                                    switch (cell.Name)
                                    {
                                        case "Cell":
                                            XmlNodeList Nodes = cell.ChildNodes;
                                            brktemp.ForeColor = defaultPreviewData.fontColor;

                                            foreach (XmlNode cellData in Nodes)
                                            {
                                                switch (cellData.Name)
                                                {
                                                    case "CellData":
                                                        brktemp.cellText = cellData.InnerText.Replace("\\n", "\r\n");
                                                        // The column is chosen by cell position; a row with
                                                        // more cells than stored columns throws an index
                                                        // error that the general handler logs, so the
                                                        // remaining rows are not drawn.
                                                        brktemp.Width = (float)defaultPreviewData.colWidth[nCellCount];
                                                        brktemp.Height = GetRequiredBrickHeight(gr, brktemp.cellText, brktemp.CellFont, brktemp.Width);
                                                        // Unboxes the stored alignment. A column header
                                                        // without an Alignment left 0 there, which is
                                                        // HorzAlignment.Default.
                                                        brktemp.Alignment = (HorzAlignment)defaultPreviewData.colAlignment[nCellCount];
                                                        // Position is set before the brick is created, and
                                                        // these bricks are drawn without being moved.
                                                        brktemp.xCord = (int)x_cord;
                                                        brktemp.yCord = (int)y_cord;
                                                        DevExpress.XtraPrinting.TextBrick tempText = (DevExpress.XtraPrinting.TextBrick) this.CreateTextBrick(brktemp, ref row_height);
                                                        // Text sits at the top so it stays in place when the
                                                        // cell is stretched to the row height.
                                                        tempText.VertAlignment = DevExpress.Utils.VertAlignment.Top;
                                                        tableRow.Bricks.Add(tempText);
                                                        // Only a CellData entry advances to the next column;
                                                        // a Cell without one is skipped and the next cell
                                                        // takes its column.
                                                        x_cord += (float)defaultPreviewData.colWidth[nCellCount];
                                                        nCellCount++;
                                                        break;
                                                }

                                            }
                                            break;
                                    }
                                }
                                break;
                            }
                            break;
                    }
                    // Every cell is stretched to the row height before drawing, then the row is
                    // cleared and y moves down by that height.
                    foreach (Brick brick in tableRow.Bricks)
                    {
                        if (brick.Rect.Height != row_height)
                        {
                            brick.Rect = new RectangleF(brick.Rect.X, brick.Rect.Y, brick.Rect.Width, row_height);
                        }
                        gr.DrawBrick(brick);
                    }
                    tableRow.Bricks.Clear();
                    y_cord += row_height;
                    x_cord = 0;
                }
            }
            catch (XmlException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessRowData - " + e.Message, LoggingLevel.LevelError);
            }
            catch (FormatException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessRowData - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessRowData - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessRowData - " + e.Message, LoggingLevel.LevelError);
            }
		}
		
		#region Utility Functions

		/// <summary>
		///  This function returns the actual width of the columns. This function
		///  is used when calculating the percentage width a particular column is to
		///  cover.
		/// </summary>
		private void CalColumnsTotalWidth()
		{
            // Adds up the raw Width values of the first column header row into fTotalColWidth,
            // which ProcessColumnHeader uses to scale each column to the page.
            try
            {
                int iLoopIndex = 0;
                // The total is set to 0 first; with no column header the loop throws on the null
                // list, the error is logged and the total stays 0.
                defaultPreviewData.fTotalColWidth = 0;

                foreach (XmlNode colmnChildNode in this.ColumnHeaderData)
                {
                    // Only the first header row is summed, while ProcessColumnHeader scales the
                    // widths of every header row against this total.
                    if (iLoopIndex == 0)
                    {
                        XmlNodeList colmnLeafNodes = colmnChildNode.ChildNodes;
                        foreach (XmlNode colmnLeafNode in colmnLeafNodes)
                        {
                            switch (colmnLeafNode.Name)
                            {
                                case "Columns":
                                    foreach (XmlNode colNode in colmnLeafNode.ChildNodes)
                                    {
                                        foreach (XmlNode colNodeData in colNode.ChildNodes)
                                        {
                                            switch (colNodeData.Name)
                                            {
                                                case "ColumnFormat":
                                                    foreach (XmlNode cfmt in colNodeData.ChildNodes)
                                                    {
                                                        switch (cfmt.Name)
                                                        {
                                                            case "Width":
                                                                float actualWidthVal = float.Parse(cfmt.InnerText, CultureInfo.CurrentCulture);
                                                                // Widths 1, 1 and 2 total 4 and give shares of 25,
                                                                // 25 and 50 percent; parsing follows the current
                                                                // culture's decimal separator, and a failure logs
                                                                // the error and keeps the partial sum.
                                                                defaultPreviewData.fTotalColWidth += actualWidthVal;
                                                                break;
                                                        }
                                                    }
                                                    break;
                                            }

                                        }
                                    }
                                    break;

                            }
                        }
                    }
                    iLoopIndex++;
                }
            }
            catch (FormatException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CalColumnsTotalWidth - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CalColumnsTotalWidth - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CalColumnsTotalWidth - " + e.Message, LoggingLevel.LevelError);
            }
		}

		/// <summary>
		/// Pass in the string that denotes text alignment.
		/// This function return the corresponding HorzAlignment value
		/// </summary>
        /// <param name="str"></param>
		private static HorzAlignment CellHorzAllignment(string str)
		{
			// Matching is case-sensitive and unknown or null text gives Near; Right maps to Far.
			HorzAlignment halign = HorzAlignment.Near;
            try
            {
                switch (str)
                {
                    case "Center":
                        halign = HorzAlignment.Center;
                        break;
                    case "Default":
                        halign = HorzAlignment.Default;
                        break;
                    case "Right":
                        halign = HorzAlignment.Far;
                        break;
                    case "Left":
                        halign = HorzAlignment.Near;
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CellHorzAllignment - " + e.Message, LoggingLevel.LevelError);
            }
            return (halign);
		}

		/// <summary>
		/// Create customized font
		/// </summary>
        /// <param name="fontName"></param>
        /// <param name="fontSize"></param>
        /// <param name="str"></param>
		private Font CreateFont(string fontName, float fontSize, string str)
		{
			// Falls back to the default font if the new font cannot be created, for example with
			// an invalid size.
			Font font = defaultPreviewData.defaultFont;
            try
            {
                System.Drawing.FontStyle fontStyle = GetFontStyle(str);

                font = new Font(fontName, fontSize, fontStyle);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateFont - " + e.Message, LoggingLevel.LevelError);
            }
			return (font);
		}

		/// <summary>
		/// This function return the Font Style to the caller
		/// </summary>
        /// <param name="str"></param>
		private static FontStyle GetFontStyle(string str)
		{
			// Only Bold and Italic give a style other than Regular; matching is case-sensitive and
			// styles cannot be combined.
			FontStyle fs = FontStyle.Regular;
            try
            {
                switch (str)
                {
                    case "Bold":
                        fs = FontStyle.Bold;
                        break;
                    case "Normal":
                        fs = FontStyle.Regular;
                        break;
                    case "Italic":
                        fs = FontStyle.Italic;
                        break;
                    default:
                        fs = FontStyle.Regular;
                        break;

                }
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetFontStyle - " + e.Message, LoggingLevel.LevelError);
            }
            return (fs);
		}

		/// <summary>
		///  Given the cell details, the function computes the space required
		/// </summary>
		private float GetRequiredBrickHeight(DevExpress.XtraPrinting.BrickGraphics gr, string cellText, Font font, float pageWidth)
		{
			float fReqHeight = 0;
            try
            {
                int iStartIndex = 0;
                int iEndIndex = 0;
                string str = "";
                int iCountHeights = 0;
                SizeF strExtent = new SizeF(0, 0);
                float temp = 0;

                // The last segment sets the end index to the text length, which ends the loop; a
                // trailing CR LF adds one empty line.
                while (iEndIndex < cellText.Length)
                {
                    iEndIndex = cellText.IndexOf("\r\n", iStartIndex, StringComparison.OrdinalIgnoreCase);
                    if (iEndIndex == -1)
                    {
                        iEndIndex = cellText.Length;
                    }

                    str = cellText.Substring(iStartIndex, iEndIndex - iStartIndex);

                    strExtent = MeasureStringExtent(gr, str, font);
                    if (strExtent.Height > temp)
                    {
                        temp = strExtent.Height;
                    }
                    // Wrapping is estimated by width only: the measured width divided by the
                    // available width, rounded up.
                    if (strExtent.Width > pageWidth)
                    {
                        iCountHeights += (int)Math.Ceiling(strExtent.Width / pageWidth);
                    }
                    else
                    {
                        iCountHeights += 1;
                    }

                    // Skips the two characters of CR LF to start the next line.
                    iStartIndex = iEndIndex + 2;
                }

                // Text measured as zero high uses the default row height per counted line instead.
                if (temp != 0)
                {
                    fReqHeight = temp * iCountHeights;
                }
                else
                {
                    fReqHeight = (defaultPreviewData.rowHeight) * iCountHeights;
                }
            }
            catch (FormatException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetRequiredBrickHeight - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetRequiredBrickHeight - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetRequiredBrickHeight - " + e.Message, LoggingLevel.LevelError);
            }
            return (fReqHeight);
		}

		/// <summary>
		///  Given the XML node for a particular report area, this function retrieves the data and  returns
		///  a new font to be used
		/// </summary>
        /// <param name="formatDataNode"></param>
        /// <param name="fontColor"></param>
		private System.Drawing.Font GetFontInfo(XmlNode formatDataNode, ref System.Drawing.Color fontColor)
		{
			// Starts from the default font's name, size and style and replaces each one a
			// non-empty child names; if building fails, the default font is returned, and a null
			// default font is logged and returns null.
			Font tmpFont = defaultPreviewData.defaultFont;
            try
            {
                string sFontName = defaultPreviewData.defaultFont.Name;
                float fp = defaultPreviewData.defaultFont.Size;
                FontStyle fs = defaultPreviewData.defaultFont.Style;

                foreach (XmlNode dataNode in formatDataNode)
                {
                    switch (dataNode.Name)
                    {
                        case "FontName":
                            if (dataNode.InnerText.Length == 0)
                                break;
                            sFontName = dataNode.InnerText;
                            break;
                        case "FontSize":
                            if (dataNode.InnerText.Length == 0)
                                break;
                            // The size is parsed with the current culture; a failure logs the
                            // error and returns the default font, though the colour may already
                            // have changed.
                            fp = float.Parse(dataNode.InnerText, CultureInfo.CurrentCulture);
                            break;
                        case "FontColor":
                            if (dataNode.InnerText.Length == 0)
                                break;
                            // An unknown colour name yields a non-empty colour whose components
                            // are all zero, so only a known colour is taken; any other value
                            // falls back to the default colour.
                            System.Drawing.Color tmpFontColor = System.Drawing.Color.FromName(dataNode.InnerText);

                            if (tmpFontColor.IsKnownColor)
                            {
                                fontColor = tmpFontColor;
                                break;
                            }
                            fontColor = defaultPreviewData.fontColor;
                            break;
                        case "FontStyle":
                            if (dataNode.InnerText.Length == 0)
                                break;
                            fs = GetFontStyle(dataNode.InnerText);
                            break;
                    }
                }

                // The font is built once, after all children are read, so their order does not
                // matter.
                tmpFont = new Font(sFontName, fp, fs);
            }
            catch (FormatException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetFontInfo - " + e.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetFontInfo - " + e.Message, LoggingLevel.LevelError);
            }
            catch (Exception e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetFontInfo - " + e.Message, LoggingLevel.LevelError);
            }
            return (tmpFont);
		}
		#endregion
	}
}
