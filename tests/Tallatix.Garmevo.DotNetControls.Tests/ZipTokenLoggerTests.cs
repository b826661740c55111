/*
 * Runs round trips through the zip helper and the two token types, and checks that a failed
 * conversion reaches the logger's reporting delegate with its level. Tests run one at a time
 * because of the assembly attribute, since the logging test replaces a static delegate that all
 * code shares.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using Tallatix.Garmevo.DotNetControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    public class ZipTokenLoggerTests
    {
        [Fact]
        public void PackXmlThenExtractXmlGivesTheXmlBack()
        {
            // The umlauts check that non-ASCII text survives packing and extraction unchanged.
            string xml = "<Data><Konto>Girokonto äöü</Konto></Data>";
            using (Stream packed = ZipUnzipHelper.PackXml(ref xml))
            {
                Assert.Equal(xml, ZipUnzipHelper.ExtractXml(packed));
            }
        }

        [Fact]
        public void ExtractXmlOfAZipWithoutDataXmlThrows()
        {
            var zip = new MemoryStream();
            // IsStreamOwner is false so that disposing the zip stream finishes the archive but
            // leaves the memory stream open to be read.
            using (var zipStream = new ZipOutputStream(zip) { IsStreamOwner = false })
            {
                zipStream.PutNextEntry(new ZipEntry("Other.xml"));
                zipStream.Write(new byte[] { 60, 97, 47, 62 }, 0, 4);
            }
            // The stream must be rewound, or extraction would start reading at its end.
            zip.Position = 0;
            // The archive's only entry is named Other.xml, so extraction is expected to fail.
            Assert.Throws<InvalidOperationException>(() => ZipUnzipHelper.ExtractXml(zip));
        }

        [Fact]
        public void ActivationTokenRoundTripGivesProductIdAndTime()
        {
            var time = new DateTime(2026, 12, 14, 18, 30, 5);
            string token = TokenGenerator.GetToken("GARMEVO-2027", time, "geheim-2027");
            ActivationToken back = ActivationToken.DeserializeObject(token, "geheim-2027");
            Assert.Equal("GARMEVO-2027", back.ProductId);
            Assert.Equal(time, back.DateTime);
        }

        [Fact]
        public void ExportTokenRoundTripGivesItsFieldsBack()
        {
            string token = new ExportToken(1765737000, "GARMEVO-2027", "27.0.1").AsEncryptedXml("geheim-2027");
            ExportToken back = ExportToken.DeserializeObject(token, "geheim-2027");
            // The epoch value given as a number comes back as its string.
            Assert.Equal("1765737000", back.EpochTimeString);
            Assert.Equal("GARMEVO-2027", back.ProductId);
            Assert.Equal("27.0.1", back.VersionNo);
        }

        [Fact]
        public void LoggedErrorReachesErrorReportingWithItsLevel()
        {
            var logged = new List<KeyValuePair<string, int>>();
            Logger.errorReporting = (text, level) => logged.Add(new KeyValuePair<string, int>(text, level));
            try
            {
                MobileSync.ConvertToSecureString(null, new System.Security.SecureString());
            }
            finally
            {
                // Resetting in finally keeps later tests from writing into this test's list.
                Logger.errorReporting = null;
            }
            // The null argument must not escape as an exception; the test needs a warning-level
            // entry naming the method.
            Assert.Contains(logged, l => l.Key.StartsWith("Fehler: ConvertToSecureString - ") && l.Value == (int)LoggingLevel.LevelWarning);
        }
    }
}
