using System;
using System.Windows.Forms;

namespace WinBTP
{
    class clsMessageHandler
    {
        private delegate DialogResult ShowMessageHandler(string msg, Buttons buttons);
        
        private static FormMessage frm;
        /// <summary>
        /// Forwards to the thread that owns the previous form while that form still has its
        /// window. Otherwise it closes that form, disposing it once its dialog is over, shows a new
        /// one modally and returns its result.
        /// </summary>
        public static DialogResult ShowMessage(String msg, Buttons buttons)
        {
            if (frm != null && frm.IsHandleCreated && frm.InvokeRequired)
                return (DialogResult)frm.Invoke(new ShowMessageHandler(ShowMessage), new object[] { msg, buttons });
            else
            {
                if (frm != null)
                {
                    // A form still open is shown by a call further up this thread, which is still
                    // in its ShowDialog: it is only closed here.
                    bool open = frm.Visible;
                    frm.Close();
                    if (!open)
                        frm.Dispose();
                }
                
                frm = new FormMessage();
                frm.SetMessage(msg, buttons);
                frm.ShowDialog();
                return frm.DialogResult;
            }
        }

        
    }


}
