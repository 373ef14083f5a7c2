/*
 * Static shortcut that forwards language selection and string lookups to gt.
 */
using ClassGetText.GNU.Gettext;

namespace WinBTP
{
    class g
    {
        public static void init(string lng)
        {
            gt.SetLanguage(lng);
        }

        public static string _(string msg)
        {
            return gt._(msg);
        }


    }
}
