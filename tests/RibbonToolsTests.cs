/*
 * Checks that RibbonTools.HasPanel finds on the tab the panel AddPanel created under the given
 * title, and gives null for a title never added, on a freshly installed ribbon.
 */
using Autodesk.Windows;
using Xunit;

namespace MPTRibbon.Tests
{
    [Collection("Ribbon")]
    public class RibbonToolsTests
    {
        [Fact]
        public void HasPanelFindsThePanelByTheNameAddPanelGaveIt()
        {
            ComponentManager.Ribbon = new RibbonControl();
            RibbonTools ribbon = new RibbonTools("MPT", "MPTRibbonTab");
            RibbonPanel edit = ribbon.AddPanel("Edit");

            Assert.Same(edit, RibbonTools.HasPanel(ribbon.tab, "Edit"));
            Assert.Null(RibbonTools.HasPanel(ribbon.tab, "Nuts"));
        }
    }
}
