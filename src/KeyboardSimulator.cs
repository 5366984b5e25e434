using System;
using System.Windows;
using System.Windows.Input;

/// <summary>
///    Keyboard input simulation component class.
/// </summary>
internal sealed class KeyboardSimulator
{
    /// <summary>
    /// Types the specified text to the target element, key by key.
    /// </summary>
    /// <param name="element">Target element</param>
    /// <param name="text">Target text in send keys notation</param>
    public static void TypeText(UIElement element, string text)
    {
        // Each parsed entry becomes one full key press, so the text is replayed in the order the
        // parser returns it.
        foreach (HotKey hotKey in SendKeysParser.Parse(text))
        {
            // Modifiers go with each key on its own, so a modifier applies only to the key it was
            // parsed with.
            PressKey(element, hotKey.GetKey(), hotKey.GetModifiers());
        }
    }

    /// <summary>
    /// Presses the specified key on the target element
    /// with specified modifiers.
    /// </summary>
    /// <param name="element">Target element</param>
    /// <param name="key">Target key</param>
    /// <param name="modifiers">Target modifiers</param>
    public static void PressKey(UIElement element, Key key, ModifierKeys modifiers)
    {
        var keyboardDevice = InputManager.Current.PrimaryKeyboardDevice;

        // The primary device reports the modifiers actually held on the real keyboard. A
        // substitute device is used so that handlers reading the modifiers see the requested ones
        // instead.
        if (modifiers != ModifierKeys.None)
        {
            ModifierKeyboardDevice tempDevice = ModifierKeyboardDevice.GetInstance();
            tempDevice.SetModifiers(modifiers);
            keyboardDevice = tempDevice;
        }
        // With no modifiers the real primary keyboard device is passed, so any keys physically
        // held at that moment still show in its state.
        PressKey(element, key, modifiers, keyboardDevice);

    }

    /// <summary>
    /// Raises the text input events for the target element.
    /// </summary>
    /// <param name="element">Target element</param>
    /// <param name="text">Target text</param>
    public static void RaiseTextInput(UIElement element, string text)
    {
        // Raises the text events directly on the element without a real input pipeline, so only
        // handlers on the element's route see the text.
        InputManager inputManager = InputManager.Current;
        InputDevice inputDevice = inputManager.PrimaryKeyboardDevice;
        TextComposition textComposition = new TextComposition(inputManager, element, text);
        TextCompositionEventArgs eventArgs = new TextCompositionEventArgs(inputDevice, textComposition);
        // Preview goes first, matching real typing, so tunnelling handlers can inspect the text
        // before the bubbling event.
        eventArgs.RoutedEvent = UIElement.PreviewTextInputEvent;
        element.RaiseEvent(eventArgs);
        // The same arguments object is reused for both events, so any state a preview handler sets
        // on it carries into the second event.
        eventArgs.RoutedEvent = UIElement.TextInputEvent;
        element.RaiseEvent(eventArgs);
    }

    /// <summary>
    /// Presses the specified key on the target element
    /// with specified modifiers and inputdevice.
    /// </summary>
    /// <param name="element">Target element</param>
    /// <param name="key">Target key</param>
    /// <param name="modifiers">Target modifiers</param>
    /// <param name="inputDevice">Target input device</param>
    static void PressKey(UIElement element, Key key, ModifierKeys modifiers, KeyboardDevice inputDevice)
    {
        // Returns null when the element is not connected to a presentation source. The null is
        // passed on to the event arguments unchecked.
        var presentationSource = PresentationSource.FromVisual(element);
        // Environment.TickCount matches the millisecond tick base WPF uses for input timestamps.
        var timestamp = Environment.TickCount;

        // A single arguments object serves all four key events, with only the routed event changed
        // between raises.
        var evetnArgs = new KeyEventArgs(inputDevice, presentationSource, timestamp, key);

        // The order is preview down, down, text, preview up, then up, as for a real keystroke.
        // Handlers that react on key down therefore run before the text arrives.
        evetnArgs.RoutedEvent = Keyboard.PreviewKeyDownEvent;
        element.RaiseEvent(evetnArgs);

        evetnArgs.RoutedEvent = Keyboard.KeyDownEvent;
        element.RaiseEvent(evetnArgs);

        // Text is raised between down and up, as a real keyboard does, so a text box sees the
        // character while the key is still down.
        AddText(element, key, modifiers, inputDevice);

        evetnArgs.RoutedEvent = Keyboard.PreviewKeyUpEvent;
        element.RaiseEvent(evetnArgs);

        evetnArgs.RoutedEvent = Keyboard.KeyUpEvent;
        element.RaiseEvent(evetnArgs);

    }

    /// <summary>
    /// Executes appending services to the target element
    /// </summary>
    /// <param name="element">Target element</param>
    /// <param name="key">Target key</param>
    /// <param name="modifiers">Target modifiers</param>
    /// <param name="inputDevice">Target input device</param>
    static void AddText(UIElement element, Key key, ModifierKeys modifiers, KeyboardDevice inputDevice)
    {
        // Ctrl or Alt chords are shortcuts and produce no character, so no text events are raised
        // for them.
        if ((modifiers & ModifierKeys.Control) == ModifierKeys.Control ||
            (modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
        {
            return;
        }

        string text = string.Empty;

        // The character map is checked first so that keys whose character differs from the key
        // name produce the mapped text.
        text = CharKeyMap.Instance.GetChar(new HotKey(key, modifiers));

        // Only an exact empty string triggers the fallback. A null from the map falls through to
        // the null-or-empty check below and ends the method.
        if (text == string.Empty)
        {
            text = KeyToString(key);
        }

        // Keys with no printable text, such as those listed in KeyToString, raise no text input at
        // all.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Only Shift on its own gives upper case. Shift combined with another modifier, such as
        // Windows, falls to lower case.
        if (modifiers == ModifierKeys.Shift)
        {
            text = text.ToUpperInvariant();
        }
        else
        {
            // Key names come back from the converter in upper case (Key.A gives "A"), so without a
            // modifier they are lowered to "a".
            text = text.ToLowerInvariant();
        }

        RaiseTextInput(element, text);
    }

    /// <summary>
    /// Converts the specified key to string
    /// </summary>
    /// <param name="key">Key to be converted</param>
    /// <returns>
    /// The converted string of the key. If the key is not in the specified value 
    /// set return empty string.
    /// </returns>
    static string KeyToString(Key key)
    {
        // These navigation and editing keys have converter names but type no character. Returning
        // empty keeps their names from being inserted as text.
        switch (key)
        {
            case Key.Back:
            case Key.Tab:
            case Key.Return:

            case Key.Escape:
            case Key.Space:

            case Key.PageUp:
            case Key.PageDown:

            case Key.End:
            case Key.Home:

            case Key.Left:
            case Key.Up:
            case Key.Right:
            case Key.Down:

            case Key.Insert:
            case Key.Delete:
                return string.Empty;
        }

        // Any key not listed falls back to its invariant converter name, so unmapped keys with
        // multi-letter names are typed as that name.
        return new KeyConverter().ConvertToInvariantString(key);
    }

}
