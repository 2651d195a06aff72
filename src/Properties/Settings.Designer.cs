namespace Zalbeza.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("upgrade.kt")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string UpgradeFileName {
            get {
                return ((string)(this["UpgradeFileName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("KONF")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string FileHeaderKT300 {
            get {
                return ((string)(this["FileHeaderKT300"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("K300WA")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string FileHeaderKT300W {
            get {
                return ((string)(this["FileHeaderKT300W"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("upgrade_tmp.kt")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string TempFileName {
            get {
                return ((string)(this["TempFileName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2373")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public uint ProductId300 {
            get {
                return ((uint)(this["ProductId300"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2374")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public uint ProductId300W {
            get {
                return ((uint)(this["ProductId300W"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2375")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public uint ProductId300M {
            get {
                return ((uint)(this["ProductId300M"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("K300MA")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string FileHeaderKT300M {
            get {
                return ((string)(this["FileHeaderKT300M"]));
            }
        }
    }
}
