/*
 * Loads the plug-in through the stub host, then expects one reported document and two null
 * results: another process name, and an empty path.
 */
using Plugins.AutoDeskInventor;
using Xunit;

public class InventorRetrieverTests
{
    [Fact]
    public void ReportsTheActiveCadDocumentOnlyForTheCadProcess()
    {
        var host = new Host(typeof(PluginRegistrator).Assembly);
        var document = host.Track("inventor", "/parts/bracket.ipt");
        // The group name is the bare file name, while the document name keeps the full path.
        Assert.Equal(("bracket.ipt", "/parts/bracket.ipt", "3D CAD"), (document.DocumentGroupName, document.DocumentName, document.DocumentType));
        Assert.Null(host.Track("notepad", "/parts/bracket.ipt"));
        Assert.Null(host.Track("Inventor", ""));
    }
}
