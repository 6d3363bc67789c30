/*
 * Exposes a SQLite-backed store of projects, releases, environments, servers, settings, logs and
 * entity data as service operations. Each call opens its own connection through Command, and Query
 * loads the rows into a DataTable named after the table. Entity operations go through the generic
 * Get, Save and Delete, which map public fields to columns of the same name and treat the first
 * field as the key. The other operations are single statements built from Select, Query, Execute
 * or Insert, and Tables and All group several results into one DataSet.
 */
using Mono.Data.Sqlite;
using PELTANIX.VUE.DeploymentManager.Entities;
using PELTANIX.VUE.DeploymentManager.Service.Contracts;
using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace PELTANIX.VUE.DeploymentManager.Service
{
    public class DeploymentManagerService : IDeploymentManagerService
    {
        /// <summary>
        /// Database file path read on every connection, so a new value applies to the next call;
        /// the tests point it at a fresh file.
        /// </summary>
        public static string Database = "DeploymentManager.db";

        /// <summary>
        /// Opens a new connection for each command and adds one unnamed parameter per value in
        /// order, so the values must line up with the ? placeholders in sql.
        /// </summary>
        static SqliteCommand Command(string sql, object[] values)
        {
            var command = new SqliteCommand(sql, new SqliteConnection("Enlist=N;Data Source=" + Database));
            command.Connection.Open();
            foreach (var value in values)
                command.Parameters.Add(new SqliteParameter { Value = value });
            return command;
        }

        /// <summary>
        /// CloseConnection makes disposing the reader close the connection Command opened. The
        /// table name given here is how DataSet members are later found, as in
        /// Tables["EntityAssembly"].
        /// </summary>
        static DataTable Query(string table, string sql, params object[] values)
        {
            var result = new DataTable(table);
            using (var reader = Command(sql, values).ExecuteReader(CommandBehavior.CloseConnection))
                result.Load(reader);
            return result;
        }

        /// <summary>
        /// where is pasted after WHERE; callers pass "1" to match every row and may append ORDER BY
        /// to it, as in "1 ORDER BY ProjectName".
        /// </summary>
        static DataTable Select(string table, string where, params object[] values) =>
            Query(table, "SELECT * FROM " + table + " WHERE " + where, values);

        /// <summary>
        /// Returns the first column of the first loaded row, or null when no row comes back;
        /// statements ending in SELECT changes() or last_insert_rowid() use this to report a count
        /// or an id.
        /// </summary>
        public static object Execute(string sql, params object[] values) => Query("Result", sql, values).Select().Select(r => r[0]).FirstOrDefault();

        /// <summary>
        /// Builds one ? per value with no column list, so the values must fill every column in
        /// table order; three values give INSERT OR REPLACE INTO T VALUES (?,?,?). A null key lets
        /// SQLite choose a new rowid, and a row that conflicts on a unique key is replaced. The
        /// trailing SELECT supplies the id returned.
        /// </summary>
        static int Insert(string table, params object[] values) => Convert.ToInt32(Execute("INSERT OR REPLACE INTO " + table +
            " VALUES (" + string.Join(",", values.Select(v => "?")) + ");SELECT last_insert_rowid()", values));

        static DataSet Tables(params DataTable[] tables)
        {
            var result = new DataSet();
            result.Tables.AddRange(tables);
            return result;
        }

        static DataSet All(params string[] tables) => Tables(tables.Select(t => Select(t, "1")).ToArray());

        static string[] TableNames() =>
            Query("Table", "SELECT name FROM sqlite_master WHERE type='table'").Select().Select(r => (string)r[0]).ToArray();

        static DataTable OfProject(string table, WindowsProjectInfo project) => Select(table, "ProjectID=?", project.ProjectID);

        /// <summary>
        /// Maps an entity type to its table by removing Info from the name: ServerSettingInfo
        /// becomes ServerSetting, EmailDetailsInfo becomes EmailDetails.
        /// </summary>
        static string Table<T>() => typeof(T).Name.Replace("Info", "");

        /// <summary>
        /// Finds rows whose key column, named by the first public field, equals that field's value
        /// and copies each column into the same-named field. Values are converted to the field
        /// type, such as SQLite integers to int, and DBNull becomes null. With no matching row the
        /// entity comes back unchanged.
        /// </summary>
        static T Get<T>(T entity)
        {
            var fields = typeof(T).GetFields();
            foreach (DataRow row in Select(Table<T>(), fields[0].Name + "=?", fields[0].GetValue(entity)).Rows)
                foreach (var field in fields)
                    field.SetValue(entity, row[field.Name] is DBNull ? null : Convert.ChangeType(row[field.Name], field.FieldType));
            return entity;
        }

        /// <summary>
        /// Writes all public fields as one row in field order; the key must be an int. A key of 0
        /// is sent as null so SQLite assigns a new id, while any other key replaces that row. The
        /// new rowid is written back, so a ReleaseInfo saved with ReleaseID 0 returns holding its
        /// id.
        /// </summary>
        static T Save<T>(T entity)
        {
            var fields = typeof(T).GetFields();
            var values = fields.Select(f => f.GetValue(entity)).ToArray();
            values[0] = (int)values[0] == 0 ? null : values[0];
            fields[0].SetValue(entity, Insert(Table<T>(), values));
            return entity;
        }

        static T Delete<T>(T entity)
        {
            var key = typeof(T).GetFields()[0];
            Execute("DELETE FROM " + Table<T>() + " WHERE " + key.Name + "=?", key.GetValue(entity));
            return entity;
        }

        public ProjectInfo GetProjectDetails(ProjectInfo projectDetails) => Get(projectDetails);

        public ProjectInfo SaveProjectDetails(ProjectInfo projectDetails) => Save(projectDetails);

        public ProjectInfo DeleteProjectDetails(ProjectInfo projectDetails) => Delete(projectDetails);

        public DataTable GetProjectNames() => Select("Project", "1 ORDER BY ProjectName");

        public DataTable GetProjectList() => Select("Project", "1");

        public EnvironmentInfo SaveEnvironmentDetails(EnvironmentInfo environmentInfo) => Save(environmentInfo);

        public EnvironmentInfo GetEnvironmentDetails(EnvironmentInfo objEnvironmentInfo) => Get(objEnvironmentInfo);

        public EnvironmentInfo DeleteEnvironmentDetails(EnvironmentInfo environmentInfo) => Delete(environmentInfo);

        public DataTable GetEnvironmentsList() => Select("Environment", "1");

        public DataTable GetEnvironmentNames() => Select("Environment", "1 ORDER BY EnvironmentName");

        public DataTable GetServerType(string Category) => Select("ServerType", "Category=?", Category);

        public ServerInfo GetServerDetails(ServerInfo objServerInfo) => Get(objServerInfo);

        public ServerInfo SaveServerDetails(ServerInfo serverInfo) => Save(serverInfo);

        public ServerInfo DeleteServerDetails(ServerInfo serverInfo) => Delete(serverInfo);

        /// <summary>
        /// int.Parse throws on a non-numeric id before any query runs. Returns servers that have no
        /// ServerSetting row for that environment.
        /// </summary>
        public DataTable GetServersNotInEnvironmentId(string EnvironmentID) => Select("Server",
            "ServerID NOT IN (SELECT ServerID FROM ServerSetting WHERE EnvironmentID=?)", int.Parse(EnvironmentID));

        /// <summary>
        /// Expects "serverName,address": the first part names the server and the second is the new
        /// address; later parts are ignored and input with no comma makes details[1] throw. The
        /// changes() count comes back as text, so "web,x" gives "1" when one server is named web.
        /// </summary>
        public string UpdateEndpointAddressDetails(string endpointdetails)
        {
            var details = endpointdetails.Split(',');
            return Execute("UPDATE Server SET EndpointAddress=? WHERE ServerName=?;SELECT changes()", details[1], details[0]).ToString();
        }

        public ReleaseInfo GetReleaseDetails(ReleaseInfo objReleaseInfo) => Get(objReleaseInfo);

        public ReleaseInfo SaveReleaseDetails(ReleaseInfo releaseInfo) => Save(releaseInfo);

        public ReleaseInfo DeleteReleaseDetails(ReleaseInfo releaseInfo) => Delete(releaseInfo);

        /// <summary>
        /// Picks the same project's release with the highest ReleaseID below the given one: with
        /// releases 1 and 2, asking with 2 returns release 1's version. Null when there is none or
        /// the value is not text.
        /// </summary>
        public string GetPreviousVersionNumber(ReleaseInfo objReleaseInfo) => Execute(
            "SELECT VersionNumber FROM Release WHERE ProjectID=? AND ReleaseID<? ORDER BY ReleaseID DESC LIMIT 1", objReleaseInfo.ProjectID, objReleaseInfo.ReleaseID) as string;

        public DataTable GetServDeploymentSettingsList(int ServerID, int EnvironmentID) =>
            Select("ServerSetting", "ServerID=? AND EnvironmentID=?", ServerID, EnvironmentID);

        public ServerSettingInfo DeleteServDeploymentSettingDetails(ServerSettingInfo servSettingInfo) => Delete(servSettingInfo);

        public ServerSettingInfo GetDeploymentSettings(ServerSettingInfo objServerSettingInfo) => Get(objServerSettingInfo);

        public ServerSettingInfo SaveDeploymentSettingDetails(ServerSettingInfo servSettingInfo) => Save(servSettingInfo);

        /// <summary>
        /// Returns each distinct app pool name used on some server but not on the given ServerID.
        /// </summary>
        public DataTable GetAppPoolsNotInCurrentServer(ServerSettingInfo objServerSettingresInfo) => Query("ServerSetting",
            "SELECT DISTINCT AppPoolName FROM ServerSetting WHERE AppPoolName NOT IN (SELECT AppPoolName FROM ServerSetting WHERE ServerID=?)",
            objServerSettingresInfo.ServerID);

        public EmailDetailsInfo GetEmailSettingDetails(EmailDetailsInfo objEmailInfo) => Get(objEmailInfo);

        public EmailDetailsInfo SaveEmailSettingDetails(EmailDetailsInfo emailDetailsInfo) => Save(emailDetailsInfo);

        public int LogMailMessageInfoDetails(string emailMessageAsString, string bodyData) => Insert("MailLog", emailMessageAsString, bodyData);

        public DataSet GetTreeViewData() => All("Project", "Release", "Environment", "Server");

        public DataSet GetServersAndReleasesList() => All("Server", "Release");

        public DataTable GetReleaseAppliedStatus(ReleaseInfo objReleaseInfo) => Select("ReleaseAppliedLog", "ReleaseID=?", objReleaseInfo.ReleaseID);

        public DataTable GetWindowsProjectDetails(WindowsProjectInfo windowsProjectInfo) => OfProject("Project", windowsProjectInfo);

        public DataSet GetWindowsProjectReleaseDetails(WindowsProjectInfo windowsProjectInfo) => Tables(OfProject("Release", windowsProjectInfo));

        public DataTable GetWindowsProjectReleaseToDeployDetails(WindowsProjectInfo windowsProjectInfo) => Select("Release", "ReleaseID=?", windowsProjectInfo.ReleaseID);

        /// <summary>
        /// Joins Release with ServerSetting, so each row carries the columns of both the chosen
        /// release and the matching server setting.
        /// </summary>
        public DataTable GetWindowsProjectReleaseAndDeploySettings(WindowsProjectInfo windowsProjectInfo) => Query("Release",
            "SELECT * FROM Release, ServerSetting WHERE ReleaseID=? AND ServerID=? AND EnvironmentID=?",
            windowsProjectInfo.ReleaseID, windowsProjectInfo.ServerID, windowsProjectInfo.EnvironmentID);

        public WindowsProjectInfo InsertReleaseAppliedStatusintoLogtable(WindowsProjectInfo windowsProjectInfo)
        {
            windowsProjectInfo.LogID = Insert("ReleaseAppliedLog", windowsProjectInfo.ReleaseID, windowsProjectInfo.EnvironmentID,
                windowsProjectInfo.ServerID, windowsProjectInfo.Status);
            return windowsProjectInfo;
        }

        public DataSet GetWindowsSupportRules(WindowsProjectInfo windowsProjectInfo) => Tables(OfProject("SupportRule", windowsProjectInfo));

        public DataSet GetWindowsDeploymentSystemSettings(WindowsProjectInfo windowsProjectInfo) => Tables(OfProject("SystemSetting", windowsProjectInfo));

        /// <summary>
        /// Returns the project's settings whose SettingName matches a RuleName in SupportRule for
        /// the same project.
        /// </summary>
        public DataTable GetWindowsSupportRulesSystemSettings(WindowsProjectInfo windowsProjectInfo) => Select("SystemSetting",
            "ProjectID=? AND SettingName IN (SELECT RuleName FROM SupportRule WHERE ProjectID=SystemSetting.ProjectID)", windowsProjectInfo.ProjectID);

        /// <summary>
        /// Because Insert uses INSERT OR REPLACE, a setting that conflicts on a unique key
        /// overwrites the old row instead of adding another.
        /// </summary>
        public WindowsProjectInfo DbSystemTableInsertUpdate(WindowsProjectInfo objWindowsProj)
        {
            Insert("SystemSetting", objWindowsProj.ProjectID, objWindowsProj.SettingName, objWindowsProj.SettingValue);
            return objWindowsProj;
        }

        public DataTable GetWindowsPrechecks(WindowsProjectInfo windowsProjectInfo) => OfProject("Precheck", windowsProjectInfo);

        public DataTable GetWindowsRefreshLibraries(WindowsProjectInfo objWindowsProj) => OfProject("RefreshLibrary", objWindowsProj);

        public DataTable GetRefreshLibEnvDetails(WindowsProjectInfo objWindowsProj) =>
            Select("RefreshLibrary", "ProjectID=? AND EnvironmentID=?", objWindowsProj.ProjectID, objWindowsProj.EnvironmentID);

        public void SaveAssembly(string intAssemblyId, byte[] bytesCustomEntity, string strCsCode) =>
            Insert("EntityAssembly", int.Parse(intAssemblyId), bytesCustomEntity, strCsCode);

        public void SaveEntityClass(string strXml) => Insert("EntityClass", strXml);

        public DataSet GetEntityData() => All("EntityClass", "EntityAssembly");

        public XElement GetSystemDataSource() => new XElement("SystemDataSource", TableNames().Select(t => new XElement("Table", new XAttribute("Name", t))));

        /// <summary>
        /// Only names that are real tables get queried, and Intersect also drops repeats, so
        /// unknown or duplicate entries in the XML are ignored.
        /// </summary>
        public DataSet GetSystemData(XElement xeSystemSource) =>
            All(xeSystemSource.Elements("Table").Select(t => (string)t.Attribute("Name")).Intersect(TableNames()).ToArray());

        public DataTable GetPSspecificChangesFromBaseline(string IMPLName) => Select("BaselineChange", "IMPLName=?", IMPLName);

        public DataTable GetBaselineScriptLogDetails(string baselineVersionName) =>
            Select("BaselineScriptLog", "BaselineVersionName=?", baselineVersionName);
    }
}
