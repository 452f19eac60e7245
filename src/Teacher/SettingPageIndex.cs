/*
 * Zero-based indexes for SystemSetting, HelpSetting and RuleSetting.
 */
namespace Math.Teacher
{
    public enum SettingPageIndex
    {
        SystemSetting = 0,
        HelpSetting = 1,
        RuleSetting = 2
    }
}
