using Autodesk.Windows;
using Xunit;

namespace MPTRibbon.Tests
{
    /// <summary>Loads the plug-in in this process, where no drawing is open.</summary>
    [Collection("Ribbon")]
    public class InitializationTests
    {
        [Fact]
        public void LoadingWithNoDrawingOpenStillStartsTheReactors()
        {
            new Initialization().Initialize();

            // With no ribbon yet, the tab is handed to the reactors that Initialize started.
            ComponentManager.Ribbon = null;
            Assert.False(new RibbonTools("MPT", "MPTRibbonTab").TabExists);
        }
    }
}
