/*
 * Measures, pads and truncates strings by display width rather than by character count.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

static class StringWidthExtensions
{
    // 按显示宽度左补齐
    public static string PadLeftByWidth(this string text, int totalWidth, char paddingChar)
    {
        // The pad length adds back text.Length because PadLeft counts characters. For example, 3
        // characters of width 5 with totalWidth 10 give PadLeft(8), which adds 5 chars. Math.Max
        // keeps the length from going negative.
        int width = GetDisplayWidth(text);
        return text.PadLeft(Math.Max(0, totalWidth - width + text.Length), paddingChar);
    }

    // 获取显示宽度
    public static int GetDisplayWidth(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return 0;
        }
        // Width is the length after the StringTable regex replacement; null or empty gives 0.
        return Regex.Replace(text, StringTable.edr(-922840815), StringTable.edr(-922840828)).Length;
    }

    // 按显示宽度截取
    public static string TruncateByWidth(this string text, int maxWidth)
    {
        if (text == null)
        {
            return string.Empty;
        }
        // The Encoding.Default byte count only decides whether to scan. The cut itself counts
        // chars above 127 as 2 and others as 1. With maxWidth 5, two ASCII chars then two such
        // chars sum to 1, 2, 4, 6, so the first three are kept.
        if (Encoding.Default.GetByteCount(text) > maxWidth)
        {
            int width = 0;
            int count = 0;
            string source = text;
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] > 127)
                {
                    width += 2;
                }
                else
                {
                    width++;
                }
                if (width > maxWidth)
                {
                    text = text.Substring(0, count);
                    break;
                }
                count++;
            }
        }
        return text;
    }

    // 按显示宽度右补齐
    public static string PadRightByWidth(this string text, int totalWidth, char paddingChar)
    {
        int width = GetDisplayWidth(text);
        return text.PadRight(Math.Max(0, totalWidth - width + text.Length), paddingChar);
    }
}
