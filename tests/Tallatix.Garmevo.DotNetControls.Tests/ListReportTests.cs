using System.Linq;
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
    }
}
