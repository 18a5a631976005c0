using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityExtensions
{
    // The game's data tables: one row a line, cells split by a separator.
    public static class TableExtensions
    {
        private static readonly Regex s_jsonNumber = new Regex(@"^-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?$");

        // Rows of cells; empty lines are skipped and a line's trailing '\r' is dropped.
        public static string[][] Parse(this string text, string separator)
        {
            List<string[]> rows = new List<string[]>();
            foreach (string line in text.Split('\n'))
            {
                string row = line.TrimEnd('\r');
                if (row.Length > 0)
                {
                    rows.Add(row.Split(new string[] { separator }, StringSplitOptions.None));
                }
            }
            return rows.ToArray();
        }

        // One JSON object a row below the header row, keyed by the header's cells: cells that read as JSON numbers
        // become numbers, the others strings.
        public static BetterList<string> GetJsonFromTable(this string[][] table, int headerRow)
        {
            string[] header = table[headerRow];
            BetterList<string> objects = new BetterList<string>();
            for (int i = headerRow + 1; i < table.Length; i++)
            {
                JSONObject row = new JSONObject(JSONObject.Type.OBJECT);
                for (int j = 0; j < header.Length && j < table[i].Length; j++)
                {
                    string cell = table[i][j];
                    if (s_jsonNumber.IsMatch(cell))
                    {
                        row.AddField(header[j], new JSONObject(cell));
                    }
                    else
                    {
                        row.AddField(header[j], cell);
                    }
                }
                objects.Add(row.ToString());
            }
            return objects;
        }
    }
}
