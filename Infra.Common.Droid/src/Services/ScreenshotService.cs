/*
 * Captures the current activity's whole window as a PNG, saves it in a subfolder of the public
 * Pictures folder and returns the saved path. Without write-storage permission it requests it and
 * returns null, so the caller has to retry after the user answers.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.IO;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Infra.Common.Form.Services;
using System.Threading.Tasks;
using System.IO;
using Environment = Android.OS.Environment;

namespace Infra.Common.Droid.Services
{
	public class ScreenshotService : IScreenshotService
	{
		Activity _currentActivity;

		public async Task<string> Capture()
		{
			if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(global::Xamarin.Forms.Forms.Context, 
									   Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
			{
								
				Android.Support.V4.App.ActivityCompat.RequestPermissions((Android.App.Activity)global::Xamarin.Forms.Forms.Context,
													   new string[] { Android.Manifest.Permission.WriteExternalStorage }, 1);
				return null;
			}
			_currentActivity = (Android.App.Activity)global::Xamarin.Forms.Forms.Context;
			var view = _currentActivity.Window.DecorView.RootView;

			string filePath = "";

			// The bitmap takes the root view's current size, so the view must already be laid out;
			// a zero width or height makes CreateBitmap throw.
			using (var screenshot = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888))
			{
				var canvas = new Canvas(screenshot);
				view.Draw(canvas);
				using (MemoryStream stream = new MemoryStream())
        		{
        		    // The image is encoded into memory first and then written to the file in one
        		    // call. The file name comes from the current local time.
        		    screenshot.Compress(Bitmap.CompressFormat.Png, 90, stream);
	    				filePath = System.IO.Path.Combine(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures).ToString(), "NewFolder");

				        System.IO.Directory.CreateDirectory(filePath);

				        filePath = System.IO.Path.Combine(filePath, DateTime.Now.ToString("yyyymmddhhmmss") + ".PNG");

				        using (var fileOutputStream = new FileOutputStream(filePath))
				        {
				            // Write contents of stream to the filestream
				            await fileOutputStream.WriteAsync(stream.ToArray());
				        }

				}
			}

			return filePath;
		}
	}
}
