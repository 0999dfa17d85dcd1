// Stand-in for I2 Localization's LocalizationManager (I2.Loc): terms and languages come from the game's Localization.csv.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly object gate = new object();
        static List<string> languages;
        static Dictionary<string, List<string>> terms;
        static string current;

        public static string CurrentLanguage
        {
            get
            {
                Load();
                return current;
            }
            set
            {
                Load();
                if (languages.Contains(value))
                {
                    current = value;
                }
            }
        }

        public static bool HasLanguage(string name)
        {
            Load();
            return languages.Contains(name);
        }

        // The current language's text for the term; null for an unknown term or an empty cell.
        public static string GetTranslation(string term)
        {
            Load();
            if (term == null || !terms.TryGetValue(term, out var row))
            {
                return null;
            }
            int i = languages.IndexOf(current) + 1;
            return i > 0 && i < row.Count && row[i].Length > 0 ? row[i] : null;
        }

        // Reads Localization.csv beside the build once: header "Key,<language>,...", then one row per term.
        static void Load()
        {
            lock (gate)
            {
                if (terms != null)
                {
                    return;
                }
                var rows = ReadCsv(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Localization.csv")));
                languages = rows.Count > 0 ? rows[0].GetRange(1, rows[0].Count - 1) : new List<string>();
                current = languages.Count > 0 ? languages[0] : null;
                var t = new Dictionary<string, List<string>>();
                for (int r = 1; r < rows.Count; r++)
                    if (rows[r][0].Length > 0)
                    {
                        t[rows[r][0]] = rows[r];
                    }
                terms = t;
            }
        }

        // Comma-separated fields; a quoted field may hold commas, line breaks and doubled quotes.
        static List<List<string>> ReadCsv(string s)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < s.Length && s[i + 1] == '"')
                    {
                        field.Append(s[++i]);
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r')
                {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
