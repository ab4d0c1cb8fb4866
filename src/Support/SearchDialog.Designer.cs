using System.Windows.Forms;

namespace TalvoDex.Support
{
    /// <summary>What a search dialog works on; the dialog and the paint surface only hold it.</summary>
    public sealed class SearchContext
    {
    }

    /// <summary>How a search dialog searches.</summary>
    public enum SearchMode
    {
        Normal
    }

    public sealed partial class SearchDialog
    {
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.panel4 = new Panel();
            this.panel5 = new Panel();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.button5 = new Button();
            this.button6 = new Button();
            this.button7 = new Button();
            this.button8 = new Button();
            this.button9 = new Button();
            this.button10 = new Button();
            this.browseButton = new Button();
            this.applyButton = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.label9 = new Label();
            this.label10 = new Label();
            this.textBox1 = new TextBox();
            this.textBox2 = new TextBox();
            this.SuspendLayout();
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Controls.AddRange(new Control[] { this.label1, this.label2, this.label3, this.label4, this.textBox1, this.browseButton });
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Controls.AddRange(new Control[] { this.applyButton, this.button1, this.button2 });
            this.Controls.AddRange(new Control[] { this.panel1, this.panel2 });
            this.Text = this.title;
            this.ResumeLayout(false);
        }
    }
}
