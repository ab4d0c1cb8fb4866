using System.Windows.Forms;
using Xunit;

namespace TalvoDex.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartsWithItsRibbonAndTheBuiltInProjects()
        {
            frmMain main = TestSupport.Main;
            Assert.True(main.Visible);
            Assert.Equal(2, Options.Instance.Project.Projects.Count);
            Assert.Equal(Options.Instance.Project.UnassignedProjectGuid, Options.Instance.Project.ActiveProject);
        }
    }
}
