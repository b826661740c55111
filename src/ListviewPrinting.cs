/*
 * Renders a list view described in XML as DevExpress printing bricks. In preview and print the
 * bricks are drawn straight onto a BrickGraphics; when IsExcelExport is set they are collected
 * into PageTableBrick rows instead. ProcessXmlData keeps the page header, column, row, extra-info
 * and graph node lists and reads the format defaults. SetColWidthScalefactor then turns the column
 * widths into ScaledColumns and iTotalScaledColumnWidth. The column header pass must run before
 * the detail pass, because it rebuilds the per-column lists the cells read and fills ColFooterRow,
 * which the footer pass draws. Fonts, icons and graph images come from handles obtained through
 * the action event.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;


namespace Tallatix.Garmevo.DotNetControls
{
	/// <summary>
	/// Holds the parsed report layout between the XML pass and the draw passes. It owns the Fonts
	/// it creates from handles and the graph images it is given, and Dispose releases them.
	/// </summary>
	public class ListviewPrinting : PrintingBaseClass
	{
		/// <summary>
		/// Row kinds as the integers 0, 1 and 2 carried by a row's RowType. While an Excel parent
		/// row waits for its children, ProcessRowData accepts only the value 2 on each following
		/// row.
		/// </summary>
		enum CellType
		{
			LVNormal,
			LVParent,
			LVChild
		}
		
		/// <summary>
		/// Alignment codes as they arrive in XML: 0 is left, 1 is centre and 2 is right.
		/// ProcessReportInfo also casts the area index 0..2 to this type, so the left, centre and
		/// right header areas get the matching alignment.
		/// </summary>
		enum LVAlignment
		{
			JUSTIFY_LEFT,
			JUSTIFY_CENTER,
			JUSTIFY_RIGHT
		}

		/// <summary>
		/// Report-wide layout filled by SaveDefaultInformation, SetColumnsWidthAndVisibiltyInfo and
		/// ProcessColumnHeader. Most ArrayLists are indexed by column position and hold boxed ints,
		/// so every read casts. LVFont and HdrFont instead hold Fonts indexed by LVTextFont. Each
		/// per-column list needs an entry for every column before a pass indexes it.
		/// </summary>
		struct LVDefaultData
		{
			public int						rowHeight;				// Height of the row
			public int						colHdrHeight;			// Height of the Column header rows 
			public int						maxIndentationLevel;	// maximum level of Indentation in a report 
			public int						indentWidth;			// Width of indentation 
			public int						displayColId;			// Column position where the child row is to be placed
			public ArrayList				columnWidth;			// Width of each column in report
			public ArrayList				minColumnWidth;			// Min. width of each column in report
			public ArrayList				useMinColInExcelOnly;	// Use the Minumum column Id only for Excel export..used in case of Securities report
			public ArrayList				colType;				// Column type .. Date,amount etc
			public ArrayList				LVFont;					// Multiple fonts for the listview 
			public ArrayList				HdrFont;				// header font 
			public ArrayList				color;					// Color of text
			public ArrayList				alignment;				// Alignment of text
			public ArrayList				fontStyle;				// Font style of text
			public LVSplRowArea				LeftArea;				// Left area details 	for columns with splitted area e.g. cashflow	
			public LVSplRowArea				RightArea;				// Right area details for columns with splitted area e.g. cashflow	
			public int						iTotalColumnWidth;		// Total width of all the columns in report
			public ArrayList				iconAlignment;			// Icon alignment of each column
			public SepratorStyle			ColSeprator;			// Column seprator style
			public SepratorStyle			RowSeprator;			// Row seprator style
			public ArrayList				EachColSeprator;		// Column seprator style for each column
			public ArrayList				EachColVWidth;			// Limit the vwitdh of each column
			public Color					borderColor;
			/// <summary>
			/// When true, the report prints as a plain list. Page header rows are skipped, no tree
			/// indent is drawn, icons are dropped, and columns flagged in hideColInFlatList are
			/// left out.
			/// </summary>
			public bool						bIsFlatList;
			/// <summary>
			/// Holds one entry per column, taken from HideColInFlatView. A non-zero value leaves
			/// that column out while bIsFlatList is set.
			/// </summary>
			public ArrayList				hideColInFlatList;
		};

		/// <summary>
		/// Icon placement codes start at 1. GetIconAlignment maps any other value, including 0, to
		/// centre.
		/// </summary>
		enum LVIconAlignment
		{
			LV_ICONDISP_LEFT = 1,
			LV_ICONDISP_RIGHT = 2,
			LV_ICONDISP_CENTER = 3
		}
		
		/// <summary>
		/// Describes one of the two text areas of a total row. It holds the area's visibility, its
		/// width as read from LeftAreaWidth or RightAreaWidth, where the area sits (iAreaAlignment,
		/// an LVAlignment value) and how its text aligns inside it.
		/// </summary>
		public struct LVSplRowArea
		{
			public bool		isVisible;
			public int		iWidth;
			public int		iAreaAlignment;
			public int		iTextAlignment;
		}

		/// <summary>
		/// Colour codes in XML order. SetColor maps each one to a System.Drawing colour; the text
		/// code and the selected-text code both give black.
		/// </summary>
		enum LVTextColor
		{
			COLOR_BLACK,
			COLOR_DKGRAY,
			COLOR_DKRED,
			COLOR_DKGREEN,
			COLOR_DKBLUE,
			COLOR_DKCYAN,
			COLOR_TEXT,
			COLOR_DKYELLOW,
			COLOR_LTGRAY,
			COLOR_RED,
			COLOR_GREEN,
			COLOR_BLUE,
			COLOR_CYAN,
			COLOR_SELECTED_TEXT,
			COLOR_YELLOW,
			COLOR_WHITE
		}

		/// <summary>
		/// Font variant codes. The value is also the index into LVFont and HdrFont, which
		/// SaveDefaultInformation fills with four slots.
		/// </summary>
		enum LVTextFont
		{
			FONT_NORMAL,
			FONT_BOLD,
			FONT_ITALIC,
			FONT_BOLDITALIC
		}

		/// <summary>
		/// Indexes the three page header areas into kReportInfo, isHavingValue and the per-area
		/// font arrays. ciNoHdrArea must stay equal to the number of members here.
		/// </summary>
		enum ReportHeaderArea
		{
			Left,
			Center,
			Right
		}

		/// <summary>
		/// RowType of a page header row. Title and Description rows also store their centre text as
		/// the report name or the report description.
		/// </summary>
		enum ReportHeaderType
		{
			None,
			Title,
			Description
		}

		/// <summary>
		/// Layout shared by every pass. It is a struct field, so the code updates its members in
		/// place through this field.
		/// </summary>
		LVDefaultData			defaultPreviewData;
		/// <summary>
		/// Images handed in through SetImage. When any exist, the detail pass draws them instead of
		/// the rows, and Dispose releases them.
		/// </summary>
		ArrayList				graphImages;

		private const int ciNoHdrArea = 3;			// 3 header area ... Left,Center and right
		private const int ciUseCurSizeFactor = -2;	// In case of -2 don't change the col widht scale factor

		/// <summary>
		/// Per-area fonts for the page header rows, one set for print and one for Excel.
		/// ProcessReportInfo disposes and nulls the chosen set at the start of each pass, then
		/// refills it from the LFont, CFont and RFont nodes.
		/// </summary>
		Font[]	RptFontNrml;
		Font[]	RptFontXls;

		/// <summary>
		/// Host callback used to ask for graph images and icon bitmaps. RaiseActionEvent invokes it
		/// synchronously, and callers read the results back from the same event args.
		/// </summary>
		private event EventHandler<PrintDialogActionEventArgs> OnActionEvent;

		/// <summary>
		/// The field is static, so each new instance reassigns it. The helpers use it only to build
		/// log text.
		/// </summary>
		static System.Resources.ResourceManager rsManager;

		/// <summary>
		/// Node lists kept by ProcessXmlData and walked again on every draw pass. When one of them
		/// stays null, the pass that reads it returns without output.
		/// </summary>
		XmlNodeList				RowData;
		XmlNodeList				ReportInfo;
		XmlNodeList				ColumnsData;
		XmlNodeList				ExtraInfoData;
		/// <summary>
		/// Footer bricks built alongside the header cells in ProcessColumnHeader and drawn later by
		/// ProcessFooter. The row is cleared at the start of each header pass.
		/// </summary>
		TableRow				ColFooterRow;
		string					szReportName;
		string					szReportDesc;
		/// <summary>
		/// Ratio of page width to total unscaled column width, starting at 1. Every scaled width is
		/// an unscaled width times this factor, truncated to int.
		/// </summary>
		float					fColWidthScaleFactor;
		/// <summary>
		/// Set through SetReportInCenter. When true and the table is narrower than the page, each
		/// pass moves its x origin right by half the spare width.
		/// </summary>
		bool					isMoveReportInCenter;
		/// <summary>
		/// Sum of ScaledColumns after the minimum-width adjustment. It is the width used for
		/// centring, for the footer text rows and for the total-row areas.
		/// </summary>
		int						iTotalScaledColumnWidth;
		/// <summary>
		/// Per-column scaled widths as boxed ints. SetColumnsWidthAndVisibiltyInfo sizes the list
		/// and SetColWidthScalefactor overwrites the values.
		/// </summary>
		ArrayList				ScaledColumns;
		/// <summary>
		/// When false, icon ids are still recorded in iconIds, but no bitmap is requested from the
		/// host.
		/// </summary>
		bool					retrieveIconImages;
		/// <summary>
		/// Stays true until some column brings non-empty FooterData. ProcessFooter draws
		/// ColFooterRow only once this is false.
		/// </summary>
		bool					bIsEmptyFooter;

		/// <summary>
		/// Subscribes the host callback and creates every list and array the later passes index, so
		/// that Dispose and the draw passes do not meet a null collection. The column data itself
		/// arrives later through ProcessXmlData.
		/// </summary>
		public ListviewPrinting(EventHandler<PrintDialogActionEventArgs> actionEvent,bool bRetrieveIconImages,bool bIsReportDoc):base(bIsReportDoc)
		{
			rsManager = new System.Resources.ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources",
			Assembly.GetExecutingAssembly());
			OnActionEvent += actionEvent;

			defaultPreviewData = new LVDefaultData();

			defaultPreviewData.columnWidth			= new ArrayList();
			defaultPreviewData.useMinColInExcelOnly	= new ArrayList();
			defaultPreviewData.minColumnWidth		= new ArrayList();
			defaultPreviewData.colType				= new ArrayList();
			defaultPreviewData.color				= new ArrayList();
			defaultPreviewData.alignment			= new ArrayList();
			defaultPreviewData.fontStyle			= new ArrayList();
			defaultPreviewData.iconAlignment		= new ArrayList();
			defaultPreviewData.LVFont				= new ArrayList();
			defaultPreviewData.HdrFont				= new ArrayList();

			defaultPreviewData.LeftArea				= new LVSplRowArea();
			defaultPreviewData.RightArea			= new LVSplRowArea();

			defaultPreviewData.EachColSeprator		= new ArrayList();
			defaultPreviewData.EachColVWidth		= new ArrayList();
			defaultPreviewData.hideColInFlatList	= new ArrayList();

			defaultPreviewData.bIsFlatList			= false;

			graphImages								= new ArrayList();

			ScaledColumns							=  new ArrayList();

			// Sized to the three header areas and indexed by ReportHeaderArea.
			RptFontNrml = new Font[ciNoHdrArea];
			RptFontXls  = new Font[ciNoHdrArea];

			retrieveIconImages	=	bRetrieveIconImages;

			ColFooterRow				= new TableRow();

			fColWidthScaleFactor	= 1.0f;

			bIsEmptyFooter			= true;
		}
		/// <summary>
		/// Disposes the fonts built from handles, the graph images and both sets of header-area
		/// fonts, then empties the footer row. A failure is logged, and base.Dispose still runs in
		/// the finally block.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if(disposing)
				{
					OnActionEvent -= OnActionEvent;

					foreach(Font f in defaultPreviewData.LVFont)
					{
						if(null != f)
						{
							f.Dispose();
						}
					}

					foreach(Font f in defaultPreviewData.HdrFont)
					{
						if(null != f)
						{
							f.Dispose();
						}
					}

					foreach(Image f in graphImages)
					{
						if(null != f)
						{
							f.Dispose();
						}
					}

					foreach(Font f in RptFontNrml)
					{
						if(null != f)
						{
							f.Dispose();
						}
					}

					foreach(Font f in RptFontXls)
					{
						if(null != f)
						{
							f.Dispose();
						}
					}

					// Drops the footer bricks so that the row no longer refers to them.
					ColFooterRow.Bricks.Clear();
				}
			}
			catch(System.Exception ex)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"Dispose - "+ex.Message,LoggingLevel.LevelError);
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		/// <summary>
		/// Reads the top-level children: PageHeader, ListInfo (FormatData and Columns),
		/// ListviewData (Rows), ExtraInfo and GraphData. Node lists are kept as they are for the
		/// draw passes. Format data and column widths are applied after the walk, so each is read
		/// from a complete node list. Returns the total unscaled column width, which is 0 until a
		/// column list has been measured.
		/// </summary>
		public override float ProcessXmlData(XmlNodeList printDataInfo)
		{
			try
			{
				XmlNodeList eaFormatInfo = null;
				if(null != printDataInfo)
				{
					foreach(XmlNode xmlMemberNode in printDataInfo)
					{
						switch(xmlMemberNode.Name)
						{
							case("PageHeader"):
								ReportInfo = xmlMemberNode.ChildNodes;
								break;
							case("ListInfo"):
							{
								foreach (XmlNode node in xmlMemberNode.ChildNodes)
								{
									switch (node.Name)
									{
										case "FormatData":
											eaFormatInfo = node.ChildNodes;
											break;
										case "Columns":
											ColumnsData = node.ChildNodes;
											break;
									}
								}
								break;
							}
							case("ListviewData"):
							{
								foreach (XmlNode node in xmlMemberNode.ChildNodes)
								{
									switch(node.Name)
									{
										case("Rows"):
											RowData = node.ChildNodes;
											break;
									}
								}
								break;
							}
							case("ExtraInfo"):
								ExtraInfoData = xmlMemberNode.ChildNodes;
								break;
							case("GraphData"):
							{
								foreach (XmlNode node in xmlMemberNode.ChildNodes)
								{
									switch(node.Name)
									{
										case("GraphReportName"):
											szReportName = node.InnerText;
											break;
										case("GraphReportDesc"):
											szReportDesc = node.InnerText;
											break;
										case("GraphHandle"):
										{
											// Each GraphHandle is parsed and sent to the host at
											// once as a SetGraphImage request. A handle that is
											// not an integer throws FormatException; that ends the
											// whole walk and the general catch logs it.
											int iGraphHandle = int.Parse(node.InnerText,CultureInfo.CurrentCulture);

											PrintDialogActionEventArgs sRequest = new PrintDialogActionEventArgs(PrintDialogActionType.SetGraphImage,0,"",iGraphHandle);
											RaiseActionEvent(null,sRequest);
											break;
										}
									}
								}
								break;
							}
						}
					}
				}
			
				// The format data is applied before the columns are measured, so rowHeight, fonts
				// and separators are set before any draw pass.
				if(null != eaFormatInfo)
				{
					SaveDefaultInformation(eaFormatInfo);
				}

				if(null != ColumnsData)
				{
					SetColumnsWidthAndVisibiltyInfo();
				}
			}
			catch(XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessXmlData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessXmlData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessXmlData - "+eaX.Message,LoggingLevel.LevelError);
			}

			return defaultPreviewData.iTotalColumnWidth;
		}
		/// <summary>
		/// Appends the image to graphImages, and Dispose later disposes it. A null image is stored
		/// too; the graph drawing and Dispose both skip null entries.
		/// </summary>
		public override void SetImage(Image image)
		{
			try
			{
				graphImages.Add(image);
			}
			catch(System.ArgumentException eaAx)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SetImage - "+eaAx.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SetImage - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// In Excel mode the footer table is replaced by a fresh PageTableBrick before
		/// ProcessFooter adds rows, so repeated passes do not pile up rows. The filled table is
		/// then drawn as one brick sized to its own rectangle.
		/// </summary>
		public override void DrawReportFooterArea(DevExpress.XtraPrinting.BrickGraphics gr)
		{
			try
			{
				
				if(IsExcelExport && null != ReportFooterTable)
				{
					ReportFooterTable.Dispose();
					ReportFooterTable = new PageTableBrick();
				}
				ProcessFooter(gr);
				if(IsExcelExport && null != ReportFooterTable)
				{
					gr.DrawBrick(ReportFooterTable, new RectangleF(0, 0, ReportFooterTable.Rect.Width, ReportFooterTable.Rect.Height));
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawReportFooterArea - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawReportFooterArea - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Picks the header font in this order of preference: bold, then normal, then bold-italic,
		/// then italic. It returns null when HdrFont is empty or every slot is null. The stored
		/// instance itself is returned, and HdrFont's owner disposes it in Dispose. Indexes 0 to 3
		/// are read, which exist once SaveDefaultInformation has added its four slots.
		/// </summary>
		private Font GetHeaderFont()
		{
			Font fontHeader = null;
			try
			{
				
				if(null != defaultPreviewData.HdrFont) 
				{
					if(defaultPreviewData.HdrFont.Count > 0)
					{
						if(defaultPreviewData.HdrFont[(int)LVTextFont.FONT_BOLD] != null)
						{
							fontHeader = (Font)defaultPreviewData.HdrFont[(int)LVTextFont.FONT_BOLD];
						}
						else
						{
							if(defaultPreviewData.HdrFont[(int)LVTextFont.FONT_NORMAL] != null)
							{
								fontHeader = (Font)defaultPreviewData.HdrFont[(int)LVTextFont.FONT_NORMAL];
							}
							else
							{
								if(defaultPreviewData.HdrFont[(int)LVTextFont.FONT_BOLDITALIC] != null)
								{
									fontHeader = (Font)defaultPreviewData.HdrFont[(int)LVTextFont.FONT_BOLDITALIC];
								}
								else if(defaultPreviewData.HdrFont[(int)LVTextFont.FONT_ITALIC] != null)
								{
									fontHeader = (Font)defaultPreviewData.HdrFont[(int)LVTextFont.FONT_ITALIC];
								}
							}
						}
					}
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"GetHeaderFont - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"GetHeaderFont - "+eaX.Message,LoggingLevel.LevelError);
			}

			return fontHeader;
		}
		/// <summary>
		/// Sets the graphics font to the header font before the header pass, so measurements made
		/// without an explicit font use it. In Excel mode the header table is rebuilt and then
		/// drawn whole.
		/// </summary>
		public override void DrawReportDetailHeaderArea(DevExpress.XtraPrinting.BrickGraphics gr)
		{
			try
			{
				if(IsExcelExport && null != ColumnHeaderTable)
				{
					ColumnHeaderTable.Dispose();
					ColumnHeaderTable = new PageTableBrick();
				}

				if(defaultPreviewData.HdrFont != null && defaultPreviewData.HdrFont.Count > 0)
				{
					gr.Font = GetHeaderFont();
				}
				
				ProcessColumnHeader(gr);
				if(IsExcelExport && null != ColumnHeaderTable)
				{
					gr.DrawBrick(ColumnHeaderTable, new RectangleF(0, 0, ColumnHeaderTable.Rect.Width, ColumnHeaderTable.Rect.Height));	
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawReportDetailHeaderArea - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawReportDetailHeaderArea - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// In Excel mode the column widths and iTotalScaledColumnWidth are recomputed first, with
		/// minimum widths applied, before the header rows are measured against them. Flat lists
		/// skip the page header entirely.
		/// </summary>
		public override void DrawReportHeaderArea(DevExpress.XtraPrinting.BrickGraphics gr)
		{	
			try
			{
				if(IsExcelExport && null != ReportHeaderTable)
				{
					ReportHeaderTable.Dispose();
					ReportHeaderTable = new PageTableBrick();
				}

				if(IsExcelExport)
				{
					SetColumnsWidthAndVisibiltyInfo();
				}

				if(false ==defaultPreviewData.bIsFlatList)
				{
					ProcessReportInfo(gr);
					if(IsExcelExport && null != ReportHeaderTable)
					{
						gr.DrawBrick(ReportHeaderTable, new RectangleF(0, 0, ReportHeaderTable.Rect.Width, ReportHeaderTable.Rect.Height));	
					}
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawReportHeaderArea - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawReportHeaderArea - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Graph images, when any were supplied, replace the rows completely; otherwise the rows
		/// are drawn. In Excel mode RowTable is rebuilt first and drawn as one brick afterwards.
		/// </summary>
		public override void DrawReportDetailArea(DevExpress.XtraPrinting.BrickGraphics gr)
		{
			try
			{
				if(IsExcelExport && null != RowTable)
				{
					RowTable.Dispose();
					RowTable = new PageTableBrick();
				}
				if(graphImages.Count > 0)
				{
					ProcessGraphData(gr);
				}
				else
				{
					ProcessRowData(gr);
				}
				if(IsExcelExport && null != RowTable)
				{
					gr.DrawBrick(RowTable, new RectangleF(0, 0, RowTable.Rect.Width, RowTable.Rect.Height));	
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawReportDetailArea - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawReportDetailArea - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		public override string RetrieveReportName()
		{
			return szReportName;
		}

		public override string RetrieveReportDesc()
		{
			return szReportDesc;
		}

		/// <summary>
		/// Derives fColWidthScaleFactor and ScaledColumns. -1 resets the factor to 1.
		/// ciUseCurSizeFactor keeps the current factor and rebuilds the column widths if none
		/// exist. Any other value is a page width divided by the unscaled total. Columns flagged 0
		/// in useMinColInExcelOnly, or every column in Excel, are then raised to their minimum
		/// widths. For print layouts, the overflow this causes is taken back from columns flagged
		/// 1.
		/// </summary>
		public override void SetColWidthScalefactor(float fPagewidth)
		{
			try
			{
				float fDifferenceCorrectionFactor	= 0;
				int iColumnCountForMinCorrection	= 0;
				if(fPagewidth == -1)
				{
					fColWidthScaleFactor = 1.0f;
				}
				else if(fPagewidth == ciUseCurSizeFactor)
				{
					// - In case of -2 don't change the column widht scale factor
					if(0 == fColWidthScaleFactor)
					{
						fColWidthScaleFactor = 1.0f;
					}
					if(0 == defaultPreviewData.columnWidth.Count)
					{
						SetColumnsWidthAndVisibiltyInfo();
					}
				}
				else
				{
					// Example: fPagewidth 600 over iTotalColumnWidth 800 gives a factor of 0.75.
					fColWidthScaleFactor = fPagewidth/defaultPreviewData.iTotalColumnWidth;
				}
				iTotalScaledColumnWidth = 0;

				for(int iScaleCount=0;iScaleCount<defaultPreviewData.columnWidth.Count;iScaleCount++)
				{
					// The cast truncates: a 205 column at factor 0.75 gives 153.75 and stores 153.
					ScaledColumns[iScaleCount] = (int)((int)defaultPreviewData.columnWidth[iScaleCount] * fColWidthScaleFactor);

					// Minimum widths apply on every target to columns flagged 0 in
					// useMinColInExcelOnly, and to all columns when exporting to Excel.
					if((int)defaultPreviewData.useMinColInExcelOnly[iScaleCount] == 0 ||
						IsExcelExport)
					{
						// Each width raised to its minimum adds to the overflow in
						// fDifferenceCorrectionFactor. Example: scaled 30 with minimum 50 adds 20.
						if((int)ScaledColumns[iScaleCount] < (int)defaultPreviewData.minColumnWidth[iScaleCount])
						{
							(fDifferenceCorrectionFactor) +=	((int)defaultPreviewData.minColumnWidth[iScaleCount] - 
								(int)ScaledColumns[iScaleCount]);

							// Increase the width of the columns to make up for the changes in the scale factor
							ScaledColumns[iScaleCount] = (int)defaultPreviewData.minColumnWidth[iScaleCount];
							iColumnCountForMinCorrection++;
						}
					}
					
					iTotalScaledColumnWidth += (int)ScaledColumns[iScaleCount];
				}
				// Runs only for print layouts built from a real page width, once at least one
				// column was raised. The summed overflow is divided by the number of columns that
				// were not raised. That share is then subtracted from each column flagged 1 whose
				// width is still below its minimum.
				if(iColumnCountForMinCorrection > 0 && ((int)fDifferenceCorrectionFactor !=0) &&
						fPagewidth != -1 && !IsExcelExport)
				{
					// Correct the  scale factor to fit the data into the page
					iTotalScaledColumnWidth = 0;
					// Example: 20 units of overflow with five columns, one of them raised, gives
					// 20 / 4 = 5 per column.
					fDifferenceCorrectionFactor = fDifferenceCorrectionFactor/
													(defaultPreviewData.columnWidth.Count - iColumnCountForMinCorrection);
					for(int iScaleCount=0;iScaleCount<defaultPreviewData.columnWidth.Count;iScaleCount++)
					{
						if((int)defaultPreviewData.useMinColInExcelOnly[iScaleCount] == 1 && 
							(int)ScaledColumns[iScaleCount] < 
							(int)defaultPreviewData.minColumnWidth[iScaleCount])
						{
							ScaledColumns[iScaleCount] = (int)ScaledColumns[iScaleCount]	-
																(int)fDifferenceCorrectionFactor;
						}
						// The total is rebuilt from the adjusted widths, so centring and total
						// rows use the final layout.
						iTotalScaledColumnWidth += (int)ScaledColumns[iScaleCount];
					}
				}
			}
			catch(System.ArgumentException eaAx)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SetColWidthScalefactor - "+eaAx.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SetColWidthScalefactor - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Only records the flag. Each pass reads it when it computes its x origin.
		/// </summary>
		public override void SetReportInCenter(bool bIsCenter)
		{
			isMoveReportInCenter = bIsCenter;
		}
		/// <summary>
		/// Switches later passes to flat-list output. A FlatList node in format data read
		/// afterwards overwrites this setting.
		/// </summary>
		public override void CreateFlatList()
		{
			defaultPreviewData.bIsFlatList = true;
		}
		/// <summary>
		/// Resets both separators to Line and displayColId to 0, adds four null font slots to each
		/// font list, then reads each format node. Integers are parsed with the current culture.
		/// The first value that fails to parse ends the walk, so every node after it keeps its
		/// earlier value.
		/// </summary>
		private void SaveDefaultInformation(XmlNodeList FormatData)
		{
			try
			{
				if(null == FormatData)
				{
					return;
				}

				defaultPreviewData.ColSeprator	= SepratorStyle.Line;
				defaultPreviewData.RowSeprator	= SepratorStyle.Line;

				defaultPreviewData.displayColId = 0;

				// Insert adds slots rather than replacing them. Each call puts four new nulls at
				// indexes 0 to 3, ahead of any earlier entries, and those four indexes are the
				// ones later written and read.
				for(int iFontCount=0;iFontCount<=(int)(LVTextFont.FONT_BOLDITALIC);iFontCount++)
				{
					defaultPreviewData.HdrFont.Insert(iFontCount,null);
					defaultPreviewData.LVFont.Insert(iFontCount,null);
				}
				
				foreach (XmlNode xmlMemberNode in FormatData )
				{
					switch(xmlMemberNode.Name)
					{
						case("DefRowHeight"):
							// Two units are added to both heights; for example, a DefRowHeight of
							// 16 becomes 18.
							defaultPreviewData.rowHeight	= int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture)+2;
							break;
						case("HdrHeight"):
							defaultPreviewData.colHdrHeight	= int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture)+2;
							break;
						case("IndentWidth"):
							defaultPreviewData.indentWidth	= int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture);
							break;
						case("MaxIndentLevel"):
							defaultPreviewData.maxIndentationLevel	
															= int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture);
							break;
						case("DisplayColID"):
							// DisplayColID adds to displayColId and HasMarginalCol subtracts from
							// it. Example: 3 and 1 give column 2. The clamp from -1 to 0 runs only
							// when DisplayColID is read, so a HasMarginalCol read after it is not
							// clamped.
							defaultPreviewData.displayColId	+=	int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture);

							if(defaultPreviewData.displayColId == -1)
							{
								defaultPreviewData.displayColId = 0;
							}
							break;

						case("HorSepColor"):
						case("VertSepColor"):
						{
							int	iColorValue		= int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture);
							// The integer packs red in bits 0-7, green in bits 8-15 and blue in
							// bits 16-23; for example, 0x0000FF gives pure red. Horizontal and
							// vertical separator colours share one field, so the node read last
							// wins.
							defaultPreviewData.borderColor	= Color.FromArgb(iColorValue&0xFF,(iColorValue&0xFF00) >> 8 , (iColorValue&0xFF0000)>>16);
							break;
						}

						case("HasMarginalCol"):
							defaultPreviewData.displayColId	-=	int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture);
							break;
						case("ColSepStyle"):
							// The integer is cast straight to SepratorStyle, so the XML values
							// follow that enum's order.
							defaultPreviewData.ColSeprator= (SepratorStyle)(int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture));
							break;
						case("RowSepStyle"):
							defaultPreviewData.RowSeprator= (SepratorStyle)(int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture));
							break;
						case("Currency"):
							// Stored in the inherited field szReportCurrSym.
							szReportCurrSym = xmlMemberNode.InnerText;
							break;
						case("FlatList"):
							// Any non-zero value turns flat-list mode on. Zero turns it off, even
							// after CreateFlatList.
							defaultPreviewData.bIsFlatList = (int.Parse(xmlMemberNode.InnerText,CultureInfo.CurrentCulture)  == 0? false : true);
							break;
						case("FontInfo"):
						{
							foreach (XmlNode node in xmlMemberNode.ChildNodes)
							{
								switch(node.Name)
								{
									case("HeaderFont"):
									{
										foreach(XmlNode node2 in node.ChildNodes)
										{
											switch(node2.Name)
											{
												case("NormalFont"):
												{
													// Each font node holds a GDI font handle as a
													// number. The Font built from it goes into a slot
													// that Dispose releases.
													long iHandle		= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
													defaultPreviewData.HdrFont[(int)LVTextFont.FONT_NORMAL]	
																		= CreateFontFromHandle(new IntPtr(iHandle));
													break;
												}
												case("BoldFont"):
												{
													long iHandle		= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
													defaultPreviewData.HdrFont[(int)LVTextFont.FONT_BOLD]	
																		= CreateFontFromHandle(new IntPtr(iHandle));
													break;
												}
												case("ItalicFont"):
												{
													long iHandle		= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
													defaultPreviewData.HdrFont[(int)LVTextFont.FONT_ITALIC]	
																		= CreateFontFromHandle(new IntPtr(iHandle));
													break;
												}
												case("BoldItalicFont"):
												{
													long iHandle		= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
													defaultPreviewData.HdrFont[(int)LVTextFont.FONT_BOLDITALIC]	
																		= CreateFontFromHandle(new IntPtr(iHandle));
													break;
												}
											}
										}
										break;
									}
									case("ListFont"):
									{
										foreach(XmlNode node2 in node.ChildNodes)
										{
											switch(node2.Name)
											{
												case("NormalFont"):
												{
													long iHandle		= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
													defaultPreviewData.LVFont[(int)LVTextFont.FONT_NORMAL]	
																		= CreateFontFromHandle(new IntPtr(iHandle));
													break;
												}
												case("BoldFont"):
												{
													long iHandle		= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
													defaultPreviewData.LVFont[(int)LVTextFont.FONT_BOLD]	
																		= CreateFontFromHandle(new IntPtr(iHandle));
													break;
												}
												case("ItalicFont"):
												{
													long iHandle		= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
													defaultPreviewData.LVFont[(int)LVTextFont.FONT_ITALIC]	
																		= CreateFontFromHandle(new IntPtr(iHandle));
													break;
												}
												case("BoldItalicFont"):
												{
													long iHandle		= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
													defaultPreviewData.LVFont[(int)LVTextFont.FONT_BOLDITALIC]	
																		= CreateFontFromHandle(new IntPtr(iHandle));
													break;
												}
											}
										}
										break;
									}
								}
							}
							break;
						}
						case("TotalRowInfo"):
						{
							foreach (XmlNode node in xmlMemberNode.ChildNodes)
							{
								switch(node.Name)
								{
									case("ShowLeftArea"):
									{
										// Only the exact text "1" shows the area. Any other text,
										// including an empty node, hides it.
										if(node.InnerText == "1")
										{
											defaultPreviewData.LeftArea.isVisible = true;
										}
										else
										{
											defaultPreviewData.LeftArea.isVisible = false;
										}
										break;
									}
									case("LeftAreaWidth"):
									{
										defaultPreviewData.LeftArea.iWidth = int.Parse(node.InnerText,CultureInfo.CurrentCulture);
										break;
									}
									case("LeftAlignment"):
									{
										defaultPreviewData.LeftArea.iAreaAlignment	= int.Parse(node.InnerText,CultureInfo.CurrentCulture);
										break;
									}
									case("LeftTextAlignment"):
									{
										defaultPreviewData.LeftArea.iTextAlignment	= int.Parse(node.InnerText,CultureInfo.CurrentCulture);
										break;
									}
									case("ShowRightArea"):
									{
										if(node.InnerText == "1")
										{
											defaultPreviewData.RightArea.isVisible = true;
										}
										else
										{
											defaultPreviewData.RightArea.isVisible = false;
										}
										break;
									}
									case("RightAreaWidth"):
									{
										defaultPreviewData.RightArea.iWidth = int.Parse(node.InnerText,CultureInfo.CurrentCulture);
										break;
									}
									case("RightAlignment"):
									{
										defaultPreviewData.RightArea.iAreaAlignment	= int.Parse(node.InnerText,CultureInfo.CurrentCulture);
										break;
									}
									case("RightTextAlignment"):
									{
										defaultPreviewData.RightArea.iTextAlignment	= int.Parse(node.InnerText,CultureInfo.CurrentCulture);
										break;
									}
								}
							}
							break;
						}
					}
				}
			}
			catch(System.Xml.XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SaveDefaultInformation - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.FormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SaveDefaultInformation - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SaveDefaultInformation - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Draws the page header rows. Each row has up to three text areas (left, centre, right),
		/// each with its own font, and the non-empty areas share the width equally. A first walk
		/// measures each row's text and widens the header width when some row is wider than the
		/// table. A second walk builds and places the bricks; in Excel mode it instead adds one
		/// TableRow per visible row to ReportHeaderTable.
		/// </summary>
		private void ProcessReportInfo(DevExpress.XtraPrinting.BrickGraphics gr)
		{
			try
			{
				// Starts from the printable width. Below, it is replaced by the wider of the table
				// and the widest header row when the table is narrower than the page.
				fPageWidth = gr.ClientPageSize.Width;
				if(null == ReportInfo)
				{
					return;
				}

				BrickData []	kReportInfo	= new BrickData[ciNoHdrArea];
				bool []			isHavingValue = new bool[ciNoHdrArea];

				int iTotalNoofElement = 0;

				bool bIsVisibleRow	  = false;

				// Refers to one of the two font arrays, so the writes below change that field's
				// array itself.
				Font []	fHeaderArea		= RptFontNrml;

				if(IsExcelExport)
				{
					fHeaderArea= RptFontXls;
				}
				// Fonts from the previous pass are disposed before the slots are nulled and
				// refilled, so each pass keeps only the fonts it creates.
				foreach(Font fHeaderFont in fHeaderArea)
				{
					if(null != fHeaderFont)
					{
						fHeaderFont.Dispose();
					}
				}

				for(int iCount=0;iCount<ciNoHdrArea;iCount++)
				{
					kReportInfo[iCount]					= SetDefaultBrickData();
					// Area index 0, 1 or 2 cast to LVAlignment gives left, centre and right
					// alignment to the matching area.
					kReportInfo[iCount].Alignment		= GetHrzAlignment((LVAlignment)iCount);
					fHeaderArea[iCount]					= null;
				}
				
				// Example: a 500-wide table on a 700-wide page whose widest header row measures
				// 560 gives fPageWidth 560. With no row wider than 500, it becomes 500.
				if(iTotalScaledColumnWidth< fPageWidth)
				{
					// Measure the width of each row. If the max row width is 
					//	greater than the page width then set the Page width to be 
					//  equal to the max row row width
					float fMaxRowWidth = iTotalScaledColumnWidth;
					foreach (XmlNode xmlMemberNode in ReportInfo )
					{
						float fTotalTextWidth = 0;
						XmlNodeList eaRowInfo = xmlMemberNode.ChildNodes;
						string szText				= null;
						Font	fMeasureFont		= null;
						// A text and its font may come in either order. Whichever arrives second
						// measures the text with the font, and the font is then disposed, since it
						// is used only for measuring.
						foreach (XmlNode node in eaRowInfo)
						{
							switch(node.Name)
							{
								case("LeftText"):
								case("CenterText"):
								case("RightText"):
									szText		= node.InnerText;

									if(fMeasureFont != null)
									{
										if(null != szText)
										{
											SizeF sizeText = MeasureStringExtent(gr,szText,fMeasureFont);
											fTotalTextWidth += sizeText.Width;
											szText = null;
										}
										fMeasureFont.Dispose();
										fMeasureFont = null;
									}
									break;

								case("LFont"):
								case("CFont"):
								case("RFont"):
								{
									fMeasureFont = CreateFontFromHandle(new IntPtr(long.Parse(node.InnerText,CultureInfo.CurrentCulture)));
									
									if(fMeasureFont != null)
									{
										if(null != szText)
										{
											SizeF sizeText = MeasureStringExtent(gr,szText,fMeasureFont);
											fTotalTextWidth += sizeText.Width;
											szText = null;
										}
										fMeasureFont.Dispose();
										fMeasureFont = null;
									}
									break;
								}
							}

						}
						if(fMaxRowWidth < fTotalTextWidth)
						{
							fMaxRowWidth = fTotalTextWidth;
						}
					}
					fPageWidth = fMaxRowWidth;
				}
				float fPageXCord = 0;
				float fXCord	 = 0;
				float fYCord	 = 0;
				// Centring uses the client width minus fPageWidth, so the header block is centred
				// by its own width. Example: client 800 and fPageWidth 560 give x 120.
				if(iTotalScaledColumnWidth < gr.ClientPageSize.Width && isMoveReportInCenter)
				{
					fPageXCord	= (int)((gr.ClientPageSize.Width - fPageWidth)/2);
				}

				fXCord = fPageXCord;
				foreach (XmlNode xmlMemberNode in ReportInfo )
				{
					XmlNodeList eaRowInfo = xmlMemberNode.ChildNodes;
					TableRow	ExcelRow	= null;
					ReportHeaderType HeaderType				= ReportHeaderType.None;
					foreach (XmlNode node in eaRowInfo)
					{
						switch(node.Name)
						{
							case("RowType"):
								HeaderType = (ReportHeaderType)(int.Parse(node.InnerText,CultureInfo.CurrentCulture));
								break;
							case("PrintRow"):
									// bIsVisibleRow is not reset between rows, so a row without a
									// PrintRow node takes the previous row's setting.
									if(1 == int.Parse(node.InnerText,CultureInfo.CurrentCulture))
									{
										bIsVisibleRow = true;
									}
									else
									{
										bIsVisibleRow = false;
									}
									break;
							case("LeftText"):
									kReportInfo[(int)ReportHeaderArea.Left].cellText	= node.InnerText;
									// Only non-empty texts count toward iTotalNoofElement, which
									// divides the width among the areas.
									if(node.InnerText.Length > 0)
									{
										isHavingValue[(int)ReportHeaderArea.Left]			= true;
										iTotalNoofElement++;
									}
									break;
							case("LFont"):
									long iLeftFontHandle								= long.Parse(node.InnerText,CultureInfo.CurrentCulture);
									// These fonts stay in fHeaderArea after the row, so a later
									// row with no LFont of its own reuses this one. They are
									// disposed at the start of the next pass or in Dispose.
									fHeaderArea[(int)ReportHeaderArea.Left]				= CreateFontFromHandle(new IntPtr(iLeftFontHandle));
									break;
							case("CenterText"):
									kReportInfo[(int)ReportHeaderArea.Center].cellText	= node.InnerText;
									if(node.InnerText.Length > 0)
									{
										isHavingValue[(int)ReportHeaderArea.Center]			= true;
										iTotalNoofElement++;
									}
									break;
							case("CFont"):
									long iCenterFontHandle								= long.Parse(node.InnerText,CultureInfo.CurrentCulture);
									fHeaderArea[(int)ReportHeaderArea.Center]			= CreateFontFromHandle(new IntPtr(iCenterFontHandle));
									break;
							case("RightText"):
									kReportInfo[(int)ReportHeaderArea.Right].cellText	= node.InnerText;
									if(node.InnerText.Length > 0)
									{
										isHavingValue[(int)ReportHeaderArea.Right]			= true;
										iTotalNoofElement++;
									}
									break;
							case("RFont"):
									long iRightFontHandle								= long.Parse(node.InnerText,CultureInfo.CurrentCulture);
									fHeaderArea[(int)ReportHeaderArea.Right]			= CreateFontFromHandle(new IntPtr(iRightFontHandle));
									break;
						}
					}
					// Title and Description rows record their centre text, which
					// RetrieveReportName and RetrieveReportDesc return. This overwrites the values
					// read from GraphData.
					if(HeaderType == ReportHeaderType.Title)
					{
						szReportName = kReportInfo[(int)ReportHeaderArea.Center].cellText;
					}
					else if(HeaderType == ReportHeaderType.Description)
					{
						szReportDesc = kReportInfo[(int)ReportHeaderArea.Center].cellText;
					}
					{
						// Each non-empty area gets an equal share. Example: fPageWidth 600 with
						// left and right text gives 300 each. When no area has text, only the left
						// area is marked, so a blank row of full width is still emitted.
						float fAreawidth = fPageWidth;
						if(0 != iTotalNoofElement)
						{
							fAreawidth	=	fPageWidth/iTotalNoofElement;
						}
						else
						{
							isHavingValue[(int)ReportHeaderArea.Left] = true;
						}
					
						if(bIsVisibleRow)
						{
							float fRowHeight = 0;
							for(int iCount=0;iCount<(int)ReportHeaderArea.Right+1;iCount++)
							{
								if(isHavingValue[iCount])
								{
									// An area with a font takes the font's line height. An area
									// without one uses the default row height.
									if(fHeaderArea[iCount] !=null)
									{
										kReportInfo[iCount].CellFont	= fHeaderArea[iCount];
										kReportInfo[iCount].Height		= kReportInfo[iCount].CellFont.Height;
									}
									else
									{
										kReportInfo[iCount].Height		= defaultPreviewData.rowHeight;
									}
									
									kReportInfo[iCount].Width		= fAreawidth;

									kReportInfo[iCount].TextExtent = 
										MeasureStringExtent(gr,kReportInfo[iCount].cellText,kReportInfo[iCount].CellFont);

									if(IsExcelExport)
									{
										// In Excel one TableRow holds the bricks of all areas.
										if(null == ExcelRow) ExcelRow	= new TableRow();
										// fRowHeight is passed by reference to CreateTextBrick.
										// The loop below then uses it as the common height for
										// every brick in the Excel row.
										ExcelRow.Bricks.Add(CreateTextBrick(kReportInfo[iCount],ref fRowHeight));
									}
									else
									{
										kReportInfo[iCount].xCord = (int)fXCord;
										kReportInfo[iCount].yCord = (int)fYCord;
										gr.DrawBrick(CreateTextBrick(kReportInfo[iCount],ref fRowHeight));
										// In print mode the row height comes from the last area
										// drawn, and the areas are laid out left to right starting
										// at fPageXCord.
										fRowHeight = kReportInfo[iCount].Height;

										fXCord +=  kReportInfo[iCount].Width;
									}
								}
							}
							if(IsExcelExport)
							{
								foreach(Brick b in ExcelRow.Bricks)
								{
									if(b.Rect.Height != fRowHeight)
									{
										b.Rect = new RectangleF(b.Rect.X,b.Rect.Y,b.Rect.Width,fRowHeight);
									}
								}
							}
							// Hidden rows do not advance fYCord.
							fYCord += fRowHeight;
						}
						// Area data is reset after every row, drawn or hidden, so the next header
						// row starts empty.
						for(int iCount=0;iCount<ciNoHdrArea;iCount++)
						{
							kReportInfo[iCount].cellText	= "";
							kReportInfo[iCount].TextExtent	= new SizeF(0,0);
							kReportInfo[iCount].Width		= 0;
							isHavingValue[iCount] = false;
						}
						// ExcelRow stays null when the row is hidden, so nothing is added for it.
						if(IsExcelExport && null != ExcelRow)
						{
							ReportHeaderTable.Rows.Add(ExcelRow);
							ReportHeaderTable.UpdateSize();
						}
						iTotalNoofElement	= 0;
						fXCord				= fPageXCord;
					}
				}
			}
			catch(System.Xml.XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessReportInfo - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.FormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessReportInfo - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessReportInfo - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessReportInfo - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Draws the column footer row built by ProcessColumnHeader, when some column had footer
		/// text. It then draws each ExtraRow of the extra info as a full-width text row beneath it.
		/// In print mode the extra rows start below the tallest footer brick. In Excel mode the
		/// column footer becomes one table row and each extra row its own row.
		/// </summary>
		private void ProcessFooter(DevExpress.XtraPrinting.BrickGraphics gr)
		{
			XmlNodeList FooterInfo = ExtraInfoData;
			try
			{
				// Draw the columns footer 
				BrickData objLVAreaAttrib = SetDefaultBrickData();
				// Extra rows span the scaled table width and use the default row height. Their
				// font stays as the default brick data sets it.
				objLVAreaAttrib.Width		= iTotalScaledColumnWidth;
				objLVAreaAttrib.Height		= defaultPreviewData.rowHeight;
				int iFooterRowHeight		= 0;

				if(null != ColFooterRow && false == bIsEmptyFooter)
				{	// The column footer has values
					if(IsExcelExport)
					{
						this.ReportFooterTable.Rows.Add(ColFooterRow);
						this.ReportFooterTable.UpdateSize();
					}
					else
					{
						foreach(Brick mBrick in ColFooterRow.Bricks)
						{
							// Draw the footer columns
							gr.DrawBrick(mBrick);
							if(iFooterRowHeight < mBrick.Rect.Height )
							{
								iFooterRowHeight = (int)mBrick.Rect.Height;
							}
						}
					}
				}

				// Example: footer bricks 18 and 22 tall put the first extra row at y 22. Without a
				// drawn footer it starts at 0.
				objLVAreaAttrib.yCord		= iFooterRowHeight;
				if(null == FooterInfo)
				{
					return;
				}
				
				foreach (XmlNode xmlMemberNode in FooterInfo)
				{										
					switch(xmlMemberNode.Name)
					{
						case("ExtraRow"):
							// Set the alignment for each region in the report

							objLVAreaAttrib.cellText	= xmlMemberNode.InnerText;
							objLVAreaAttrib.TextExtent = MeasureStringExtent(gr, objLVAreaAttrib.cellText, objLVAreaAttrib.CellFont);

							float fExMax	= 0;
							if(IsExcelExport)
							{
								this.ReportFooterTable.Rows.AddRow().Bricks.Add(CreateTextBrick(objLVAreaAttrib, ref fExMax));
								this.ReportFooterTable.UpdateSize();
							}
							else
							{
								gr.DrawBrick(CreateTextBrick(objLVAreaAttrib, ref fExMax));	
								objLVAreaAttrib.yCord += (int)objLVAreaAttrib.Height;
							}

							break;
					}
				}
			}
			catch(System.Xml.XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessFooter - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.FormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessFooter - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessFooter - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessFooter - "+eaX.Message,LoggingLevel.LevelError);
			}
		}

		/// <summary>
		/// Builds one header cell and one footer cell per column from the column nodes, and records
		/// per-column formats for the row passes. Two CombineBrickData templates serve every
		/// column: the header one with all borders, the footer one with top and bottom borders
		/// only. After each column their text, width and header borders are reset. Header bricks
		/// are drawn, or collected into one row for Excel; footer bricks always go to ColFooterRow.
		/// </summary>
		private void ProcessColumnHeader(DevExpress.XtraPrinting.BrickGraphics gr)
		{
			try
			{
				if(null == ColumnsData)
				{
					return;
				}

				// Collects the header bricks for Excel. In print mode it stays unused.
				TableRow	ExcelRow			= new TableRow();

				CombineBrickData	ExcelData;
				ExcelData				= new CombineBrickData();
				ExcelData.brickData		= SetDefaultBrickData();
				ExcelData.bOnlyText		= true;

				ExcelData.brickData.BorderSide			= BorderSide.All;
				ExcelData.brickData.BorderWidth			= 2;
				ExcelData.brickData.Height				= defaultPreviewData.colHdrHeight;
				ExcelData.brickData.BorderColor			= defaultPreviewData.borderColor;
				ExcelData.imageAlignment				= BasicHrzAlignment.Center;
				ExcelData.brickData.Alignment			= HorzAlignment.Near;

				CombineBrickData	ExcelColumnFooterData;

				ExcelColumnFooterData				= new CombineBrickData();
				ExcelColumnFooterData.brickData		= SetDefaultBrickData();
				ExcelColumnFooterData.bOnlyText		= true;

				ExcelColumnFooterData.brickData.BorderSide			= BorderSide.Top | BorderSide.Bottom;
				ExcelColumnFooterData.brickData.BorderWidth			= 2;
				ExcelColumnFooterData.brickData.Height				= defaultPreviewData.colHdrHeight;
				ExcelColumnFooterData.brickData.BorderColor			= defaultPreviewData.borderColor;
				ExcelColumnFooterData.imageAlignment				= BasicHrzAlignment.Center;
				ExcelColumnFooterData.brickData.Alignment			= HorzAlignment.Near;
			
				// Used if report type is excel
				float fRowHeight			= 0;

				// Calculate the width from the column width and scale factor
				SetColWidthScalefactor(ciUseCurSizeFactor);

				int	iCurPrintCol	= 0;
				float fXCord		= 0;
				float fYCord		= 0;

				// Example: client width 800 and a 560-wide table give x 120.
				if(iTotalScaledColumnWidth < gr.ClientPageSize.Width && isMoveReportInCenter)
				{
					fXCord	= (int)((gr.ClientPageSize.Width - iTotalScaledColumnWidth)/2);
				}

				// The per-column lists are cleared here and refilled with one zero entry per
				// column. ProcessCellData can then index every column even when a column has no
				// FormatData, and such a column keeps 0 for that value.
				defaultPreviewData.colType.Clear();
				defaultPreviewData.fontStyle.Clear();
				defaultPreviewData.color.Clear();
				defaultPreviewData.alignment.Clear();
				defaultPreviewData.iconAlignment.Clear();
				defaultPreviewData.EachColSeprator.Clear();
				defaultPreviewData.EachColVWidth.Clear();
				ColFooterRow.Bricks.Clear();
				foreach (XmlNode xmlMemberNode in ColumnsData)
				{
					XmlNodeList ColumnInfo = xmlMemberNode.ChildNodes;
					
					// Save the information for the format of the text
					defaultPreviewData.colType.Insert(iCurPrintCol,0);
					defaultPreviewData.fontStyle.Insert(iCurPrintCol,0);
					defaultPreviewData.color.Insert(iCurPrintCol,0);
					defaultPreviewData.alignment.Insert(iCurPrintCol,0);
					defaultPreviewData.iconAlignment.Insert(iCurPrintCol,0);
					defaultPreviewData.EachColSeprator.Insert(iCurPrintCol,0);
					defaultPreviewData.EachColVWidth.Insert(iCurPrintCol,0);
					
					// The font is reset for each column, so a FontStyle in one column does not
					// carry into the next.
					ExcelData.brickData.CellFont				= GetHeaderFont();
					ExcelData.brickData.xCord					= (int)fXCord;
					ExcelData.brickData.yCord					= (int)fYCord;

					// Reset the data for the column footer
					ExcelColumnFooterData.brickData.CellFont	= GetHeaderFont();
					ExcelColumnFooterData.brickData.xCord		= (int)fXCord;
					ExcelColumnFooterData.brickData.yCord		= (int)fYCord;

					foreach (XmlNode node in ColumnInfo)
					{
						switch(node.Name)
						{
							case("ColData"):
								ExcelData.brickData.cellText	= node.InnerText;
								// The extent is measured with the font in place when ColData is
								// read. A FontStyle node that comes later does not change it.
								ExcelData.brickData.TextExtent = MeasureStringExtent(gr, node.InnerText, ExcelData.brickData.CellFont);
								break;
							case("ColHeaderAttrib"):
							{
								foreach (XmlNode node2 in node.ChildNodes)
								{
									switch(node2.Name)
									{
										case("FontStyle"):
										{
											int iFontStyle	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											ExcelData.brickData.CellFont	= EditFontStyle(ExcelData.brickData.CellFont,
																					iFontStyle,true);
											break;
										}
										case("Alignment"):
										{
											int iAlignmentType	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											ExcelData.brickData.Alignment
															= GetHrzAlignment((LVAlignment)iAlignmentType);
											break;
										}
										case("Color"):
										{
											int iColorType					= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											ExcelData.brickData.ForeColor	= SetColor(iColorType);
											break;
										}
										case("HideColLeftSep"):
										{
											// A value of 1 removes that side's border from this
											// header cell. The borders return to all sides after
											// each column.
											if(int.Parse(node2.InnerText,CultureInfo.CurrentCulture) ==1)
											{
												ExcelData.brickData.BorderSide	=
													RemoveLeftBorder(ExcelData.brickData.BorderSide);
											}
											break;
										}
										case("HideColRightSep"):
										{
											if(int.Parse(node2.InnerText,CultureInfo.CurrentCulture) ==1)
											{
												ExcelData.brickData.BorderSide	= RemoveRightBorder(ExcelData.brickData.BorderSide);
											}
											break;
										}
										case("IconInfo"):
										{
											XmlNodeList IconInfo = node2.ChildNodes;
											
											// Four -1 placeholders are added, each icon id is
											// inserted at its slot, and the list is then cut back
											// to the slot named by the last icon node. Example:
											// only ICONID_2 with id 7 turns [-1,-1,-1,-1] into
											// [-1,7,-1,-1,-1] and then into [-1,7].
											if(ExcelData.ImageList == null)
											{
												ExcelData.ImageList	= new ArrayList();
											}
											ExcelData.ImageList.Add(-1);
											ExcelData.ImageList.Add(-1);
											ExcelData.ImageList.Add(-1);
											ExcelData.ImageList.Add(-1);

											int iIndex = 0,iEnd=0;

											foreach (XmlNode node3 in IconInfo)
											{
												switch(node3.Name)
												{
													case("ICONID_1"):
														iIndex = 0;
														iEnd	= 0;
														break;
													case("ICONID_2"):
														iIndex = 1;
														iEnd	= 1;
														break;
													case("ICONID_3"):
														iIndex = 2;
														iEnd	= 2;
														break;
													case("ICONID_4"):
														iIndex = 3;
														iEnd	= 3;
														break;
												}

												Image IconBitMap	= null;

												int iIconId			= int.Parse(node3.InnerText,CultureInfo.CurrentCulture);

												// Bitmaps are fetched once per icon id. iconIds and
												// iconImages persist across cells, so an id seen
												// before is never requested again, even if no bitmap
												// was fetched the first time.
												if(!iconIds.Contains(iIconId))
												{
													if(retrieveIconImages)
													{
														PrintDialogActionEventArgs kArgs	= new PrintDialogActionEventArgs(PrintDialogActionType.GetIconBitmap,iIconId);
														RaiseActionEvent(null, kArgs);
														// The host returns an HBITMAP in the event args. The
														// colour of its pixel at (0,0) is made transparent.
														IconBitMap = Image.FromHbitmap(kArgs.HandleBitmap);

														Bitmap kFromBitmap	= (Bitmap)IconBitMap;
														Color kTransparent	= kFromBitmap.GetPixel(0,0);
														kFromBitmap.MakeTransparent(kTransparent);

														IconBitMap			= kFromBitmap;
														iconImages.Add(IconBitMap);
													}

													iconIds.Add(iIconId);
												}
												
												ExcelData.ImageList.Insert(iIndex, iIconId);

												ExcelData.bOnlyText		= false;
												iIndex					= 0;
											}
											int iListCount = ExcelData.ImageList.Count-1;
											while(iListCount > iEnd)
											{
												ExcelData.ImageList.RemoveAt(iListCount);
												iListCount--;
											}
											break;
										}
									}
								}
								break;
							}
							case("FormatData"):
							{
								foreach (XmlNode node2 in node.ChildNodes)
								{
									switch(node2.Name)
									{
										case("ColDispType"):
											defaultPreviewData.colType[iCurPrintCol]= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											// The footer cell takes the column's display type, so
											// footer values are formatted like the column.
											ExcelColumnFooterData.brickData	= SetStringFormatInfo(ExcelColumnFooterData.brickData
																					,(int)defaultPreviewData.colType[iCurPrintCol]
																					,false);
											break;
										case("FontStyle"):
										{
											int iFontstyle	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											defaultPreviewData.fontStyle[iCurPrintCol]	= iFontstyle;
											break;
										}
										case("Color"):
										{
											int iColor		= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											defaultPreviewData.color[iCurPrintCol]	= iColor;
											break;
										}
										case("Alignment"):
										{
											int iAlignment	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											defaultPreviewData.alignment[iCurPrintCol]	= iAlignment;
											break;
										}
										case("IconDisplay"):
										{
											int iIconDisplay = int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											defaultPreviewData.iconAlignment[iCurPrintCol] = iIconDisplay;
											// The icon placement also sets the header cell's icon
											// alignment.
											ExcelData.imageAlignment		= GetIconAlignment(iIconDisplay);
											break;
										}
										case("ColSepStyle"):
										{
											defaultPreviewData.EachColSeprator[iCurPrintCol]= (SepratorStyle)(int.Parse(node2.InnerText,CultureInfo.CurrentCulture));
											break;
										}
										case("VColWidth"):
										{
											defaultPreviewData.EachColVWidth[iCurPrintCol]	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											break;
										}
									}
								}
								break;
							}
							case("FooterData"):
							{
								// Any non-empty footer text marks the footer as present for
								// ProcessFooter.
								if(node.InnerText.Length > 0)
								{
									ExcelColumnFooterData.brickData.cellText	= node.InnerText;
									ExcelColumnFooterData.brickData.TextExtent = MeasureStringExtent(gr, node.InnerText, ExcelColumnFooterData.brickData.CellFont);
									bIsEmptyFooter = false;
								}
								break;
							}
							case("FooterAttrib"):
							{
								foreach (XmlNode node2 in node.ChildNodes)
								{
									switch(node2.Name)
									{
										case("Color"):
										{
											int iColorType											= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											ExcelColumnFooterData.brickData.ForeColor				= SetColor(iColorType);
											break;
										}
										case("FontStyle"):
										{
											int iFontStyle	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											ExcelColumnFooterData.brickData.CellFont	= EditFontStyle(ExcelColumnFooterData.brickData.CellFont,
																							iFontStyle,true);
											break;
										}
										case("Alignment"):
										{
											int iAlignmentType	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											ExcelColumnFooterData.brickData.Alignment
															= GetHrzAlignment((LVAlignment)iAlignmentType);
											break;
										}
									}
								}
								break;
							}
						}
					}

					// Widths come from ScaledColumns, which the SetColWidthScalefactor call above
					// refreshed for the current columns.
					ExcelData.brickData.Width				= (int)ScaledColumns[iCurPrintCol];
					ExcelColumnFooterData.brickData.Width	= (int)ScaledColumns[iCurPrintCol];

					// Check if the width of the excel column is more than the minimum column number
					if(IsExcelExport && ExcelData.brickData.Width < (int)defaultPreviewData.minColumnWidth[iCurPrintCol])
					{
						// In Excel a cell never goes below its minimum width, even when the print
						// scaling took the column under it.
						ExcelData.brickData.Width = (int)defaultPreviewData.minColumnWidth[iCurPrintCol];
						ExcelColumnFooterData.brickData.Width = (int)defaultPreviewData.minColumnWidth[iCurPrintCol];
					}

					ArrayList eaColData = null;
					// A hidden flat-list column gets no header brick, no footer brick and no x
					// advance. Its format entries stay, so column indexes still match the row
					// cells.
					if(!defaultPreviewData.bIsFlatList ||
						0 == (int)defaultPreviewData.hideColInFlatList[iCurPrintCol])
					{
						if(defaultPreviewData.bIsFlatList)
						{
							if(ExcelData.ImageList != null)
							{
								ExcelData.ImageList.Clear();
							}
							ExcelData.bOnlyText = true;
						}

						// fRowHeight is shared by header and footer cells, and the Excel loop
						// below stretches the bricks of both rows to it.
						eaColData = CreateTextImageBrick(ExcelData,ref fRowHeight);
						foreach(Brick brick in eaColData)
						{
							if(IsExcelExport)
							{
								ExcelRow.Bricks.Add(brick);
							}
							else
							{
								gr.DrawBrick(brick);
							}
						}
						eaColData.Clear();

						eaColData = CreateTextImageBrick(ExcelColumnFooterData,ref fRowHeight);
						foreach(Brick brick in eaColData)
						{
							ColFooterRow.Bricks.Add(brick);
						}
						
						fXCord += ExcelData.brickData.Width;
					}
					// Image state is cleared so that this column's icons do not reach the next
					// column.
					if(ExcelData.bOnlyText == false)
					{
						ExcelData.ImageList.Clear();
						ExcelData.imageAlignment = BasicHrzAlignment.Center;
					}

					ExcelData.brickData.cellText		= "";
					ExcelData.brickData.Width			= 0;
					ExcelData.brickData.BorderSide		= BorderSide.All;
					ExcelData.bOnlyText					= true;
					ExcelData.brickData.Alignment		= HorzAlignment.Near;
					
					ExcelColumnFooterData.brickData.cellText	= "";
					ExcelColumnFooterData.brickData.Width		= 0;

					iCurPrintCol++;
				}
				// Re-Size the Rows in excel to have the same height

				if(IsExcelExport)
				{
					// Header and footer bricks are stretched to the common height so each Excel
					// row is even.
					foreach(Brick brick in ExcelRow.Bricks)
					{
						if(brick.Rect.Height != fRowHeight)
						{
							brick.Rect = new RectangleF(brick.Rect.X,brick.Rect.Y,brick.Rect.Width,fRowHeight);
						}
					}

					foreach(Brick brick in ColFooterRow.Bricks)
					{
						if(brick.Rect.Height != fRowHeight)
						{
							brick.Rect = new RectangleF(brick.Rect.X,brick.Rect.Y,brick.Rect.Width,fRowHeight);
						}
					}
				}

				if(IsExcelExport)
				{
					ColumnHeaderTable.Rows.Add(ExcelRow);
					ColumnHeaderTable.UpdateSize();
				}

			}
			catch(System.Xml.XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessColumnHeader - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.FormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessColumnHeader - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessColumnHeader - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessColumnHeader - "+eaX.Message,LoggingLevel.LevelError);
			}
		}

		/// <summary>
		/// Walks the row nodes. It builds a base BrickData from each row's FormatData and hands the
		/// row's Cells to the total-row, group-row or normal-cell renderer. In print mode each row
		/// is placed at iRowYCord, which then grows by the row's height. In Excel mode a parent row
		/// with children is held back, and the children's cell texts are joined into childDataStr,
		/// which is appended to the parent's CellType 1 cell once the last child arrives.
		/// </summary>
		private void ProcessRowData(DevExpress.XtraPrinting.BrickGraphics gr)
		{
			try
			{
				if(null == RowData)
				{
					return;
				}
				// Reset the fonts
				BrickData CellDataInfo				= SetDefaultBrickData();
				
				
				// gr.Font is set to the header font, so text measured without an explicit font
				// uses it.
				gr.Font = GetHeaderFont();

				int	iRowYCord			= 0;
				// Level 1 means no indent. A value set by IndentLevel carries over to later rows
				// until another row sets it.
				int iTreeLevel			= 1;
				bool	bIsTotalRow		= false;
				bool	bIsGroupRow		= false;	
				CellType iCellType				= CellType.LVNormal;
				// Number of child rows still to merge into the waiting parent in Excel mode.
				int	iNoChildInDepth			= 0;
				// True while an Excel parent row waits for its children; the children then keep
				// the parent's format.
				bool	bChildFlag			= false;

				XmlNodeList CellData		= null; 
				// Accumulated child cell text, cleared after the parent is drawn.
				string		 childDataStr   = null;

				// When the two total-row areas would be wider than the table, the left area
				// shrinks to fit beside the right one, or both become half the table when the
				// right one alone is too wide. Example: table 400, factor 1, left 300 and right
				// 150 give left 250. These widths are stored back for later rows.
				if((defaultPreviewData.LeftArea.iWidth + defaultPreviewData.RightArea.iWidth)*fColWidthScaleFactor > iTotalScaledColumnWidth)
				{
					if(defaultPreviewData.RightArea.iWidth*fColWidthScaleFactor  <= iTotalScaledColumnWidth )
					{
						defaultPreviewData.LeftArea.iWidth = 
											iTotalScaledColumnWidth - (int)(defaultPreviewData.RightArea.iWidth*fColWidthScaleFactor);
					}
					else
					{
						defaultPreviewData.LeftArea.iWidth = iTotalScaledColumnWidth/2;
						defaultPreviewData.RightArea.iWidth = iTotalScaledColumnWidth/2;
					}
				}
				
				foreach (XmlNode xmlMemberNode in RowData)
				{
					XmlNodeList RowInfo = xmlMemberNode.ChildNodes;

					// A child row that is merged into its parent keeps the parent's format.
					if(false == bChildFlag)
					{
						// Each new row starts from default brick data, the default row height and
						// the header font.
						CellDataInfo				= SetDefaultBrickData();
						CellDataInfo.Height			= defaultPreviewData.rowHeight;
						CellDataInfo.CellFont		= GetHeaderFont();
					}

					foreach (XmlNode node in RowInfo)
					{
						switch(node.Name)
						{
							case("FormatData"):
							{
								if(false == bChildFlag)	// if ChildFlag is true ...use the data from the parent node 
														// is true i.e no data 
														// recieved for the child nodes
								{
									foreach (XmlNode node2 in node.ChildNodes)
									{
										switch(node2.Name)
										{
											case("Color"):
												int iColor							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CellDataInfo.ForeColor				= SetColor(iColor);
												break;
											case("FontStyle"):
												int iFontStyle						= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CellDataInfo.CellFont				= EditFontStyle(CellDataInfo.CellFont,
																								iFontStyle,false);
												break;
											case("Font"):
												long iFontHandle					= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CellDataInfo.CellFont				= CreateFontFromHandle(new IntPtr(iFontHandle));
												break;
											case("IndentLevel"):
												// IndentLevel stays in force for later rows until
												// another row sets it.
												iTreeLevel							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												break;
											case("RowHeight"):
												int iRowHeight						= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CellDataInfo.Height					= iRowHeight;
												break;
											case("Alignment"):
												int iAlignmentType					= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CellDataInfo.Alignment				= GetHrzAlignment((LVAlignment)iAlignmentType);
												break;
											case("TotalRow"):
												if(1 == int.Parse(node2.InnerText,CultureInfo.CurrentCulture))
												{			// Flag used to identify that its a total row
													bIsTotalRow = true;
												}
												break;
											case("RowBorders"):
												int iRowBorders					= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CellDataInfo.BorderSide			= SetBorderSides((iRowBorders));
												break;
											case("RowBkColor"):
												int iBkColor					= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												// Uses the same packing as the separator colour: red
												// in the low byte, then green, then blue.
												CellDataInfo.BkgColor			= Color.FromArgb(iBkColor&0xFF,(iBkColor&0xFF00) >> 8 , (iBkColor&0xFF0000)>>16);
												break;
											case("GroupRow"):
												if(1 == int.Parse(node2.InnerText,CultureInfo.CurrentCulture))
												{			// Flag used to identify that its a group row
													bIsGroupRow = true;
												}
												// Group rows are honoured only in report documents;
												// elsewhere they print as normal rows.
												if(bIsReportDoc == false)
												{
													bIsGroupRow = false;
												}
												break;
											case("RowType"):
												iCellType			= (CellType)(int.Parse(node2.InnerText,CultureInfo.CurrentCulture));
												break;
											case("NoChildRow"):
												iNoChildInDepth		= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												break;
										}
									}
								}
								else
								{
									foreach (XmlNode node2 in node.ChildNodes)
									{
										switch(node2.Name)
										{
											case("RowType"):
												int iCellRowType			= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												// While a parent waits, a following row whose
												// RowType is not 2 throws. That ends the whole row
												// pass, and the outer catch logs it.
												if(iCellRowType != 2)
												{			// Second child node, so there is no children 
																	// for this parent
													throw new System.ArgumentException("Child Parent relation in XML is corrupted");
												}
												break;
										}
									}
								}
								break;
							}
							case("Cells"):
							{
								if(true == bChildFlag)
								{
									// Child cells are not drawn. Their texts are appended to
									// childDataStr, and the count of remaining children drops by
									// one.
									GetCombineString(node.ChildNodes,ref childDataStr);
									iNoChildInDepth--;
								}
								else
								{
									CellData = node.ChildNodes;
								}
								// A row is emitted when it is not a waiting child, or when it is
								// the last child of its parent.
								if(0 == iNoChildInDepth ||
									false == bChildFlag)
								{
									bChildFlag = false;

									if(!IsExcelExport)
									{
										CellDataInfo.yCord	= iRowYCord;
									}
									else
									{
										// Excel rows are positioned by their table, so their y
										// stays 0.
										CellDataInfo.yCord	= 0;
										// if the child flag is true then combine them together and use it .. 
										// Do not write the child cell
										if(iCellType == CellType.LVParent && (0 != iNoChildInDepth))
										{
											// Example: a parent with NoChildRow 2 sets the flag.
											// The next two rows must both be RowType 2, and the
											// second of them draws the parent with both children's
											// text.
											bChildFlag  = true;
										}
									}

									if(bChildFlag == false)
									{
										int iCheckMaxCellCount = 0;
										if(bIsTotalRow)
										{
											ProcessTotalRowData(CellData,CellDataInfo,gr,ref iCheckMaxCellCount);
										}
										else
										{
											// Normal and group rows get column and row separators
											// only in report documents. Other documents outline
											// every cell.
											CellDataInfo.BorderColor	= defaultPreviewData.borderColor;
											CellDataInfo.BorderSide		= BorderSide.None;
												
											if(this.bIsReportDoc == true)
											{
												if(defaultPreviewData.ColSeprator != SepratorStyle.None)
												{
													CellDataInfo.BorderSide	|= BorderSide.Left | BorderSide.Right;
												}

												if(defaultPreviewData.RowSeprator != SepratorStyle.None)
												{
													CellDataInfo.BorderSide	|= BorderSide.Top | BorderSide.Bottom;
												}
											}
											else
											{
												CellDataInfo.BorderSide	=  BorderSide.All;
											}
											if(bIsGroupRow)
											{
												ProcessGroupRowData(gr,CellData,CellDataInfo,iTreeLevel,ref iCheckMaxCellCount);		
											}
											else
											{
												ProcessCellData(gr,CellData,CellDataInfo,iTreeLevel,childDataStr,ref iCheckMaxCellCount);
												childDataStr = null;
											}
										}
										// The largest brick count seen in any row is kept in the
										// shared static counter.
										if(PrintingBaseClass.RetrieveMaxCellCountInRow() < iCheckMaxCellCount)
										{
											PrintingBaseClass.SetMaxCellCountInRow(iCheckMaxCellCount);
										}
										// In Excel mode only total rows advance iRowYCord.
										if(false == IsExcelExport || bIsTotalRow)
										{
											iRowYCord += (int)CellDataInfo.Height;
										}
										bIsTotalRow	= false;
										bIsGroupRow = false;
									}
								}
								break;
							}
						}
					}
				}
				if(null != CellDataInfo.treeImage)
				{
					CellDataInfo.treeImage.Dispose();
					CellDataInfo.treeImage = null;
				}
			}
			catch(System.Xml.XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.FormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		
		/// <summary>
		/// Lays a total row out as at most two bricks. The first non-empty cell becomes the left
		/// area and the second the right area; any later non-empty cell is ignored. The area widths
		/// are shrunk in proportion when together they exceed the table, and the space between the
		/// areas goes to whichever brick the alignments make wide. The row is added to RowTable in
		/// both modes.
		/// </summary>
		private void ProcessTotalRowData(XmlNodeList CellData,BrickData CellDataInfo, DevExpress.XtraPrinting.BrickGraphics gr,ref int iCellCountinRow)
		{
			try
			{
				CombineBrickData TotalRowInfo;
				TotalRowInfo			= new CombineBrickData();

				ArrayList LeftAreaBrick	= null;
				ArrayList RightAreaBrick= null;

				TableRow ExcelRow		= new TableRow();

				float fRowHeight		= 0;

				float fLeftBrickWidth			= 0;
				float fRightBrickWidth		= 0;

				TotalRowInfo.brickData	= CellDataInfo;
				TotalRowInfo.bOnlyText	= true;

				int iPageXCord = 0;

				// Get the correct width of the left and right area
				int	iRightAreaWidth			= defaultPreviewData.RightArea.iWidth;
				int	iLeftAreaWidth			= defaultPreviewData.LeftArea.iWidth;

				// Example: a 400 table with left 300 and right 200 gives a factor of 0.8, so left
				// 240, right 160 and a middle of 0.
				if(iRightAreaWidth + iLeftAreaWidth > iTotalScaledColumnWidth)
				{
					double dCorrectionFactor = (double)iTotalScaledColumnWidth/(iRightAreaWidth + iLeftAreaWidth);
					iRightAreaWidth			= (int)(defaultPreviewData.RightArea.iWidth*dCorrectionFactor);
					iLeftAreaWidth			= (int)(defaultPreviewData.LeftArea.iWidth*dCorrectionFactor);
				}

				// Example: table 600, left 200 and right 150 leave 250 in the middle.
				int	iMiddleAreaWidth		= iTotalScaledColumnWidth - (iRightAreaWidth + 
														iLeftAreaWidth);

				// Example: client 800 and a 600 table give x 100.
				if(iTotalScaledColumnWidth< gr.ClientPageSize.Width && isMoveReportInCenter)
				{
					iPageXCord	= (int)((gr.ClientPageSize.Width - iTotalScaledColumnWidth)/2);
				}
				foreach (XmlNode xmlMemberNode in CellData)
				{
					XmlNodeList CellInfo = xmlMemberNode.ChildNodes;
					foreach (XmlNode node in CellInfo)
					{
						switch(node.Name)
						{
							case("CellData"):
								TotalRowInfo.brickData.cellText	= node.InnerText;
								break;
							case("Format"):
								foreach(XmlNode node2 in node.ChildNodes)
								{
									switch(node2.Name)
									{
										case("Color"):
											int iColor							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											TotalRowInfo.brickData.ForeColor	= SetColor(iColor);
											break;
										case("FontStyle"):
											int iFontStyle						= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											TotalRowInfo.brickData.CellFont		= EditFontStyle(CellDataInfo.CellFont,
																									iFontStyle,false);
											break;
										case("Font"):
											long iFontHandle					= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											TotalRowInfo.brickData.CellFont		= CreateFontFromHandle(new IntPtr(iFontHandle));
											TotalRowInfo.brickData.TextExtent = MeasureStringExtent(gr, TotalRowInfo.brickData.cellText, TotalRowInfo.brickData.CellFont);
											break;
										case("CellBorders"):
											if(int.Parse(node2.InnerText,CultureInfo.CurrentCulture) != 0)
											{
												TotalRowInfo.bIsCellBorder		= true;
											}
											break;
										case("CellBorderTopStyle"):
											int iTopStyle						= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											TotalRowInfo.TopBorder				= (BasicBorderStyle)iTopStyle;
											break;
										case("CellBorderBtmStyle"):
											int iBottomStyle					= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											TotalRowInfo.BottomBorder			= (BasicBorderStyle)iBottomStyle;
											break;
										case("CellDispType"):
											int iColTypeFormat					= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											TotalRowInfo.brickData	= SetStringFormatInfo(TotalRowInfo.brickData
																						,iColTypeFormat
																						,false);
											break;
									}
								}
								break;
						}
					}
					// Reset positional data for the info about the brick
					TotalRowInfo.brickData.xCord			= iPageXCord;
					// The extent is measured after all Format values are applied, so it reflects
					// the cell's final font.
					TotalRowInfo.brickData.TextExtent = MeasureStringExtent(gr, TotalRowInfo.brickData.cellText, TotalRowInfo.brickData.CellFont);
					TotalRowInfo.brickData.BorderColor		= defaultPreviewData.borderColor;
					TotalRowInfo.brickData.BorderWidth		= 1;
					// Cells with empty text are passed over, so the first two non-empty cells
					// become the two areas.
					if(TotalRowInfo.brickData.cellText.Length > 0 && LeftAreaBrick == null )
					{
						TotalRowInfo.brickData.Alignment = 
									GetHrzAlignment((LVAlignment)defaultPreviewData.LeftArea.iTextAlignment);
						TotalRowInfo.brickData.BorderSide	= BorderSide.Left;

						// A left-aligned left area keeps its own width. The right brick then
						// covers either the middle plus the right area (when the right area is
						// left-aligned) or the right area only. A right-aligned left area takes
						// the middle plus its own width with right-aligned text, and the right
						// brick takes the right width. Centre values match no case here.
						switch((LVAlignment)defaultPreviewData.LeftArea.iAreaAlignment)
						{
							case(LVAlignment.JUSTIFY_LEFT):
								TotalRowInfo.brickData.Width = iLeftAreaWidth;
								fLeftBrickWidth					 = iLeftAreaWidth;
								switch((LVAlignment)defaultPreviewData.RightArea.iAreaAlignment)
								{
									case(LVAlignment.JUSTIFY_LEFT):
										fRightBrickWidth				= iMiddleAreaWidth + iRightAreaWidth;
										break;
									case(LVAlignment.JUSTIFY_RIGHT):
										fRightBrickWidth				= iRightAreaWidth;
										break;
								}
								break;
							case(LVAlignment.JUSTIFY_RIGHT):
								TotalRowInfo.brickData.Width = iMiddleAreaWidth + iLeftAreaWidth;
								fLeftBrickWidth					 = iMiddleAreaWidth + iLeftAreaWidth;
								TotalRowInfo.brickData.Alignment	= HorzAlignment.Far;
								fRightBrickWidth				= iRightAreaWidth;
								break;
						}
						fLeftBrickWidth	= TotalRowInfo.brickData.Width = (int)fLeftBrickWidth;
						LeftAreaBrick = CreateTextImageBrick(TotalRowInfo,ref fRowHeight);
						// brickData is set back to the row's base data before the next cell.
						TotalRowInfo.brickData = CellDataInfo;
					}
					else if(TotalRowInfo.brickData.cellText.Length > 0 && RightAreaBrick == null)
					{
						TotalRowInfo.brickData.BorderSide	= BorderSide.Right;
						TotalRowInfo.brickData.Width		= fRightBrickWidth;
						// When the right brick also spans the middle, its text is padded on the
						// right with about a middle-width of spaces. Example: a 250 middle and
						// 5-wide spaces add Ceiling(50) = 50 spaces.
						if(fRightBrickWidth > iRightAreaWidth)
						{
							SizeF charSize = MeasureStringExtent(gr, " ", TotalRowInfo.brickData.CellFont);
							int iPadCount = (int)Math.Ceiling(iMiddleAreaWidth/(charSize.Width)) ;
							TotalRowInfo.brickData.cellText	= 
								TotalRowInfo.brickData.cellText.PadRight(iPadCount + TotalRowInfo.brickData.cellText.Length,' ');
						}
						// The currency format is the fallback when the cell gave no format string.
						if(string.IsNullOrEmpty(TotalRowInfo.brickData.TextValueFormatString))
						{
							TotalRowInfo.brickData =
									PrintingBaseClass.SetStringFormatInfo(TotalRowInfo.brickData
																			,(int)TextFormatString.DisplayAsCurr
																			,false);
						}
						// The right area's text alignment is applied after the currency fallback.
						TotalRowInfo.brickData.Alignment = GetHrzAlignment((LVAlignment)defaultPreviewData.RightArea.iTextAlignment);
						RightAreaBrick = CreateTextImageBrick(TotalRowInfo,ref fRowHeight);
						TotalRowInfo.brickData = CellDataInfo;
					}
				}
				if(null != LeftAreaBrick)
				{
					foreach(object aBrick in LeftAreaBrick)
					{
						Brick eaBrick =(Brick)aBrick;
						if(IsExcelExport)
						{
							ExcelRow.Bricks.Add(eaBrick);
						}
						else
						{
							// The left brick is placed at the page x origin, whatever x it was
							// built with.
							eaBrick = gr.DrawBrick(eaBrick, new RectangleF(iPageXCord, 
							eaBrick.Rect.Y,eaBrick.Rect.Width,eaBrick.Rect.Height));
							eaBrick.Separable = true;
						}
						// Only text and image bricks count toward the row's cell count.
						if(eaBrick.BrickType == "Text" || eaBrick.BrickType == "Image")
						{
							iCellCountinRow++;
						}
					}
				}
				if(null != RightAreaBrick)
				{
					foreach(object aBrick in RightAreaBrick)
					{
						Brick eaBrick =(Brick)aBrick;
						
						if(IsExcelExport)
						{
							ExcelRow.Bricks.Add(eaBrick);
						}
						else
						{		
							// The right area brick ends at the table's right edge, measured from
							// the centred page start.
							eaBrick = gr.DrawBrick(eaBrick, new RectangleF(iPageXCord + iTotalScaledColumnWidth - fRightBrickWidth, 
							eaBrick.Rect.Y,eaBrick.Rect.Width,eaBrick.Rect.Height));	
							eaBrick.Separable = true;
						}
						if(eaBrick.BrickType == "Text" || eaBrick.BrickType == "Image")
						{
							iCellCountinRow++;
						}
					}
				}

				if(IsExcelExport)
				{
					foreach(Brick brick in ExcelRow.Bricks)
					{
						if(brick.Rect.Height != fRowHeight)
						{
							brick.Rect = new RectangleF(brick.Rect.X,brick.Rect.Y,brick.Rect.Width,fRowHeight);
						}
					}
				}
				// RowTable receives the row in both modes. DrawReportDetailArea draws that table
				// only in Excel mode.
				RowTable.Rows.Add(ExcelRow);
				RowTable.UpdateSize();
			}
			catch(System.Xml.XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessTotalRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.FormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessTotalRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessTotalRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessTotalRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Emits the bricks of a normal row, walking its cells in column order. Each cell reads its
		/// column's width, alignment, icon placement, separator and display type from the lists
		/// ProcessColumnHeader filled. The tree column gets an indent brick before its text, or
		/// leading spaces in Excel report documents. A cell's Format node can override colour,
		/// font, alignment, borders, icons and the virtual-column split. DrawCellArea then draws or
		/// collects the cell, and x advances by the cell's width.
		/// </summary>
		private void ProcessCellData(DevExpress.XtraPrinting.BrickGraphics gr,XmlNodeList CellData,BrickData CellDataInfo,
										int iIndentationLevel,string childDataStr,ref int iCellCountinRow)
		{
			try
			{
				int iPageXCord = 0;

				// Example: client 800 and a 600 table give x 100.
				if(iTotalScaledColumnWidth < gr.ClientPageSize.Width && isMoveReportInCenter)
				{
					iPageXCord	= (int)((gr.ClientPageSize.Width - iTotalScaledColumnWidth)/2);
				}
				CombineBrickData CurCellData;
				CurCellData				= new CombineBrickData();
				CurCellData.brickData		= CellDataInfo;
				CurCellData.bOnlyText		= true;
				CurCellData.BottomBorder	= BasicBorderStyle.None;
				CurCellData.TopBorder		= BasicBorderStyle.None;
				CurCellData.RightBorder	= SepratorStyle.Line;

				int iVirtualColIndex	= -1;
				int iVirtualBrdColIndex = -1;

				float fCellHeight		= 0;

				TableRow DetailAreaRow	= new TableRow();

				float fPadSpace = 0;

				int iCurPrintCol		= 0;

				foreach (XmlNode xmlMemberNode in CellData)
				{
					CurCellData.brickData					= CellDataInfo;
					// Cells are matched to columns by position, so the i-th cell uses the i-th
					// column's width and formats.
					CurCellData.brickData.Width			= (int)ScaledColumns[iCurPrintCol];
					if(IsExcelExport && CurCellData.brickData.Width < (int)defaultPreviewData.minColumnWidth[iCurPrintCol])
					{
						CurCellData.brickData.Width = (int)defaultPreviewData.minColumnWidth[iCurPrintCol];
					}

					CurCellData.imageAlignment			= GetIconAlignment
																					((int)defaultPreviewData.iconAlignment[iCurPrintCol]);
					// Column defaults are set first; the cell's own Format node can override
					// alignment and borders afterwards.
					CurCellData.brickData.Alignment		= GetHrzAlignment(
																						(LVAlignment)(defaultPreviewData.alignment[iCurPrintCol]));
					// EachColSeprator holds a SepratorStyle per column, or 0 when the column gave
					// none.
					CurCellData.RightBorder	= (SepratorStyle)(defaultPreviewData.EachColSeprator[iCurPrintCol]);

					XmlNodeList CellInfo = xmlMemberNode.ChildNodes;

					// Create a space before the string to create a tree effect
					if(!defaultPreviewData.bIsFlatList && 
						iCurPrintCol == defaultPreviewData.displayColId && iIndentationLevel > 1)
					{
						// Create a empty brick to diplay the tree space
						BrickData cellData			= SetDefaultBrickData();
						// The indent brick holds a single space, so it has text to measure and
						// draw.
						cellData.cellText			= " ";
						cellData.TextExtent			= gr.MeasureString(cellData.cellText);
						cellData.Height				= CurCellData.brickData.Height;
						cellData.ForeColor			= CurCellData.brickData.ForeColor;
						cellData.BkgColor			= CurCellData.brickData.BkgColor;

						cellData.xCord				= iPageXCord;
						cellData.yCord				= CurCellData.brickData.yCord;
						cellData.BorderSide			= RemoveRightBorder(CurCellData.brickData.BorderSide);
						cellData.BorderColor		= defaultPreviewData.borderColor;
						
						// The indent is (level - 1) * indentWidth, capped at maxIndentationLevel.
						// Example: indent 12 and max 5: level 3 gives 24, and level 7 gives (5 -
						// 1) * 12 = 48.
						if(iIndentationLevel < defaultPreviewData.maxIndentationLevel)
						{
							cellData.Width				= (iIndentationLevel-1)*defaultPreviewData.indentWidth;
						}
						else
						{
							cellData.Width				= (defaultPreviewData.maxIndentationLevel-1)*defaultPreviewData.indentWidth;
						}
						// Check if it is a report doc ...then force something in the string before...so that word wraping is not a problem in word
						if(IsExcelExport && this.bIsReportDoc == true)
						{
							// The indent is kept as a width and turned into leading spaces when
							// the cell text arrives.
							fPadSpace = cellData.Width;
						}
						else
						{
							Brick space = CreateTextBrick(cellData,ref fCellHeight);
							if(IsExcelExport)
							{
								DetailAreaRow.Bricks.Add(space);
							}
							else
							{
								gr.DrawBrick(space);
							}
							space.Separable = true;
							iPageXCord += (int)cellData.Width;
							// The text brick is narrowed by the indent and loses its left border,
							// so indent and text read as one cell.
							CurCellData.brickData.Width -= cellData.Width;
							CurCellData.brickData.BorderSide = RemoveLeftBorder(CurCellData.brickData.BorderSide );
						}
						// The capped indent level is added to the row's cell count.
						iCellCountinRow += (iIndentationLevel< defaultPreviewData.maxIndentationLevel?iIndentationLevel:defaultPreviewData.maxIndentationLevel);
					}
					foreach (XmlNode node in CellInfo)
					{
						switch(node.Name)
						{
							case("CellData"):
								CurCellData.brickData.cellText	= node.InnerText;
								if(IsExcelExport)
								{
									if(fPadSpace != 0)
									{
										SizeF charSize = MeasureStringExtent(gr, " ", CurCellData.brickData.CellFont);
										// Example: an indent of 24 with 5-wide spaces gives
										// Ceiling(4.8) = 5 leading spaces.
										int iNoOfCharToPad = (int)Math.Ceiling(fPadSpace/(charSize.Width));
										CurCellData.brickData.cellText	= 
										CurCellData.brickData.cellText.PadLeft(iNoOfCharToPad + CurCellData.brickData.cellText.Length,' ');
										fPadSpace = 0;
									}
								}
								break;
							case("Format"):
								foreach(XmlNode node2 in node.ChildNodes)
								{
									switch(node2.Name)
									{
										case("Color"):
											int iColor									= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											CurCellData.brickData.ForeColor				= SetColor(iColor);
											break;
										case("FontStyle"):
											int iFontStyle								= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											CurCellData.brickData.CellFont				= EditFontStyle(CurCellData.brickData.CellFont,
																												iFontStyle,false);
											break;
										case("Font"):
											long iFontHandle							= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											CurCellData.brickData.CellFont				= CreateFontFromHandle(new IntPtr(iFontHandle));
											break;
										case("Alignment"):
											int iAlignmentType							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											CurCellData.brickData.Alignment				= GetHrzAlignment((LVAlignment)iAlignmentType);
											break;
										case("CellBorders"):
											if(int.Parse(node2.InnerText,CultureInfo.CurrentCulture) != 0)
											{
												CurCellData.bIsCellBorder						= true;
											}
											// BorderWidth is set to the column width, raised to
											// the minimum width in Excel.
											CurCellData.BorderWidth						= (int)ScaledColumns[iCurPrintCol];
											if(IsExcelExport && CurCellData.BorderWidth < (int)defaultPreviewData.minColumnWidth[iCurPrintCol])
											{
												CurCellData.BorderWidth = (int)defaultPreviewData.minColumnWidth[iCurPrintCol];
											}
											break;
										case("CellBorderTopStyle"):
											int iTopStyle								= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											CurCellData.TopBorder							= (BasicBorderStyle)iTopStyle;
											break;
										case("CellBorderBtmStyle"):
											int iBottomStyle							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											CurCellData.BottomBorder						= (BasicBorderStyle)iBottomStyle;
											break;
										case("CellDispType"):
											int iColTypeFormat							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											CurCellData.brickData	= SetStringFormatInfo(CurCellData.brickData
																						,iColTypeFormat
																						,false);
											break;
										case("IconInfo"):
										{
											XmlNodeList IconInfo = node2.ChildNodes;
											
											if(CurCellData.ImageList == null)
											{
												CurCellData.ImageList	= new ArrayList();
											}
											CurCellData.ImageList.Add(-1);
											CurCellData.ImageList.Add(-1);
											CurCellData.ImageList.Add(-1);
											CurCellData.ImageList.Add(-1);

											int iIndex = 0,iEnd=0;

											foreach (XmlNode node3 in IconInfo)
											{
												switch(node3.Name)
												{
													case("ICONID_1"):
														iIndex = 0;
														iEnd	= 0;
														break;
													case("ICONID_2"):
														iIndex = 1;
														iEnd	= 1;
														break;
													case("ICONID_3"):
														iIndex = 2;
														iEnd	= 2;
														break;
													case("ICONID_4"):
														iIndex = 3;
														iEnd	= 3;
														break;
												}
												Image IconBitMap	= null;

												int iIconId			= int.Parse(node3.InnerText,CultureInfo.CurrentCulture);

												if(!iconIds.Contains(iIconId))
												{
													if(retrieveIconImages)
													{
														PrintDialogActionEventArgs kArgs	= new PrintDialogActionEventArgs(PrintDialogActionType.GetIconBitmap,iIconId);
														RaiseActionEvent(null, kArgs);
														IconBitMap = Image.FromHbitmap(kArgs.HandleBitmap);

														Bitmap kFromBitmap	= (Bitmap)IconBitMap;
														// Row icons take their transparent colour from the
														// pixel at (1,1).
														Color kTransparent	= kFromBitmap.GetPixel(1,1);
														kFromBitmap.MakeTransparent(kTransparent);

														IconBitMap			= kFromBitmap;
														iconImages.Add(IconBitMap);
													}

													iconIds.Add(iIconId);
												}
												
												CurCellData.ImageList.Insert(iIndex, iIconId);

												CurCellData.bOnlyText		= false;
												iIndex					= 0;
											}
											int iListCount = CurCellData.ImageList.Count-1;
											while(iListCount > iEnd)
											{
												CurCellData.ImageList.RemoveAt(iListCount);
												iListCount--;
											}
											break;
										}
										case("TreeIcon"):
										{
											// The tree icon is fetched for every cell that names
											// one, whatever retrieveIconImages says. Any earlier
											// tree image is disposed before this one replaces it.
											CurCellData.brickData.treeImageIndex	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);

											// Retrieve the tree icon																	
											PrintDialogActionEventArgs kArgs	
												= new PrintDialogActionEventArgs
												(PrintDialogActionType.GetIconBitmap,
												CurCellData.brickData.treeImageIndex);
											RaiseActionEvent(null, kArgs);
											Bitmap kFromBitmap	= 
												Image.FromHbitmap(kArgs.HandleBitmap);
											Color kTransparent	= kFromBitmap.GetPixel(1,1);
											kFromBitmap.MakeTransparent(kTransparent);

											if(null != CurCellData.brickData.treeImage)
											{
												CurCellData.brickData.treeImage.Dispose();
												CurCellData.brickData.treeImage = null;
											}
											CurCellData.brickData.treeImage	= kFromBitmap;
											break;
										}
										case("VColIndex"):
											iVirtualColIndex				= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											break;
										case("VColCellBorderIndex"):
											iVirtualBrdColIndex				= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
											break;
										case("CellType"):
											// Cells flagged 1 receive the joined text of merged
											// child rows. childDataStr is null outside Excel
											// parent rows, and appending null adds nothing.
											if(int.Parse(node2.InnerText,CultureInfo.CurrentCulture) == 1)
											{
												// Append it only if active
												CurCellData.brickData.cellText = 
														CurCellData.brickData.cellText +childDataStr;
											}
											break;
									}
								}
								break;
						}
					}
					CurCellData.brickData.xCord			= iPageXCord;
					// The column's display type is applied last, after any CellDispType the cell
					// gave.
					CurCellData.brickData	= SetStringFormatInfo(CurCellData.brickData
																			,(int)defaultPreviewData.colType[iCurPrintCol]
																			,false);

					if(!defaultPreviewData.bIsFlatList ||
						0 == (int)defaultPreviewData.hideColInFlatList[iCurPrintCol])
					{
						if(defaultPreviewData.bIsFlatList)
						{
							if(CurCellData.ImageList != null)
							{
								CurCellData.ImageList.Clear();
							}
							CurCellData.bOnlyText = true;
						}
						// DrawCellArea receives the column index for the virtual-width lookup, and
						// the cell count and cell height by reference.
						DrawCellArea(gr, CurCellData,iCurPrintCol,iVirtualColIndex,iVirtualBrdColIndex,false,
										ref fCellHeight,ref DetailAreaRow,ref iCellCountinRow);
						CurCellData.brickData.treeImageIndex	= -1;
						iPageXCord += (int)CurCellData.brickData.Width;
					}
					if(CurCellData.ImageList != null)
					{
						CurCellData.ImageList.Clear();
					}
					CurCellData.bOnlyText			= true;
					CurCellData.BottomBorder		= BasicBorderStyle.None;
					CurCellData.TopBorder			= BasicBorderStyle.None;

					// Virtual-column settings apply to one cell only.
					iVirtualColIndex	= -1;
					iVirtualBrdColIndex = -1;

					iCurPrintCol++;
				}
				// Re-Size the Rows in excel to have the same height
				if(IsExcelExport)
				{
					foreach(Brick brick in DetailAreaRow.Bricks)
					{
						if(brick.Rect.Height != fCellHeight)
						{
							brick.Rect = new RectangleF(brick.Rect.X,brick.Rect.Y,brick.Rect.Width,fCellHeight);
						}
					}
					RowTable.Rows.Add(DetailAreaRow);
					RowTable.UpdateSize();
				}
			}
			catch(System.Xml.XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessCellData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.FormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessCellData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessCellData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessCellData - "+eaX.Message,LoggingLevel.LevelError);
			}
		}

		/// <summary>
		/// Draws a group row by merging cells: each non-empty cell's text spans from its column
		/// across the empty columns after it. fTotalColWidth adds up the widths. When a new
		/// non-empty cell arrives, the previous text is drawn with the accumulated width minus the
		/// current column, and the last text is drawn after the loop. When the display column's
		/// first child is empty CellData, the row is drawn as a normal row instead.
		/// </summary>
		private void ProcessGroupRowData(DevExpress.XtraPrinting.BrickGraphics gr,XmlNodeList CellData,BrickData CellDataInfo,
										int iIndentationLevel,ref int iCellCountinRow)
		{
			try
			{
				// Combine all the cells together
				float fTotalColWidth		= 0;

				bool bCellHaveValue			= false;

				int iPageXCord				= 0;

				bool bSkipFormatInfo		= false;

				if(iTotalScaledColumnWidth < gr.ClientPageSize.Width && isMoveReportInCenter)
				{
					iPageXCord	= (int)((gr.ClientPageSize.Width - iTotalScaledColumnWidth)/2);
				}
				CombineBrickData CurCellData;
				CurCellData				= new CombineBrickData();
				CurCellData.brickData		= CellDataInfo;
				CurCellData.bOnlyText		= true;
				CurCellData.BottomBorder	= BasicBorderStyle.None;
				CurCellData.TopBorder		= BasicBorderStyle.None;
				CurCellData.RightBorder	= SepratorStyle.Line;
				
				int iVirtualColIndex	= -1;
				int iVirtualBrdColIndex = -1;

				float fCellHeight		= 0;

				TableRow DetailAreaRow	= new TableRow();

				int		iPaddedSpaces	= 0;

				// The first child of the display column's cell decides the mode, and the
				// empty-title test applies only when that child is CellData.
				XmlNode GroupRowTitle	= CellData[defaultPreviewData.displayColId].ChildNodes[0];

				// if the column does not have any text..continue to process it as normal cell
				if(GroupRowTitle.Name == "CellData" && GroupRowTitle.InnerText.Length == 0)
				{
					ProcessCellData(gr,CellData,CellDataInfo,iIndentationLevel,null,ref iCellCountinRow);
					return;
				}

				int		iCurPrintCol					= 0;

				foreach (XmlNode xmlMemberNode in CellData)
				{
					if(!IsExcelExport)
					{
						fTotalColWidth += (int)ScaledColumns[iCurPrintCol];
					}
					else
					{
						if((int)ScaledColumns[iCurPrintCol] < (int)defaultPreviewData.minColumnWidth[iCurPrintCol])
						{
							fTotalColWidth += (int)defaultPreviewData.minColumnWidth[iCurPrintCol];
						}
						else
						{
							fTotalColWidth += (int)ScaledColumns[iCurPrintCol];
						}
					}

					XmlNodeList CellInfo = xmlMemberNode.ChildNodes;
					// Create a space before the string to create a tree effect
					if(!defaultPreviewData.bIsFlatList && iCurPrintCol == defaultPreviewData.displayColId && 
						iIndentationLevel > 1)
					{
						if(IsExcelExport && this.bIsReportDoc == true)
						{
							SizeF charSize = gr.MeasureString(" ");
							// Example: level 3, indent 12 and a 5-wide space give Ceiling(24 / 5)
							// = 5 padding characters, passed on as iNoLeftPaddingChar. This count
							// is not capped at maxIndentationLevel.
							iPaddedSpaces = (int)Math.Ceiling((((iIndentationLevel- 1)*defaultPreviewData.indentWidth)/charSize.Width));
						}
						else
						{
							// Create a empty brick to diplay the tree space
							BrickData cellData			= SetDefaultBrickData();
							cellData.cellText			= " ";
							cellData.TextExtent			= gr.MeasureString(cellData.cellText);
							cellData.Height				= CurCellData.brickData.Height;
							cellData.ForeColor			= CurCellData.brickData.ForeColor;
							cellData.BkgColor			= CurCellData.brickData.BkgColor;

							cellData.xCord				= iPageXCord;
							cellData.yCord				= CurCellData.brickData.yCord;
							// The indent brick drops its right border so it joins the text that
							// follows.
							cellData.BorderSide			= RemoveRightBorder(CurCellData.brickData.BorderSide);
							cellData.BorderColor		= defaultPreviewData.borderColor;
						
							if(iIndentationLevel < defaultPreviewData.maxIndentationLevel)
							{
								cellData.Width				= (iIndentationLevel-1)*defaultPreviewData.indentWidth;
							}
							else
							{
								cellData.Width				= (defaultPreviewData.maxIndentationLevel-1)*defaultPreviewData.indentWidth;
							}
							Brick space = CreateTextBrick(cellData,ref fCellHeight);

							if(IsExcelExport)
							{
								DetailAreaRow.Bricks.Add(space);
							}
							else
							{
								gr.DrawBrick(space);
								space.Separable = true;

								iPageXCord += (int)cellData.Width;
								// The indent is taken out of the merged width, so the text starts
								// after it.
								fTotalColWidth -= cellData.Width;
							}
							iCellCountinRow += (iIndentationLevel< defaultPreviewData.maxIndentationLevel?iIndentationLevel:defaultPreviewData.maxIndentationLevel);
						}
					}
					foreach (XmlNode node in CellInfo)
					{
						switch(node.Name)
						{
							case("CellData"):
							{
								if(node.InnerText.Length > 0)
								{
									if(bCellHaveValue == true)
									{
										// Example: columns of 100 and 80 add up to 180 when a
										// value appears in the 80 column. The pending text then
										// gets 100, and the new text starts from 80.
										if(IsExcelExport && (int)ScaledColumns[iCurPrintCol] < (int)defaultPreviewData.minColumnWidth[iCurPrintCol])
										{
											CurCellData.brickData.Width			= fTotalColWidth -
															(int)defaultPreviewData.minColumnWidth[iCurPrintCol];
										}
										else
										{
											CurCellData.brickData.Width			= fTotalColWidth -
																							(int)ScaledColumns[iCurPrintCol];
										}


										CurCellData.brickData.xCord			= iPageXCord;
										DrawCellArea(gr, CurCellData,iCurPrintCol,iVirtualColIndex,
											iVirtualBrdColIndex,true,ref  fCellHeight,ref DetailAreaRow,ref iCellCountinRow);
										CurCellData.brickData.treeImageIndex	= -1;
										iPageXCord += (int)CurCellData.brickData.Width;

										if(CurCellData.bOnlyText == false && CurCellData.ImageList != null)
										{
											CurCellData.ImageList.Clear();
											CurCellData.bOnlyText = true;
										}
										if(IsExcelExport && (int)ScaledColumns[iCurPrintCol] < (int)defaultPreviewData.minColumnWidth[iCurPrintCol])
										{
											fTotalColWidth = (int)defaultPreviewData.minColumnWidth[iCurPrintCol];
										}
										else
										{
											fTotalColWidth = (int)ScaledColumns[iCurPrintCol];
										}
										CurCellData.imageAlignment		= GetIconAlignment
											((int)defaultPreviewData.iconAlignment[iCurPrintCol]);
									}
									bCellHaveValue = true;

									// brickData is set back to the row's base data, then gets this
									// cell's text and any pending left padding.
									CurCellData.brickData					= CellDataInfo;
									CurCellData.brickData.cellText		= node.InnerText;
									CurCellData.iNoLeftPaddingChar		= iPaddedSpaces;
									iPaddedSpaces						= 0;

									// Merged group text is left-aligned unless its own Format sets
									// another alignment.
									CurCellData.brickData.Alignment		= GetHrzAlignment(LVAlignment.JUSTIFY_LEFT);
												
									CurCellData.brickData					= SetStringFormatInfo(CurCellData.brickData
																							,(int)defaultPreviewData.colType[iCurPrintCol]
																							,false);

									// Indented group text drops its left border to join the indent
									// brick.
									if(iIndentationLevel > 1)
									{
										CurCellData.brickData.BorderSide	= RemoveLeftBorder(CurCellData.brickData.BorderSide);
									}
								}
								else
								{
									// A cell without text makes the next Format node be skipped,
									// so that formatting never reaches the merged text.
									bSkipFormatInfo = true;
								}
								break;
							}
							case("Format"):
								if(bSkipFormatInfo == false)
								{
									foreach(XmlNode node2 in node.ChildNodes)
									{// format info of a cell without text is discarded
										switch(node2.Name)
										{
											case("Color"):
												int iColor									= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CurCellData.brickData.ForeColor				= SetColor(iColor);
												break;
											case("FontStyle"):
												int iFontStyle								= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CurCellData.brickData.CellFont				= EditFontStyle(CurCellData.brickData.CellFont,
													iFontStyle,false);
												break;
											case("Font"):
												long iFontHandle							= long.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CurCellData.brickData.CellFont				= CreateFontFromHandle(new IntPtr(iFontHandle));
												break;
											case("Alignment"):
												int iAlignmentType							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CurCellData.brickData.Alignment				= GetHrzAlignment((LVAlignment)iAlignmentType);
												break;
											case("CellBorders"):
												if(int.Parse(node2.InnerText,CultureInfo.CurrentCulture) != 0)
												{
													CurCellData.bIsCellBorder						= true;
												}
												if(IsExcelExport && (int)ScaledColumns[iCurPrintCol] < (int)defaultPreviewData.minColumnWidth[iCurPrintCol])
												{
													CurCellData.BorderWidth						= (int)defaultPreviewData.minColumnWidth[iCurPrintCol];
												}
												else
												{
													CurCellData.BorderWidth						= (int)ScaledColumns[iCurPrintCol];
												}
												break;
											case("CellBorderTopStyle"):
												int iTopStyle								= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CurCellData.TopBorder							= (BasicBorderStyle)iTopStyle;
												break;
											case("CellBorderBtmStyle"):
												int iBottomStyle							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CurCellData.BottomBorder						= (BasicBorderStyle)iBottomStyle;
												break;
											case("CellDispType"):
												int iColTypeFormat							= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												CurCellData.brickData							= SetStringFormatInfo(CurCellData.brickData
													,iColTypeFormat
													,false);
												break;
											case("IconInfo"):
											{
												XmlNodeList IconInfo = node2.ChildNodes;
											
												if(CurCellData.ImageList == null)
												{
													CurCellData.ImageList	= new ArrayList();
												}
												CurCellData.ImageList.Add(-1);
												CurCellData.ImageList.Add(-1);
												CurCellData.ImageList.Add(-1);
												CurCellData.ImageList.Add(-1);

												int iIndex = 0,iEnd=0;

												foreach (XmlNode node3 in IconInfo)
												{
													switch(node3.Name)
													{
														case("ICONID_1"):
															iIndex = 0;
															iEnd	= 0;
															break;
														case("ICONID_2"):
															iIndex = 1;
															iEnd	= 1;
															break;
														case("ICONID_3"):
															iIndex = 2;
															iEnd	= 2;
															break;
														case("ICONID_4"):
															iIndex = 3;
															iEnd	= 3;
															break;
													}
													Image IconBitMap	= null;

													int iIconId			= int.Parse(node3.InnerText,CultureInfo.CurrentCulture);

													if(!iconIds.Contains(iIconId))
													{
														if(retrieveIconImages)
														{
															PrintDialogActionEventArgs kArgs	= new PrintDialogActionEventArgs(PrintDialogActionType.GetIconBitmap,iIconId);
															RaiseActionEvent(null, kArgs);
															IconBitMap = Image.FromHbitmap(kArgs.HandleBitmap);

															Bitmap kFromBitmap	= (Bitmap)IconBitMap;
															Color kTransparent	= kFromBitmap.GetPixel(1,1);
															kFromBitmap.MakeTransparent(kTransparent);

															IconBitMap			= kFromBitmap;
															iconImages.Add(IconBitMap);
														}

														iconIds.Add(iIconId);
													}
												
													CurCellData.ImageList.Insert(iIndex, iIconId);

													CurCellData.bOnlyText		= false;
													iIndex					= 0;
												}
												int iListCount = CurCellData.ImageList.Count-1;
												while(iListCount > iEnd)
												{
													CurCellData.ImageList.RemoveAt(iListCount);
													iListCount--;
												}
												break;
											}
											case("TreeIcon"):
											{
												CurCellData.brickData.treeImageIndex	= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);

												// Retrieve the tree icon																	
												PrintDialogActionEventArgs kArgs	
													= new PrintDialogActionEventArgs
													(PrintDialogActionType.GetIconBitmap,
													CurCellData.brickData.treeImageIndex);
												RaiseActionEvent(null, kArgs);
												Bitmap kFromBitmap	= 
													Image.FromHbitmap(kArgs.HandleBitmap);
												Color kTransparent	= kFromBitmap.GetPixel(1,1);
												kFromBitmap.MakeTransparent(kTransparent);

												if(null != CurCellData.brickData.treeImage)
												{
													CurCellData.brickData.treeImage.Dispose();
													CurCellData.brickData.treeImage = null;
												}
												CurCellData.brickData.treeImage	= kFromBitmap;
												break;
											}
											case("VColIndex"):
												iVirtualColIndex				= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												break;
											case("VColCellBorderIndex"):
												iVirtualBrdColIndex				= int.Parse(node2.InnerText,CultureInfo.CurrentCulture);
												break;
										}
									}
								}
								else
								{
									bSkipFormatInfo = false;
								}

								break;
						}
					}
					iCurPrintCol++;
				}
				// After the last column the pending text is drawn across the remaining width,
				// using the last column's index for the virtual-column lookups.
				if((int)fTotalColWidth != 0)
				{
					CurCellData.brickData.Width				= fTotalColWidth;
					CurCellData.brickData.xCord				= iPageXCord;
					
					// Decrement the column then draw the String
					iCurPrintCol--;
					
					DrawCellArea(gr, CurCellData,iCurPrintCol,iVirtualColIndex,iVirtualBrdColIndex,true,
						ref  fCellHeight,ref DetailAreaRow,ref iCellCountinRow);
					CurCellData.brickData.treeImageIndex	= -1;
					iPageXCord 									     += (int)CurCellData.brickData.Width;

					if(CurCellData.bOnlyText == false)
					{
						CurCellData.ImageList.Clear();
						CurCellData.bOnlyText = true;
					}
					CurCellData.brickData		= CellDataInfo;
					CurCellData.bOnlyText		= true;
					CurCellData.BottomBorder	= BasicBorderStyle.None;
					CurCellData.TopBorder		= BasicBorderStyle.None;

					bCellHaveValue			= false;
				}
				// Re-Size the Rows in excel to have the same height
				if(IsExcelExport)
				{
					foreach(Brick brick in DetailAreaRow.Bricks)
					{
						if(brick.Rect.Height != fCellHeight)
						{
							brick.Rect = new RectangleF(brick.Rect.X,brick.Rect.Y,brick.Rect.Width,fCellHeight);
						}
					}
				}
				// The row is added to RowTable in print mode too; only Excel output draws that
				// table.
				this.RowTable.Rows.Add(DetailAreaRow);
				this.RowTable.UpdateSize();
			}
			catch(System.Xml.XmlException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessGroupRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.FormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessGroupRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessGroupRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessGroupRowData - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Draws the graph images in the marginal header, each at its own pixel size, stacked from
		/// y 20 with 20 units between them; null entries are skipped. Example: heights 200 and 150
		/// place the images at y 20 and y 240.
		/// </summary>
		private void ProcessGraphData(DevExpress.XtraPrinting.BrickGraphics gr)
		{
			try
			{
				if(0 != graphImages.Count)
				{
					gr.Modifier = BrickModifier.MarginalHeader;

					RectangleF rcGraphSize = new RectangleF(0, 20, 0, 0);

					for(int iCount=0;iCount<graphImages.Count;iCount++)
					{
						Image aImage = (Image)graphImages[iCount];
						if(null != aImage)
						{
							rcGraphSize.Height	= aImage.Height;
							rcGraphSize.Width	= aImage.Width;

							gr.DrawImage(aImage,rcGraphSize, BorderSide.All,Color.Transparent);
							rcGraphSize.Y += (aImage.Height+20);
						}
						rcGraphSize.X = 0;
					}
				}
			}
			catch(BadImageFormatException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessGraphData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessGraphData - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"ProcessGraphData - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Maps LVTextColor codes to colours; codes outside the enum fall through to black. The
		/// dark-yellow code maps to YellowGreen.
		/// </summary>
		private static Color SetColor(int iColor)
		{
			Color kResult = Color.Black;
			try
			{
				switch((LVTextColor)iColor)
				{
					case(LVTextColor.COLOR_BLACK):
						kResult = Color.Black;
						break;
					case(LVTextColor.COLOR_DKGRAY):
						kResult = Color.DarkGray;
						break;
					case(LVTextColor.COLOR_DKRED):
						kResult = Color.DarkRed;
						break;
					case(LVTextColor.COLOR_DKGREEN):
						kResult = Color.DarkGreen;
						break;
					case(LVTextColor.COLOR_DKBLUE):
						kResult	= Color.DarkBlue;
						break;
					case(LVTextColor.COLOR_DKCYAN):
						kResult	= Color.DarkCyan;
						break;
					case(LVTextColor.COLOR_TEXT):
						kResult	= Color.Black;
						break;
					case(LVTextColor.COLOR_DKYELLOW):
						kResult	= Color.YellowGreen;
						break;
					case(LVTextColor.COLOR_LTGRAY):
						kResult = Color.LightGray;
						break;
					case(LVTextColor.COLOR_RED):
						kResult	= Color.Red;
						break;
					case(LVTextColor.COLOR_GREEN):
						kResult	= Color.Green;
						break;
					case(LVTextColor.COLOR_BLUE):
						kResult	= Color.Blue;
						break;
					case(LVTextColor.COLOR_CYAN):
						kResult	= Color.Cyan;
						break;
					case(LVTextColor.COLOR_SELECTED_TEXT):
						kResult	= Color.Black;
						break;
					case(LVTextColor.COLOR_YELLOW):
						kResult	= Color.Yellow;
						break;
					case(LVTextColor.COLOR_WHITE):
						kResult = Color.White;
						break;
				}
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SetColor - "+eaX.Message,LoggingLevel.LevelError);
			}
			return kResult;
		}
		/// <summary>
		/// Unknown codes give HorzAlignment.Default.
		/// </summary>
		private static DevExpress.Utils.HorzAlignment GetHrzAlignment(LVAlignment lvAlignment)
		{
			HorzAlignment kResult = HorzAlignment.Default;
			try
			{
				switch(lvAlignment)
				{
					case(LVAlignment.JUSTIFY_CENTER):
						kResult = HorzAlignment.Center;
						break;
					case(LVAlignment.JUSTIFY_LEFT):
						kResult = HorzAlignment.Near;
						break;
					case(LVAlignment.JUSTIFY_RIGHT):
						kResult = HorzAlignment.Far;
						break;
				}
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"GetHrzAlignment - "+eaX.Message,LoggingLevel.LevelError);
			}
			return kResult;
		}
		
		private static BasicHrzAlignment GetIconAlignment(int iDisplayType)
		{
			BasicHrzAlignment kResult = BasicHrzAlignment.Center;
			try
			{
				switch((LVIconAlignment)iDisplayType)
				{
					case(LVIconAlignment.LV_ICONDISP_CENTER):
						kResult = BasicHrzAlignment.Center;
						break;
					case(LVIconAlignment.LV_ICONDISP_LEFT):
						kResult = BasicHrzAlignment.Left;
						break;
					case(LVIconAlignment.LV_ICONDISP_RIGHT):
						kResult = BasicHrzAlignment.Right;
						break;
				}
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"GetIconAlignment - "+eaX.Message,LoggingLevel.LevelError);
			}
			return kResult;
		}
		/// <summary>
		/// Unknown codes give FontStyle.Regular.
		/// </summary>
		private static FontStyle GetFontStyle(int iFontStyle)
		{
			FontStyle kResult = FontStyle.Regular;
			try
			{
				switch((LVTextFont)iFontStyle)
				{
					case(LVTextFont.FONT_BOLD):
						kResult = FontStyle.Bold;
						break;
					case(LVTextFont.FONT_BOLDITALIC):
						kResult = FontStyle.Bold | FontStyle.Italic;
						break;
					case(LVTextFont.FONT_ITALIC):
						kResult = FontStyle.Italic;
						break;
					case(LVTextFont.FONT_NORMAL):
						kResult = FontStyle.Regular;
						break;
				}
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"GetFontStyle - "+eaX.Message,LoggingLevel.LevelError);
			}
			return kResult;
		}
		/// <summary>
		/// Returns a font with the requested style. When oldFont exists, a new Font is built from
		/// its name and size. Otherwise the stored header or list font for that style is returned,
		/// or a new Font built from the header font. A style code outside 0 to 3 throws on the list
		/// lookup, which is logged and yields null.
		/// </summary>
		Font EditFontStyle(Font oldFont,int newFontStyle,bool bHeaderFont)
		{
			Font kResult = null;
			try
			{
				if(oldFont != null)
				{
					kResult = new Font(oldFont.Name,oldFont.Size,GetFontStyle(newFontStyle));
				}
				else if(bHeaderFont)
				{
					if(defaultPreviewData.HdrFont[newFontStyle] != null)
					{
						kResult	= (Font)defaultPreviewData.HdrFont[newFontStyle];
					}
					else
					{
						kResult	= GetHeaderFont(); 
						kResult	= new Font
							(kResult.Name,kResult.Size,GetFontStyle(newFontStyle));
					}
				}
				else if(!bHeaderFont)
				{
					if(defaultPreviewData.LVFont[newFontStyle] != null)
					{
						kResult = (Font)defaultPreviewData.LVFont[newFontStyle];
					}
					else
					{
						kResult	= GetHeaderFont(); 
						kResult	= new Font
							(kResult.Name,kResult.Size,GetFontStyle(newFontStyle));
					}
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"EditFontStyle - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"EditFontStyle - "+eaX.Message,LoggingLevel.LevelError);
			}
			return kResult;
		}

		/// <summary>
		/// Without a virtual-column split (VColIndex -1, no VColWidth, or a VColWidth not narrower
		/// than the column), the text is measured and drawn or collected as one cell. Otherwise the
		/// column is cut into slices VColWidth wide. The slice at VColIndex holds the text, widened
		/// over enough slices to fit it. The other slices are empty and lose their top and bottom
		/// borders, except the slice at VColCellBorderIndex.
		/// </summary>
		private void DrawCellArea(DevExpress.XtraPrinting.BrickGraphics gr, CombineBrickData cCellData,int iCellIndex,int iVirtualColIndex,
								int iVirtualBrdColIndex,bool isGroupRow,ref float fMaxCellHeight,
								ref TableRow DetailAreaRow,ref int iCellCountinRow)
		{
			try
			{
				if(iVirtualColIndex == -1 || (int)defaultPreviewData.EachColVWidth[iCellIndex] == 0
					|| ((int)(defaultPreviewData.EachColVWidth[iCellIndex])>= (int)ScaledColumns[iCellIndex]))
				{
					cCellData.brickData.TextExtent = MeasureStringExtent(gr, cCellData.brickData.cellText, cCellData.brickData.CellFont);
					foreach(object val in CreateTextImageBrick(cCellData,ref fMaxCellHeight))
					{
						Brick eaBrick		= val as Brick;
						if(IsExcelExport)
						{
							DetailAreaRow.Bricks.Add(eaBrick);
						}
						else
						{
							eaBrick = gr.DrawBrick(eaBrick);
							// Bricks are made separable for group rows, or whenever the columns
							// are scaled.
							if(isGroupRow == true || fColWidthScaleFactor != 1.0f)
							{
							
								eaBrick.Separable = true;
							}
						}
						if(eaBrick.BrickType == "Text" || eaBrick.BrickType == "Image")
						{
							iCellCountinRow++;
						}
					}
				}
				else
				{
					CombineBrickData cEachData;
					cEachData = new CombineBrickData();

					int iXCord			= cCellData.brickData.xCord;
					float fWidth		= cCellData.brickData.Width;
					int iIndex			= 0;
					int iVirtualColWidth	= (int)defaultPreviewData.EachColVWidth[iCellIndex];
					int iNoTimes		= 0;
					// Check the no of cells to be printed
					SizeF stringSize	= MeasureStringExtent(gr, cCellData.brickData.cellText
														, cCellData.brickData.CellFont);
					// Computes how many extra slices the text needs beyond one. Example: text 130
					// wide, border 1 and slice 50: (132 - 50) / 50 = 1.64, rounded up to 2, so the
					// text spans three slices.
					if((stringSize.Width+cCellData.brickData.BorderWidth*2) > iVirtualColWidth)
					{

						iNoTimes = (int)Math.Ceiling(((stringSize.Width+
							cCellData.brickData.BorderWidth*2) - iVirtualColWidth)/
														iVirtualColWidth);
					}

					// Slices are cut left to right until the column width is used up, and the last
					// slice takes what remains. Example: width 130 and slice 50 give 50, 50 and
					// 30.
					while(fWidth > 0)
					{
						cEachData = cCellData;
						cEachData.brickData.xCord = iXCord;
						// Sliced text is always right-aligned.
						cEachData.brickData.Alignment = HorzAlignment.Far;
						// Every slice except the last drops its right border so the slices join.
						if(fWidth > iVirtualColWidth)
						{
							cEachData.brickData.Width = iVirtualColWidth;
							cEachData.brickData.BorderSide = RemoveRightBorder(cEachData.brickData.BorderSide);
							cEachData.BorderWidth = iVirtualColWidth;
						}
						else
						{
							cEachData.brickData.Width = fWidth;
							cEachData.BorderWidth = fWidth;
						}
						// Slices just before VColIndex that the widened text covers are skipped
						// without advancing x or the remaining width. Example: VColIndex 3 and
						// iNoTimes 2 skip slices 1 and 2, so slice 3 starts where slice 1 would
						// have.
						if(iNoTimes !=0 && iIndex < iVirtualColIndex && iIndex>= iVirtualColIndex-iNoTimes)
						{
							iIndex++;
							continue;
						}
						// Every slice after the first drops its left border.
						if(iIndex != 0)
						{
							cEachData.brickData.BorderSide = RemoveLeftBorder(cEachData.brickData.BorderSide);
						}
						// Example: 50-wide slices and iNoTimes 1 give a 100-wide text slice, cut
						// to the remaining width when less is left.
						if(iIndex == iVirtualColIndex)
						{
							cEachData.brickData.Width = (iNoTimes+1)*iVirtualColWidth;
							if(cEachData.brickData.Width > fWidth)
							{
								cEachData.brickData.Width = fWidth;
							}
							cEachData.BorderWidth = cEachData.brickData.Width;
							if(iVirtualBrdColIndex != -1 &&
								iVirtualColIndex != iVirtualBrdColIndex)
							{
								cEachData.BottomBorder = BasicBorderStyle.None;
								cEachData.TopBorder = BasicBorderStyle.None;
							}
						}
						else if(iIndex == iVirtualBrdColIndex)
						{
							// The border slice keeps its top and bottom borders but shows no text
							// when it is not the text slice.
							if(iVirtualColIndex != iVirtualBrdColIndex)
							{
								cEachData.brickData.cellText = "";
							}
						}
						else
						{
							cEachData.BottomBorder = BasicBorderStyle.None;
							cEachData.TopBorder = BasicBorderStyle.None;
							cEachData.brickData.cellText = "";
						}
						cEachData.brickData.TextExtent = MeasureStringExtent(gr, cEachData.brickData.cellText, cEachData.brickData.CellFont);
						foreach(object val in CreateTextImageBrick(cEachData,ref fMaxCellHeight))
						{
							Brick eaBrick		= val as Brick;
							if(IsExcelExport)
							{
								DetailAreaRow.Bricks.Add(eaBrick);
							}
							else
							{
								gr.DrawBrick(eaBrick);
							}
							if(eaBrick.BrickType == "Text" || eaBrick.BrickType == "Image")
							{
								iCellCountinRow++;
							}
						}
						iXCord += (int)cEachData.brickData.Width;
						fWidth -= cEachData.brickData.Width;
						iIndex++;			
					}
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawCellArea - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"DrawCellArea - "+eaX.Message,LoggingLevel.LevelError);
			}
		}

		/// <summary>
		/// Builds a Font from a GDI font handle. When its unit is not points, the font is rebuilt
		/// in points at the same size and style, and the intermediate font is disposed. A failure
		/// is logged and returns null, which callers must handle.
		/// </summary>
		private static Font CreateFontFromHandle(IntPtr fontHandle)
		{
			Font kResult = null;
			try
			{
				kResult = Font.FromHfont(fontHandle);
				if(kResult.Unit != GraphicsUnit.Point)
				{
					Font tmpFont				= kResult;
					kResult						= new Font(kResult.Name,kResult.SizeInPoints,kResult.Style);
					tmpFont.Dispose();
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"CreateFontFromHandle - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"CreateFontFromHandle - "+eaX.Message,LoggingLevel.LevelError);
			}
			return kResult;
		}

		/// <summary>
		/// Rebuilds the per-column width lists from the column nodes. Each Width has 4 added, and
		/// ScaledColumns starts at that unscaled width. iTotalScaledColumnWidth sums width times
		/// the current factor, raised to MinWidth in Excel. UseInExcelOnly and HideColInFlatView
		/// values are inserted; hideColInFlatList is not cleared here.
		/// </summary>
		private void SetColumnsWidthAndVisibiltyInfo()
		{
			try
			{
				defaultPreviewData.iTotalColumnWidth	= 0;
				defaultPreviewData.columnWidth.Clear();
				defaultPreviewData.minColumnWidth.Clear();
				defaultPreviewData.useMinColInExcelOnly.Clear();
				ScaledColumns.Clear();

				iTotalScaledColumnWidth					= 0;

				int iColCount				= 0;

				if(null != ColumnsData)
				{
					foreach (XmlNode xmlMemberNode in ColumnsData)
					{
						int iColumnWidth			= 0;
						int iScaledColumnWidth		= 0;
						// Placeholders keep each list aligned with the column index even when a
						// column has no Width or MinWidth node.
						defaultPreviewData.columnWidth.Insert(iColCount,0);
						defaultPreviewData.minColumnWidth.Insert(iColCount,0);
						ScaledColumns.Insert(iColCount,0);

						foreach (XmlNode node in xmlMemberNode.ChildNodes)
						{
							switch(node.Name)
							{
								case("Width"):
								{
									// Example: a Width of 96 stores 100. At factor 0.5 it adds 50
									// to the scaled total.
									iColumnWidth	= int.Parse(node.InnerText,CultureInfo.CurrentCulture) + 4;
									defaultPreviewData.columnWidth.RemoveAt(iColCount);
									defaultPreviewData.columnWidth.Insert(iColCount,iColumnWidth);
									ScaledColumns[iColCount]		= defaultPreviewData.columnWidth[iColCount];

									iScaledColumnWidth				= (int)(iColumnWidth * fColWidthScaleFactor);
									break;
								}
								case("MinWidth"):
								{
									int iMinWidth	= int.Parse(node.InnerText,CultureInfo.CurrentCulture);
									defaultPreviewData.minColumnWidth.RemoveAt(iColCount);
									defaultPreviewData.minColumnWidth.Insert(iColCount,iMinWidth);

									// The minimum is compared with the scaled width computed from
									// Width, so it only takes effect when Width came earlier in
									// the column node.
									if(IsExcelExport && iScaledColumnWidth < iMinWidth)
										iScaledColumnWidth		= iMinWidth;
									break;
								}
								case("UseInExcelOnly"):
								{
									int iMinColUsageInExcelOnly = int.Parse(node.InnerText,CultureInfo.CurrentCulture);
									defaultPreviewData.useMinColInExcelOnly.Insert(iColCount,
																		iMinColUsageInExcelOnly);
									break;
								}
								case("HideColInFlatView"):
								{
									int iHideColInFlatView = int.Parse(node.InnerText,CultureInfo.CurrentCulture);
									defaultPreviewData.hideColInFlatList.Insert(iColCount,
																		iHideColInFlatView);
									break;
								}
							}
						}
						// A column without a Width node adds 0 to both totals.
						defaultPreviewData.iTotalColumnWidth		+= iColumnWidth;
											
						iTotalScaledColumnWidth						+= iScaledColumnWidth;

						iColCount++;
					}
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SetColumnsWidthAndVisibiltyInfo - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"SetColumnsWidthAndVisibiltyInfo - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Measures text with the given font by swapping it into gr.Font and then putting the
		/// previous font back. A null font measures with the current graphics font. Errors are
		/// logged and give an empty size.
		/// </summary>
		private static SizeF MeasureStringExtent(DevExpress.XtraPrinting.BrickGraphics gr,string str,Font font)
		{
			SizeF extent = Size.Empty;
			try
			{
				// The previous font is put back only when a font was swapped in.
				Font originalFont = (Font)gr.Font;

				if(null != font)
				{
					gr.Font = font;
				}

				extent = gr.MeasureString(str);

				if(null != font)
				{
					gr.Font	= originalFont;
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"MeasureStringExtent - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"MeasureStringExtent - "+eaX.Message,LoggingLevel.LevelError);
			}
			return extent;
		}

		/// <summary>
		/// Appends every CellData text of a child row, in order and without separators, to
		/// dataString. A null dataString simply starts empty.
		/// </summary>
		private static void GetCombineString(XmlNodeList CellData,ref string dataString)
		{
			try
			{
				System.Text.StringBuilder buffer = new System.Text.StringBuilder();
				foreach (XmlNode xmlMemberNode in CellData)
				{
					foreach (XmlNode node in xmlMemberNode.ChildNodes)
					{
						switch(node.Name)
						{
							case("CellData"):
								buffer.Append(node.InnerText);
								break;
						}
					}
				}
				dataString	+=	buffer.ToString();
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"GetCombineString - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"GetCombineString - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
		/// <summary>
		/// Invokes the host callback synchronously with a null sender. The caller reads results,
		/// such as HandleBitmap, from the args afterwards. Exceptions from the handler are logged
		/// and not rethrown.
		/// </summary>
		private void RaiseActionEvent(object obj,PrintDialogActionEventArgs e)
		{
			try
			{
				if(null != OnActionEvent)
				{
					OnActionEvent(null,e);
				}
			}
			catch(System.NullReferenceException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"RaiseActionEvent - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Runtime.InteropServices.ExternalException eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"RaiseActionEvent - "+eaX.Message,LoggingLevel.LevelError);
			}
			catch(System.Exception eaX)
			{
				Logger.WriteLogEntry(rsManager.GetString("msgError")+"RaiseActionEvent - "+eaX.Message,LoggingLevel.LevelError);
			}
		}
	}
}
