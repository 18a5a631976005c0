// Stand-in for the ArabicSupport plug-in's ArabicFixer: plain form: a line holding Arabic letters is reversed, so that
// a left-to-right renderer shows it right to left, with each run of Latin words and digits kept in its order and the
// brackets mirrored (numbers and format items such as "{0}" stay readable); other text stays as it is (no shaping).
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        private const string Brackets = "(){}[]<>";

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(str)) return str;
            string[] lines = str.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (HasArabic(lines[i])) lines[i] = Reverse(lines[i]);
            }
            return string.Join("\n", lines);
        }

        private static string Reverse(string line)
        {
            StringBuilder reversed = new StringBuilder(line.Length);
            for (int end = line.Length; end > 0;)
            {
                int start = end - 1;
                if (IsLatin(line[start]))
                {
                    while (start > 0 && (IsLatin(line[start - 1]) || (start > 1 && line[start - 1] == ' ' && IsLatin(line[start - 2])))) start--;
                    reversed.Append(line, start, end - start);
                }
                else
                {
                    int bracket = Brackets.IndexOf(line[start]);
                    reversed.Append(bracket < 0 ? line[start] : Brackets[bracket ^ 1]);
                }
                end = start;
            }
            return reversed.ToString();
        }

        private static bool IsLatin(char c)
        {
            return c < 128 && char.IsLetterOrDigit(c);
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
