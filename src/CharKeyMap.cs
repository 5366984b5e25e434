/*
 * Translates between a typed character and the WPF key plus modifier pair that produces it, for
 * punctuation and shifted digit characters. One static table of 33 entries serves both directions,
 * and callers reach it through the shared Instance. GetKey looks a character up directly, while
 * GetChar scans the table for an entry with matching key and modifiers. Letters, plain digits and
 * any other character are absent, giving null from GetKey and an empty string from GetChar.
 */
using System.Data.SQLite;
using System.Collections.Generic;

internal sealed class CharKeyMap
{
    public static readonly CharKeyMap Instance = new CharKeyMap();
    /// <summary>
    /// The pairs follow a US keyboard layout: the plain OEM key gives the first character, and the
    /// same key with Shift gives its partner. Each key and modifier pair appears once, so a reverse
    /// lookup matches at most one entry.
    /// </summary>
    private static readonly Dictionary<char, HotKey> keys = new Dictionary<char, HotKey>()
    {
        { ' ', new HotKey(System.Windows.Input.Key.Space) },
        { ',', new HotKey(System.Windows.Input.Key.OemComma) },
        { '<', new HotKey(System.Windows.Input.Key.OemComma, System.Windows.Input.ModifierKeys.Shift) },
        { '.', new HotKey(System.Windows.Input.Key.OemPeriod) },
        { '>', new HotKey(System.Windows.Input.Key.OemPeriod, System.Windows.Input.ModifierKeys.Shift) },
        { '/', new HotKey(System.Windows.Input.Key.Oem2) },
        { '?', new HotKey(System.Windows.Input.Key.Oem2, System.Windows.Input.ModifierKeys.Shift) },
        { '-', new HotKey(System.Windows.Input.Key.OemMinus) },
        { '_', new HotKey(System.Windows.Input.Key.OemMinus, System.Windows.Input.ModifierKeys.Shift) },
        { '=', new HotKey(System.Windows.Input.Key.OemPlus) },
        { '+', new HotKey(System.Windows.Input.Key.OemPlus, System.Windows.Input.ModifierKeys.Shift) },
        { '[', new HotKey(System.Windows.Input.Key.Oem4) },
        { '{', new HotKey(System.Windows.Input.Key.Oem4, System.Windows.Input.ModifierKeys.Shift) },
        { ']', new HotKey(System.Windows.Input.Key.Oem6) },
        { '}', new HotKey(System.Windows.Input.Key.Oem6, System.Windows.Input.ModifierKeys.Shift) },
        { '\\', new HotKey(System.Windows.Input.Key.Oem5) },
        { '|', new HotKey(System.Windows.Input.Key.Oem5, System.Windows.Input.ModifierKeys.Shift) },
        { ';', new HotKey(System.Windows.Input.Key.Oem1) },
        { ':', new HotKey(System.Windows.Input.Key.Oem1, System.Windows.Input.ModifierKeys.Shift) },
        { '`', new HotKey(System.Windows.Input.Key.Oem3) },
        { '~', new HotKey(System.Windows.Input.Key.Oem3, System.Windows.Input.ModifierKeys.Shift) },
        { '\'', new HotKey(System.Windows.Input.Key.Oem7) },
        { '"', new HotKey(System.Windows.Input.Key.Oem7, System.Windows.Input.ModifierKeys.Shift) },
        { '!', new HotKey(System.Windows.Input.Key.D1, System.Windows.Input.ModifierKeys.Shift) },
        { '@', new HotKey(System.Windows.Input.Key.D2, System.Windows.Input.ModifierKeys.Shift) },
        { '#', new HotKey(System.Windows.Input.Key.D3, System.Windows.Input.ModifierKeys.Shift) },
        { '$', new HotKey(System.Windows.Input.Key.D4, System.Windows.Input.ModifierKeys.Shift) },
        { '%', new HotKey(System.Windows.Input.Key.D5, System.Windows.Input.ModifierKeys.Shift) },
        { '^', new HotKey(System.Windows.Input.Key.D6, System.Windows.Input.ModifierKeys.Shift) },
        { '&', new HotKey(System.Windows.Input.Key.D7, System.Windows.Input.ModifierKeys.Shift) },
        { '*', new HotKey(System.Windows.Input.Key.D8, System.Windows.Input.ModifierKeys.Shift) },
        { '(', new HotKey(System.Windows.Input.Key.D9, System.Windows.Input.ModifierKeys.Shift) },
        { ')', new HotKey(System.Windows.Input.Key.D0, System.Windows.Input.ModifierKeys.Shift) },
    };

    /// <summary>
    /// Returns null for a character not in the table; TryGetValue leaves key at its default on a
    /// miss.
    /// </summary>
    public HotKey GetKey(char character)
    {
        HotKey key = null;
        keys.TryGetValue(character, out key);
        return key;
    }

    /// <summary>
    /// Compares key and modifiers by value rather than by HotKey reference, so a newly built HotKey
    /// matches a table entry. A null hotKey throws on the first comparison.
    /// </summary>
    public string GetChar(HotKey hotKey)
    {
        foreach (KeyValuePair<char, HotKey> pair in keys)
        {
            if (pair.Value.GetKey() == hotKey.GetKey() && pair.Value.GetModifiers() == hotKey.GetModifiers())
            {
                char character = pair.Key;
                return character.ToString();
            }
        }
        return string.Empty;
    }
}
