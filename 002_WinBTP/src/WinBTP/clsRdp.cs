/*
 * Empty class with only a parameterless constructor and no state.
 */
using System.Drawing.Printing;

namespace WinBTP
{
    class clsRdp
    {
        public clsRdp()
        {

        }
    }
}
