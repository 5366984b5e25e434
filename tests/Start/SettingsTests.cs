using Xunit;

public class SettingsTests
{
    [Fact]
    public void ReadSettingReadsTheProgramsAppSettings()
    {
        // AppSession parses FullScreen with bool.Parse when it is first built, so the key must read
        // back as the shipped "False"; an unknown key reads as null.
        Assert.False(bool.Parse(AppConfigHelper.ReadSetting("FullScreen")));
        Assert.Null(AppConfigHelper.ReadSetting("NoSuchSetting"));
    }
}
