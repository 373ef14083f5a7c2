/*
 * Builds a modal message dialog. SetMessage sets the text and replaces the buttons, and each
 * button carries the DialogResult that closes the dialog when it is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinBTP
{
    /// <summary>
    /// Message dialog used by clsMessageHandler: the text with the buttons that Buttons asks for;
    /// the pressed button sets DialogResult.
    /// </summary>
    public class FormMessage : Form
    {
        private Label t_message;
        private FlowLayoutPanel p_buttons;

        public FormMessage()
        {
            InitializeComponent();
        }

        public void SetMessage(string msg, Buttons buttons)
        {
            t_message.Text = msg;
            // Clearing first stops buttons from an earlier call from piling up.
            p_buttons.Controls.Clear();
            switch (buttons)
            {
                // The panel flows right to left, so the first button added sits rightmost: Cancel
                // and No appear at the right, with OK and Yes to their left.
                case Buttons.cmd_okcancel:
                    AddButton(g._("Cancel"), DialogResult.Cancel);
                    AddButton(g._("OK"), DialogResult.OK);
                    break;
                case Buttons.cmd_yesno:
                    AddButton(g._("No"), DialogResult.No);
                    AddButton(g._("Yes"), DialogResult.Yes);
                    break;
                default:
                    AddButton(g._("OK"), DialogResult.OK);
                    break;
            }
        }

        private void AddButton(string text, DialogResult result)
        {
            Button b = new Button();
            b.Text = text;
            b.DialogResult = result;
            b.Size = new Size(90, 30);
            p_buttons.Controls.Add(b);
        }

        private void InitializeComponent()
        {
            this.t_message = new Label();
            this.p_buttons = new FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // t_message
            // 
            this.t_message.Dock = DockStyle.Fill;
            this.t_message.Font = new Font("Arial", 12F);
            this.t_message.Padding = new Padding(12);
            this.t_message.Name = "t_message";
            // 
            // p_buttons
            // 
            this.p_buttons.Dock = DockStyle.Bottom;
            this.p_buttons.FlowDirection = FlowDirection.RightToLeft;
            this.p_buttons.Height = 42;
            this.p_buttons.Name = "p_buttons";
            // 
            // FormMessage
            // 
            this.ClientSize = new Size(460, 200);
            this.Controls.Add(this.t_message);
            this.Controls.Add(this.p_buttons);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMessage";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "TSDManager";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
