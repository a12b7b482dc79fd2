    using System.Diagnostics;
    using System.ServiceModel;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class DesktopClient : System.ServiceModel.ClientBase<Desktop>, Desktop {
        
        public DesktopClient() {
        }
        
        public DesktopClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DesktopClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DesktopClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DesktopClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int WriteSoftware(int argId, int argSoftwareGroupId, string argName, int argDefaultPackageId, int argPublicPackageId) {
            return base.Channel.WriteSoftware(argId, argSoftwareGroupId, argName, argDefaultPackageId, argPublicPackageId);
        }
        
        public void DeleteSoftware(int argId) {
            base.Channel.DeleteSoftware(argId);
        }
        
        public System.Collections.Generic.List<GalbeMex.Toolbox.Database.Software> ReadSoftwares() {
            return base.Channel.ReadSoftwares();
        }
        
        public System.Collections.Generic.List<GalbeMex.Toolbox.Database.SoftwareGroup> ReadSoftwareGroups() {
            return base.Channel.ReadSoftwareGroups();
        }
        
        public System.Collections.Generic.List<GalbeMex.Toolbox.Database.EditorPackage> ReadEditorPackages(bool argReadFiles) {
            return base.Channel.ReadEditorPackages(argReadFiles);
        }
        
        public int CreatePackage(GalbeMex.Toolbox.Database.EditorPackage argSourcePackage, GalbeMex.Toolbox.Database.EditorPackage argPackage) {
            return base.Channel.CreatePackage(argSourcePackage, argPackage);
        }
        
        public GalbeMex.Toolbox.Database.EditorPackage ReadEditorPackage(System.Guid argComputerGuid, int argPackageId, string argPackageName) {
            return base.Channel.ReadEditorPackage(argComputerGuid, argPackageId, argPackageName);
        }
        
        public GalbeMex.Toolbox.Database.EditorPackage DeletePackageFile(int argPackageId, string argPackageName, string argPackageFileName) {
            return base.Channel.DeletePackageFile(argPackageId, argPackageName, argPackageFileName);
        }
        
        public void WritePackageScripts(string argPackageName, string argInstallXml, string argUninstallXml, string argUpdateXml, string argVersionInfo) {
            base.Channel.WritePackageScripts(argPackageName, argInstallXml, argUninstallXml, argUpdateXml, argVersionInfo);
        }
        
        public void WritePackage(System.Guid argComputerGuid, GalbeMex.Toolbox.Database.EditorPackage argPackage) {
            base.Channel.WritePackage(argComputerGuid, argPackage);
        }
        
        public void ZipPackage(string argPackageName) {
            base.Channel.ZipPackage(argPackageName);
        }
        
        public void CreatePackageDirectory(string argDirectory) {
            base.Channel.CreatePackageDirectory(argDirectory);
        }
        
        public System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GalbeMex.Toolbox.Database.ClientPackage>>> ReadInstalledPackages(int argCustomerId, int argComputerId) {
            return base.Channel.ReadInstalledPackages(argCustomerId, argComputerId);
        }
        
        public System.Collections.Generic.List<GalbeMex.Diag.Log.Row> ReadLog(int argStartRow, int argEndRow, string argStartDateTime, string argEndDateTime, string argCustomerTaxNumber, string argComputerGuid, string argProgram, string argSource, int argType, int argLevel, string argMessage) {
            return base.Channel.ReadLog(argStartRow, argEndRow, argStartDateTime, argEndDateTime, argCustomerTaxNumber, argComputerGuid, argProgram, argSource, argType, argLevel, argMessage);
        }
        
        public string ReadComputerInfo(string argComputerGuid) {
            return base.Channel.ReadComputerInfo(argComputerGuid);
        }

        public void DeleteComputer(System.Guid argComputerGuid) {
            base.Channel.DeleteComputer(argComputerGuid);
        }

        public System.Collections.Generic.List<GalbeMex.Toolbox.Database.Customer> ReadCustomers() {
            return base.Channel.ReadCustomers();
        }
        
        public System.Collections.Generic.List<GalbeMex.Toolbox.Database.Licence> ReadLicences(int argCustomerId) {
            return base.Channel.ReadLicences(argCustomerId);
        }
        
        public void WriteLicences(int argCustomerId, System.Collections.Generic.List<GalbeMex.Toolbox.Database.Licence> argLicences) {
            base.Channel.WriteLicences(argCustomerId, argLicences);
        }
        
        public void UpdateLicences() {
            base.Channel.UpdateLicences();
        }
    }
