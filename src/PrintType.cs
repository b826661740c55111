/*
 * Invalid is -1, and MaxTypes (5) equals the count of types 0 to 4.
 */
namespace Tallatix.Garmevo.DotNetControls
{
    public enum PrintType
    {
        Invalid = -1,
        ListView = 0,
        Report = 1,
        Graph = 2,
        MemorisedReport = 3,
        GroupStyle = 4,
        MaxTypes = 5
    }
}
