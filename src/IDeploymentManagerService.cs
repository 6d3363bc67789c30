/*
 * Declares the WCF service contract that clients call for the deployment manager's data: projects,
 * environments, servers, releases, per-server deployment settings, email settings, Windows project
 * and release lookups, and entity and assembly storage. Each get, save or delete of a single
 * record takes an entity object and returns an object of the same type, so a caller sends the keys
 * or edits it has and reads the outcome from the reply. Lists and lookups return DataTable or
 * DataSet instead, whose columns this contract does not fix, so the client and service must agree
 * on them. The region blocks only group members and do not change the contract.
 */
using PELTANIX.VUE.DeploymentManager.Entities;
using System.Data;
using System.ServiceModel;
using System.Xml.Linq;

namespace PELTANIX.VUE.DeploymentManager.Service.Contracts
{
    /// <summary>
    /// The Name property replaces the interface name as the contract name in metadata and in each
    /// operation's default SOAP action, so changing it breaks clients generated against the current
    /// value.
    /// </summary>
    [ServiceContract(Name = "http://www.deploy-vendor.example")]
    public interface IDeploymentManagerService
    {
        #region Project

        /// <summary>
        /// Each operation is exposed under its method name, and WCF rejects two operations with the
        /// same name, so any overload added here needs its own Name in OperationContract.
        /// </summary>
        [OperationContract]
        ProjectInfo GetProjectDetails(ProjectInfo projectDetails);

        [OperationContract]
        ProjectInfo SaveProjectDetails(ProjectInfo projectDetails);

        [OperationContract]
        ProjectInfo DeleteProjectDetails(ProjectInfo projectDetails);

        /// <summary>
        /// A DataTable result is serialized together with its schema, and the
        /// DataContractSerializer throws if a returned table has no TableName set.
        /// </summary>
        [OperationContract]
        DataTable GetProjectNames();

        #endregion

        #region Environment

        [OperationContract]
        EnvironmentInfo SaveEnvironmentDetails(EnvironmentInfo environmentInfo);

        #endregion

        #region Engine     
        [OperationContract]
        DataTable GetProjectList();

        [OperationContract]
        DataTable GetWindowsProjectDetails(WindowsProjectInfo windowsProjectInfo);

        [OperationContract]
        DataSet GetWindowsProjectReleaseDetails(WindowsProjectInfo windowsProjectInfo);

        [OperationContract]
        DataSet GetWindowsSupportRules(WindowsProjectInfo windowsProjectInfo);


        [OperationContract]
        DataTable GetWindowsProjectReleaseAndDeploySettings(WindowsProjectInfo windowsProjectInfo);


        [OperationContract]
        DataSet GetWindowsDeploymentSystemSettings(WindowsProjectInfo windowsProjectInfo);

        [OperationContract]
        DataTable GetWindowsProjectReleaseToDeployDetails(WindowsProjectInfo windowsProjectInfo);

        [OperationContract]
        WindowsProjectInfo InsertReleaseAppliedStatusintoLogtable(WindowsProjectInfo windowsProjectInfo);

        [OperationContract]
        string UpdateEndpointAddressDetails(string endpointdetails);

        [OperationContract]
        DataTable GetWindowsSupportRulesSystemSettings(WindowsProjectInfo windowsProjectInfo);

        #endregion
        [OperationContract]
        DataTable GetWindowsPrechecks(WindowsProjectInfo windowsProjectInfo);

        #region Common Methods
        [OperationContract]
        DataSet GetTreeViewData();

        [OperationContract]
        DataTable GetEnvironmentsList();

        [OperationContract]
        EnvironmentInfo GetEnvironmentDetails(EnvironmentInfo objEnvironmentInfo);

        [OperationContract]
        DataSet GetServersAndReleasesList();
        #endregion

        #region Environment

        [OperationContract]
        EnvironmentInfo DeleteEnvironmentDetails(EnvironmentInfo environmentInfo);

        [OperationContract]
        DataTable GetEnvironmentNames();

        #endregion

        #region Server

        [OperationContract]
        DataTable GetServerType(string Category);

        [OperationContract]
        ServerInfo GetServerDetails(ServerInfo objServerInfo);

        [OperationContract]
        ServerInfo SaveServerDetails(ServerInfo serverInfo);

        [OperationContract]
        ServerInfo DeleteServerDetails(ServerInfo serverInfo);

        #endregion

        #region Release

        [OperationContract]
        ReleaseInfo GetReleaseDetails(ReleaseInfo objReleaseInfo);

        [OperationContract]
        ReleaseInfo SaveReleaseDetails(ReleaseInfo releaseInfo);
        
        [OperationContract]
        ReleaseInfo DeleteReleaseDetails(ReleaseInfo releaseInfo);

        /// <summary>
        /// Both IDs are sent as int here, while GetServersNotInEnvironmentId takes its environment
        /// ID as a string, so callers convert the value to suit each operation.
        /// </summary>
        [OperationContract]
        DataTable GetServDeploymentSettingsList(int ServerID, int EnvironmentID);

        #endregion

        #region Server Setting

        [OperationContract]
        ServerSettingInfo DeleteServDeploymentSettingDetails(ServerSettingInfo servSettingInfo);

        [OperationContract]
        ServerSettingInfo GetDeploymentSettings(ServerSettingInfo objServerSettingInfo);

        [OperationContract]
        ServerSettingInfo SaveDeploymentSettingDetails(ServerSettingInfo servSettingInfo);

        #endregion

        #region Email Setting

        [OperationContract]
        EmailDetailsInfo GetEmailSettingDetails(EmailDetailsInfo objEmailInfo);

        [OperationContract]
        EmailDetailsInfo SaveEmailSettingDetails(EmailDetailsInfo emailDetailsInfo);

        #endregion

        #region Misc

        [OperationContract]
        string GetPreviousVersionNumber(ReleaseInfo objReleaseInfo);

        [OperationContract]
        DataTable GetServersNotInEnvironmentId(string EnvironmentID);

        [OperationContract]
        DataTable GetReleaseAppliedStatus(ReleaseInfo objReleaseInfo);

        [OperationContract]
        DataTable GetAppPoolsNotInCurrentServer(ServerSettingInfo objServerSettingresInfo);

        [OperationContract]
        DataTable GetWindowsRefreshLibraries(WindowsProjectInfo objWindowsProj);

        #endregion
        [OperationContract]
        int LogMailMessageInfoDetails(string emailMessageAsString, string bodyData);

        [OperationContract]
        WindowsProjectInfo DbSystemTableInsertUpdate(WindowsProjectInfo objWindowsProj);

        [OperationContract]
        DataSet GetEntityData();

        /// <summary>
        /// The contract fixes no element layout for this XElement or for the one GetSystemData
        /// accepts, so the client and service code must agree on it.
        /// </summary>
        [OperationContract]
        XElement GetSystemDataSource();

        [OperationContract]
        DataSet GetSystemData(XElement xeSystemSource);

        /// <summary>
        /// The byte array travels base64-encoded under text message encoding, so a large assembly
        /// grows the message by about a third and must fit within the binding's message size
        /// limits.
        /// </summary>
        [OperationContract]
        void SaveAssembly(string intAssemblyId, byte[] bytesCustomEntity, string strCsCode);

        /// <summary>
        /// A void operation is still request-reply unless it is marked one-way, so the caller waits
        /// for it to finish and receives any fault it raises.
        /// </summary>
        [OperationContract]
        void SaveEntityClass(string strXml);

        [OperationContract]
        DataTable GetRefreshLibEnvDetails(WindowsProjectInfo objWindowsProj);

        [OperationContract]
        DataTable GetPSspecificChangesFromBaseline(string IMPLName);

         [OperationContract]
        DataTable GetBaselineScriptLogDetails(string baselineVersionName);
    }
}
