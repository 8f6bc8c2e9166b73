/*
 * Opens a saved PDF from the Downloads folder of external storage in any app on the device that
 * can view PDFs. The file is shared through a FileProvider content URI rather than a raw file
 * path.
 */
using System;
using System.IO;
using Android.Content;
using Android.Webkit;
using Infra.Common.Form.Services;
using Android.Support.V4.Content;
namespace Infra.Common.Droid.Services
{
    public class PreviewDocumentsService : IPreviewDocumentsService
    {
        [Obsolete]
        public bool OpenFilePDF(string fileName)
        {
            try
            {
                var documents = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
                var pathToNewFile = Path.Combine(documents, fileName + ".pdf");

                Java.IO.File file = new Java.IO.File(documents);
                file.Mkdir();

                Java.IO.File filePath = new Java.IO.File(file, fileName + ".pdf");

                if (File.Exists(pathToNewFile)){
                    
                    var path = Android.Net.Uri.FromFile(filePath).ToString();

                    string extension = MimeTypeMap.GetFileExtensionFromUrl(path);
                    var mime = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);

                    Intent intent = new Intent(Android.Content.Intent.ActionView);
                    intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset);

                    // The authority is the package name plus .fileprovider, which has to match the
                    // provider declared for the app; otherwise GetUriForFile throws and the method
                    // returns false.
                    var uri = Android.Support.V4.Content.FileProvider.GetUriForFile(Xamarin.Forms.Forms.Context, 
					                                                                  Android.App.Application.Context.PackageName + ".fileprovider", filePath);
                    intent.SetDataAndType(uri, "application/pdf");
                    // Without this grant the receiving app could not read the content URI.
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
					                                                      

                    Xamarin.Forms.Forms.Context.StartActivity(intent);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch(Exception e){
                System.Console.WriteLine("ERROR: "+e.Message+e.StackTrace);
                return false;
            }
           
        }
        public bool OpenListFilePDF(System.Collections.Generic.List<string> fileNames)
        {
            return true;
        }
    }
}
