/*
 * Stores XML text in a zip as one entry named Data.xml and reads it back. PackXml writes the text
 * at the highest compression level into a new memory stream, rewound to the start for the caller.
 * ExtractXml returns the text of the first entry matching that name in any letter case, or throws
 * InvalidOperationException if none does.
 */
using System;
using System.IO;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;

namespace Tallatix.Garmevo.DotNetControls
{
    public static class ZipUnzipHelper
	{
		private const string DataFilename = "Data.xml";

        public static string ExtractXml(Stream data)
        {
            // IsStreamOwner = false keeps the caller's stream open when the zip stream and the
            // reader wrapping it are disposed.
            using (var zip = new ZipInputStream(data){IsStreamOwner = false})
            {
                ZipEntry entry;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    if (string.Compare(entry.Name, DataFilename, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        using(var reader = new StreamReader(zip))
                            return reader.ReadToEnd();
                    }
                }
            }
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The zip file doesn't contain a file named {0}", DataFilename));
        }

        public static Stream PackXml(ref string xml)
        {
            var outStream = new MemoryStream();

            // Not owning outStream lets Finish complete the archive while the memory stream stays
            // open to be returned.
            var zipStream = new ZipOutputStream(outStream) { IsStreamOwner = false };
            zipStream.SetLevel(9);

            using(var ms = new MemoryStream())
            {
                var sw = new StreamWriter(ms);
                sw.Write(xml);
                sw.Flush();
            
                var entry = new ZipEntry(DataFilename)
                    {
                        DateTime = DateTime.Now,
                        Size = ms.Length
                    };

                zipStream.PutNextEntry(entry);

                CopyStream(ms, zipStream); 
                zipStream.CloseEntry();
            }

            zipStream.Finish();

            outStream.Seek(0, SeekOrigin.Begin);
            return outStream;
        }

        public static void CopyStream(Stream inputStream, Stream outputStream)
        {
            // Copies from the start of a seekable input in 32768-byte chunks; 70000 bytes go as
            // 32768, 32768 and 4464.
            inputStream.Seek(0, SeekOrigin.Begin);
            var buffer = new byte[32*1024];
			int size;
            while ((size = inputStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                outputStream.Write(buffer, 0, size);
            }
        }
    }
}
