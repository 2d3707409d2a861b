using System.Configuration;

namespace Dorribex.Services.Properties
{
    /// <summary>
    /// Mono saves a setting that still holds its default as an empty value, and that empty value
    /// then replaces the default on the next start (an empty ServerUrl, for example). Every
    /// setting is therefore assigned its current value before each save, so all are written as
    /// they are.
    /// </summary>
    internal sealed partial class Settings
    {
        public Settings()
        {
            SettingsSaving += (sender, e) =>
            {
                foreach (SettingsProperty property in Properties)
                {
                    this[property.Name] = this[property.Name];
                }
            };
        }
    }
}
