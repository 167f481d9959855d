// Stand-in for the ArabicSupport plug-in's ArabicFixer, which shapes Arabic text for a renderer
// that draws left to right.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str) { return Fix(str, false, true); }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers) { return str; }
    }
}
