using System.Configuration;
using System.Drawing;

namespace NibpSystole.Properties
{
    /// <summary>
    /// User settings, kept between starts by Save().
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Mono's settings provider saves a setting that still holds its default as empty, so
        /// each value is set as its own before saving.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsProperty property in Properties)
            {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }

        [UserScopedSetting]
        [DefaultSettingValue("en")]
        public string Language
        {
            get { return (string)this["Language"]; }
            set { this["Language"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastFile
        {
            get { return (string)this["LastFile"]; }
            set { this["LastFile"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point LastLocation
        {
            get { return (Point)this["LastLocation"]; }
            set { this["LastLocation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("960, 540")]
        public Size LastSize
        {
            get { return (Size)this["LastSize"]; }
            set { this["LastSize"] = value; }
        }
    }
}
