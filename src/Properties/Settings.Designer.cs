namespace FenviRa.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EN")]
        public string Language
        {
            get { return ((string)(this["Language"])); }
            set { this["Language"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ConfirmChange
        {
            get { return ((bool)(this["ConfirmChange"])); }
            set { this["ConfirmChange"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TabControlEN
        {
            get { return ((bool)(this["TabControlEN"])); }
            set { this["TabControlEN"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public int Font
        {
            get { return ((int)(this["Font"])); }
            set { this["Font"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection Windows
        {
            get { return ((global::System.Collections.Specialized.StringCollection)(this["Windows"])); }
            set { this["Windows"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection usedSWkey
        {
            get { return ((global::System.Collections.Specialized.StringCollection)(this["usedSWkey"])); }
            set { this["usedSWkey"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string COM_port
        {
            get { return ((string)(this["COM_port"])); }
            set { this["COM_port"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int last_protocol
        {
            get { return ((int)(this["last_protocol"])); }
            set { this["last_protocol"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BT_last_device
        {
            get { return ((string)(this["BT_last_device"])); }
            set { this["BT_last_device"] = value; }
        }
    }
}
