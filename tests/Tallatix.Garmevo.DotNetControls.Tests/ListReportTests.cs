/*
 * Checks the layout of list reports built by ReportHost: the page count, the text lines of the
 * exported document, and the position, size and borders of single text bricks.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraPrinting;
using Tallatix.Garmevo.DotNetControls;
using Xunit;

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    public class ListReportTests
    {
        [Fact]
        public void OpenDocumentBuildsTheReportOnSeveralPagesAndReportsTheirCount()
        {
            using (var host = new ReportHost(ReportHost.ListReport(120)).Open())
            {
                // The page count is the last value the control sent with TotalPageNumberChanged
                // while the document was built.
                int pages = host.Last(PrintDialogActionType.TotalPageNumberChanged);
                string[] text = host.ExportedText();
                System.Console.WriteLine(string.Join("\n", text.Take(8)) + "\n...\n" + string.Join("\n", text.Skip(text.Length - 4)) + "\npages " + pages + "\n" + string.Join("\n", host.Logged));
                Assert.True(pages > 2);
                Assert.Equal("Kontoumsätze", text[0].Trim());
                Assert.Equal("Datum\tEmpfänger\tBetrag", text[1]);
                Assert.Equal("1.12.2026\tEmpfänger 1\t1,00", text[2]);
                Assert.Equal("Ende des Berichts", text.Last());
            }
        }

        [Fact]
        public void HeaderRowsTotalRowAndColumnFooterStandWhereTheReportPutsThem()
        {
            using (var host = new ReportHost(ReportHost.Statement).Open())
            {
                string[] text = host.ExportedText();
                Assert.Equal("Konto 4711\tStand 31.12.", text[0]);
                Assert.Equal("Summe\t\t\t1.000,00", text.Last());
                List<TextBrick> bricks = host.TextBricks();
                float left = bricks.Single(b => b.Text == "Kategorie").Rect.X;
                TextBrick date = bricks.Single(b => b.Text == "Stand 31.12.");
                // Positions are measured from the Kategorie brick: the date header starts 200
                // units to its right and is 200 wide, and the amount starts 300 to its right and
                // is 100 wide.
                Assert.Equal(new[] { left + 200, 200 }, new[] { date.Rect.X, date.Rect.Width });
                TextBrick amount = bricks.Single(b => b.Text == "1,00");
                Assert.Equal(new[] { left + 300, 100 }, new[] { amount.Rect.X, amount.Rect.Width });
                Assert.Equal(BorderSide.All, bricks.Single(b => b.Text == "Kategorie").Sides);
                Assert.Equal(BorderSide.Left, bricks.First(b => b.Text == "Summe").Sides);
                Assert.False(bricks.Single(b => b.Text == "Miete").Sides.HasFlag(BorderSide.Left));
            }
        }

        [Fact]
        public void APercentCellCarriesItsShareAsTheValue()
        {
            // Setting ColDispType 3 on the Betrag column and writing the first amount as 12.5%
            // makes the brick's TextValue the fraction 0.125 instead of the text.
            string report = ReportHost.ListReport(2).Replace("<ColData>Betrag</ColData>", "<ColData>Betrag</ColData><FormatData><ColDispType>3</ColDispType></FormatData>")
                .Replace("1,00", "12.5%");
            using (var host = new ReportHost(report).Open())
            {
                Assert.Equal(0.125, host.TextBricks().Single(b => b.Text == "12.5%").TextValue);
            }
        }
    }
}
