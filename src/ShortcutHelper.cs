/*
 * Creates Windows shortcuts, either as .lnk files through the Windows Script Host COM object (in a
 * given folder or on the current user's desktop) or as .url internet shortcut files written as
 * plain text. ShortcutExists checks only for a .lnk on the desktop.
 */
using System;
using System.IO;
using IWshRuntimeLibrary;

sealed class ShortcutHelper
{
    /// <summary>
    /// 创建快捷方式
    /// </summary>
    /// <param name="installPath">快捷方式所在文件夹的路径, 若不存在则创建</param>
    /// <param name="linkName">快捷方式名称</param>
    /// <param name="targetPath">目标文件路径</param>
    /// <param name="description">目标文件描述信息</param>
    /// <param name="iconFilePath">快捷方式图标文件路径 </param>
    public static void CreateShortcut(string installPath, String linkName, String targetPath, String description, String iconFilePath)
    {
        // Missing folders, including missing parents, are created so the shortcut has somewhere to
        // be saved.
        if (!Directory.Exists(installPath))
        {
            Directory.CreateDirectory(installPath);
        }

        // For example, linkName "App" in folder C:\Apps gives C:\Apps\App.lnk.
        String linkLocation = Path.Combine(installPath, String.Format("{0}.lnk", linkName));

        var shell = new WshShell();
        IWshShortcut link = (IWshShortcut)shell.CreateShortcut(linkLocation);

        link.TargetPath = targetPath;
        // The working directory is the folder holding the target, so relative paths used by the
        // target resolve beside it.
        link.WorkingDirectory = Path.GetDirectoryName(targetPath);
        link.WindowStyle = 1; //显示方式
        link.Description = description;
        // A null, empty or whitespace icon path falls back to the target itself, so the shortcut
        // shows the target's own icon.
        link.IconLocation = String.IsNullOrWhiteSpace(iconFilePath) ? targetPath : iconFilePath;
        link.Save();
    }


    public static Boolean ShortcutExists(String linkName)
    {
        string pathAppStart = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + linkName + @".lnk";
        return System.IO.File.Exists(pathAppStart);
    }

    public static void CreateLinkFile(String linkName, String targetPath)
    {
        String desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        WriteLinkFile(linkName, targetPath, desktopDir);
    }

    public static void WriteLinkFile(string linkName, string targetPath, string path)
    {
        // CreateText overwrites an existing file of the same name, and the URL line holds
        // targetPath unchanged.
        StreamWriter write = System.IO.File.CreateText(path + @"\" + linkName + @".url");
        write.WriteLine("[InternetShortcut]");
        write.WriteLine("URL=" + targetPath);
        write.Close();

    }
    public static void CreateDesktopShortcut(String linkName,String targetPath,String description,String iconFilePath)
    {
        string desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        CreateShortcut(desktopDir,linkName, targetPath, description, iconFilePath);
    }
}
