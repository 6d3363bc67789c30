using PELTANIX.VUE.DeploymentManager.Service.Contracts;
using System;
using System.IO;

namespace PELTANIX.VUE.DeploymentManager.Service
{
    public class FileTransferService : IFileTransferService
    {
        public static string Folder = "Files";

        static T Answer<T>(T answer, Func<string> action)
        {
            try { typeof(T).GetField("FileName").SetValue(answer, action()); }
            catch (Exception e) { typeof(T).GetField("ExceptionMessage").SetValue(answer, e.Message); }
            return answer;
        }

        public UploadResponse UploadFile(RemoteFileInfo uploadRequest) => Answer(new UploadResponse(), () =>
        {
            using (var file = File.Create(Path.Combine(Directory.CreateDirectory(Folder).FullName, uploadRequest.FileName)))
                uploadRequest.FileByteStream.CopyTo(file);
            return uploadRequest.FileName;
        });

        public RemoteFileInfo DownloadFile(DownloadRequest downloadRequest)
        {
            var download = new RemoteFileInfo { FileByteStream = new MemoryStream() };
            return Answer(download, () =>
            {
                download.FileByteStream = File.OpenRead(Path.Combine(Folder, downloadRequest.FileName));
                return downloadRequest.FileName;
            });
        }

        public DownloadResponse IsDownloadFileExists(DownloadRequest downloadRequest) =>
            Answer(new DownloadResponse(), () => File.Exists(Path.Combine(Folder, downloadRequest.FileName)) ? downloadRequest.FileName : null);

        public DeleteResponse DeleteFile(DeleteRequest deleteRequest) =>
            Answer(new DeleteResponse(), () => { File.Delete(Path.Combine(Folder, deleteRequest.FileName)); return deleteRequest.FileName; });
    }
}
