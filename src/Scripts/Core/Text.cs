using System.Collections.Generic;
using UnityEngine;
using UnityExtensions;

// The localised texts: Resources/Localization is a '^' table whose row 0 is "Key" and the language codes
// (English first) and whose "LanguageName" row names each language. The language is kept in PlayerPrefs "language".
public static class Text
{
    private const string English = "en";

    private static List<string> s_columns;
    private static Dictionary<string, string[]> s_rows;

    public static string LanguageISOFormat { get; private set; }

    // iso code -> the language's own name, in table order.
    public static Dictionary<string, string> LanguageDisplayMap { get; private set; }

    public static string LanguageDisplay
    {
        get { return LanguageDisplayMap[LanguageISOFormat]; }
    }

    public static void LoadBasicLocalizedTextFromDisk()
    {
        string[][] table = (Resources.Load("Localization") as TextAsset).text.Parse("^");
        s_columns = new List<string>(table[0]);
        s_rows = new Dictionary<string, string[]>();
        for (int i = 1; i < table.Length; i++)
        {
            s_rows[table[i][0]] = table[i];
        }

        LanguageDisplayMap = new Dictionary<string, string>();
        for (int i = 1; i < s_columns.Count; i++)
        {
            LanguageDisplayMap.Add(s_columns[i], Cell(s_rows["LanguageName"], i));
        }

        string saved = PlayerPrefs.HasKey("language") ? PlayerPrefs.GetString("language") : English;
        LanguageISOFormat = LanguageDisplayMap.ContainsKey(saved) ? saved : English;
    }

    // The text in the current language, the English one where that is empty, the key itself where the key is missing.
    public static string Get(string key)
    {
        if (!Has(key))
        {
            return key;
        }
        string[] row = s_rows[key];
        string text = Cell(row, s_columns.IndexOf(LanguageISOFormat));
        if (text.Length == 0)
        {
            text = Cell(row, s_columns.IndexOf(English));
        }
        return text.Replace("\\n", "\n");
    }

    public static bool Has(string key)
    {
        if (s_rows == null)
        {
            LoadBasicLocalizedTextFromDisk();
        }
        return s_rows.ContainsKey(key);
    }

    public static void SetLanguage(string iso)
    {
        LanguageISOFormat = iso;
        PlayerPrefs.SetString("language", iso);
        PlayerPrefs.Save();
    }

    private static string Cell(string[] row, int column)
    {
        return column > 0 && column < row.Length ? row[column] : string.Empty;
    }
}
