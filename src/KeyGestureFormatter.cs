/*
 * Turns a WPF key event into shortcut text such as "Ctrl+Shift+5", "Ctrl+A", "Shift+Esc" or "F5",
 * and returns an empty string for any other combination. FormatGesture picks a prefix from the
 * held modifiers and the key, then asks FormatKey for the key's display name. The class keeps no
 * state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Interop;
using System.IO.Ports;

/// <summary>
/// 快捷键管理组件
/// </summary>
sealed class KeyGestureFormatter
{
    /// <summary>
    /// 快捷键管理组件
    /// </summary>
    public KeyGestureFormatter()
    {

    }

    /// <summary>
    /// 根据KeyEventArgs生成快捷字符串
    /// </summary>
    ///
    /// <param name="e">
    /// Key event args
    /// </param>
    ///
    /// <returns>
    /// 快捷字符串
    /// </returns>
    public static String FormatGesture(KeyEventArgs e)
    {
        String result = String.Empty;
        // This branch is tested first and uses bit masks, so Ctrl+Shift also matches when Alt is
        // held. Ctrl+Shift+Return gives "Ctrl+Shift+Enter".
        if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
            && (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift
            && ((e.Key >= Key.D0 && e.Key <= Key.D9) // Key.D0 ~ Key.D9
                || (e.Key >= Key.A && e.Key <= Key.Z) // Key.A ~ Key.Z
                || e.Key == Key.Return))
        {
            result = "Ctrl+Shift+" + FormatKey(e.Key);
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control
            && ((e.Key >= Key.D0 && e.Key <= Key.D9) // ModifierKeys.Control & Key.D0 ~ Key.D9
                || (e.Key >= Key.A && e.Key <= Key.Z))) // ModifierKeys.Control & Key.A ~ Key.Z
        {
            // This branch needs Ctrl alone and has no Return. Ctrl+Return therefore falls through
            // every branch, because the last one rejects Ctrl, and the result is an empty string.
            result = "Ctrl+" + FormatKey(e.Key);
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift
            && e.Key == Key.Escape) // ModifierKeys.Shift & Key.Escape
        {
            // Escape is accepted only with Shift alone. Plain Escape reaches the last branch but
            // is not in its key list, so it yields an empty string.
            result = "Shift+" + FormatKey(e.Key);
        }
        else if ((e.KeyboardDevice.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control)) == 0)
        {
            // Shift may be held here but is dropped from the text, so Shift+F1 gives "F1". The
            // Space to Down range covers Space, PageUp, PageDown, End, Home and the arrow keys.
            if ((e.Key >= Key.F1 && e.Key <= Key.F12) // Key.F1 ~ Key.F12
                || (e.Key >= Key.Space && e.Key <= Key.Down) // Key.Space ~ Key.Down
                || e.Key == Key.Return // Key.Return
                || e.Key == Key.Multiply || e.Key == Key.Add
                || e.Key == Key.Subtract || e.Key == Key.Divide)
            {
                result = FormatKey(e.Key);
            }
        }

        return result;
    }

    /// <summary>
    /// 根据Key生成按键字符串
    /// </summary>
    ///
    /// <param name="e">
    /// Key
    /// </param>
    ///
    /// <returns>
    /// 按键字符串
    /// </returns>
    private static String FormatKey(Key e)
    {
        switch (e)
        {
            case Key.D0:
            case Key.D1:
            case Key.D2:
            case Key.D3:
            case Key.D4:
            case Key.D5:
            case Key.D6:
            case Key.D7:
            case Key.D8:
            case Key.D9:
                {
                    // The digit keys are named "D0" to "D9", so trimming the leading D leaves the
                    // digit: Key.D7 gives "7".
                    return e.ToString().TrimStart(new char[] { 'D' });
                }
            // These cases return fixed display names; the keypad operators get a Num prefix, so
            // Key.Add gives "Num+".
            case Key.Prior:
                {
                    return "PageUp";
                }
            case Key.Next:
                {
                    return "PageDown";
                }
            case Key.Return:
                {
                    return "Enter";
                }
            case Key.Space:
                {
                    return "Space";
                }
            case Key.Escape:
                {
                    return "Esc";
                }
            case Key.Multiply:
                {
                    return "Num*";
                }
            case Key.Add:
                {
                    return "Num+";
                }
            case Key.Subtract:
                {
                    return "Num-";
                }
            case Key.Divide:
                {
                    return "Num/";
                }
            default:
                {
                    // Any other key uses its enum name, so Key.F5 gives "F5".
                    return e.ToString();
                }
        }
    }
}
