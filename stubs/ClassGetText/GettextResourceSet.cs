// Stand-in for the GNU gettext runtime (ClassGetText), which no registry here serves: reads a
// catalogue in the plain .po text format (msgid / msgstr pairs, "\n" "\"" "\\" escapes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ClassGetText.GNU.Gettext
{
    public class GettextResourceSet
    {
        readonly Dictionary<string, string> _table = new Dictionary<string, string>();

        public GettextResourceSet(string file)
        {
            string id = null, current = null;
            var text = new StringBuilder();
            foreach (var raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("msgid ") || line.StartsWith("msgstr "))
                {
                    if (current == "msgstr") { Add(id, text.ToString()); id = null; }
                    else if (current == "msgid") id = text.ToString();
                    current = line.StartsWith("msgid ") ? "msgid" : "msgstr";
                    text.Clear();
                    line = line.Substring(line.IndexOf(' ') + 1).Trim();
                }
                if (line.StartsWith("\"") && line.EndsWith("\"") && line.Length >= 2)
                    text.Append(Unescape(line.Substring(1, line.Length - 2)));
            }
            if (current == "msgstr") Add(id, text.ToString());
        }

        void Add(string id, string str)
        {
            if (!string.IsNullOrEmpty(id)) _table[id] = str;
        }

        static string Unescape(string s)
        {
            return s.Replace("\\n", "\n").Replace("\\\"", "\"").Replace("\\\\", "\\");
        }

        /// <summary>The translation, or null where the catalogue has none.</summary>
        public string GetString(string name)
        {
            string s;
            return _table.TryGetValue(name, out s) ? s : null;
        }
    }
}
