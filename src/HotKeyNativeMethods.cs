/*
 * Declares P/Invoke entry points in user32 to register and unregister system-wide hot keys, and in
 * kernel32 to add and delete global atoms. Each sets SetLastError, so a caller can read the Win32
 * error code through Marshal.GetLastWin32Error after a failed call.
 */
using System;
using System.Runtime.InteropServices;

internal sealed partial class HotKeyNativeMethods
{
    [DllImport("user32.dll", EntryPoint = "RegisterHotKey", SetLastError=true)]
    public static extern bool RegisterHotKey(IntPtr hWnd, int id, HotKeyModifiers fsModifiers, int vk);
    [DllImport("user32.dll", EntryPoint = "UnregisterHotKey", SetLastError=true)]
    public static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    [DllImport("kernel32", EntryPoint = "GlobalAddAtom", SetLastError=true)]
    public static extern short GlobalAddAtom(string lpString);
    [DllImport("kernel32", EntryPoint = "GlobalDeleteAtom", SetLastError=true)]
    public static extern short GlobalDeleteAtom(short nAtom);
}
