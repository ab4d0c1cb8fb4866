// Stand-in for the DevComponents.DotNetBar control suite, written for this program (TalvoDex):
// the form bases. They are plain Windows Forms forms; the glass setting is only held.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Office2007Form : Form
    {
        public bool EnableGlass { get; set; } = true;
    }

    public class Office2007RibbonForm : Office2007Form
    {
    }
}
