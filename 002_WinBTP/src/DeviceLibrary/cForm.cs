/*
 * Form base class whose window can be dragged with any control passed to initDragger. A left press
 * on that control releases the mouse capture and sends the window WM_NCLBUTTONDOWN with
 * HT_CAPTION. Windows then treats the press as a press on the title bar and moves the window.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace DeviceLibrary
{
    public class cForm : System.Windows.Forms.Form
    {
        public const int WM_NCLBUTTONDOWN = 0xA1;      
        public const int HT_CAPTION = 0x2;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd,   // handle to window
          int Msg,  // message
          int wParam,   // first message parameter
          int lParam    // second message parameter
          );
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
        }
        public void initDragger(Control ctrl)
        {
            ctrl.MouseDown += new MouseEventHandler(CForm_MouseDown);
        }

        private void CForm_MouseDown(object sender, MouseEventArgs e)
        {   

            // Only the left button starts a drag.
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }
    }
}
