/*
 * Builds the page header and footer content for a printed report from an XML description, and
 * keeps header and footer images scaled to fit their band heights. HeaderFooterData clears the
 * previous content and reads the root's children in order. Along the way it copies and loads each
 * listed image into HFImages, applies font and vertical-alignment settings, and passes each area's
 * text to processHFArea. processHFArea turns bracketed tokens into report values or image
 * placeholders, shrinks images taller than the band, and makes a separate footer copy of an image
 * the header already uses. UpdateImagesWidth later rescales those images from their copied files
 * when a band height changes. The caller must assign PageHF and HFImages before HeaderFooterData
 * runs, and per-image state is shared through each image's Tag.
 */
using DevExpress.XtraPrinting;

using System;
using System.Collections;
using System.Data;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Resources;

using System.Xml;

namespace Tallatix.Garmevo.DotNetControls
{
    /// <summary>
    /// ImagePaths holds one copied file path per IMAGEPATH element, in load order, while HFImages
    /// can grow past that count with footer copies; when loading finishes without error, the first
    /// ImagePaths.Count entries of HFImages line up with ImagePaths.
    /// </summary>
    public class HeaderFooterPrinting : PrintingBaseClass
    {
        /// <summary>
        /// Static, so every instance shares it, and each construction replaces it; the static
        /// helpers use it to build log messages.
        /// </summary>
        private static ResourceManager rsManager;

        /// <summary>
        /// The values match by position the integers read from ALIGNMENT elements: 0 is top, 1 is
        /// center, 2 is bottom.
        /// </summary>
        private enum TextAlignment
        {
            ALIGN_TOP,
            ALIGN_CENTER,
            ALIGN_BOTTOM
        };
        /// <summary>
        /// Font settings gathered from one FONTINFO element; a font is only built from them when
        /// szFontName is non-empty and iFontSize is non-zero.
        /// </summary>
        public struct HFFontInfo
        {
            public string szFontName;
            public int iFontSize;
            public int iColor;
            public bool bBold;
            public bool bItalic;
            public bool bStrikeOut;
            public bool bUnderLine;
        };

        /// <summary>
        /// Must be assigned before HeaderFooterData, which clears and refills its Header and Footer
        /// content on every call.
        /// </summary>
        public PageHeaderFooter PageHF;
        /// <summary>
        /// Image list that the [Image n] placeholders index into; each entry carries a boxed
        /// ImageInfo in its Tag. Must be assigned before HeaderFooterData.
        /// </summary>
        public DevExpress.Utils.Images HFImages;
        
        /// <summary>
        /// Per-image bookkeeping stored in Image.Tag. Because it is a struct, changing a field only
        /// affects the unboxed copy, so the code here writes the changed copy back to Tag each
        /// time.
        /// </summary>
        public struct ImageInfo
        {
            public int isHeaderImg;    //-1 stands for unknown - 0 for Footer - 1 for header
            public string imgPath;
            /// <summary>
            /// True when the stored bitmap has been scaled below full size to fit a band.
            /// </summary>
            public bool isModified;
            /// <summary>
            /// Index of the footer version of this image: the entry's own index when the footer
            /// uses it in place, or the appended copy's index when the header keeps the original;
            /// -1 until a footer claims it.
            /// </summary>
            public int footerImgIndex;
            /// <summary>
            /// Height of the copied file as loaded, in hundredths of an inch; it is the base for
            /// every scaling percentage.
            /// </summary>
            public float originalHeight;
        };

        /// <summary>
        /// Copied image file paths in IMAGEPATH order; its count also bounds the indexes accepted
        /// in Grafik tokens.
        /// </summary>
        private ArrayList ImagePaths;
        /// <summary>
        /// Values substituted for tokens in area text. FILENAME and ACCTNAME are only set when
        /// those elements appear, so otherwise the values from an earlier call remain.
        /// </summary>
        private string szReportName;
        private string szReportDesc;
        private string szFileName;
        private string szReportCurr;
        private string szAcctName;

        /// <summary>
        /// Every construction replaces the shared rsManager before creating an empty path list.
        /// </summary>
        public HeaderFooterPrinting()
        {
            rsManager = new ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources"
               , System.Reflection.Assembly.GetExecutingAssembly());            
            try
            {
                ImagePaths = new ArrayList();
            }
            catch (NullReferenceException NRE)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "HeaderFooterPrinting - "
                            + NRE.Message, LoggingLevel.LevelError);
            }          
        }

        /// <summary>
        /// Empties the path list and runs the base disposal in finally, so it runs even if clearing
        /// fails; HFImages and the copied files are not touched here.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            try
            {
                if (ImagePaths != null)
                {
                    ImagePaths.Clear();
                    ImagePaths = null;
                }
            }
            catch (System.ObjectDisposedException ODE)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - "
                            + ODE.Message, LoggingLevel.LevelError);
            }
            catch (Exception Ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "Dispose - "
                                        + Ex.Message, LoggingLevel.LevelError);
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// Rebuilds the header and footer from strXmlData. Any exception is logged and swallowed,
        /// so a failure partway keeps whatever content, fonts and images were applied before it.
        /// iTopHeight and iBottomHeight are the band heights passed to processHFArea for header and
        /// footer images, in the same units as ImageInfo.originalHeight.
        /// </summary>
        public void HeaderFooterData(string strXmlData, string szRptName, string szRptDesc, string strCurrSymbol,
                                        BrickGraphics objBrkGraphics, int iTopHeight, int iBottomHeight)
        {
            try
            {
                // Old content and images are dropped first so repeated calls do not accumulate;
                // each image is disposed before Clear to free its bitmap.
                PageHF.Header.Content.Clear();
                PageHF.Footer.Content.Clear();
                for (int i = 0; i < HFImages.Count; i++)
                {
                    HFImages[i].Dispose();
                }
                HFImages.Clear();
                ImagePaths.Clear();
                // Stored before parsing so processHFArea can substitute them.
                szReportName = szRptName;
                szReportDesc = szRptDesc;
                szReportCurr = strCurrSymbol;
                // An empty string only clears the bands and stores the names; a null string throws
                // NullReferenceException, which the handler below logs.
                if (strXmlData.Length > 0)
                {
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, DTDs or external entities referenced by the XML are not
                    // fetched.
                    xDoc.XmlResolver = null;
                    using (System.IO.StringReader sReader = new System.IO.StringReader(strXmlData))
                    {
                        // Malformed XML throws XmlException here, which is logged; since content
                        // was already cleared, both bands stay empty.
                        xDoc.Load(sReader);
                    }

                    HFFontInfo[] HFFonts = new HFFontInfo[2];

                    // Returns all elements in document order, so index 0 is the root element; a
                    // root with any other name than HEADERFOOTERROOT is ignored.
                    XmlNodeList rootNodes = xDoc.GetElementsByTagName("*");

                    string szNodeValue = rootNodes[0].Name;                    
                    
                    // Slots in HFFonts. The array is new on each call, so a FONTINFO without
                    // FONTNAME leaves szFontName null; the Length check below then throws, and the
                    // NullReferenceException handler ends the parse.
                    const int iHeader = 0, iFooter = 1;

                    if (szNodeValue == "HEADERFOOTERROOT")
                    {
                        // Children are handled in document order, so IMAGEPATH elements must come
                        // before the areas whose Grafik tokens refer to them, and FONTINFO must
                        // come before the areas it should measure.
                        foreach (XmlNode node in rootNodes[0].ChildNodes)
                        {
                            szNodeValue = node.Name;                            
                            switch (szNodeValue)
                            {
                                case "IMAGEPATH":
                                    string HFImagePath = node.InnerText;
                                    // Inserts _x before the last dot: logo.png becomes logo_x.png.
                                    // A path with no dot gives index -1, Insert throws, and the
                                    // general handler logs it.
                                    string NewImagePath = HFImagePath.Insert(HFImagePath.LastIndexOf('.'), "_x");
                                    // Overwrites any earlier copy; later reloads in processHFArea
                                    // and UpdateImagesWidth read this copy, not the source file.
                                    System.IO.File.Copy(HFImagePath, NewImagePath, true);
                                    ImagePaths.Add(NewImagePath);
                                    Image HFImage = System.Drawing.Image.FromFile(NewImagePath);

                                    // Height in hundredths of an inch is the bounds height divided
                                    // by the vertical resolution, times 100: a 300-pixel-tall
                                    // image at 150 dpi gives 200.
                                    float imgHeight;
                                    GraphicsUnit gUnit = GraphicsUnit.Inch;
                                    RectangleF rectF = HFImage.GetBounds(ref gUnit);
                                    imgHeight = rectF.Height;
                                    imgHeight = imgHeight / HFImage.VerticalResolution;
                                    imgHeight = imgHeight * 100.0f;

                                    ImageInfo SingleImageInfo = new ImageInfo();
                                    SingleImageInfo.imgPath = NewImagePath;
                                    // -1 leaves the image unclaimed; the first header or footer
                                    // area that references it sets the owner.
                                    SingleImageInfo.isHeaderImg = -1;
                                    SingleImageInfo.isModified = false;
                                    SingleImageInfo.footerImgIndex = -1;
                                    SingleImageInfo.originalHeight = imgHeight;

                                    // A full-size copy is stored so that the bitmap loaded from
                                    // file can be disposed below, which releases the file lock
                                    // Image.FromFile holds.
                                    Image HFImageC = Resize(HFImage, 100);
                                    HFImageC.Tag = SingleImageInfo;

                                    // Added in the same order as ImagePaths, so Grafik-0 names the
                                    // first IMAGEPATH element's image.
                                    HFImages.Add(HFImageC);                               
                                    
                                    if (HFImage != null)
                                    {
                                        HFImage.Dispose();
                                        HFImage = null;
                                    }
                                    break;
                                case "FILENAME":
                                    szFileName = node.InnerText;
                                    break;
                                case "ACCTNAME":
                                    szAcctName = node.InnerText;
                                    break;                                
                                case "HEADER":
                                    // LEFTAREA, CENTERAREA and RIGHTAREA are handled identically:
                                    // each appends one entry to Header.Content, so an entry's
                                    // position follows its element's order in the XML, not its
                                    // name.
                                    foreach (XmlNode NODE in node)
                                    {                                        
                                        szNodeValue = NODE.Name;
                                        switch (szNodeValue)
                                        {
                                            case "LEFTAREA":
                                                // The header font at this moment is used to measure
                                                // the text, so it only reflects a FONTINFO that came
                                                // earlier.
                                                processHFArea(NODE.InnerText, PageHF.Header, objBrkGraphics, (System.Drawing.Font)PageHF.Header.Font, true, iTopHeight);
                                                break;
                                            case "CENTERAREA":
                                                processHFArea(NODE.InnerText, PageHF.Header, objBrkGraphics, (System.Drawing.Font)PageHF.Header.Font, true, iTopHeight);
                                                break;
                                            case "RIGHTAREA":
                                                processHFArea(NODE.InnerText, PageHF.Header, objBrkGraphics, (System.Drawing.Font)PageHF.Header.Font, true, iTopHeight);
                                                break;
                                            case "ALIGNMENT":
                                                // Parsed with the current culture; non-numeric text
                                                // throws FormatException, which the general handler
                                                // logs, stopping the rest of the parse.
                                                int iAlignment = int.Parse(NODE.InnerText, CultureInfo.CurrentCulture);
                                                processHFAlignment(iAlignment, PageHF.Header);                                    
                                                break;
                                            case "FONTINFO":
                                                System.Drawing.FontStyle fFontStyle;
                                                // Child elements that are missing keep the struct
                                                // defaults (false, 0), and a later FONTINFO for the
                                                // same band overwrites only the fields it names.
                                                foreach (XmlNode n in NODE.ChildNodes)
                                                {
                                                    szNodeValue = n.Name;
                                                    switch (szNodeValue)
                                                    {
                                                        case "FONTNAME":
                                                            HFFonts[iHeader].szFontName = n.InnerText;
                                                            break;
                                                        case "FONTSIZE":
                                                            HFFonts[iHeader].iFontSize = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            break;
                                                        case "COLOR":
                                                            HFFonts[iHeader].iColor = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            break;
                                                        case "BOLD":
                                                            // Any non-zero value turns the flag on; only 0 turns
                                                            // it off.
                                                            int iIsBold = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            if (iIsBold == 0)
                                                                HFFonts[iHeader].bBold = false;
                                                            else
                                                                HFFonts[iHeader].bBold = true;
                                                            break;
                                                        case "ITALIC":
                                                            int iIsItalic = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            if (iIsItalic == 0)
                                                                HFFonts[iHeader].bItalic = false;
                                                            else
                                                                HFFonts[iHeader].bItalic = true;
                                                            break;
                                                        case "STRIKEOUT":
                                                            int iIsStrikeout = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            if (iIsStrikeout == 0)
                                                                HFFonts[iHeader].bStrikeOut = false;
                                                            else
                                                                HFFonts[iHeader].bStrikeOut = true;
                                                            break;
                                                        case "UNDERLINE":
                                                            int iIsUnderline = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            if (iIsUnderline == 0)
                                                                HFFonts[iHeader].bUnderLine = false;
                                                            else
                                                                HFFonts[iHeader].bUnderLine = true;
                                                            break;
                                                    }
                                                }
                                                fFontStyle = SetFontStyle(HFFonts[iHeader]);
                                                // The font is only replaced when both a name and a
                                                // non-zero size were given; otherwise the band keeps
                                                // its current font.
                                                if (HFFonts[iHeader].szFontName.Length > 0 && HFFonts[iHeader].iFontSize != 0)
                                                    PageHF.Header.Font = new System.Drawing.Font(HFFonts[iHeader].szFontName.Trim(), HFFonts[iHeader].iFontSize, fFontStyle);
                                                break;
                                        }
                                    }
                                    break;
                                case "FOOTER":
                                    // Mirrors the HEADER branch with the footer band, the iFooter
                                    // slot and false for isHeaderArea, so images get footer
                                    // handling with iBottomHeight as the limit.
                                    foreach (XmlNode NODE in node)
                                    {                                        
                                        szNodeValue = NODE.Name;                                        
                                        switch (szNodeValue)
                                        {
                                            case "LEFTAREA":
                                                processHFArea(NODE.InnerText, PageHF.Footer, objBrkGraphics, (System.Drawing.Font)PageHF.Footer.Font, false, iBottomHeight);
                                                break;
                                            case "CENTERAREA":
                                                processHFArea(NODE.InnerText, PageHF.Footer, objBrkGraphics, (System.Drawing.Font)PageHF.Footer.Font, false, iBottomHeight);
                                                break;
                                            case "RIGHTAREA":
                                                processHFArea(NODE.InnerText, PageHF.Footer, objBrkGraphics, (System.Drawing.Font)PageHF.Footer.Font, false, iBottomHeight);
                                                break;
                                            case "ALIGNMENT":
                                                int iFooterAlignment = int.Parse(NODE.InnerText, CultureInfo.CurrentCulture);
                                                processHFAlignment(iFooterAlignment, PageHF.Footer);                                    
                                                break;
                                            case "FONTINFO":
                                                System.Drawing.FontStyle fFontStyle;
                                                foreach (XmlNode n in NODE.ChildNodes)
                                                {
                                                    szNodeValue = n.Name;
                                                    switch (szNodeValue)
                                                    {
                                                        case "FONTNAME":
                                                            HFFonts[iFooter].szFontName = n.InnerText;
                                                            break;
                                                        case "FONTSIZE":
                                                            HFFonts[iFooter].iFontSize = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            break;
                                                        case "COLOR":
                                                            HFFonts[iFooter].iColor = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            break;
                                                        case "BOLD":
                                                            int iIsBold = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            if (iIsBold == 0)
                                                                HFFonts[iFooter].bBold = false;
                                                            else
                                                                HFFonts[iFooter].bBold = true;
                                                            break;
                                                        case "ITALIC":
                                                            int iIsItalic = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            if (iIsItalic == 0)
                                                                HFFonts[iFooter].bItalic = false;
                                                            else
                                                                HFFonts[iFooter].bItalic = true;
                                                            break;
                                                        case "STRIKEOUT":
                                                            int iIsStrikeout = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            if (iIsStrikeout == 0)
                                                                HFFonts[iFooter].bStrikeOut = false;
                                                            else
                                                                HFFonts[iFooter].bStrikeOut = true;
                                                            break;
                                                        case "UNDERLINE":
                                                            int iIsUnderline = int.Parse(n.InnerText, CultureInfo.CurrentCulture);
                                                            if (iIsUnderline == 0)
                                                                HFFonts[iFooter].bUnderLine = false;
                                                            else
                                                                HFFonts[iFooter].bUnderLine = true;
                                                            break;
                                                    }
                                                }
                                                fFontStyle = SetFontStyle(HFFonts[iFooter]);
                                                if (HFFonts[iFooter].szFontName.Length > 0 && HFFonts[iFooter].iFontSize != 0)
                                                    PageHF.Footer.Font = new System.Drawing.Font(HFFonts[iFooter].szFontName.Trim(), HFFonts[iFooter].iFontSize, fFontStyle);
                                                break;
                                        }
                                    }
                                    break;
                            }                            
                        }                        
                    }                    
                }
            }
            catch (XmlException XE)
            {
                // Each handler logs and returns normally, so callers get no signal that parsing
                // stopped early.
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "HeaderFooterData - "
                            + XE.Message, LoggingLevel.LevelError);
            }
            catch (NullReferenceException NRE)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "HeaderFooterData - "
                            + NRE.Message, LoggingLevel.LevelError);
            }
            catch (Exception E)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "HeaderFooterData - "
                            + E.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Rescales the images owned by one band to fit a new band height, given in the same units
        /// as originalHeight. Unclaimed images (isHeaderImg -1) and images of the other band are
        /// skipped, so the header and footer copies of one file resize independently.
        /// </summary>
        public void UpdateImagesWidth(bool bHeaderArea, float height)
        {
            for (int i = 0; i < HFImages.Count; i++)
            {
                Image listImage = HFImages[i];

                float imgHeight;
                GraphicsUnit gUnit = GraphicsUnit.Inch;
                // The current height is derived the same way as originalHeight, from this stored
                // bitmap's bounds and resolution.
                RectangleF rectF = listImage.GetBounds(ref gUnit);
                imgHeight = rectF.Height;
                imgHeight = imgHeight / listImage.VerticalResolution;
                imgHeight = imgHeight * 100.0f;

                ImageInfo imgInfo = (ImageInfo)listImage.Tag;
                // Only images claimed by the requested band take part.
                bool bFlag = false;
                if ((imgInfo.isHeaderImg == 1) && bHeaderArea == true)
                    bFlag = true;
                else if ((imgInfo.isHeaderImg == 0) && (bHeaderArea == false))
                    bFlag = true;

                if (bFlag == true)
                {
                    // Work is needed when a scaled image no longer matches the target, or when a
                    // full-size image is taller than the target; a full-size image that already
                    // fits is left alone.
                    if ((imgInfo.isModified == true && imgHeight != height) ||
                        (imgInfo.isModified == false && imgHeight > height))
                    {
                        // A band taller than the file's own height restores full size rather than
                        // enlarging.
                        if (height > imgInfo.originalHeight)
                        {
                            // Reloads from the copied file so scaling starts from the original
                            // pixels instead of the already scaled bitmap.
                            Image newImage = Image.FromFile(imgInfo.imgPath);

                            imgInfo.isModified = false;
                            Image modifiedImage = Resize(newImage, 100);
                            modifiedImage.Tag = imgInfo;

                            // RemoveAt then Insert at the same index keeps the count and positions
                            // unchanged, so the loop index and any [Image n] placeholders still
                            // point at this image.
                            HFImages.RemoveAt(i);
                            HFImages.Insert(i, modifiedImage);
                            if (listImage != null)
                            {
                                listImage.Dispose();
                                listImage = null;
                            }
                            if (newImage != null)
                            {
                                newImage.Dispose();
                                newImage = null;
                            }
                        }
                        else
                        {
                            Image newImage = Image.FromFile(imgInfo.imgPath);
                            // Example: originalHeight 300 and height 150 give 50 percent. The cast
                            // truncates, and 0 is raised to 1 because Resize at 0 percent would
                            // need a zero-sized bitmap and fail.
                            int percentage = (int)((height / imgInfo.originalHeight) * 100);
                            if (percentage == 0) percentage = 1;
                            Image modifiedImage = Resize(newImage, percentage);
                            imgInfo.isModified = true;
                            modifiedImage.Tag = imgInfo;
                            HFImages.RemoveAt(i);
                            HFImages.Insert(i, modifiedImage);

                            if (newImage != null)
                                newImage.Dispose();
                            if (listImage != null)
                                listImage.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Combines the four flags into one FontStyle starting from Regular; bold and underline set
        /// gives Bold | Underline.
        /// </summary>
        private static System.Drawing.FontStyle SetFontStyle(HFFontInfo hFfontInfo)
        {
            System.Drawing.FontStyle fontstyle = FontStyle.Regular;
            try
            {
                if (hFfontInfo.bBold == true)
                    fontstyle = fontstyle | FontStyle.Bold;

                if (hFfontInfo.bItalic == true)
                    fontstyle = fontstyle | FontStyle.Italic;

                if (hFfontInfo.bStrikeOut == true)
                    fontstyle = fontstyle | FontStyle.Strikeout;

                if (hFfontInfo.bUnderLine == true)
                    fontstyle = fontstyle | FontStyle.Underline;
            }
            catch(NullReferenceException NRE)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "SetFontStyle - "
                + NRE.Message, LoggingLevel.LevelError);
            }
            return fontstyle;
        }

        /// <summary>
        /// Expands one area's text, appends it to area.Content and returns it, or returns the text
        /// built so far if a NullReferenceException stops it. The text is split at every '[' and
        /// ']', and each piece is matched whole: 'Report [Seite #]' splits into 'Report ', 'Seite
        /// #' and '' before substitution. Unknown pieces are appended without their brackets.
        /// </summary>
        private string processHFArea(string szAreaData, PageArea area, BrickGraphics objBrkGraphics, System.Drawing.Font objFontHeaderFooter, bool isHeaderArea, int iHeight)
        {            
            string szReturn = "";
            try
            {
                char[] delimiter = new char[] { '[', ']' };

                // Matching does not track whether a piece was inside brackets, so a piece outside
                // brackets that equals a token name is substituted too.
                string[] szWords = szAreaData.Split(delimiter);

                for (int i = 0; i < szWords.Length; i++)
                {
                    string szWord = szWords[i];

                    // A piece starting with Grafik goes to the image case; the untouched original
                    // piece is still used there to read the index.
                    if (szWord.Contains("Grafik"))
                    {
                        if (szWord.IndexOf("Grafik") == 0)//only at the start of the szWord with IndexOf = 0
                            szWord = "Grafik";
                    }

                    switch (szWord)
                    {
                        case "Berichtsname":
                            // A null field concatenates as empty text, leaving only the padding
                            // spaces.
                            szReturn += " " + szReportName + " ";
                            break;
                        case "Beschreibung":
                            szReturn += " " + szReportDesc + " ";
                            break;
                        // The page-number tokens are written back inside brackets, unlike the
                        // other tokens, so they stay bracketed in the content.
                        case "Seite #":
                            szReturn += " Seite: ";
                            szReturn += "[Seite #]";
                            break;
                        case "Seite # von #":
                            szReturn += " Seite: ";
                            szReturn += "[Seite # von #] ";
                            break;
                        case "Druckdatum":
                            // Date and time use the current culture's short formats at the moment
                            // this runs, and are fixed into the text from then on.
                            szReturn += " " + DateTime.Now.ToShortDateString() + " ";
                            break;
                        case "Druckzeitpunkt":
                            szReturn += " " + DateTime.Now.ToShortTimeString() + " ";
                            break;
                        case "Dateiname":
                            szReturn += " " + szFileName + " ";
                            break;
                        case "Grafik":
                            //[Grafik-0]
                            string szImageStr = szWords[i].Substring(szWords[i].IndexOf('-') + 1, szWords[i].Length - szWords[i].IndexOf('-') - 1);
                            // The index must be all digits; an empty, non-numeric or dashless
                            // token is written back in brackets as plain text.
                            bool bIsIntegerImgIndex = true;
                            for (int chrIndex = 0; chrIndex < szImageStr.Length; chrIndex++)
                            {
                                if ((szImageStr[chrIndex] < '0') || (szImageStr[chrIndex] > '9'))
                                {
                                    bIsIntegerImgIndex = false;
                                }
                            }

                            if ((szImageStr.Length == 0) || !bIsIntegerImgIndex ||
                                          !szWords[i].Contains("Grafik-")) //old versions of Garmevo Print headerfooter files displayed String "Grafik-..." (as header- or footer text!)
                            {
                                szReturn += "[" + szWords[i] + "]";
                            }
                            else
                            {
                                int iImgIndex = int.Parse(szImageStr, CultureInfo.CurrentCulture);
                                // Only indexes of originally loaded images are accepted, so footer
                                // copies appended to HFImages beyond ImagePaths.Count cannot be
                                // named directly.
                                if (iImgIndex >= ImagePaths.Count)
                                {
                                    szReturn += "[" + szWords[i] + "]";
                                }
                                else
                                {
                                    // Header: an image taller than the band is shrunk once in
                                    // place and marked as a header image; one already shrunk is
                                    // left as is, and one that fits is marked as a header image at
                                    // full size.
                                    if (isHeaderArea)
                                    {
                                        // This unboxes a copy, so changes only reach the list
                                        // through the Tag assignments below.
                                        ImageInfo hImgInf = (ImageInfo)HFImages[iImgIndex].Tag;

                                        if (hImgInf.originalHeight > iHeight)
                                        {
                                            if (hImgInf.isModified == false)
                                            {
                                                Image HFImage = HFImages[iImgIndex];

                                                // The division with the float originalHeight makes
                                                // this floating point: a band of 50 and an image of
                                                // 200 give 25 percent.
                                                int percentage = (int)((iHeight / hImgInf.originalHeight) * 100);
                                                if (percentage == 0)
                                                    percentage = 1;

                                                Image HFPrintImage = Resize(HFImage, percentage);

                                                hImgInf.isHeaderImg = 1;
                                                hImgInf.isModified = true;
                                                HFPrintImage.Tag = hImgInf;
                                                HFImages.RemoveAt(iImgIndex);
                                                HFImages.Insert(iImgIndex, HFPrintImage);

                                                // The replaced bitmap is disposed only after
                                                // removal, so the list never holds a disposed image.
                                                if (HFImage != null)
                                                    HFImage.Dispose();
                                            }
                                        }
                                        else
                                        {
                                            hImgInf.isHeaderImg = 1;
                                            hImgInf.isModified = false;
                                            HFImages[iImgIndex].Tag = hImgInf;
                                        }
                                    }
                                    else
                                    {
                                        // Footer: an image the footer already owns (isHeaderImg 0)
                                        // is reused unchanged. An unclaimed image becomes the
                                        // footer's in place; a header image gets a separate copy
                                        // appended to HFImages, and footerImgIndex on the entries
                                        // records that copy's index.
                                        ImageInfo hImgInf = (ImageInfo)HFImages[iImgIndex].Tag;
                                        Image HFImage = null;
                                        if (hImgInf.isHeaderImg != 0)
                                        {
                                            bool bUseCurrentFromList = false;
                                            // A header image that was shrunk is reloaded from file
                                            // so the footer version scales from full size;
                                            // otherwise the listed bitmap is the source.
                                            if (hImgInf.isModified)
                                                HFImage = Image.FromFile(hImgInf.imgPath);
                                            else
                                            {
                                                HFImage = HFImages[iImgIndex];
                                                bUseCurrentFromList = true;
                                            }
                                            int iFooterIndex = -1;
                                            // From here on, iFooterIndex other than -1 means the
                                            // image was unclaimed and is converted in place.
                                            if (hImgInf.isHeaderImg == -1)
                                            {
                                                iFooterIndex = iImgIndex;
                                                hImgInf.isHeaderImg = 0;
                                            }
                                            if (hImgInf.originalHeight > iHeight)
                                            {
                                                // Same rule as the header: the truncated percent of
                                                // band height over original height, at least 1.
                                                int percentage = (int)((iHeight / hImgInf.originalHeight) * 100);
                                                if (percentage == 0)
                                                    percentage = 1;

                                                Image HFPrintImage = Resize(HFImage, percentage);
                                                if (iFooterIndex != -1)
                                                {
                                                    hImgInf.isModified = true;
                                                    hImgInf.isHeaderImg = 0;
                                                    hImgInf.footerImgIndex = iImgIndex;
                                                    HFPrintImage.Tag = hImgInf;
                                                    HFImages.RemoveAt(iImgIndex);
                                                    HFImages.Insert(iImgIndex, HFPrintImage);
                                                    // The listed bitmap is replaced, so it is disposed below.
                                                    bUseCurrentFromList = false;
                                                }
                                                else
                                                {
                                                    hImgInf.isModified = true;
                                                    hImgInf.isHeaderImg = 0;
                                                    hImgInf.footerImgIndex = iFooterIndex;
                                                    // The copy is appended, and iImgIndex switches to it
                                                    // so the placeholder below names the footer copy
                                                    // rather than the header's image.
                                                    iFooterIndex = HFImages.Add(HFPrintImage);
                                                    HFImages[iFooterIndex].Tag = hImgInf;
                                                    ImageInfo ImgInf = (ImageInfo)HFImages[iImgIndex].Tag;
                                                    // ImgInf is a new unboxed copy of the header entry's
                                                    // Tag, so only its footerImgIndex changes before it
                                                    // is written back.
                                                    ImgInf.footerImgIndex = iFooterIndex;
                                                    HFImages[iImgIndex].Tag = ImgInf;
                                                    iImgIndex = iFooterIndex;
                                                }
                                                // The source is disposed only when it is no longer
                                                // in the list: a bitmap reloaded from file, or the
                                                // in-place entry that was just replaced.
                                                if (bUseCurrentFromList == false)
                                                    HFImage.Dispose();
                                            }
                                            else
                                            {
                                                // The image fits the footer band at full size.
                                                if (iFooterIndex != -1)
                                                {
                                                    hImgInf.isHeaderImg = 0;
                                                    hImgInf.isModified = false;
                                                    hImgInf.footerImgIndex = iImgIndex;
                                                    HFImages[iImgIndex].Tag = hImgInf;
                                                }
                                                else
                                                {
                                                    // The header's listed bitmap is not shared, so a
                                                    // full-size copy is made from file for the footer
                                                    // entry.
                                                    if (bUseCurrentFromList)
                                                    {
                                                        HFImage = Image.FromFile(hImgInf.imgPath);
                                                        Image HFPrintImageTemp = Resize(HFImage, 100);
                                                        if (HFImage != null)
                                                        {
                                                            HFImage.Dispose();
                                                            HFImage = null;
                                                        }
                                                        HFImage = HFPrintImageTemp;
                                                    }
                                                    // Add returns the new position, which tags the copy
                                                    // and becomes the placeholder index.
                                                    iFooterIndex = HFImages.Add(HFImage);
                                                    hImgInf.isModified = false;
                                                    hImgInf.isHeaderImg = 0;
                                                    hImgInf.footerImgIndex = iFooterIndex;
                                                    HFImages[iFooterIndex].Tag = hImgInf;
                                                    ImageInfo ImgInf = (ImageInfo)HFImages[iImgIndex].Tag;
                                                    ImgInf.footerImgIndex = iFooterIndex;
                                                    HFImages[iImgIndex].Tag = ImgInf;
                                                    iImgIndex = iFooterIndex;
                                                }
                                            }
                                        }
                                    }
                                    // Placeholder naming the HFImages index to print, which may be
                                    // a footer copy's index.
                                    szReturn += "[Image " + iImgIndex + "]";
                                }
                            }
                            break;
                        case "Währung":
                            if (!String.IsNullOrEmpty(szReportCurr))//use the currency-symbol given in the xml from the report
                                szReturn += " Währung : " + szReportCurr;
                            else
                                szReturn += " Währung : " + CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                            break;
                        case "Kontoname":
                            szReturn += " " + szAcctName + " ";
                            break;
                        default:
                            szReturn += szWord;
                            break;
                    }
                }               
                //adjust the text according to the front and area width
                objBrkGraphics.Font = objFontHeaderFooter;
                // Each band is treated as three equal columns, so text wider than a third of the
                // client page width goes to the adjust helper together with the bracket
                // characters.
                float areaWidth = objBrkGraphics.ClientPageSize.Width / 3;
                SizeF measureSize = objBrkGraphics.MeasureString(szReturn);
                if (areaWidth < measureSize.Width)
                {
                    szReturn = Utilities.AdjustStringAccordingToAreaWidth(objBrkGraphics, areaWidth, szReturn, '[', ']');
                }
                //add the content
                area.Content.Add(szReturn);
            }
            catch (NullReferenceException NRE)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "processHFArea - "
                            + NRE.Message, LoggingLevel.LevelError);
            }
            return szReturn;
        }

        /// <summary>
        /// Maps 0, 1 and 2 to Near, Center and Far line alignment; any other value sets None.
        /// </summary>
        private static void processHFAlignment(int iAlignment, PageArea area)
        {
            try
            {
                switch (iAlignment)
                {
                    case (int)TextAlignment.ALIGN_TOP:
                        area.LineAlignment = BrickAlignment.Near;
                        break;
                    case (int)TextAlignment.ALIGN_CENTER:
                        area.LineAlignment = BrickAlignment.Center;
                        break;
                    case (int)TextAlignment.ALIGN_BOTTOM:
                        area.LineAlignment = BrickAlignment.Far;
                        break;
                    default:
                        area.LineAlignment = BrickAlignment.None;
                        break;
                }
            }
            catch (NullReferenceException NRE)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "processHFAlignment - "
                            + NRE.Message, LoggingLevel.LevelError);
            }
        }

        /// <summary>
        /// Returns a new bitmap scaled by percentage with high-quality bicubic drawing and leaves
        /// the source undisposed. Sizes truncate: 333 by 120 pixels at 25 percent gives 83 by 30.
        /// On any failure, including a zero width or height, it logs and returns null.
        /// </summary>
        private static System.Drawing.Image Resize(Image img, int percentage)
        {
            Bitmap map = null;
            try
            {
                int imgWidth = img.Width;
                int imgHeight = img.Height;
                int w = (imgWidth * percentage) / 100;
                int h = (imgHeight * percentage) / 100;
                map = new Bitmap(w, h);
                Graphics graph = Graphics.FromImage(map);
                graph.SmoothingMode = SmoothingMode.HighQuality;
                graph.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graph.DrawImage(img, 0, 0, w, h);               
                graph.Dispose();
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "processHFAlignment - "
                            + ex.Message, LoggingLevel.LevelError);
                if (map != null)
                    map.Dispose();
                map = null;
            }
            return map;
        }
    }
}
