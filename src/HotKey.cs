/*
 * Pairs a WPF key with optional modifier keys and renders the pair as display text.
 */
using System.Windows.Input;

sealed class HotKey
{
    private Key key;
    private ModifierKeys modifierKeys;

    /// <summary>
    /// The key-only form sets the modifiers to None, so ToString shows the key name alone.
    /// </summary>
    public HotKey(Key key)
    {
        this.SetKey(key);
        this.SetModifiers(ModifierKeys.None);
    }

    public HotKey(Key key, ModifierKeys modifierKeys)
    {
        this.SetKey(key);
        this.SetModifiers(modifierKeys);
    }

    public Key GetKey()
    {
        return key;
    }
    public void SetKey(Key key)
    {
        this.key = key;
    }

    public ModifierKeys GetModifiers()
    {
        return modifierKeys;
    }
    public void SetModifiers(ModifierKeys modifierKeys)
    {
        this.modifierKeys = modifierKeys;
    }

    public override string ToString()
    {
        string value = this.GetKey().ToString();
        // Modifiers come first, joined by "+"; ModifierKeys is a flags enum, so Control with Shift
        // on F5 prints as "Control, Shift+F5".
        if (this.GetModifiers() != ModifierKeys.None)
            value = this.GetModifiers() + "+" + value;

        return value;
    }

}
