/*
 * Checks reading GiroCode payloads from QR images with QRCodeExtractor and from cameras with
 * QRCodeCameraScanner. QrImage renders a text with ZXing as a 300 by 300 UTF-8 QR PNG inside a
 * fresh temp folder from NewFolder. ScannerWithCameras points TOUCHLESS_CAMERA_DIR at such a
 * folder before building a scanner, and the tests treat each image there as a camera named by its
 * file name. Dialogs raised by the scanner are answered through ReportHost.AnswerNextDialog.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tallatix.Garmevo.DotNetControls;
using Xunit;
using ZXing;
using ZXing.QrCode;

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    public class GiroCodeTests
    {
        /// <summary>
        /// Newline-separated fields in the EPC QR layout that begins with BCD; the two empty lines
        /// are blank fields, and the equality checks expect them to come back unchanged.
        /// </summary>
        private const string GiroCode = "BCD\n002\n1\nSCT\nGENODEF1ABC\nStadtwerke Musterstadt\nDE02120300000000202051\nEUR84.50\n\n\nAbschlag Dezember";

        private static string QrImage(string folder, string name, string text)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name);
            var writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new QrCodeEncodingOptions { Width = 300, Height = 300, CharacterSet = "UTF-8" } };
            using (Bitmap image = writer.Write(text))
            {
                image.Save(file, ImageFormat.Png);
            }
            return file;
        }

        private static string NewFolder() => Path.Combine(Path.GetTempPath(), "giro-" + Guid.NewGuid());

        [Fact]
        public void ReadBarcodeGivesTheGiroCodeOfAnImageFile()
        {
            var extractor = new QRCodeExtractor();
            Assert.True(extractor.Load(QrImage(NewFolder(), "rechnung.png", GiroCode)));
            Assert.Equal(GiroCode, extractor.ReadBarcode());
        }

        [Fact]
        public void ImagesWithoutAGiroCodeAndMissingFilesGiveNothing()
        {
            string folder = NewFolder();
            string blank = Path.Combine(folder, "leer.png");
            var extractor = new QRCodeExtractor();
            // A readable QR code that does not start with BCD must give an empty string, as must a
            // blank image and a file that does not exist; Load's result is ignored here.
            extractor.Load(QrImage(folder, "link.png", "https://example.org/rechnung\nBCD\nkein Auftrag"));
            Assert.Equal("", extractor.ReadBarcode());
            new Bitmap(200, 200).Save(blank, ImageFormat.Png);
            extractor.Load(blank);
            Assert.Equal("", extractor.ReadBarcode());
            extractor.Load(Path.Combine(folder, "fehlt.png"));
            Assert.Equal("", extractor.ReadBarcode());
        }

        /// <summary>
        /// The variable is set before construction and applies to the whole process, so each
        /// scanner sees the folder of the test that built it.
        /// </summary>
        private static QRCodeCameraScanner ScannerWithCameras(string folder)
        {
            Environment.SetEnvironmentVariable("TOUCHLESS_CAMERA_DIR", folder);
            return new QRCodeCameraScanner();
        }

        [Fact]
        public void TheCameraScannerReadsTheGiroCodeOfItsCamera()
        {
            string folder = NewFolder();
            QrImage(folder, "webcam.png", GiroCode);
            using (QRCodeCameraScanner scanner = ScannerWithCameras(folder))
            {
                Assert.True(scanner.StartCamera(""));
                Assert.Equal(GiroCode, scanner.GetData());
                Assert.Equal("webcam.png", scanner.GetCameraName());
            }
        }

        [Fact]
        public void WithSeveralCamerasTheUserChoosesOneOrCancels()
        {
            string folder = NewFolder();
            QrImage(folder, "a-intern.png", "kein Giro-Code");
            QrImage(folder, "b-extern.png", GiroCode);
            string preselected = null;
            using (QRCodeCameraScanner scanner = ScannerWithCameras(folder))
            {
                // With two cameras, the selection dialog opens with the camera named in
                // StartCamera already chosen; clicking btnOk keeps that choice, and the GiroCode
                // of b-extern.png is then expected.
                ReportHost.AnswerNextDialog(selection =>
                {
                    preselected = ReportHost.Controls(selection).OfType<ComboBox>().Single().Text;
                    ReportHost.Controls(selection).OfType<Button>().Single(b => b.Name == "btnOk").PerformClick();
                });
                Assert.True(scanner.StartCamera("b-extern.png"));
                Assert.Equal("b-extern.png", preselected);
                Assert.Equal(GiroCode, scanner.GetData());
                Assert.Equal("b-extern.png", scanner.GetCameraName());
            }
            using (QRCodeCameraScanner scanner = ScannerWithCameras(folder))
            {
                // Cancelling the selection makes StartCamera return false and GetData return an
                // empty string.
                ReportHost.AnswerNextDialog(selection => ((Button)selection.CancelButton).PerformClick());
                Assert.False(scanner.StartCamera("b-extern.png"));
                Assert.Equal("", scanner.GetData());
            }
        }

        [Fact]
        public void WithoutACameraTheScannerSaysSoAndCloses()
        {
            string said = null;
            using (QRCodeCameraScanner scanner = ScannerWithCameras(NewFolder()))
            {
                // An empty folder means there is no camera: the scanner shows a box captioned
                // Giro-Code scannen, which is recorded here and closed, and StartCamera returns
                // false.
                ReportHost.AnswerNextDialog(box =>
                {
                    said = box.Text;
                    box.Close();
                });
                Assert.False(scanner.StartCamera(""));
            }
            Assert.Equal("Giro-Code scannen", said);
        }
    }
}
