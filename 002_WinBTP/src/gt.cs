/*
 * Loads a translation resource set from Extra\<lng>.po.dll under the startup folder, and
 * translates strings with it.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using ClassGetText.GNU.Gettext;

public class gt
{
    public static string _lng = "";
    public static Hashtable _lngpo = new Hashtable();
    public static GettextResourceSet gset = null;

    public static string getLng()
    {
        return _lng;
    }
    public static void SetLanguage(string lng)
    {
        // A missing file keeps the previously loaded set, and load errors are only written to the
        // console.
        string filepath = System.Windows.Forms.Application.StartupPath + @"\Extra\" + lng + @".po.dll";
        try
        {
            if (File.Exists(filepath))
                gset = new GettextResourceSet(filepath);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }

    }

    /// <summary>
    /// Returns the input unchanged when no set is loaded or the lookup gives null or an empty
    /// string.
    /// </summary>
    public static string _(string sin)
    {
        if (gset != null)
        {
            string sout = gset.GetString(sin);
            if (sout != "" && sout != null)
                sin = sout;
        }
        return sin;
    }


}
