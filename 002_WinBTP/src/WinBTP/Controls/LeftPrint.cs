using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WinBTP.Controls
{
    /// <summary>
    /// One wheel of the printed report: a picture, the wheel's values and its status. The Rigth
    /// layout mirrors the Left one (picture on the right).
    /// </summary>
    public class LeftPrint : UserControl
    {
        public enum Mode { Left, Rigth }

        private Mode _mode = Mode.Left;
        private PictureBox p_wheel;
        private Label[] t_values;
        public Label Status;

        public LeftPrint()
        {
            InitializeComponent();
        }

        public Mode CurMode
        {
            get { return _mode; }
            set { _mode = value; DoLayout(); }
        }

        /// <summary>The value labels, top to bottom.</summary>
        public List<Control> Texts
        {
            get { return new List<Control>(t_values); }
        }

        /// <summary>The pictures.</summary>
        public List<Control> Lefts
        {
            get { return new List<Control> { p_wheel }; }
        }

        /// <summary>
        /// Takes the wheel record's fields 8, 6, 5, 7, 12 and 9: the first four and the last are
        /// shown as values, field 12 as the status.
        /// </summary>
        public void init(string f8, string f6, string f5, string f7, string f12, string f9)
        {
            string[] values = { f8, f6, f5, f7, f9 };
            for (int i = 0; i < t_values.Length; i++)
                t_values[i].Text = values[i];
            Status.Text = f12;
        }

        private void DoLayout()
        {
            bool left = _mode == Mode.Left;
            p_wheel.Location = new Point(left ? 0 : 230, 0);
            for (int i = 0; i < t_values.Length; i++)
                t_values[i].Location = new Point(left ? 70 : 80, 10 + 30 * i);
            Status.Location = new Point(left ? 160 : 0, 10);
        }

        private void InitializeComponent()
        {
            this.p_wheel = new PictureBox();
            this.Status = new Label();
            this.t_values = new Label[5];
            this.SuspendLayout();
            this.p_wheel.Image = new Bitmap(50, 120);
            this.p_wheel.Size = new Size(50, 120);
            this.p_wheel.Name = "p_wheel";
            this.Controls.Add(this.p_wheel);
            for (int i = 0; i < t_values.Length; i++)
            {
                this.t_values[i] = new Label();
                this.t_values[i].AutoSize = true;
                this.t_values[i].Font = new Font("Tahoma", 10.25F);
                this.t_values[i].Name = "t_value" + i;
                this.Controls.Add(this.t_values[i]);
            }
            this.Status.AutoSize = true;
            this.Status.Font = new Font("Tahoma", 10.25F, FontStyle.Bold);
            this.Status.Name = "Status";
            this.Controls.Add(this.Status);
            this.Name = "LeftPrint";
            this.Size = new Size(287, 224);
            DoLayout();
            this.ResumeLayout(false);
        }
    }
}
