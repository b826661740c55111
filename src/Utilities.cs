using System;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Tallatix.Garmevo.DotNetControls
{
    /// <summary>
    /// Common helper methods for encoding, exporting and text layout.
    /// </summary>
    internal class Utilities
    {
        private Utilities()
        {
        }
        private enum BitmapIndex
        {
            ImageInvalidId = -1,
            ImageActualizeId = 0,
            ImageHideAccountId = 1,
            ImageYellowBoltId = 2,
            ImageCrossYellowBoltId = 3,
            ImageBlueBoltId = 4,
            ImageCrossBlueBoltId = 5,
            ImageGreenBoltId = 6,
            ImageCrossGreenBoltId = 7,
            ImageOpenTxnsId = 8
        }

        private static ResourceManager _rsManager = new ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Convert the UTF8 encoded ( byte [] array type ) to string type 
        /// </summary>
        /// <param name="characters"></param>
        /// <returns></returns>
        public static string UTF8ByteArrayToString(byte[] characters)
        {
            // Throws ArgumentNullException for a null array; an empty array gives an empty string.
            return System.Text.Encoding.UTF8.GetString(characters);
        }
        /// <summary>
        /// Convert the string type to UTF8 encoding ( byte [] array type )
        /// </summary>
        /// <param name="pXmlString"></param>
        /// <returns></returns>
        public static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            return System.Text.Encoding.UTF8.GetBytes(pXmlString);
        }
        /// <summary>
        /// Open the exported file with the corresponding program
        /// </summary>
        /// <param name="strFileName">file name as string</param>
        public static void OpenExportedFile(string strFileName)
        {
            try
            {
                Process exportProcess = new Process();
                // An empty name starts nothing; a null name throws and is shown in the error box.
                if (strFileName.Length > 0)
                {
                    exportProcess.StartInfo.FileName = strFileName;
                    exportProcess.Start();
                }
                // The started program runs on; only this handle to it is released.
                exportProcess.Dispose();
            }
            catch (ObjectDisposedException odExc)
            {
                MessageBox.Show(odExc.Message, _rsManager.GetString("msgError"),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Win32Exception wrnExc)
            {
                MessageBox.Show(wrnExc.Message, _rsManager.GetString("msgError"),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (InvalidOperationException ioExc)
            {
                MessageBox.Show(ioExc.Message, _rsManager.GetString("msgError"),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, _rsManager.GetString("msgError"),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// get a corresponding string according to the specified area width of printunit
        /// </summary>
        /// <param name="brkGraphics">BrickGraphics object</param> 
        /// <param name="fWidth">float width</param>
        /// <param name="strInputString">String to work on</param>
        /// <param name="tagStartCh">start char for HTML tags</param>
        /// <param name="tagEndCh">end char for HTML tags</param>
        /// <returns>string</returns>
        public static string AdjustStringAccordingToAreaWidth(BrickGraphics brkGraphics, float fWidth, string strInputString, char tagStartCh, char tagEndCh)
        {
            // Breaks the text with "\r\n" so each line fits fWidth as measured by brkGraphics.
            // Breaks go after the last space or tab, and never inside a tag. Pass char.MinValue
            // for both tag chars to turn off tag handling. On any exception the text is logged and
            // returned with the breaks made so far.
            var strReturnString = strInputString;

            try
            {
                //start index of the current line
                var iLineStart = 0;

                //will store the current cutting of the string to measure
                string sCurrentCut;

                //data object returned by the MeasureMethod
                SizeF measureSize;

                //index -> moves through the String
                var iCount = 0;
                // iMove is the length of the current line; it is reset to 0 at a break and then
                // raised to 1 at the end of that pass.
                var iMove = 1;

                //iterate over the string length
                while (iCount < strReturnString.Length)
                {
                    //cut the current line up to the current character
                    sCurrentCut = strReturnString.Substring(iLineStart, iMove);

                    //measure that cutting
                    measureSize = brkGraphics.MeasureString(sCurrentCut);

                    //if the width of the string is wider as the fWidth
                    //the limit in pixel given in the method invoke
                    if (fWidth < measureSize.Width)
                    {
                        //reset the iMove auto increment
                        iMove = 0;

                        //catch every tag end for not splitting a tag in two lines
                        if (tagEndCh != char.MinValue && strReturnString[iCount] == tagEndCh)
                        {
                            // Moves the break to the tag's start.
                            iCount = iLineStart + sCurrentCut.LastIndexOf(tagStartCh);
                        }
                        //else we only need whitespaces or tabs between words
                        else if (strReturnString[iCount] != ' ' && strReturnString[iCount] != '\t')
                        {
                            //seek backwards within the current line
                            //until you reach a whitespace or a tab
                            for (var i = iCount; i > iLineStart; i--)
                            {
                                // With no space or tab in the line, iCount stays put and the word
                                // is split where it overflowed.
                                if ((strReturnString[i] == ' ') || (strReturnString[i] == '\t'))
                                {
                                    //set the iCount move to the whitespace
                                    iCount = i + 1;
                                    break;
                                }
                            }
                        }

                        // If the line ends inside an unclosed tag, the break moves back to right
                        // before that tag. For example, a cut with '<' at 7 breaks before that '<'.
                        if (tagEndCh != char.MinValue && tagStartCh != char.MinValue)
                        {
                            //fetch the start and end index of the html tag
                            //(only the part up to the end)
                            var tagStartIdx = sCurrentCut.LastIndexOf(tagStartCh);
                            var tagEndIdx = sCurrentCut.LastIndexOf(tagEndCh);

                            //if a start and end char are given
                            if (tagStartIdx > tagEndIdx)
                            {
                                //shift the index to the tag's start
                                iCount = iLineStart + tagStartIdx;
                            }
                        }

                        //the next line starts behind the inserted break
                        iLineStart = iCount + 2;
                        // The next line starts after the two break characters; the extra ++iCount
                        // steps over them.
                        strReturnString = strReturnString.Insert(iCount, "\r\n");

                        //when a break is inserted, than the
                        //string length is increased and the
                        //complete array is shifted right
                        ++iCount;
                    }

                    //next step
                    ++iCount;
                    ++iMove;
                }
            }
            catch (System.NullReferenceException nullRef)
            {
                Logger.WriteLogEntry(_rsManager.GetString("msgError") +
                    "AdjustStringAccordingToAreaWidth - " +
                    nullRef.Message,
                    LoggingLevel.LevelError);
            }
            catch (ArgumentNullException argNull)
            {
                Logger.WriteLogEntry(_rsManager.GetString("msgError") +
                    "AdjustStringAccordingToAreaWidth - " +
                    argNull.Message,
                    LoggingLevel.LevelError);
            }
            catch (Exception err)
            {
                Logger.WriteLogEntry(_rsManager.GetString("msgError") +
                    "AdjustStringAccordingToAreaWidth - " +
                    err.Message,
                    LoggingLevel.LevelError);
            }
            return strReturnString;
        }
        /// <summary>
        /// Get the mime type depending on a file's extension
        /// </summary>
        /// <param name="fileName">filename</param>
        /// <returns>mime type</returns>
        public static string GetMimeType(string fileName)
        {
            // Returns null when the extension has no Content Type registry entry.
            string mimeType = null;

            // Registry keys are looked up by lower-case extension, including the leading dot.
            string extension = System.IO.Path.GetExtension(fileName).ToLower(CultureInfo.InvariantCulture);

            // look up the extension in the Registry, in HKEY_CLASSES_ROOT
            Microsoft.Win32.RegistryKey extensionRegistryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension);

            if (extensionRegistryKey != null && extensionRegistryKey.GetValue("Content Type") != null)
            {
                mimeType = extensionRegistryKey.GetValue("Content Type").ToString();
            }
            if (extensionRegistryKey != null)
                extensionRegistryKey.Close();
            return mimeType;
        }
        /// <summary>
        /// Get the image format depending on a file's extension
        /// </summary>
        /// <param name="fileName">filename</param>
        /// <returns>image format, BMP for any other extension</returns>
        public static System.Drawing.Imaging.ImageFormat GetImageFormat(string fileName)
        {
            switch (System.IO.Path.GetExtension(fileName).ToLower(CultureInfo.InvariantCulture))
            {
                case ".gif": return System.Drawing.Imaging.ImageFormat.Gif;
                case ".jpg": case ".jpeg": return System.Drawing.Imaging.ImageFormat.Jpeg;
                case ".png": return System.Drawing.Imaging.ImageFormat.Png;
                case ".tif": case ".tiff": return System.Drawing.Imaging.ImageFormat.Tiff;
                case ".emf": return System.Drawing.Imaging.ImageFormat.Emf;
                case ".wmf": return System.Drawing.Imaging.ImageFormat.Wmf;
                default: return System.Drawing.Imaging.ImageFormat.Bmp;
            }
        }
    }
}
