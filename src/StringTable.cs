// Stand-in: the program's own strings are hidden behind numbers and their table is not in this
// repository. Each call returns the number's decimal text and decodes nothing, so whatever depends
// on a hidden string (its SQL, URL or setting key) fails visibly.
using System.Globalization;

internal static class StringTable
{
    public static string edr(int key)
    {
        return key.ToString(CultureInfo.InvariantCulture);
    }

    public static string Get(int key)
    {
        return edr(key);
    }

    public static string GetString(int key)
    {
        return edr(key);
    }
}
