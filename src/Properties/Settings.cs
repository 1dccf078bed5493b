namespace FenviRa.Properties
{
    internal sealed partial class Settings
    {
        public Settings()
        {
            // Mono saves a value never set since loading as empty ("EN" came back as ""); setting
            // each value to itself before saving makes it write the value itself.
            SettingsSaving += (sender, e) =>
            {
                foreach (global::System.Configuration.SettingsPropertyValue value in PropertyValues)
                    value.PropertyValue = value.PropertyValue;
            };
        }
    }
}
