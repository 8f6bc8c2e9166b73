/*
 * Downloads files over HTTP into external storage and reports the outcome only through two events,
 * because each download method starts an asynchronous WebClient transfer and returns at once.
 * Progress events carry the file name with percent and byte counts. The completion event carries a
 * success flag, a path and a name. Synchronous failures inside the try blocks, such as a malformed
 * URL rejected by the Uri constructor, become a failed completion event instead of an exception.
 */
using System;
using System.IO;
using System.Net;
using Android.OS;
using Infra.Common.Form.Services;
using Environment = Android.OS.Environment;

namespace Infra.Common.Droid.Services
{
	public class AndroidDownloader : IDownloader
	{
		public event EventHandler<FileDownloadEventArgs> OnFileDownloaded;
		public event EventHandler<FileDownloadProgressEventArgs> OnFileDownloadedProgress;

		/// <summary>
		/// Saves to folder/filename under the external storage root. The folder is created before
		/// the try, so a failure there reaches the caller as an exception rather than as an event.
		/// </summary>
		public void DownloadFile(string url,string folder, string filename)
		{
			var documentsPath = Environment.ExternalStorageDirectory.AbsolutePath;
			documentsPath = System.IO.Path.Combine(documentsPath, folder);
			Directory.CreateDirectory(documentsPath);
			try
			{
				WebClient webClient = new WebClient();
				string pathToNewFile = Path.Combine(documentsPath, filename);
				webClient.DownloadProgressChanged += (s, e) => {
					OnFileDownloadedProgress?.Invoke(this, new FileDownloadProgressEventArgs(filename, e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive));
				};
				// Reports failure with a null path and name, or success with the full saved path
				// and the given file name.
				webClient.DownloadFileCompleted += (s, e) => {
					if(e.Error != null)
					{
						OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, null, null));
					}else{
						OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(true, pathToNewFile, filename));
					}
				};
				webClient.DownloadFileAsync(new Uri(url), pathToNewFile);

			}
			catch (Exception)
			{
				OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, null, null));
			}
		}

		/// <summary>
		/// Saves the image in a subfolder of the camera (DCIM) folder, under a .jpg name built from
		/// the current local time.
		/// </summary>
		public void DownloadImageToAlbum(string url)
		{
			var documentsPath = Environment.GetExternalStoragePublicDirectory(Environment
													.DirectoryDcim).AbsolutePath + "/uFleet";
			string filename="img_"+DateTime.Now.ToString("ddMMyyyhhmmss") + ".jpg";
			try
			{
				Directory.CreateDirectory(documentsPath);
				WebClient webClient = new WebClient();
				string pathToNewFile = Path.Combine(documentsPath, filename);
				webClient.DownloadProgressChanged += (s, e) => {
					OnFileDownloadedProgress?.Invoke(this, new FileDownloadProgressEventArgs(filename, e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive));
				};
				webClient.DownloadFileCompleted += (s, e) => {
					if(e.Error != null)
					{
						OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, null, null));
					}else{
						OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(true, pathToNewFile, filename));
					}
				};
				webClient.DownloadFileAsync(new Uri(url), pathToNewFile);

			}
			catch (Exception)
			{
				OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, null, null));
			}
		}

		/// <summary>
		/// Returns true only when fileName.pdf exists in the Downloads folder of external storage
		/// and is not empty. A missing or zero-length file, or any exception, gives false. The
		/// folder is created on the way if it is absent.
		/// </summary>
		[Obsolete]
		public bool CheckExistsFilePDF(string fileName)
		{	
			string pathToNewFile;
			try
			{
				var documents = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
				pathToNewFile = Path.Combine(documents, fileName + ".pdf");

				Java.IO.File file = new Java.IO.File(documents);
				file.Mkdir();

				if (!File.Exists(pathToNewFile)){
					return false;
				}else {
					var fileInfo = new FileInfo(pathToNewFile);
					if (fileInfo != null)
					{
						if (fileInfo.Length == 0){
							return false;
						}

						return true;

					}
					else
					{
						return false;
					}
				}
				
			}
			catch(Exception e) {
				System.Console.WriteLine("ERROR: "+e.Message+e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Downloads a ticket PDF as ticketId.pdf into the public Downloads folder. Without
		/// write-storage permission it requests it with request code 1 and immediately reports
		/// failure, so the caller has to call again once the user has granted it.
		/// </summary>
		[Obsolete]
		public void DownloadFileToAlbum(string url,string ticketId)
		{
			if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(global::Xamarin.Forms.Forms.Context, 
									   Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
			{
								
				Android.Support.V4.App.ActivityCompat.RequestPermissions((Android.App.Activity)global::Xamarin.Forms.Forms.Context,
													   new string[] { Android.Manifest.Permission.WriteExternalStorage }, 1);
				OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, null, null));
				return ;
			}
			var documentsPath = Environment.GetExternalStoragePublicDirectory(Environment
													.DirectoryDownloads).AbsolutePath;
			string filename= ticketId+".pdf";
			try
			{
				WebClient webClient = new WebClient();
				webClient.Headers["User-Agent"] = "Mozilla/5.0 (Windows; U; MSIE 9.0; Windows NT 9.0; en-US)";
				string pathToNewFile = Path.Combine(documentsPath, filename);
				webClient.DownloadProgressChanged += (s, e) => {
					OnFileDownloadedProgress?.Invoke(this, new FileDownloadProgressEventArgs(filename, e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive));
				};
				webClient.DownloadFileCompleted += (s, e) => {
					if(e.Error != null)
					{
						// Unlike the other methods, a failure here puts the error message in the
						// path slot, and success puts ticketId in the name slot.
						OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, e.Error.Message, null));
					}else{
						OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(true, pathToNewFile, ticketId));
					}
				};
				webClient.DownloadFileAsync(new Uri(url), pathToNewFile);

			}
			catch (Exception)
			{
				OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, null, null));
			}
		}
	}
}
