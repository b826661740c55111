using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using System.Drawing;
using DevExpress.XtraPrintingLinks;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.XPath;

namespace Tallatix.Garmevo.DotNetControls
{
    /// <summary>
    /// Base class for report printers. It owns the page table bricks and the icon images and
    /// disposes of them, builds cell bricks from BrickData, and switches layout between
    /// print/preview and spreadsheet export through IsExcelExport.
    /// </summary>
    public class PrintingBaseClass : IDisposable
    {
        #region Constants, Enums, Structures


        #region Image Struct


        /// <summary>
        /// These are tree expand and collapse marker indexes stored in BrickData.treeImageIndex;
        /// any other value means the cell has no tree marker.
        /// </summary>
        private const int ICON_BTN_TREE_PLUS = 31;
        private const int ICON_BTN_TREE_MINUS = 32;

        #endregion

        /// <summary>
        /// These are bit flags: 1 left, 2 right, 4 top, 8 bottom, and 15 is all four.
        /// </summary>
        private enum DrawBorder
        {
            DRAW_NO_BORDER = 0,
            DRAW_LEFT_BORDER = 1,
            DRAW_RIGHT_BORDER = 2,
            DRAW_TOP_BORDER = 4,
            DRAW_BOTTOM_BORDER = 8,
            DRAW_ALL_BORDER = 15
        };


        #region STRING FORMAT

        protected enum TextFormatString
        {
            DisplayTypeNone = -1,             // If unknown
            DisplayAsText = 0,                // text formate
            DisplayAsNumber = 1,              // int formate
            DisplayAsDate = 2,                // date          
            DisplayAsPercent = 3,             // percentage format
            DisplayAsCurr = 4,                // currency
            DisplayAsImage = 5                // image
        }

        #endregion

        #region BRICK STRUCT

        /// <summary>
        /// This Structure defines the brick field data member.
        /// This helps in created PageTableBrick and PageData Brick
        /// </summary>
        public struct BrickData
        {
            public string cellText;
            public float Width;
            public float Height;
            public int xCord;
            public int yCord;

            // font information

            public Font CellFont;
            public Color ForeColor;

            // Border information
            public Color BorderColor;
            public Color BkgColor;
            public BrickBorderStyle BorderStyle;
            public BorderSide BorderSide;
            public int BorderWidth;
            public HorzAlignment Alignment;


            // text value for table export
            public Object TextValue;
            public string TextValueFormatString;
            public SizeF TextExtent;

            //image brick
            public Image image;

            //brick value
            public int value;

            //hold tree icons
            public Bitmap treeImage;
            public int treeImageIndex;
        }

        /// <summary>
        /// This Structure defines the Brick data which is contaned inside cell in minus and plus format
        /// This helps in created PageTableBrick and PageData Brick
        /// </summary>
        public struct CombineBrickData
        {
            public BrickData brickData;
            public ArrayList ImageList;
            public bool bOnlyText;
            public BasicHrzAlignment imageAlignment;

            // Border information
            public bool bIsCellBorder;
            public BasicBorderStyle TopBorder;
            public BasicBorderStyle BottomBorder;
            /// <summary>
            /// Only Dblrule draws a separate vertical line. Line skips the left/right border
            /// processing entirely.
            /// </summary>
            public SepratorStyle RightBorder;
            public float BorderWidth;

            /// <summary>
            /// iNoLeftPaddingChar is the number of spaces put in front of tree text in spreadsheet
            /// export. iImgPaddingWidth is split in half and added to each image brick width.
            /// </summary>
            public int iNoLeftPaddingChar;
            public int iImgPaddingWidth;
        };

        /// <summary>
        /// Enum denoting the basic HrzAlignment
        /// </summary>
        public enum BasicHrzAlignment
        {
            Left,
            Right,
            Center
        };

        /// <summary>
        /// Enum for border style
        /// </summary>
        public enum BasicBorderStyle
        {
            None = -1,
            Single,
            Double,
            Bold
        };

        /// <summary>
        /// Enum for border style
        /// </summary>
        public enum SepratorStyle
        {
            None,
            Line = 1,
            Statement = 3,
            Dblrule = 4
        };

        #endregion BRICK STRUCT


        #endregion Constants, Enums, Structures


        #region Data Members

        protected System.Collections.ArrayList iconImages;
        protected System.Collections.ArrayList iconIds;
        protected PageTableBrick ReportHeaderTable;
        protected PageTableBrick PageHeaderTable;
        protected PageTableBrick ColumnHeaderTable;
        protected PageTableBrick ReportFooterTable;
        protected PageTableBrick RowTable;
        protected bool bIsReportDoc = false;
        protected bool IsExcelExport = false;
        protected float fPageWidth;
        /// <summary>
        /// This is static and shared by every instance and report in the process; the last
        /// SetMaxCellCountInRow call wins.
        /// </summary>
        static int iMaxCellCountInRow;
        protected string szReportCurrSym;
        static System.Resources.ResourceManager rsManager;
        #endregion

        #region Constructor/Destructor


        /// <summary>
        /// rsManager is static and is replaced by each new instance. The static helpers below log
        /// through it, so they need at least one instance to have been built first.
        /// </summary>
        public PrintingBaseClass()
        {
            try
            {
                rsManager = new System.Resources.ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());
                ColumnHeaderTable = new PageTableBrick();
                PageHeaderTable = new PageTableBrick();
                ReportFooterTable = new PageTableBrick();
                RowTable = new PageTableBrick();
                ReportHeaderTable = new PageTableBrick();
                iconImages = new System.Collections.ArrayList();
                iconIds = new System.Collections.ArrayList();
            }
            catch (NullReferenceException objNullReferenceException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintingBaseClass - " + objNullReferenceException.Message, LoggingLevel.LevelError);
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintingBaseClass - " + ex.Message, LoggingLevel.LevelError);
            }
        }

        public PrintingBaseClass(bool bIsReportDocument)
            : this()
        {
            try
            {
                bIsReportDoc = bIsReportDocument;
            }
            catch (NullReferenceException objNullReferenceException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintingBaseClass - " + objNullReferenceException.Message, LoggingLevel.LevelError);
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "PrintingBaseClass - " + ex.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// This method dispose the printing objects
        /// </summary>
        /// <param name="disposing">If true disposes the printing objects</param>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Free other state (managed objects).

                    if (ColumnHeaderTable != null)
                    {
                        ColumnHeaderTable.Dispose();
                    }

                    if (PageHeaderTable != null)
                    {
                        PageHeaderTable.Dispose();
                    }

                    if (ReportFooterTable != null)
                    {
                        ReportFooterTable.Dispose();
                    }

                    if (RowTable != null)
                    {
                        RowTable.Dispose();
                    }
                    if (ReportHeaderTable != null)
                    {
                        ReportHeaderTable.Dispose();
                    }


                    // The icon images belong to this instance and are disposed here, so callers
                    // must not keep using images taken from iconImages.
                    if (iconImages != null)
                    {
                        foreach (Image img in iconImages)
                        {
                            if (img != null)
                            {
                                img.Dispose();
                            }

                        }
                        //Clear Icon Image and Icon ID
                        iconImages.Clear();
                    }

                    if (iconIds != null)
                    {
                        iconIds.Clear();
                    }
                }
            }
            catch (ObjectDisposedException ObjDispExp)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + ObjDispExp.Message, LoggingLevel.LevelError);
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + ex.Message, LoggingLevel.LevelError);
            }
        }

        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (ObjectDisposedException ObjDispExp)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + ObjDispExp.Message, LoggingLevel.LevelError);
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - " + ex.Message, LoggingLevel.LevelError);
            }
        }
        #endregion Constructor/Destructor



        public void SetExcelExportFlag()
        {
            this.IsExcelExport = true;
        }
        public static void SetMaxCellCountInRow(int imaxCellCountInRow)
        {
            iMaxCellCountInRow = imaxCellCountInRow;
        }

        public static int RetrieveMaxCellCountInRow()
        {
            return (iMaxCellCountInRow);
        }


        #region Virtual Methods

        /// <summary>
        /// This virtual method passes the xml value to DataTable
        /// </summary>
        /// <param name="printDataInfo">printDataInfo</param>
		/// <returns>returns page width</returns>
        public virtual float ProcessXmlData(XmlNodeList printDataInfo)
        {
            return 0;
        }

        public virtual void SetImage(Image image)
        {
        }



        public virtual void DrawReportFooterArea(BrickGraphics gr)
        {
        }

        public virtual void DrawReportDetailHeaderArea(BrickGraphics gr)
        {
        }

        public virtual void DrawReportHeaderArea(BrickGraphics gr)
        {
        }

        /// <summary>
        /// This virtual method draws the header of the inner page
        /// </summary>
        /// <param name="gr">graphics brick</param>
        public virtual void DrawInnerPageHeaderArea(BrickGraphics gr)
        {
        }


        /// <summary>
        /// This virtual method draws the detail area
        /// </summary>
        /// <param name="gr">graphics brick</param>
        public virtual void DrawReportDetailArea(BrickGraphics gr)
        {
        }

        /// <summary>
        /// This virtual method gets the report name based on type
        /// </summary>
        /// <returns>name of the report returned and displayed in preview combo</returns>
        public virtual string RetrieveReportName()
        {
            return null;
        }

        /// <summary>
        /// This virtual method gets the report description for the report
        /// </summary>
        /// <returns>report description</returns>
        public virtual string RetrieveReportDesc()
        {
            return null;
        }

        /// <summary>
        /// This method gets the currency symbol
        /// </summary>
        /// <returns>report currency symbol</returns>
        public string RetrieveCurrencySymbol()
        {
            return szReportCurrSym;
        }

        /// <summary>
        /// This virtual method is to display the height of each cell proportionate to the page width
        /// </summary>
        /// <param name="fPagewidth">page width</param>
        public virtual void SetColWidthScalefactor(float fPagewidth)
        {
        }

        /// <summary>
        /// This virtual method is to display the report in center of page
        /// </summary>
        /// <param name="bIsCenter">true if report needs to be displayed in center of page for free form reports</param>
        public virtual void SetReportInCenter(bool bIsCenter)
        {
        }

        /// <summary>
        /// This virtual method creates the flatlist
        /// </summary>
        public virtual void CreateFlatList()
        {
        }

        #endregion

        #region Static & Methods



        /// <summary>
        /// This method map the border style to the XtraPrinting border style enum
        /// </summary>
        protected static BorderSide SetBorderSides(int iStyle)
        {
            // Maps the DrawBorder bits to XtraPrinting sides. For example, 9 gives Bottom|Left and
            // 15 gives All; 0 or unknown bits give None.
            BorderSide eBorderSide = BorderSide.None;
            try
            {
                if ((iStyle & (int)DrawBorder.DRAW_BOTTOM_BORDER) == (int)DrawBorder.DRAW_BOTTOM_BORDER)
                {
                    eBorderSide |= BorderSide.Bottom;
                }

                if ((iStyle & (int)DrawBorder.DRAW_LEFT_BORDER) == (int)DrawBorder.DRAW_LEFT_BORDER)
                {
                    eBorderSide |= BorderSide.Left;
                }

                if ((iStyle & (int)DrawBorder.DRAW_RIGHT_BORDER) == (int)DrawBorder.DRAW_RIGHT_BORDER)
                {
                    eBorderSide |= BorderSide.Right;
                }

                if ((iStyle & (int)DrawBorder.DRAW_TOP_BORDER) == (int)DrawBorder.DRAW_TOP_BORDER)
                {
                    eBorderSide |= BorderSide.Top;
                }

                // When all four bits are set, the result is replaced by All rather than left as
                // the OR of the four sides.
                if ((iStyle & (int)DrawBorder.DRAW_ALL_BORDER) == (int)DrawBorder.DRAW_ALL_BORDER)
                {
                    eBorderSide = BorderSide.All;
                }

            }
            catch (InvalidOperationException objSetBorderException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetBorderSides - " + objSetBorderException.Message, LoggingLevel.LevelError);
            }
            catch (Exception objSetBorderException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetBorderSides - " + objSetBorderException.Message, LoggingLevel.LevelError);
            }
            return eBorderSide;

        }

        /// <summary>
        /// This method sets the default struct data for BrickData
        /// </summary>
        /// <returns>returns the default struct data</returns>
        protected static BrickData SetDefaultBrickData()
        {
            //set default brick data
            BrickData brkData = new BrickData();
            try
            {
                // Default cell: white background, black text and border, no sides drawn, zero size
                // at the origin. Callers must set Width and Height before a brick is created.
                brkData.Alignment = HorzAlignment.Default;
                brkData.BkgColor = Color.White;
                brkData.BorderColor = Color.Black;
                brkData.BorderSide = 0;
                brkData.BorderStyle = (BrickBorderStyle)4;
                brkData.BorderWidth = 1;
                brkData.CellFont = null;
                brkData.cellText = "";
                brkData.ForeColor = Color.Black;
                brkData.Height = 0;
                brkData.image = null;
                brkData.Width = 0;
                brkData.xCord = 0;
                brkData.yCord = 0;
                brkData.TextValue = null;
                brkData.TextValueFormatString = null;
                brkData.TextExtent = new SizeF(0, 0);
                brkData.value = 0;
            }
            catch (Exception objBrickDataException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetDefaultBrickData - " + objBrickDataException.Message, LoggingLevel.LevelError);
            }
            return brkData;
        }


        /// <summary>
        /// The method creates the brick using the given brick data
        /// </summary>
        /// <param name="brkData">Brick data struct</param>
        /// returns the created brick.
        protected DevExpress.XtraPrinting.Brick CreateTextBrick(BrickData brkData, ref float fBrickHeight)
        {
            TextBrick textBrick = null;
            try
            {
                //create a text brick for each brick, do processing and hold in arraylist
                textBrick = new TextBrick();
                if (!IsExcelExport)
                {
                    // Print and preview keep the text to whole lines and cut overflow with an
                    // ellipsis, so the cell size never changes here.
                    textBrick.StringFormat = new BrickStringFormat(textBrick.StringFormat, System.Drawing.StringFormatFlags.LineLimit);
                    textBrick.StringFormat = new BrickStringFormat(textBrick.StringFormat, System.Drawing.StringTrimming.EllipsisCharacter);
                }
                else
                {
                    textBrick.StringFormat = new BrickStringFormat(textBrick.StringFormat, System.Drawing.StringFormatFlags.LineLimit | System.Drawing.StringFormatFlags.NoClip);
                    textBrick.StringFormat = new BrickStringFormat(textBrick.StringFormat);
                    // In spreadsheet export the text is not trimmed, so the cell is made taller to
                    // fit wrapped text. For example, Width 100 and BorderWidth 1 leave 98; a
                    // TextExtent width of 250 needs ceil(250/98) = 3 lines. With Height 20 and a
                    // TextExtent height of 15, 20 < 45, so Height becomes 15*3 + 2 = 47.
                    float fOldWidth = brkData.Width - 2 * brkData.BorderWidth;
                    if (brkData.TextExtent.Width > fOldWidth)
                    {
                        //calculate number of columns
                        int iColSpans = (int)Math.Ceiling(brkData.TextExtent.Width / (fOldWidth));
                        //calculate number of rows using size with trimming and multiply with columns to get actual height.
                        float fChgHeight = brkData.Height > brkData.TextExtent.Height ? brkData.TextExtent.Height : brkData.Height;
                        if (brkData.Height < (brkData.TextExtent.Height * iColSpans))
                        {
                            brkData.Height = (fChgHeight * iColSpans) + 2 * brkData.BorderWidth;
                        }
                    }


                }

                //Set Brick Data members
                //Backcolor
                textBrick.BackColor = brkData.BkgColor;

                //Bordercolor
                textBrick.BorderColor = brkData.BorderColor;

                //BorderStyle
                textBrick.BorderStyle = brkData.BorderStyle;

                //BorderWidth
                textBrick.BorderWidth = brkData.BorderWidth;

                //CellFont
                if (brkData.CellFont != null)
                {
                    textBrick.Font = brkData.CellFont;
                }

                //ForeGround Color
                textBrick.ForeColor = brkData.ForeColor;

                //HrzAlignment
                textBrick.HorzAlignment = brkData.Alignment;

                textBrick.VertAlignment = DevExpress.Utils.VertAlignment.Center;

                //X, Y , Height and Width
                textBrick.Rect = new RectangleF(brkData.xCord, brkData.yCord, brkData.Width, brkData.Height);

                //BorderStyle
                textBrick.Sides = brkData.BorderSide;

                //Cell Text
                textBrick.Text = brkData.cellText;

                //Text Value
                if (null != brkData.TextValue)
                {
                    textBrick.TextValue = brkData.TextValue;
                }

                //Format
                if (null != brkData.TextValueFormatString)
                    textBrick.TextValueFormatString = brkData.TextValueFormatString;

                //for Excel
                if (IsExcelExport)
                {

                    // Only the currency format string set by SetStringFormatInfo is exported as a
                    // native spreadsheet number format; every other format is exported as
                    // formatted text.
                    if (string.Compare(textBrick.TextValueFormatString, "#,##0.00") == 0)
                    {
                        textBrick.XlsExportNativeFormat = DefaultBoolean.True;
                    }
                    else
                    {
                        textBrick.XlsExportNativeFormat = DefaultBoolean.False;
                    }
                }

                // fBrickHeight is an accumulator shared by the caller. It only ever grows, so
                // after a row of calls it holds the tallest brick, including any height added for
                // spreadsheet wrapping above.
                if (fBrickHeight < brkData.Height)
                {
                    fBrickHeight = brkData.Height;
                }


                // The caller-supplied value travels with the brick so it can be identified later,
                // for example for the tree markers.
                textBrick.Value = brkData.value;

            }
            catch (NullReferenceException objBrickException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateTextBrick - " + objBrickException.Message, LoggingLevel.LevelError);

            }
            catch (Exception objBrickException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateTextBrick - " + objBrickException.Message, LoggingLevel.LevelError);
            }

            return textBrick;
        }

        /// <summary>
        /// The method creates the brick using the given brick data
        /// </summary>
        /// <param name="brkData">Brick data struct</param>
        /// returns the created brick.
        protected static DevExpress.XtraPrinting.Brick CreateImageBrick(BrickData brkData)
        {
            ImageBrick imageBrick = null;
            try
            {
                //create a image brick for each brick and do processing
                imageBrick = new ImageBrick();

                //Backcolor
                imageBrick.BackColor = brkData.BkgColor;

                //Bordercolor
                imageBrick.BorderColor = brkData.BorderColor;

                //BorderStyle
                imageBrick.BorderStyle = brkData.BorderStyle;

                //BorderWidth
                imageBrick.BorderWidth = brkData.BorderWidth;

                //Set Image
                imageBrick.Image = brkData.image;

                //X, Y , Height and Width
                imageBrick.Rect = new RectangleF(brkData.xCord, brkData.yCord, brkData.Width, brkData.Height);

                //BorderStyle
                imageBrick.Sides = brkData.BorderSide;

                //no need to use image resolution
                imageBrick.UseImageResolution = false;

                //Center the image inside the brick
                imageBrick.SizeMode = ImageSizeMode.CenterImage;

                //Value
                imageBrick.Value = brkData.value;
                // The returned brick is the caller's, so the finally block leaves it alone.
                ImageBrick createdBrick = imageBrick;
                imageBrick = null;
                return (createdBrick);
            }
            catch (NullReferenceException objNullReferenceException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateImageBrick - " + objNullReferenceException.Message, LoggingLevel.LevelError);

            }
            catch (Exception objImageBrickException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateImageBrick - " + objImageBrickException.Message, LoggingLevel.LevelError);
            }
            finally
            {
                // Only a brick left behind by an error is disposed.
                if (imageBrick != null)
                    imageBrick.Dispose();
                imageBrick = null;
            }
            return null;
        }

        /// <summary>
        /// This methid creates the text and image brick in the + - format and adds this into the arraylist
        /// </summary>
        /// <param name="cBrickData">Struct which contains the brick data(s)</param>
        /// returns the Brick arraylist.
        protected ArrayList CreateTextImageBrick(CombineBrickData cBrickData, ref float fMaxBrickHeight)
        {

            ArrayList combineTextImageBrick = null;

            try
            {
                int iInitXCord;
                combineTextImageBrick = new ArrayList();
                BrickData modTBrkData = new BrickData();
                float fTextWidth = cBrickData.brickData.Width;

                //iniatially the left cord is of the text brick after adding it is modified to new left edge
                iInitXCord = cBrickData.brickData.xCord;

                //arraylist to hold the border brick
                ArrayList arrBorderBrick = new ArrayList();

                //check whether we need to draw top and bottom border(applicable for subtotals and not total section)
                bool bDrawTBBorder = false;
                // In print and preview, top and bottom rules are drawn as separate bricks. In
                // export they become the cell's own border sides, and only when the rule spans the
                // full cell width.
                if (!IsExcelExport)
                {
                    //Not required borders for Excel, so don't call this
                    if (cBrickData.bIsCellBorder)
                    {
                        //if top or bottom borders are need to be drawn
                        arrBorderBrick = ProcessCellTBBorder(cBrickData);
                    }
                }
                else
                {
                    //Not required borders for Excel, so don't call this
                    // A BorderWidth of 0 spans the full cell, as in ProcessCellTBBorder.
                    if (cBrickData.bIsCellBorder && (cBrickData.BorderWidth == 0 || cBrickData.BorderWidth == cBrickData.brickData.Width))
                    {
                        //Don't want to add margin
                        cBrickData.brickData.BorderColor = Color.Black;
                        cBrickData.brickData.BorderSide = BorderSide.None;
                        if (cBrickData.TopBorder != PrintingBaseClass.BasicBorderStyle.None)
                        {
                            // If both rules are set, the cell gets both sides.
                            cBrickData.brickData.BorderSide = BorderSide.Top;
                        }
                        if (cBrickData.BottomBorder != PrintingBaseClass.BasicBorderStyle.None)
                        {
                            cBrickData.brickData.BorderSide |= BorderSide.Bottom;
                        }
                    }

                }

                //check if vertical border need to be drawn (for example statement)
                if (cBrickData.RightBorder != SepratorStyle.Line)
                {
                    //check if left and right border need to be drawn
                    ArrayList modArrBorderBrick = ProcessCellLRBorder(cBrickData);

                    if (modArrBorderBrick != null)
                    {
                        for (int cnt = 0; cnt < modArrBorderBrick.Count; cnt++)
                        {
                            arrBorderBrick.Add(modArrBorderBrick[cnt]);
                        }
                    }
                }

                // When images sit on the right, the text brick is inserted in front of them, and
                // each image after it drops its left border so no line appears between them.
                if (!cBrickData.bOnlyText && cBrickData.imageAlignment == BasicHrzAlignment.Right)
                {
                    bDrawTBBorder = true;
                }

                //last brick
                modTBrkData = cBrickData.brickData;

                //check if tree structure is need to be draw
                if (modTBrkData.treeImageIndex == ICON_BTN_TREE_PLUS || modTBrkData.treeImageIndex == ICON_BTN_TREE_MINUS)
                {
                    if (IsExcelExport)
                    {
                        // A spreadsheet cannot show the marker image, so the marker becomes a text
                        // prefix. For example, "Food" with iNoLeftPaddingChar 4 becomes "     +
                        // Food" (four spaces added before " + Food").
                        if (modTBrkData.treeImageIndex == ICON_BTN_TREE_PLUS)
                        {
                            modTBrkData.cellText = " + " + modTBrkData.cellText;
                        }
                        else if (modTBrkData.treeImageIndex == ICON_BTN_TREE_MINUS)
                        {
                            modTBrkData.cellText = " - " + modTBrkData.cellText;
                        }

                        //pad left spaces so perfectly displayed in excel
                        modTBrkData.cellText = modTBrkData.cellText.PadLeft(cBrickData.iNoLeftPaddingChar + modTBrkData.cellText.Length, ' ');
                        // The text brick below is made from cBrickData.brickData, so it gets the prefix too.
                        cBrickData.brickData.cellText = modTBrkData.cellText;

                        // The cell is now treated as text only, so the centred-image layout below
                        // is skipped for it.
                        cBrickData.bOnlyText = true;
                    }
                    else
                    {
                        // The marker image is drawn without its right border, so no line separates
                        // it from the text next to it.
                        modTBrkData.BorderSide = PrintingBaseClass.RemoveRightBorder(modTBrkData.BorderSide);
                        modTBrkData.image = new Bitmap(modTBrkData.treeImage);

                        //Width for image brick
                        modTBrkData.Width = modTBrkData.image.Width + (cBrickData.iImgPaddingWidth / 2);

                        //update remaining width available
                        fTextWidth -= modTBrkData.Width;
                        if (fTextWidth <= 0)
                        {
                            fTextWidth = 0;
                            modTBrkData.Width = 0;
                        }

                        //add the image brick to arraylist
                        combineTextImageBrick.Add(CreateImageBrick(modTBrkData));
                    }
                }

                else if (cBrickData.ImageList != null)
                {
                    int numberOfImages = 0;
                    foreach (int imageIcon in cBrickData.ImageList)
                    {
                        //for image brick
                        modTBrkData = cBrickData.brickData;
                        modTBrkData.BorderSide = PrintingBaseClass.RemoveRightBorder(modTBrkData.BorderSide);
                        if (cBrickData.imageAlignment == PrintingBaseClass.BasicHrzAlignment.Center)
                        {
                            modTBrkData.BorderSide = PrintingBaseClass.RemoveLeftBorder(modTBrkData.BorderSide);
                            modTBrkData.BorderSide = PrintingBaseClass.RemoveRightBorder(modTBrkData.BorderSide);
                        }
                        else if (bDrawTBBorder || numberOfImages > 0)
                        {
                            modTBrkData.BorderSide = PrintingBaseClass.RemoveLeftBorder(modTBrkData.BorderSide);
                        }

                        // An icon id of -1 is a blank placeholder. It keeps the width of the first
                        // loaded icon, so columns with and without an icon stay aligned; with no
                        // icons loaded, it takes no width.
                        if (imageIcon == -1)
                        {
                            modTBrkData.image = null;
                            if (iconImages.Count > 0)
                                modTBrkData.Width = ((Image)iconImages[0]).Width + (cBrickData.iImgPaddingWidth / 2);
                            else

                                modTBrkData.Width = 0;
                        }
                        else
                        {
                            // iconIds and iconImages are parallel lists, so an id's position in
                            // iconIds is the index of its image.
                            modTBrkData.image = (Image)iconImages[iconIds.IndexOf(imageIcon)];
                            modTBrkData.Width = modTBrkData.image.Width + (cBrickData.iImgPaddingWidth / 2);
                        }

                        //update remaining width available
                        fTextWidth -= modTBrkData.Width;
                        if (fTextWidth <= 0)
                        {
                            fTextWidth = 0;
                            modTBrkData.Width = 0;
                        }

                        //add the image brick to arraylist
                        combineTextImageBrick.Add(CreateImageBrick(modTBrkData));
                        numberOfImages++;
                    }
                }

                //last brick
                modTBrkData = cBrickData.brickData;

                //if not tree structure
                if (!cBrickData.bOnlyText && cBrickData.imageAlignment == PrintingBaseClass.BasicHrzAlignment.Center)
                {
                    fTextWidth /= 2;

                    modTBrkData.Width = fTextWidth;
                    modTBrkData.BorderSide = PrintingBaseClass.RemoveRightBorder(modTBrkData.BorderSide);

                    combineTextImageBrick.Insert(0, CreateTextBrick(modTBrkData, ref fMaxBrickHeight));
                }

                if (bDrawTBBorder)
                {
                    //Width for text brick
                    modTBrkData.Width = fTextWidth;

                    if ((cBrickData.ImageList != null && cBrickData.ImageList.Count != 0))
                    {
                        modTBrkData.BorderSide = PrintingBaseClass.RemoveRightBorder(modTBrkData.BorderSide);
                    }

                    //if image is not at the end then insert of adjust the text cord from column width needs to be done.

                    combineTextImageBrick.Insert(0, CreateTextBrick(modTBrkData, ref fMaxBrickHeight));
                }
                else
                {
                    //Width for text brick
                    modTBrkData.Width = fTextWidth;

                    // With images or a tree marker to its left, the text brick drops its left
                    // border so the cell reads as one box.
                    if (cBrickData.ImageList != null && cBrickData.ImageList.Count != 0 || modTBrkData.treeImageIndex == ICON_BTN_TREE_PLUS || modTBrkData.treeImageIndex == ICON_BTN_TREE_MINUS)
                    {
                        modTBrkData.BorderSide = PrintingBaseClass.RemoveLeftBorder(cBrickData.brickData.BorderSide);
                    }

                    //add the text brick to arraylist
                    combineTextImageBrick.Add(CreateTextBrick(modTBrkData, ref fMaxBrickHeight));
                }

                // The bricks are laid left to right from the cell's original X, each starting
                // where the previous one ends. Widths are cut to whole units at each step.
                int iNewBrickCordXAxis = iInitXCord;

                //change the left cord of the bricks
                foreach (DevExpress.XtraPrinting.Brick newbrick in combineTextImageBrick)
                {
                    newbrick.Rect = new RectangleF(iNewBrickCordXAxis, newbrick.Rect.Y, newbrick.Rect.Width, newbrick.Rect.Height);
                    iNewBrickCordXAxis += (int)newbrick.Rect.Width;
                }

                //add the border brick(if avl) to the arraylist
                if (arrBorderBrick != null)
                {
                    foreach (object borderBrick in arrBorderBrick)
                    {
                        combineTextImageBrick.Add(borderBrick);
                    }
                }

            }
            catch (NullReferenceException objNullRefException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateTextImageBrick - " + objNullRefException.Message, LoggingLevel.LevelError);
            }
            catch (ArgumentException objArgumentException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateTextImageBrick - " + objArgumentException.Message, LoggingLevel.LevelError);
            }
            catch (Exception objExp)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreateTextImageBrick - " + objExp.Message, LoggingLevel.LevelError);
            }
            return combineTextImageBrick;
        }


        /// <summary>
        /// The method removes the right border side of the Brick.
        /// This method is used if we have both the left and right border, so the right border is removed
        /// </summary>
        /// <param name="oldBorderSide">old border</param>
        /// <returns>new border</returns>
        protected static BorderSide RemoveRightBorder(BorderSide oldBorderSide)
        {
            BorderSide newBorderSide = oldBorderSide;
            try
            {
                // The side is cleared only when it is present, so XOR never adds a Right side that
                // was not there.
                if (((int)oldBorderSide & (int)BorderSide.Right) == (int)BorderSide.Right)
                {
                    newBorderSide = oldBorderSide ^ BorderSide.Right;
                }
            }
            catch (Exception newExp)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "RemoveRightBorder - " + newExp.Message, LoggingLevel.LevelError);
            }
            return newBorderSide;
        }

        /// <summary>
        /// The method removes the left border side of the Brick.
        /// This method is used if we have both the left and right border, so the left border is removed
        /// </summary>
        /// <param name="oldBorderSide">old border</param>
        /// <returns>new border</returns>
        protected static BorderSide RemoveLeftBorder(BorderSide oldBorderSide)
        {
            BorderSide newBorderSide = oldBorderSide;
            try
            {
                // The side is cleared only when it is present, so XOR never adds a Left side that
                // was not there.
                if (((int)oldBorderSide & (int)BorderSide.Left) == (int)BorderSide.Left)
                {
                    newBorderSide = oldBorderSide ^ BorderSide.Left;
                }
            }
            catch (Exception newExp)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "RemoveLeftBorder - " + newExp.Message, LoggingLevel.LevelError);
            }
            return newBorderSide;
        }



        /// <summary>
        /// This method sets the string format to right Align for text
        /// </summary>
        /// <param name="oldBrickData">old brick data</param>
        /// <param name="iStringDataType">The data type (enum denotes)</param>
        /// <returns>the new brick with chnaged string format</returns>
        protected static BrickData SetStringFormatInfo(BrickData oldBrickData, int iStringDataType, bool bIsCompleteDate)
        {
            BrickData newBrickData = oldBrickData;
            try
            {
                switch ((TextFormatString)iStringDataType)
                {
                    case TextFormatString.DisplayTypeNone:
                        //nothing specified at columns
                        newBrickData.TextValue = newBrickData.cellText;
                        break;

                    case TextFormatString.DisplayAsText:

                        newBrickData.TextValue = newBrickData.cellText.ToString();
                        break;

                    case TextFormatString.DisplayAsDate:
                        {
                            newBrickData.TextValue = newBrickData.cellText;
                            newBrickData.TextValueFormatString = "0:d";
                            if (bIsCompleteDate && !string.IsNullOrEmpty(newBrickData.cellText))
                            {
                                //short date format
                                newBrickData.cellText = DateTime.Parse(newBrickData.cellText, CultureInfo.InvariantCulture).ToShortDateString();
                            }
                        }
                        break;

                    case TextFormatString.DisplayAsPercent:
                        {
                            if (newBrickData.cellText.Contains("%"))
                            {
                                string strPercent = newBrickData.cellText.Replace("%", "");
                                if (strPercent.Contains("."))
                                {
                                    // A point is a decimal point here, whatever the culture:
                                    // "12.5%" gives 0.125.
                                    double dPercent = double.Parse(strPercent, CultureInfo.InvariantCulture);
                                    newBrickData.TextValue = dPercent / 100;
                                }
                                else
                                {
                                    // A whole-number percent is stored as a fraction. For example,
                                    // "25%" gives 0.25, which the 0.00% format shows as 25.00%.
                                    // Text without % leaves TextValue as it was.
                                    double dPercent = double.Parse(strPercent, CultureInfo.CurrentCulture);
                                    newBrickData.TextValue = dPercent / 100;
                                }
                            }

                            newBrickData.TextValueFormatString = "0:0.00%";

                        }
                        break;

                    case TextFormatString.DisplayAsCurr:
                        {
                            // This exact string is what CreateTextBrick checks to turn on native
                            // spreadsheet number format.
                            newBrickData.TextValueFormatString = "#,##0.00";
                        }
                        break;

                    case TextFormatString.DisplayAsNumber:
                        {
                            newBrickData.TextValueFormatString = "0:n";
                        }
                        break;

                    case TextFormatString.DisplayAsImage:
                        break;
                }

            }
            catch (NullReferenceException objNullRefException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetStringFormatInfo - " + objNullRefException.Message, LoggingLevel.LevelError);
            }
            catch (FormatException objNullRefException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetStringFormatInfo - " + objNullRefException.Message, LoggingLevel.LevelError);
            }
            catch (Exception objException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetStringFormatInfo - " + objException.Message, LoggingLevel.LevelError);
            }
            return newBrickData;
        }



        #endregion

        #region Private Methods

        /// <summary>
        /// This method creates a TextBrick or LineBrick if the bottom and top border are
        /// avl and adds this brick to the arraylist
        /// </summary>
        /// <param name="cBrickData">The data from which brick needs to be created</param>
        /// <returns>the arraylist containing the brick(if required) else null</returns>
        private static ArrayList ProcessCellTBBorder(CombineBrickData cBrickData)
        {
            ArrayList arrBorderBrick = null;

            // A BorderWidth of 0 means the rule spans the full cell. Otherwise the rule is placed
            // against the right edge. For example, a cell 100 wide with BorderWidth 60 draws the
            // rule from xCord + 40.
            float fWidth = cBrickData.BorderWidth == 0 ? cBrickData.brickData.Width : cBrickData.BorderWidth;
            float fXposO = cBrickData.brickData.Width - fWidth;
            try
            {
                arrBorderBrick = new ArrayList();
                LineBrick border = null;

                //if top border is there
                switch (cBrickData.TopBorder)
                {
                    case BasicBorderStyle.Single:
                        border = new LineBrick();
                        border.BorderColor = Color.Black;
                        border.LineWidth = 0.5f;
                        border.LineDirection = DevExpress.XtraReports.UI.LineDirection.Horizontal;
                        border.Rect = new RectangleF(cBrickData.brickData.xCord + fXposO, cBrickData.brickData.yCord, fWidth, 0.5f);
                        arrBorderBrick.Add(border);
                        break;

                    case BasicBorderStyle.Double:
                        border = new LineBrick();
                        DevExpress.XtraPrinting.TextBrick textBrick = new DevExpress.XtraPrinting.TextBrick();
                        // A double rule is an empty text brick 2.5 high with top and bottom sides.
                        // Its fill uses the cell background so only the two lines show.
                        textBrick.Rect = new RectangleF(cBrickData.brickData.xCord + fXposO, (float)(cBrickData.brickData.yCord + 2.5), fWidth, 2.5f);
                        textBrick.BorderColor = Color.Black;
                        textBrick.BorderStyle = (BrickBorderStyle)4;
                        textBrick.BorderWidth = 1;
                        textBrick.Sides = BorderSide.Top | BorderSide.Bottom;
                        textBrick.BackColor = cBrickData.brickData.BkgColor;
                        arrBorderBrick.Add(textBrick);

                        break;

                    case BasicBorderStyle.Bold:
                        border = new LineBrick();
                        border.BorderColor = Color.Black;
                        border.LineWidth = 1;
                        border.LineDirection = DevExpress.XtraReports.UI.LineDirection.Horizontal;
                        border.Rect = new RectangleF(cBrickData.brickData.xCord + fXposO, cBrickData.brickData.yCord, fWidth, 1);
                        arrBorderBrick.Add(border);
                        break;

                    case BasicBorderStyle.None:
                        break;
                }

                // The bottom rules sit 1 unit above the cell's lower edge; a double rule extends a
                // further 2.5 upward from there.
                float fYpos = cBrickData.brickData.yCord + cBrickData.brickData.Height - 1;

                //if bottom border is there
                switch (cBrickData.BottomBorder)
                {
                    case BasicBorderStyle.Single:
                        border = new LineBrick();
                        border.BorderColor = Color.Black;
                        border.LineWidth = 0.5f;
                        border.LineDirection = DevExpress.XtraReports.UI.LineDirection.Horizontal;
                        border.Rect = new RectangleF(cBrickData.brickData.xCord + fXposO, fYpos, fWidth, 0.5f);
                        arrBorderBrick.Add(border);
                        break;

                    case BasicBorderStyle.Double:
                        DevExpress.XtraPrinting.TextBrick bottomTextBrick = new DevExpress.XtraPrinting.TextBrick();
                        bottomTextBrick.Rect = new RectangleF(cBrickData.brickData.xCord + fXposO, (float)(fYpos - 2.5), fWidth, 2.5f);
                        bottomTextBrick.BorderColor = Color.Black;
                        bottomTextBrick.BorderStyle = (BrickBorderStyle)4;
                        bottomTextBrick.BorderWidth = 1;
                        bottomTextBrick.Sides = BorderSide.Top | BorderSide.Bottom;
                        bottomTextBrick.BackColor = cBrickData.brickData.BkgColor;
                        arrBorderBrick.Add(bottomTextBrick);
                        break;

                    case BasicBorderStyle.Bold:
                        border = new LineBrick();
                        border.BorderColor = Color.Black;
                        border.LineWidth = 1;
                        border.LineDirection = DevExpress.XtraReports.UI.LineDirection.Horizontal;
                        border.Rect = new RectangleF(cBrickData.brickData.xCord + fXposO, fYpos, fWidth, 1);
                        arrBorderBrick.Add(border);
                        break;

                    case BasicBorderStyle.None:
                        break;
                }
            }
            catch (Exception objException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessCellBorder - " + objException.Message, LoggingLevel.LevelError);
            }
            return arrBorderBrick;
        }

        /// <summary>
        /// This method creates a LineBrick if the left and/or right border are
        /// avl and adds this brick to the arraylist
        /// </summary>
        /// <param name="cBrickData">The data from which brick needs to be created</param>
        /// <returns>the arraylist containing the brick(if required) else null</returns>
        private static ArrayList ProcessCellLRBorder(CombineBrickData cBrickData)
        {
            ArrayList arrBorder = null;
            try
            {
                // The result is an empty list, never null, unless an exception is logged, so
                // callers can add its items without a check.
                arrBorder = new ArrayList();
                // draw the right border type for top/bottom total rows
                if (cBrickData.RightBorder == SepratorStyle.Dblrule)
                {
                    DevExpress.XtraPrinting.LineBrick newBorder = null;

                    //Right Border
                    newBorder = new DevExpress.XtraPrinting.LineBrick();
                    newBorder.BorderColor = cBrickData.brickData.BorderColor;

                    //Line width
                    newBorder.LineWidth = 0.5f;

                    newBorder.LineDirection = DevExpress.XtraReports.UI.LineDirection.Vertical;
                    // The double-rule separator is a 0.5-wide vertical line placed 2.5 inside the
                    // cell's right edge, over the full cell height.
                    float xcord = cBrickData.brickData.xCord + cBrickData.brickData.Width - 2.5f;
                    //Position
                    newBorder.Rect = new RectangleF(xcord, cBrickData.brickData.yCord, 0.5f, cBrickData.brickData.Height);

                    arrBorder.Add(newBorder);
                }
            }
            catch (Exception objException)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ProcessCellLRBorder - " + objException.Message, LoggingLevel.LevelError);
            }
            return arrBorder;
        }
        #endregion Private methods
    }
} //end of namespace
