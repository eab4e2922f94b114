namespace DorlaBex.MediaLoader.Core {
    
    
    /// <summary>
    /// The user's settings of the core, kept in the user's configuration file.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings DefaultInstance {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int EventLogEntryDisplayCount {
            get {
                return ((int)(this["EventLogEntryDisplayCount"]));
            }
            set {
                this["EventLogEntryDisplayCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.0.0.0")]
        public string UpdateManagerLastIgnoredVersion {
            get {
                return ((string)(this["UpdateManagerLastIgnoredVersion"]));
            }
            set {
                this["UpdateManagerLastIgnoredVersion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DownloadAndNotify")]
        public global::DorlaBex.MediaLoader.Contracts.ApplicationUpdateOption UpdateManagerSelectedUpdateOption {
            get {
                return ((global::DorlaBex.MediaLoader.Contracts.ApplicationUpdateOption)(this["UpdateManagerSelectedUpdateOption"]));
            }
            set {
                this["UpdateManagerSelectedUpdateOption"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LogOnUserName {
            get {
                return ((string)(this["LogOnUserName"]));
            }
            set {
                this["LogOnUserName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LogOnOverTheWirePassword {
            get {
                return ((string)(this["LogOnOverTheWirePassword"]));
            }
            set {
                this["LogOnOverTheWirePassword"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LogOnShouldSavePassword {
            get {
                return ((bool)(this["LogOnShouldSavePassword"]));
            }
            set {
                this["LogOnShouldSavePassword"] = value;
            }
        }
    }
}
