/*
 * Runs FormMain as the application's main form until that form closes.
 */
using System;
using System.Windows.Forms;

namespace WinBTP
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FormMain());
        }
    }
}
