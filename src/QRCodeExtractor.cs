/*
 * Reads QR codes from an image file. Load stores the path and creates a reader set to find QR
 * codes. ReadBarcode then returns the full value of the first code that has a line starting with
 * SCT. No match, or any exception, yields an empty string.
 */
using Bytescout.BarCodeReader;

namespace Tallatix.Garmevo.DotNetControls
{
    public class QRCodeExtractor
    {
        private Reader _reader;

        private string _fileName;

        private const string RegistrationName = "BARCODE_READER_REGISTRATION_NAME";

        private const string RegistrationKey = "BARCODE_READER_REGISTRATION_KEY";

        public QRCodeExtractor()
        {
        }

        public bool Load(string fileName)
        {
            _fileName = fileName;
            return Init();
        }

        public string ReadBarcode()
        {
            try
            {
                _reader.ReadFromFile(_fileName);
                FoundBarcode[] foundBarcodes = _reader.FoundBarcodes;
                foreach (FoundBarcode foundBarcode in foundBarcodes)
                {
                    // The value is split on newlines only to test each line; a match returns the
                    // whole value, not the matching line.
                    string[] array = foundBarcode.Value.Split('\n');
                    foreach (string text in array)
                    {
                        if (text.StartsWith("SCT"))
                        {
                            return foundBarcode.Value;
                        }
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                // Disposes the reader after every read, so Load must run again before the next
                // ReadBarcode.
                Free();
            }
        }

        private bool Init()
        {
            _reader = new Reader(RegistrationName, RegistrationKey);
            _reader.BarcodeTypesToFind.QRCode = true;
            return true;
        }

        public void Free()
        {
            _reader?.Dispose();
        }
    }
}
