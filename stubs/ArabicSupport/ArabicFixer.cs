// Stand-in for the ArabicSupport plug-in's ArabicFixer: plain form: a line holding Arabic letters is reversed,
// so that a left-to-right renderer shows it right to left; other text stays as it is (no letter shaping).
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(str)) return str;
            string[] lines = str.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (!HasArabic(lines[i])) continue;
                char[] chars = lines[i].ToCharArray();
                System.Array.Reverse(chars);
                lines[i] = new string(chars);
            }
            return string.Join("\n", lines);
        }

        private static bool HasArabic(string line)
        {
            foreach (char c in line)
            {
                if ((c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') ||
                    (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF')) return true;
            }
            return false;
        }
    }
}
