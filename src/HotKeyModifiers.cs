using System;

/// <summary>
/// RegisterHotKey 的修饰键（Win32 MOD_* 值）
/// </summary>
[Flags]
internal enum HotKeyModifiers
{
    None = 0,
    Alt = 0x1,
    Control = 0x2,
    Shift = 0x4,
    Windows = 0x8
}
