// Stand-in for the ArabicSupport plug-in's ArabicFixer, which shapes Arabic text for a renderer
// that draws left to right. Written from its callers: line by line, each Arabic letter takes the
// presentation form its neighbours ask for (isolated, final, initial or medial; lam and alef make
// one ligature), then the line is turned right to left, with runs of Latin letters and digits kept
// in reading order and punctuation at its ends left where it stands. Diacritics are dropped unless
// showTashkeel; 0-9 become Arabic-Indic digits when useHinduNumbers.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str) { return Fix(str, false, true); }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(str)) return str;
            string[] lines = str.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                bool cr = lines[i].EndsWith("\r");
                string line = cr ? lines[i].Substring(0, lines[i].Length - 1) : lines[i];
                lines[i] = Turn(Shape(line, showTashkeel, useHinduNumbers)) + (cr ? "\r" : "");
            }
            return string.Join("\n", lines);
        }

        const string Alefs = "\u0622\u0623\u0625\u0627";
        // Each letter's isolated form and how many forms it has: 1 joins nothing, 2 joins only the
        // letter before it, 4 joins both sides (forms in order isolated, final, initial, medial).
        static readonly Dictionary<char, (int iso, int forms)> letters = Letters();

        static Dictionary<char, (int, int)> Letters()
        {
            var d = new Dictionary<char, (int, int)>();
            string counts = "12222424244444222244444444" + "4444444224"; // U+0621..U+063A, U+0641..U+064A
            int form = 0xFE80;
            for (int i = 0; i < counts.Length; i++)
            {
                d[(char)(i < 26 ? 0x0621 + i : 0x0641 + i - 26)] = (form, counts[i] - '0');
                form += counts[i] - '0';
            }
            // Persian peh, tcheh, jeh, keheh, gaf, yeh.
            d['\u067E'] = (0xFB56, 4); d['\u0686'] = (0xFB7A, 4); d['\u0698'] = (0xFB8A, 2);
            d['\u06A9'] = (0xFB8E, 4); d['\u06AF'] = (0xFB92, 4); d['\u06CC'] = (0xFBFC, 4);
            return d;
        }

        static bool IsMark(char c) { return c >= '\u064B' && c <= '\u0652' || c == '\u0670'; }
        static int Forms(char c) { return c == '\u0640' ? 4 : letters.TryGetValue(c, out var f) ? f.forms : 0; }
        static bool IsRtl(char c) { return (c >= '\u0600' && c <= '\u06FF' || c >= '\uFB50' && c <= '\uFEFC') && !char.IsDigit(c); }
        static bool IsLtr(char c) { return char.IsLetterOrDigit(c) && !IsRtl(c); }

        /// <summary>The nearest index in the direction that is not a diacritic, or -1.</summary>
        static int Neighbour(List<char> chars, int i, int dir)
        {
            do i += dir; while (i >= 0 && i < chars.Count && IsMark(chars[i]));
            return i >= 0 && i < chars.Count ? i : -1;
        }

        static string Shape(string line, bool tashkeel, bool hindu)
        {
            var chars = new List<char>();
            foreach (char c in line)
                if (tashkeel || !IsMark(c)) chars.Add(hindu && c >= '0' && c <= '9' ? (char)(c - '0' + 0x0660) : c);
            var sb = new StringBuilder();
            for (int i = 0; i < chars.Count; i++)
            {
                char c = chars[i];
                if (!letters.TryGetValue(c, out var f)) { sb.Append(c); continue; }
                int prev = Neighbour(chars, i, -1), next = Neighbour(chars, i, 1);
                bool before = f.forms > 1 && prev >= 0 && Forms(chars[prev]) == 4;
                if (c == '\u0644' && next >= 0 && Alefs.IndexOf(chars[next]) >= 0)
                {
                    sb.Append((char)(0xFEF5 + 2 * Alefs.IndexOf(chars[next]) + (before ? 1 : 0)));
                    chars[i] = chars[next]; // what follows sees the alef, which joins nothing after it
                    chars.RemoveAt(next);
                    continue;
                }
                bool after = f.forms == 4 && next >= 0 && Forms(chars[next]) >= 2;
                sb.Append((char)(f.iso + (before && after ? 3 : after ? 2 : before ? 1 : 0)));
            }
            return sb.ToString();
        }

        const string Unhandled = ".!?:;-\"'";

        /// <summary>Reverses a line, keeping runs of Latin letters and digits (with what lies between
        /// them) in reading order and diacritics after their letter. The punctuation the plug-in does
        /// not handle (Unhandled, which GlobalVariables.FixArabic moves) stays at the ends.</summary>
        static string Turn(string s)
        {
            int first = 0, last = s.Length;
            while (first < last && Unhandled.IndexOf(s[first]) >= 0) first++;
            while (last > first && Unhandled.IndexOf(s[last - 1]) >= 0) last--;
            var parts = new List<string>();
            for (int i = first; i < last;)
            {
                int end = i + 1;
                if (IsLtr(s[i]))
                {
                    for (int j = i; j < last && !IsRtl(s[j]); j++) if (IsLtr(s[j])) end = j + 1;
                }
                else while (end < last && IsMark(s[end])) end++;
                parts.Add(s.Substring(i, end - i));
                i = end;
            }
            parts.Reverse();
            return s.Substring(0, first) + string.Concat(parts) + s.Substring(last);
        }
    }
}
