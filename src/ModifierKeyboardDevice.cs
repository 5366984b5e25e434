/*
 * A WPF KeyboardDevice singleton that reports Alt, Control and Shift as down or up from a
 * ModifierKeys value stored by callers, not from the physical keyboard. Its constructor builds
 * delegates by name through reflection and removes them from InputManager.Current's
 * PreProcessInput, PreNotifyInput and PostProcessInput events. It does this for the device itself
 * and for two objects reached through its fields. Callers store modifiers with SetModifiers, and
 * WPF's state queries read them back through GetKeyStatesFromSystem.
 */
using System;
using System.Windows.Input;

internal sealed class ModifierKeyboardDevice : KeyboardDevice
{
    private ModifierKeys modifiers;
    private static ModifierKeyboardDevice instance;

    private ModifierKeyboardDevice() : base(InputManager.Current)
    {
        InputManager inputManager = InputManager.Current;

        // A delegate created for the same target and method compares equal to one already
        // subscribed, so -= removes that subscription. Removing a delegate that was never added
        // does nothing.
        PreProcessInputEventHandler preProcess = CreateHandler<PreProcessInputEventHandler>(this, StringTable.edr(-923105711));
        inputManager.PreProcessInput -= preProcess;
        NotifyInputEventHandler preNotify = CreateHandler<NotifyInputEventHandler>(this, StringTable.edr(-923105717));
        inputManager.PreNotifyInput -= preNotify;
        ProcessInputEventHandler postProcess = CreateHandler<ProcessInputEventHandler>(this, StringTable.edr(-923105668));
        inputManager.PostProcessInput -= postProcess;

        // Two field lookups starting from this device reach another object, whose pre-process and
        // post-process handlers are detached the same way.
        object firstTarget = ObjectFieldExtensions.GetFieldValue(ObjectFieldExtensions.GetFieldValue(this, StringTable.edr(-923105769)), StringTable.edr(-923105787));
        preProcess = CreateHandler<PreProcessInputEventHandler>(firstTarget, StringTable.edr(-923105711));
        inputManager.PreProcessInput -= preProcess;
        postProcess = CreateHandler<ProcessInputEventHandler>(firstTarget, StringTable.edr(-923105668));
        inputManager.PostProcessInput -= postProcess;

        object secondTarget = ObjectFieldExtensions.GetFieldValue(ObjectFieldExtensions.GetFieldValue(this, StringTable.edr(-923105738)), StringTable.edr(-923105787));
        preProcess = CreateHandler<PreProcessInputEventHandler>(secondTarget, StringTable.edr(-923105711));
        inputManager.PreProcessInput -= preProcess;
        postProcess = CreateHandler<ProcessInputEventHandler>(secondTarget, StringTable.edr(-923105668));
        inputManager.PostProcessInput -= postProcess;
    }

    public ModifierKeys GetModifiers()
    {
        return modifiers;
    }

    public void SetModifiers(ModifierKeys value)
    {
        modifiers = value;
    }

    /// <summary>
    /// No lock is taken, and the first call creates the device.
    /// </summary>
    public static ModifierKeyboardDevice GetInstance()
    {
        if (instance == null)
            instance = new ModifierKeyboardDevice();
        return instance;
    }

    private T CreateHandler<T>(object target, string methodName)
    {
        // CreateDelegate throws ArgumentException when no method with that name can be bound to
        // the target for delegate type T.
        return (T)(object)Delegate.CreateDelegate(typeof(T), target, methodName);
    }

    protected override KeyStates GetKeyStatesFromSystem(Key key)
    {
        return GetKeyStates(key, GetModifiers());
    }

    /// <summary>
    /// Left and right variants test the same flag. With Control set, both LeftCtrl and RightCtrl
    /// report Down, and every key outside these six reports None.
    /// </summary>
    private KeyStates GetKeyStates(Key key, ModifierKeys keys)
    {
        switch (key)
        {
            case Key.LeftAlt:
            case Key.RightAlt:
                return (keys & ModifierKeys.Alt) == ModifierKeys.Alt ? KeyStates.Down : KeyStates.None;
            case Key.LeftCtrl:
            case Key.RightCtrl:
                return (keys & ModifierKeys.Control) == ModifierKeys.Control ? KeyStates.Down : KeyStates.None;
            case Key.LeftShift:
            case Key.RightShift:
                return (keys & ModifierKeys.Shift) == ModifierKeys.Shift ? KeyStates.Down : KeyStates.None;
            default:
                return KeyStates.None;
        }
    }
}
