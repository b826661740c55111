/*
 * Print dialog actions with no explicit values, so they are numbered 0 to 13 in declaration order;
 * reordering members changes those numbers.
 */
namespace Tallatix.Garmevo.DotNetControls
{
    using DevExpress.XtraPrinting;

    public enum PrintDialogActionType
    {
        CurrentPageNumberChanged,
        TotalPageNumberChanged,
        GetPrintPreviewData,
        FitToChanged,
        ScaleChanged,
        SetGraphImage,
        GetIconBitmap,
        PopHeaderFooterDlg,
        EnableDlgButtons,
        SetPageMargins,
        PrintingLayoutChanged,
        PrintDocumentFromPreview,
        ClosePrintDialog,
        EnableLayoutButton
    }
}
