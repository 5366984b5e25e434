/*
 * Thin static wrappers over System.IO file and directory calls, plus a helper that pads text with
 * spaces and a read that reports failure as false instead of throwing.
 */
using System.IO;

sealed class FileHelper
{
    /// <summary>
    /// Pads with spaces to width, so "ab" with width 5 gives "ab   ".
    /// </summary>
    internal static string PadText(string text, int width)
    {
        return text.PadRight(width);
    }

    internal static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    internal static string ResolveFullPath(string path)
    {
        return Path.GetFullPath(path);
    }

    internal static bool DirectoryExists(string path)
    {
        return Directory.Exists(path);
    }

    internal static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    internal static void DeleteFile(string path)
    {
        File.Delete(path);
    }

    internal static bool TryReadAllBytes(string path, out byte[] data)
    {
        bool result = true;
        try
        {
            data = File.ReadAllBytes(path);
        }
        catch
        {
            data = null;
            result = false;
        }
        return result;
    }
}
