/*
 * Plain data carriers whose public fields the service maps to columns of the same name; the first
 * field of each is the key used by Get, Save and Delete, and field order must match the table's
 * column order when saving.
 */
namespace PELTANIX.VUE.DeploymentManager.Entities
{
    public class ProjectInfo { public int ProjectID; public string ProjectName; }

    public class EnvironmentInfo { public int EnvironmentID; public string EnvironmentName; }

    public class ServerInfo { public int ServerID; public string ServerName, EndpointAddress; }

    public class ReleaseInfo { public int ReleaseID, ProjectID; public string VersionNumber; }

    public class ServerSettingInfo { public int ServerSettingID, ServerID, EnvironmentID; public string AppPoolName; }

    public class EmailDetailsInfo { public int EmailID; public string SmtpServer, FromAddress, ToAddress; }

    public class WindowsProjectInfo { public int ProjectID, ReleaseID, EnvironmentID, ServerID, LogID; public string Status, SettingName, SettingValue; }
}
