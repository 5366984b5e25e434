using System.Configuration;

internal sealed class AppConfigHelper
{
    public AppConfigHelper()
    {
    }

    /// <summary>
    /// Reads a key of the program's appSettings; an unknown key gives null.
    /// </summary>
    public static string ReadSetting(string key)
    {
        return ConfigurationManager.AppSettings[key];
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
