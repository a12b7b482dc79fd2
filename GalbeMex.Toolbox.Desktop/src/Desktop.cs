[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="Desktop")]
public interface Desktop {
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/WriteSoftware", ReplyAction="http://tempuri.org/Desktop/WriteSoftwareResponse")]
  int WriteSoftware(int argId, int argSoftwareGroupId, string argName, int argDefaultPackageId, int argPublicPackageId);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/DeleteSoftware", ReplyAction="http://tempuri.org/Desktop/DeleteSoftwareResponse")]
  void DeleteSoftware(int argId);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadSoftwares", ReplyAction="http://tempuri.org/Desktop/ReadSoftwaresResponse")]
  System.Collections.Generic.List<GalbeMex.Toolbox.Database.Software> ReadSoftwares();
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadSoftwareGroups", ReplyAction="http://tempuri.org/Desktop/ReadSoftwareGroupsResponse")]
  System.Collections.Generic.List<GalbeMex.Toolbox.Database.SoftwareGroup> ReadSoftwareGroups();
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadEditorPackages", ReplyAction="http://tempuri.org/Desktop/ReadEditorPackagesResponse")]
  System.Collections.Generic.List<GalbeMex.Toolbox.Database.EditorPackage> ReadEditorPackages(bool argReadFiles);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/CreatePackage", ReplyAction="http://tempuri.org/Desktop/CreatePackageResponse")]
  int CreatePackage(GalbeMex.Toolbox.Database.EditorPackage argSourcePackage, GalbeMex.Toolbox.Database.EditorPackage argPackage);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadEditorPackage", ReplyAction="http://tempuri.org/Desktop/ReadEditorPackageResponse")]
  GalbeMex.Toolbox.Database.EditorPackage ReadEditorPackage(System.Guid argComputerGuid, int argPackageId, string argPackageName);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/DeletePackageFile", ReplyAction="http://tempuri.org/Desktop/DeletePackageFileResponse")]
  GalbeMex.Toolbox.Database.EditorPackage DeletePackageFile(int argPackageId, string argPackageName, string argPackageFileName);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/WritePackageScripts", ReplyAction="http://tempuri.org/Desktop/WritePackageScriptsResponse")]
  void WritePackageScripts(string argPackageName, string argInstallXml, string argUninstallXml, string argUpdateXml, string argVersionInfo);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/WritePackage", ReplyAction="http://tempuri.org/Desktop/WritePackageResponse")]
  void WritePackage(System.Guid argComputerGuid, GalbeMex.Toolbox.Database.EditorPackage argPackage);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ZipPackage", ReplyAction="http://tempuri.org/Desktop/ZipPackageResponse")]
  void ZipPackage(string argPackageName);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/CreatePackageDirectory", ReplyAction="http://tempuri.org/Desktop/CreatePackageDirectoryResponse")]
  void CreatePackageDirectory(string argDirectory);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadInstalledPackages", ReplyAction="http://tempuri.org/Desktop/ReadInstalledPackagesResponse")]
  System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GalbeMex.Toolbox.Database.ClientPackage>>> ReadInstalledPackages(int argCustomerId, int argComputerId);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadLog", ReplyAction="http://tempuri.org/Desktop/ReadLogResponse")]
  System.Collections.Generic.List<GalbeMex.Diag.Log.Row> ReadLog(int argStartRow, int argEndRow, string argStartDateTime, string argEndDateTime, string argCustomerTaxNumber, string argComputerGuid, string argProgram, string argSource, int argType, int argLevel, string argMessage);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadComputerInfo", ReplyAction="http://tempuri.org/Desktop/ReadComputerInfoResponse")]
  string ReadComputerInfo(string argComputerGuid);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/DeleteComputer", ReplyAction="http://tempuri.org/Desktop/DeleteComputerResponse")]
  void DeleteComputer(System.Guid argComputerGuid);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadCustomers", ReplyAction="http://tempuri.org/Desktop/ReadCustomersResponse")]
  System.Collections.Generic.List<GalbeMex.Toolbox.Database.Customer> ReadCustomers();
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/ReadLicences", ReplyAction="http://tempuri.org/Desktop/ReadLicencesResponse")]
  System.Collections.Generic.List<GalbeMex.Toolbox.Database.Licence> ReadLicences(int argCustomerId);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/WriteLicences", ReplyAction="http://tempuri.org/Desktop/WriteLicencesResponse")]
  void WriteLicences(int argCustomerId, System.Collections.Generic.List<GalbeMex.Toolbox.Database.Licence> argLicences);
  
  [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Desktop/UpdateLicences", ReplyAction="http://tempuri.org/Desktop/UpdateLicencesResponse")]
  void UpdateLicences();
}
