using System.Windows.Forms;

namespace WinBTP
{
    /// <summary>
    /// Opened only by FormMain.cmd_register_Click, which no control is wired to.
    /// </summary>
    public class FormSettings : Form
    {
    }
}
