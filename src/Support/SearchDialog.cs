/*
 * Declares a Windows Forms dialog's controls and the state a caller sets and reads through
 * properties: a value string, a search mode, an enabled flag, a title and a read-only flag. Both
 * constructors build the controls, and the public one also stores a search context. Each property
 * passes straight through to its field with no checks or events.
 */
using System.Windows.Forms;

namespace TalvoDex.Support
{
    public sealed partial class SearchDialog : Form
    {
        private Panel panel1;
        private Button button1;
        private Button button2;
        internal Button browseButton;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Panel panel2;
        private Panel panel3;
        private Button button3;
        private Button button4;
        private Button button5;
        private TextBox textBox1;
        private Label label5;
        private Button button6;
        private Label label6;
        private Panel panel4;
        private Label label7;
        private Label label8;
        internal Button applyButton;
        private Label label9;
        private Button button7;
        private Button button8;
        private Panel panel5;
        private Label label10;
        private Button button9;
        private Button button10;
        private TextBox textBox2;
        private string value;
        /// <summary>
        /// Looked up once, when the type is first used, and shared by every instance.
        /// </summary>
        internal static readonly string DefaultCaption = ResourceStrings.GetLocalizedString(99651);
        internal SearchContext context;
        private Panel[] panels;
        /// <summary>
        /// Each new dialog starts with this localized title until the Title setter replaces it.
        /// </summary>
        private string title = ResourceStrings.GetLocalizedString(104056);
        internal bool readOnlyFlag = false;
        private bool pendingFlag = false;
        private System.ComponentModel.IContainer components = null;
        private SearchMode mode;
        private bool enabled = false;

        /// <summary>
        /// Only builds the controls, so the context field keeps its default null.
        /// </summary>
        internal SearchDialog()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Chains to the parameterless constructor, so the controls exist before the context is
        /// stored.
        /// </summary>
        public SearchDialog(SearchContext context)
            : this()
        {
            this.context = context;
        }

        /// <summary>
        /// Releases the component container only on an explicit dispose, not from a finalizer, and
        /// then lets the form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public SearchMode Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        public bool IsEnabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public bool IsReadOnly
        {
            get { return this.readOnlyFlag; }
            set { this.readOnlyFlag = value; }
        }
    }
}
