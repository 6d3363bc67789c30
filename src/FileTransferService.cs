/*
 * Stores, returns, checks and deletes files under Folder for the file transfer contract. Every
 * operation goes through Answer, which runs its file action on Folder joined with the requested
 * name and reports the outcome on the response object.
 */
using PELTANIX.VUE.DeploymentManager.Service.Contracts;
using System;
using System.IO;

namespace PELTANIX.VUE.DeploymentManager.Service
{
    public class FileTransferService : IFileTransferService
    {
        public static string Folder = "Files";

        /// <summary>
        /// Sets the response's FileName field to the name when the action returns true and to null
        /// otherwise; an exception instead puts its message in ExceptionMessage, so each response
        /// type needs public fields with those two names.
        /// </summary>
        static T Answer<T>(T answer, string fileName, Func<string, bool> action)
        {
            try { typeof(T).GetField("FileName").SetValue(answer, action(Path.Combine(Folder, fileName)) ? fileName : null); }
            catch (Exception e) { typeof(T).GetField("ExceptionMessage").SetValue(answer, e.Message); }
            return answer;
        }

        public UploadResponse UploadFile(RemoteFileInfo uploadRequest) => Answer(new UploadResponse(), uploadRequest.FileName, path =>
        {
            Directory.CreateDirectory(Folder);
            using (var file = File.Create(path))
                uploadRequest.FileByteStream.CopyTo(file);
            return true;
        });

        public RemoteFileInfo DownloadFile(DownloadRequest downloadRequest)
        {
            var download = new RemoteFileInfo { FileByteStream = new MemoryStream() };
            return Answer(download, downloadRequest.FileName, path => (download.FileByteStream = File.OpenRead(path)) != null);
        }

        public DownloadResponse IsDownloadFileExists(DownloadRequest downloadRequest) =>
            Answer(new DownloadResponse(), downloadRequest.FileName, File.Exists);

        public DeleteResponse DeleteFile(DeleteRequest deleteRequest) => Answer(new DeleteResponse(), deleteRequest.FileName, path =>
        {
            File.Delete(path);
            return true;
        });
    }
}
