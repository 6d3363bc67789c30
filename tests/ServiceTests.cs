/*
 * Hosts both services in-process on port 8739 against a random folder and database, then calls
 * them through WCF clients to check saves, lookups, logs, files and system data. Each client
 * address is the contract name without its leading I, matching the path Program gives each service
 * class. Several checks read result columns by position through Text.
 */
using PELTANIX.VUE.DeploymentManager.Entities;
using PELTANIX.VUE.DeploymentManager.Service;
using PELTANIX.VUE.DeploymentManager.Service.Contracts;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Xunit;
using static Xunit.Assert;

public class ServiceTests
{
    static readonly IDeploymentManagerService Service = Client<IDeploymentManagerService>();
    static readonly IFileTransferService Files = Client<IFileTransferService>();

    /// <summary>
    /// Static field initializers run before this body, so the clients exist before the hosts open,
    /// but no call goes through them until a test runs.
    /// </summary>
    static ServiceTests()
    {
        FileTransferService.Folder = Path.GetRandomFileName();
        DeploymentManagerService.Database = FileTransferService.Folder + ".db";
        Program.Open("http://localhost:8739/");
    }

    static T Client<T>() => new ChannelFactory<T>(new BasicHttpBinding(), "http://localhost:8739/" + typeof(T).Name.Substring(1)).CreateChannel();

    /// <summary>
    /// Joins one column of every row with commas, giving "Done" for a single row holding Done.
    /// </summary>
    static string Text(DataTable table, int column) => string.Join(",", table.Select().Select(r => r[column]));

    [Fact]
    public void Start() => Equal("Project", Service.GetProjectList().TableName);

    [Fact]
    public void FileTransfer() => Equal(7, Files.DownloadFile(new DownloadRequest
        { FileName = Files.UploadFile(new RemoteFileInfo { FileName = "a", FileByteStream = new MemoryStream(new byte[] { 7 }) }).FileName }).FileByteStream.ReadByte());

    [Fact]
    public void ProjectsAndReleases()
    {
        Service.SaveReleaseDetails(new ReleaseInfo { ProjectID = 3, VersionNumber = "1" });
        // The second release is saved later and gets a higher id, so its previous version is the
        // first release's "1".
        Equal("1", Service.GetPreviousVersionNumber(Service.SaveReleaseDetails(new ReleaseInfo { ProjectID = 3 })));
    }

    [Fact]
    public void Environments() => Equal("QA", Service.GetEnvironmentDetails(new EnvironmentInfo
        { EnvironmentID = Service.SaveEnvironmentDetails(new EnvironmentInfo { EnvironmentName = "QA" }).EnvironmentID }).EnvironmentName);

    [Fact]
    public void Servers() => Equal("1", Service.UpdateEndpointAddressDetails(Service.SaveServerDetails(new ServerInfo { ServerName = "web" }).ServerName + ",x"));

    [Fact]
    public void DeploymentSettings() => Equal("A", Text(Service.GetServDeploymentSettingsList(
        Service.SaveDeploymentSettingDetails(new ServerSettingInfo { ServerID = 21, EnvironmentID = 2, AppPoolName = "A" }).ServerID, 2), 3));

    /// <summary>
    /// The left call runs first, so the right call's new rowid is one higher.
    /// </summary>
    [Fact]
    public void EmailSettingsAndMailLog() => Equal(Service.LogMailMessageInfoDetails("m", "b") + 1, Service.LogMailMessageInfoDetails("m", "b"));

    [Fact]
    public void Overview() => Equal("Project,Release,Environment,Server", string.Join(",", Service.GetTreeViewData().Tables.Cast<DataTable>()));

    [Fact]
    public void EngineDeployment()
    {
        Equal(1, Service.InsertReleaseAppliedStatusintoLogtable(new WindowsProjectInfo { ReleaseID = 7, Status = "Done" }).LogID);
        // Column 3 of ReleaseAppliedLog is read as the status.
        Equal("Done", Text(Service.GetReleaseAppliedStatus(new ReleaseInfo { ReleaseID = 7 }), 3));
    }

    [Fact]
    public void EngineConfiguration()
    {
        DeploymentManagerService.Execute("INSERT INTO SupportRule VALUES (?,?)", 8, "a");
        Service.DbSystemTableInsertUpdate(new WindowsProjectInfo { ProjectID = 8, SettingName = "a", SettingValue = "1" });
        // The second save replaces the first, so only the value "2" remains in column 2.
        Equal("2", Text(Service.GetWindowsSupportRulesSystemSettings(
            Service.DbSystemTableInsertUpdate(new WindowsProjectInfo { ProjectID = 8, SettingName = "a", SettingValue = "2" })), 2));
    }

    [Fact]
    public void CustomEntities()
    {
        Service.SaveAssembly("4", new byte[] { 2 }, "code");
        Equal(new byte[] { 2 }, Service.GetEntityData().Tables["EntityAssembly"].Rows[0][1]);
    }

    /// <summary>
    /// Expects every one of the 17 schema tables to be listed and loaded.
    /// </summary>
    [Fact]
    public void SystemData() => Equal(17, Service.GetSystemData(Service.GetSystemDataSource()).Tables.Count);

    [Fact]
    public void BaselineReports()
    {
        DeploymentManagerService.Execute("INSERT INTO BaselineScriptLog VALUES (?,?,?)", "v2", "b", "Failed");
        Equal("Failed", Text(Service.GetBaselineScriptLogDetails("v2"), 2));
    }
}
