namespace DorlaBex.MediaLoader.ViewModels.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShouldSearchArtist {
            get {
                return ((bool)(this["ShouldSearchArtist"]));
            }
            set {
                this["ShouldSearchArtist"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShouldSearchTitle {
            get {
                return ((bool)(this["ShouldSearchTitle"]));
            }
            set {
                this["ShouldSearchTitle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShouldSearchAlbum {
            get {
                return ((bool)(this["ShouldSearchAlbum"]));
            }
            set {
                this["ShouldSearchAlbum"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchFileName {
            get {
                return ((bool)(this["ShouldSearchFileName"]));
            }
            set {
                this["ShouldSearchFileName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchYear {
            get {
                return ((bool)(this["ShouldSearchYear"]));
            }
            set {
                this["ShouldSearchYear"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchBuyLink {
            get {
                return ((bool)(this["ShouldSearchBuyLink"]));
            }
            set {
                this["ShouldSearchBuyLink"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchTrackNumber {
            get {
                return ((bool)(this["ShouldSearchTrackNumber"]));
            }
            set {
                this["ShouldSearchTrackNumber"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchComment {
            get {
                return ((bool)(this["ShouldSearchComment"]));
            }
            set {
                this["ShouldSearchComment"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchGenres {
            get {
                return ((bool)(this["ShouldSearchGenres"]));
            }
            set {
                this["ShouldSearchGenres"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchLyrics {
            get {
                return ((bool)(this["ShouldSearchLyrics"]));
            }
            set {
                this["ShouldSearchLyrics"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchPLine {
            get {
                return ((bool)(this["ShouldSearchPLine"]));
            }
            set {
                this["ShouldSearchPLine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchComposer {
            get {
                return ((bool)(this["ShouldSearchComposer"]));
            }
            set {
                this["ShouldSearchComposer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchMoods {
            get {
                return ((bool)(this["ShouldSearchMoods"]));
            }
            set {
                this["ShouldSearchMoods"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchWebsite {
            get {
                return ((bool)(this["ShouldSearchWebsite"]));
            }
            set {
                this["ShouldSearchWebsite"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchIsrc {
            get {
                return ((bool)(this["ShouldSearchIsrc"]));
            }
            set {
                this["ShouldSearchIsrc"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchLabel {
            get {
                return ((bool)(this["ShouldSearchLabel"]));
            }
            set {
                this["ShouldSearchLabel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchCatalog {
            get {
                return ((bool)(this["ShouldSearchCatalog"]));
            }
            set {
                this["ShouldSearchCatalog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldSearchUniversalProductCode {
            get {
                return ((bool)(this["ShouldSearchUniversalProductCode"]));
            }
            set {
                this["ShouldSearchUniversalProductCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShouldHighlightSearchWords {
            get {
                return ((bool)(this["ShouldHighlightSearchWords"]));
            }
            set {
                this["ShouldHighlightSearchWords"] = value;
            }
        }
    }
}
