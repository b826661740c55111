/*
 * Export formats by number; CommandHandler passes these as int to ExportToFile.
 */
namespace Tallatix.Garmevo.DotNetControls
{
    public enum ExportType
    {
        Excel_X = 0,
        Excel = 1,
        SendExcel = 2,
        Rtf = 3,
        Pdf = 4,
        SendPdf = 5,
        Img = 6,
        Csv = 7,
        Text = 8
    }
}
