/*
 * Two EventArgs types carry the outcome and the progress of a file download. Each is filled once
 * through its constructor into public fields.
 */
using System;
namespace Infra.Common.Form.Services
{
    public class FileDownloadEventArgs : EventArgs
    {
        public bool FileSaved;
        public string FileName;
        /// <summary>
        /// The "" default is overwritten by the constructor, so FilePath holds whatever path is
        /// passed, including null.
        /// </summary>
        public string FilePath = "";
        public FileDownloadEventArgs(bool fileSaved, string path, string filename)
        {
            FileSaved = fileSaved;
            FilePath = path;
            FileName = filename;
        }
    }
    public class FileDownloadProgressEventArgs : EventArgs
    {
        public string FileName;
        public int ProgressPercentage;
        public long BytesReceived;
        public long TotalBytesToReceive;
        /// <summary>
        /// The percentage is stored as given; nothing here checks it against BytesReceived and
        /// TotalBytesToReceive.
        /// </summary>
        public FileDownloadProgressEventArgs(string filename, int _ProgressPercentage, long _BytesReceived, long _TotalBytesToReceive)
        {
            FileName = filename;
            ProgressPercentage = _ProgressPercentage;
            BytesReceived = _BytesReceived;
            TotalBytesToReceive = _TotalBytesToReceive;
        }
    }
}
