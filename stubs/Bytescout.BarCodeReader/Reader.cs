// Replacement for the Bytescout barcode reader: the decoding is handed on to ZXing.Net.
// The registration strings are only stored.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZXing;

namespace Bytescout.BarCodeReader
{
    public class BarcodeTypeSelector
    {
        public bool QRCode { get; set; }

        public static BarcodeTypeSelector FromString(string types) =>
            new BarcodeTypeSelector { QRCode = types.Split(',').Any(t => t.Trim() == "QRCode") };
    }

    public class FoundBarcode
    {
        public string Value { get; internal set; }
    }

    public class Reader : IDisposable
    {
        public Reader()
        {
        }

        public Reader(string registrationName, string registrationKey)
        {
            RegistrationName = registrationName;
            RegistrationKey = registrationKey;
        }

        public string RegistrationName { get; set; }
        public string RegistrationKey { get; set; }
        public BarcodeTypeSelector BarcodeTypesToFind { get; set; } = new BarcodeTypeSelector();
        public FoundBarcode[] FoundBarcodes { get; private set; } = new FoundBarcode[0];

        public FoundBarcode[] ReadFromFile(string fileName)
        {
            using (var bitmap = new Bitmap(fileName))
            {
                return ReadFrom(bitmap);
            }
        }

        public FoundBarcode[] ReadFrom(Bitmap bitmap)
        {
            var reader = new BarcodeReader { AutoRotate = true };
            reader.Options.TryHarder = true;
            if (BarcodeTypesToFind.QRCode)
            {
                reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE };
            }
            Result[] results = reader.DecodeMultiple(bitmap) ?? new Result[0];
            FoundBarcodes = results.Select(r => new FoundBarcode { Value = r.Text }).ToArray();
            return FoundBarcodes;
        }

        public void Dispose()
        {
        }
    }
}
