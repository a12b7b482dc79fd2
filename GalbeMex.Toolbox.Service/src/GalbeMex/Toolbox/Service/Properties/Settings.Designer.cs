namespace GalbeMex.Toolbox.Service.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static global::GalbeMex.Toolbox.Service.Properties.Settings defaultInstance = ((global::GalbeMex.Toolbox.Service.Properties.Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new global::GalbeMex.Toolbox.Service.Properties.Settings())));
        
        public static global::GalbeMex.Toolbox.Service.Properties.Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ENCRYPTED_USER_PLACEHOLDER")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ToolboxServerUser {
            get {
                return ((string)(this["ToolboxServerUser"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ENCRYPTED_PASSWORD_PLACEHOLDER")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ToolboxServerPassword {
            get {
                return ((string)(this["ToolboxServerPassword"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("%programfiles%\\GalbeMex\\Toolbox")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string DataDirectory {
            get {
                return ((string)(this["DataDirectory"]));
            }
            set {
                this["DataDirectory"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://updates.example/toolbox/packages/")]
        public string UpdaterServerURL {
            get {
                return ((string)(this["UpdaterServerURL"]));
            }
            set {
                this["UpdaterServerURL"] = value;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("%temp%\\galbemex.toolbox.service.log")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LogFileName {
            get {
                return ((string)(this["LogFileName"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int UpdateInterval {
            get {
                return ((int)(this["UpdateInterval"]));
            }
            set {
                this["UpdateInterval"] = value;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LocalUpdateServer {
            get {
                return ((bool)(this["LocalUpdateServer"]));
            }
            set {
                this["LocalUpdateServer"] = value;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AutoUpdates {
            get {
                return ((string)(this["AutoUpdates"]));
            }
            set {
                this["AutoUpdates"] = value;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool WatchdogEnabled {
            get {
                return ((bool)(this["WatchdogEnabled"]));
            }
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        public string DataDirectoryExpanded {
            get {
                return global::System.Environment.ExpandEnvironmentVariables(this.DataDirectory) + "\\";
            }
        }
        
        public string InstallerDataDirectory {
            get {
                return global::System.Environment.ExpandEnvironmentVariables(this.DataDirectory) + "\\Installer\\";
            }
        }
        
        public string InstallerDataDirectoryExpanded {
            get {
                return global::System.Environment.ExpandEnvironmentVariables(this.InstallerDataDirectory) + "\\";
            }
        }
        
        public string LogFileNameExpanded {
            get {
                return global::System.Environment.ExpandEnvironmentVariables(this.LogFileName);
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("%temp%\\galbemex.toolbox.*.log")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LogFileMask {
            get {
                return ((string)(this["LogFileMask"]));
            }
            set {
                this["LogFileMask"] = value;
            }
        }
        
        public string LogFileMaskExpanded {
            get {
                return global::System.Environment.ExpandEnvironmentVariables(this.LogFileMask);
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UpdateAlert {
            get {
                return ((bool)(this["UpdateAlert"]));
            }
            set {
                this["UpdateAlert"] = value;
            }
        }
    }
}
