using System;


namespace WinBTP
{
    /// <summary>
    /// gestisce le lingue da utilizzare
    /// </summary>
    class clsLingua
    {
        public String Name { get; set; }
        public String Sgl { get; set; }
        /// <summary>
        /// Both values are stored as given, with no checks.
        /// </summary>
        public clsLingua(String Name, String Sgl)
        {
            this.Name = Name;
            this.Sgl = Sgl;
        }

    }
}
