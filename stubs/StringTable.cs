// Stand-in for the table of the program's hidden strings, which cannot be had. Nothing is
// decoded: every number gives an empty string, so the type names, labels and texts that the code
// takes from this table stay empty.

namespace ResourceStrings
{
    static class StringTable
    {
        public static string enDajrhNLN(int index)
        {
            return "";
        }
    }
}
