/*
 * Shows the printers from clsPrinter.getPrinters in a list and preselects the one whose
 * printerName matches clsDefs.store.printer. The OK button and a double-click share cmd_ok_Click,
 * which stores the chosen item in _selected and closes the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WinBTP
{
    /// <summary>
    /// Lists the installed printers with the current one selected; OK sets _selected.
    /// </summary>
    public class FormSelectPrinter : Form
    {
        public clsPrinter _selected = null;
        private ListBox l_printers;
        private Button cmd_ok;
        private Button cmd_cancel;

        public FormSelectPrinter()
        {
            InitializeComponent();
            clsPrinter[] printers = clsPrinter.getPrinters();
            l_printers.Items.AddRange(printers);
            // FirstOrDefault gives null when no printer matches, so the list opens with nothing
            // selected.
            l_printers.SelectedItem = printers.FirstOrDefault(p => p.printerName == clsDefs.store.printer);
        }

        private void cmd_ok_Click(object sender, EventArgs e)
        {
            _selected = (clsPrinter)l_printers.SelectedItem;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.l_printers = new ListBox();
            this.cmd_ok = new Button();
            this.cmd_cancel = new Button();
            this.SuspendLayout();
            // 
            // l_printers
            // 
            this.l_printers.Font = new Font("Arial", 12F);
            this.l_printers.Location = new Point(10, 10);
            this.l_printers.Name = "l_printers";
            this.l_printers.Size = new Size(420, 200);
            this.l_printers.DoubleClick += new EventHandler(this.cmd_ok_Click);
            // 
            // cmd_ok
            // 
            this.cmd_ok.Location = new Point(240, 220);
            this.cmd_ok.Name = "cmd_ok";
            this.cmd_ok.Size = new Size(90, 30);
            this.cmd_ok.Text = g._("OK");
            this.cmd_ok.Click += new EventHandler(this.cmd_ok_Click);
            // 
            // cmd_cancel
            // 
            this.cmd_cancel.DialogResult = DialogResult.Cancel;
            this.cmd_cancel.Location = new Point(340, 220);
            this.cmd_cancel.Name = "cmd_cancel";
            this.cmd_cancel.Size = new Size(90, 30);
            this.cmd_cancel.Text = g._("Cancel");
            // 
            // FormSelectPrinter
            // 
            this.AcceptButton = this.cmd_ok;
            this.CancelButton = this.cmd_cancel;
            this.ClientSize = new Size(440, 260);
            this.Controls.Add(this.l_printers);
            this.Controls.Add(this.cmd_ok);
            this.Controls.Add(this.cmd_cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSelectPrinter";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = g._("Printer");
            this.ResumeLayout(false);
        }
    }
}
