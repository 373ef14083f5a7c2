/*
 * Label that reports isExpired once more than 30 seconds have passed since _dt, which is its
 * creation time unless reassigned.
 */
using System;

namespace WinBTP
{
    class cLabel : System.Windows.Forms.Label 
    {
        public DateTime _dt = DateTime.Now;

        public bool isExpired
        {
            get
            {
                return _dt.AddSeconds(30).CompareTo(DateTime.Now) < 0;
            }

        }
    }
}
