/*
 * Adds or removes a named value under a key of the local machine registry hive, with the
 * executable path as the value's data; any exception during the work turns the result into false.
 */
using System;
using Microsoft.Win32;

/// <summary>
/// 涉及开机自动启动
/// </summary>
internal sealed class RegistryHelper
{
    /**
     * 设置是否开机启动
     * @param launch 
     * @param exeName 启动的进程名字
     * @param exePath 带参数：这是不行的，参数必须单独传
     */
    public static bool SetOrDeleteRegistryValue(bool launch, string exeName, string exePath) {
        //设置开机自动启动
        try {
            // Writing under the local machine hive normally needs elevated rights; an access
            // failure throws and is reported as false.
            RegistryKey rKey = Registry.LocalMachine;
            RegistryKey runKey = rKey.OpenSubKey(StringTable.edr(-922842182), true);
            if(runKey == null) {
                rKey.CreateSubKey(StringTable.edr(-922842182));
            }
            if (launch) {
                // The value name is exeName and its data is the whole exePath string.
                runKey.SetValue(exeName, exePath);
                runKey.Close();
            } else {
                foreach(string sk in runKey.GetValueNames()) {
                    // Value names are matched case-insensitively, so an entry stored with
                    // different casing is still found and removed.
                    if(sk.ToUpper() == exeName.ToUpper()) {
                        runKey.DeleteValue(exeName);
                        runKey.Close();
                    }
                }
            }
        } catch (Exception ) {
            return false;
        }

        return true;
    }
}
