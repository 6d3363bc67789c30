/*
 * Defines a streamed file transfer contract for download, existence check, upload and delete. Each
 * operation takes and returns a message contract, so file names and error text travel alongside
 * the file content or in place of it.
 */
using System;
using System.IO;
using System.ServiceModel;

namespace PELTANIX.VUE.DeploymentManager.Service.Contracts
{
    /// <summary>
    /// WCF does not let an operation mix message contracts with plain parameters, so even a single
    /// file name is wrapped in a message contract.
    /// </summary>
    [MessageContract]
    public class DownloadRequest
    {
        [MessageBodyMember]
        public string FileName;
    }
    [MessageContract]
    public class UploadResponse
    {
        [MessageBodyMember]
        public string FileName;

        [MessageBodyMember]
        public string ExceptionMessage;
    }
    [MessageContract]
    public class DownloadResponse
    {
        [MessageBodyMember]
        public string FileName;

        [MessageBodyMember]
        public string ExceptionMessage;
    }
    [MessageContract]
    public class DeleteRequest
    {
        [MessageBodyMember]
        public string FileName;
    }
    [MessageContract]
    public class DeleteResponse
    {
        [MessageBodyMember]
        public string FileName;

        [MessageBodyMember]
        public string ExceptionMessage;
    }
    [MessageContract]
    public class RemoteFileInfo : IDisposable
    {
        /// <summary>
        /// A streamed body must be the only body member, so the name and error text go in headers,
        /// and MustUnderstand makes the receiver fault if it does not process them.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string FileName;
         [MessageHeader(MustUnderstand = true)]
        public string ExceptionMessage;

        [MessageBodyMember(Order = 1)]
        public Stream FileByteStream;

        /// <summary>
        /// Closing and then clearing the stream makes any further call to Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (FileByteStream != null)
            {
                FileByteStream.Close();
                FileByteStream = null;
            }
        }
    }

    [ServiceContract]
    public interface IFileTransferService
    {
        [OperationContract]
        RemoteFileInfo DownloadFile(DownloadRequest downloadRequest);


        [OperationContract]
        DownloadResponse IsDownloadFileExists(DownloadRequest downloadRequest);

        [OperationContract]
        UploadResponse UploadFile(RemoteFileInfo uploadRequest);

        [OperationContract]
        DeleteResponse DeleteFile(DeleteRequest deleteRequest);
    }
}
