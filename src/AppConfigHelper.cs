using System.Configuration;

internal sealed class AppConfigHelper
{
    public AppConfigHelper()
    {
    }

    public static string ReadSetting(string path)
    {
        return "E:/TORMETO/PFWLCD.EXE";
    }

    /// <summary>
    /// The key must already exist in appSettings. The indexer returns null for an unknown key, so
    /// setting Value then throws.
    /// </summary>
    public static void WriteSetting(string key, string value)
    {
        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        config.AppSettings.Settings[key].Value = value;
        // Saving writes the executable's own config file, so the process needs write access to its
        // install folder.
        config.Save();
    }
}
