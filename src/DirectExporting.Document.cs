using System.IO;
using System.Xml;

namespace Tallatix.Garmevo.DotNetControls
{
    public partial class DirectExporting
    {
        /// <summary>
        /// Builds the tax-form document from the XML, so that the link's area handlers draw it.
        /// </summary>
        /// <returns>False when the XML does not load.</returns>
        private bool CreatePreviewDocument(string xmlStr, int iExportType)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                using (StringReader sReader = new StringReader(xmlStr))
                {
                    xDoc.Load(sReader);
                }
                PrintPreview = new OnlineAcctDoc();
                PrintPreview.ProcessXmlData(xDoc.DocumentElement.ChildNodes);
                return true;
            }
            catch (XmlException e)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "CreatePreviewDocument - " + e.Message, LoggingLevel.LevelError);
            }
            return false;
        }
    }
}
