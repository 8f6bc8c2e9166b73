/*
 * Declares downloads of a url either to a named file in a folder or to an album, two events for
 * finished and progress notices, and a check that a PDF file exists.
 */
using System;

namespace Infra.Common.Form.Services
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder, string fileName);

        event EventHandler<FileDownloadEventArgs> OnFileDownloaded;

        event EventHandler<FileDownloadProgressEventArgs> OnFileDownloadedProgress;

        void DownloadImageToAlbum(string url);

        bool CheckExistsFilePDF(string fileName);

        void DownloadFileToAlbum(string url, string ticketId);
    }
}
