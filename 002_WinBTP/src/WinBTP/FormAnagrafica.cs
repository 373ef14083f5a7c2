/*
 * Shows one labelled text box per garage field. The boxes are filled from clsDefs.store.Anagrafica
 * by reflection and written back the same way when OK is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DeviceLibrary;

namespace WinBTP
{
    /// <summary>
    /// Edits the garage data of clsDefs.store.Anagrafica. OK saves the store; Cancel changes
    /// nothing. An emptied field is stored as "-", Anagrafica's mark for an empty field.
    /// </summary>
    public class FormAnagrafica : Form
    {
        /// <summary>
        /// Each row pairs an Anagrafica property name, used for reflection, with the label text
        /// passed to g._; row order sets the order of the text boxes.
        /// </summary>
        private static readonly string[,] fields = {
            { "Garage", "Garage" }, { "Vat", "VAT number" }, { "Address", "Address" }, { "City", "City" },
            { "Postcode", "Postcode" }, { "State", "State" }, { "District", "District" }, { "Phone", "Phone" },
            { "Mail", "Mail" }, { "WebSite", "Web site" }
        };
        private TableLayoutPanel p_fields;
        private TextBox[] t_fields;
        private Button cmd_ok;
        private Button cmd_cancel;

        public FormAnagrafica()
        {
            InitializeComponent();
            Anagrafica a = clsDefs.store.Anagrafica;
            for (int i = 0; i < t_fields.Length; i++)
            {
                string v = (string)typeof(Anagrafica).GetProperty(fields[i, 0]).GetValue(a, null);
                t_fields[i].Text = v == "-" ? "" : v;
            }
        }

        private void cmd_ok_Click(object sender, EventArgs e)
        {
            Anagrafica a = clsDefs.store.Anagrafica;
            for (int i = 0; i < t_fields.Length; i++)
            {
                string v = t_fields[i].Text.Trim();
                // The text is trimmed first, so a box holding only spaces is also stored as "-".
                typeof(Anagrafica).GetProperty(fields[i, 0]).SetValue(a, v == "" ? "-" : v, null);
            }
            clsDefs.store.save();
            // Setting DialogResult closes the dialog; this happens only after the store has been
            // saved.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.p_fields = new TableLayoutPanel();
            this.cmd_ok = new Button();
            this.cmd_cancel = new Button();
            this.t_fields = new TextBox[fields.GetLength(0)];
            this.SuspendLayout();
            // 
            // p_fields
            // 
            this.p_fields.ColumnCount = 2;
            this.p_fields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.p_fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.p_fields.Dock = DockStyle.Top;
            this.p_fields.Height = 30 * fields.GetLength(0) + 10;
            this.p_fields.Name = "p_fields";
            this.p_fields.RowCount = fields.GetLength(0);
            for (int i = 0; i < t_fields.Length; i++)
            {
                this.p_fields.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
                Label l = new Label();
                l.Text = g._(fields[i, 1]);
                l.AutoSize = true;
                l.Anchor = AnchorStyles.Left;
                this.t_fields[i] = new TextBox();
                this.t_fields[i].Name = "t_" + fields[i, 0];
                this.t_fields[i].Dock = DockStyle.Fill;
                this.p_fields.Controls.Add(l, 0, i);
                this.p_fields.Controls.Add(this.t_fields[i], 1, i);
            }
            // 
            // cmd_ok
            // 
            this.cmd_ok.Location = new Point(230, 30 * fields.GetLength(0) + 20);
            this.cmd_ok.Size = new Size(90, 30);
            this.cmd_ok.Name = "cmd_ok";
            this.cmd_ok.Text = g._("OK");
            this.cmd_ok.Click += new EventHandler(this.cmd_ok_Click);
            // 
            // cmd_cancel
            // 
            this.cmd_cancel.DialogResult = DialogResult.Cancel;
            this.cmd_cancel.Location = new Point(330, 30 * fields.GetLength(0) + 20);
            this.cmd_cancel.Size = new Size(90, 30);
            this.cmd_cancel.Name = "cmd_cancel";
            this.cmd_cancel.Text = g._("Cancel");
            // 
            // FormAnagrafica
            // 
            this.AcceptButton = this.cmd_ok;
            this.CancelButton = this.cmd_cancel;
            this.ClientSize = new Size(440, 30 * fields.GetLength(0) + 65);
            this.Controls.Add(this.p_fields);
            this.Controls.Add(this.cmd_ok);
            this.Controls.Add(this.cmd_cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAnagrafica";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = g._("Garage data");
            this.ResumeLayout(false);
        }
    }
}
