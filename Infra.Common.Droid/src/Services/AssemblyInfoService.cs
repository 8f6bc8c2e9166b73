/*
 * Android-side app and device information plus a few system actions: package version data,
 * foreground state, store and settings launches, runtime permission prompts and output file paths.
 * IsLatestVersion scrapes the Play Store page for the published version, stores both versions and
 * an update link in Helpers.Settings, and compares them through standarlizeVersion. The two
 * permission methods turn Android's callback-based permission result into a Task. Each waits for a
 * MessagingCenter message keyed by the same number it uses as the request code.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Net;
using System.Net.Http;
using System;
using System.Linq;
using Xamarin.Forms;
using Infra.Common.Services;
using Application = Android.App.Application;

namespace Infra.Common.Droid.Services
{
    public class AssemblyInfoService : IAssemblyInfoService
    {
        private const string APP_STORE_CURRENT_VERSION = "Current Version";

        public AssemblyInfoService()
        {
        }

        public string GetAssemblyVersion()
        {
            PackageInfo info = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0);
            return info.VersionName;
        }

        public string GetAppName()
        {
            return Application.Context.PackageName;
        }

        [Obsolete]
        public String GetAssemblyBuild()
        {
            PackageInfo info = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0);
            return info.VersionCode.ToString();
        }

        /// <summary>
        /// Any importance other than Foreground, such as a visible or service state, counts as
        /// background.
        /// </summary>
        public bool isApplicationInTheBackground()
        {
            ActivityManager.RunningAppProcessInfo myProcess = new ActivityManager.RunningAppProcessInfo();
            ActivityManager.GetMyMemoryState(myProcess); 
            return myProcess.Importance != Importance.Foreground;
        }

        /// <summary>
        /// Opens the URL in whatever app handles it. If no app can handle it, the call does
        /// nothing.
        /// </summary>
        public void OpenAppStore(string url)
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                intent.SetFlags(ActivityFlags.ClearTop);
                intent.SetFlags(ActivityFlags.NoAnimation);
                intent.SetFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                //oops! No app to run this intent
            }
        }

        /// <summary>
        /// Blocks the calling thread on the HTTP request and the body read. Returns true when the
        /// store's major.minor version is newer than the installed one. Any exception, including a
        /// network failure or an unexpected page layout, returns false.
        /// </summary>
        public bool IsLatestVersion()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var request = client.GetAsync($"https://play.google.com/store/apps/details?hl=en_CA&id={GetAppName()}");
                    request.GetAwaiter();
                    var raw = request.Result;
                    var content = raw.Content.ReadAsStringAsync();
                    content.GetAwaiter();
                    var result = content.Result;
                    var doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(result);
                    // Finds the element whose inner HTML is exactly the label text, then reads the
                    // version from the first grandchild of its next sibling. If the label is not
                    // found, AppStoreVersion keeps whatever value was stored before.
                    var currentValueNode = doc.DocumentNode.Descendants().FirstOrDefault(x => x.InnerHtml == APP_STORE_CURRENT_VERSION);
                    if (currentValueNode != null)
                    {
                        Helpers.Settings.AppStoreVersion = currentValueNode.NextSibling.ChildNodes[0].ChildNodes[0].InnerHtml;
                    }
                }
                Helpers.Settings.CurrentVersion = GetAssemblyVersion();
                // A newer store version in any of the first three parts only stores the market
                // link. Example: store 1.2.10 against installed 1.2.9 compares 001002010 with
                // 001002009, so the link is set.
                if (Helpers.Settings.AppStoreVersion != null && standarlizeVersion(Helpers.Settings.AppStoreVersion, 3).CompareTo(standarlizeVersion(Helpers.Settings.CurrentVersion, 3)) > 0)
                    Helpers.Settings.UpdateVersionURL = "market://details?id=" + GetAppName();

                // Only a difference in the first two parts returns true. Example: 1.2.10 against
                // 1.2.9 gives equal 001002 strings and returns false, while 1.3.0 against 1.2.9
                // gives 001003 over 001002 and returns true.
                if (Helpers.Settings.AppStoreVersion != null && standarlizeVersion(Helpers.Settings.AppStoreVersion, 2).CompareTo(standarlizeVersion(Helpers.Settings.CurrentVersion, 2)) > 0)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Turns a dotted version into a fixed-width digit string so that, for numeric parts,
        /// string comparison follows numeric order. Each of the first maxnumber parts becomes
        /// exactly three characters, left-padded with zeros. Missing parts become 000, and longer
        /// parts keep only their last three characters. Example with maxnumber 3: 1.2 gives
        /// 001002000, and 1.2345 gives 001345000.
        /// </summary>
        private string standarlizeVersion(string version, int maxnumber)
        {
            string ret = "";
            string[] numberconstruct = version.Split(".", StringSplitOptions.None);

            for (int i = 0; i < maxnumber; i++)
            {
                if (i < numberconstruct.Length)
                    ret = ret + numberconstruct[i].PadLeft(3, '0').Substring(numberconstruct[i].PadLeft(3, '0').Length - 3, 3);
                else
                    ret = ret + "000";
            }
            return ret;

        }

        public string GetDeviceID()
        {
            return Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;
        }
        public void OpenAppSettings()
        {
            var intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
            intent.AddFlags(ActivityFlags.NewTask);
            var uri = Android.Net.Uri.FromParts("package", Application.Context.PackageName, null);
            intent.SetData(uri);
            Application.Context.StartActivity(intent);
        }

        public string GetOsVersion()
        {
            return Plugin.DeviceInfo.CrossDeviceInfo.Current.Version;
        }

        /// <summary>
        /// On API 23 and later it asks for read-storage access only when that access is currently
        /// denied. Earlier versions grant it at install, so true is returned directly. The task
        /// completes when a message with key 100002 carrying the Permission[] result arrives. The
        /// first entry decides the answer, and the handler unsubscribes itself so a later request
        /// can subscribe again.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckAndRequestStoragePermission()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                if (Initializer.CurrentContext.CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) == Permission.Denied)
                {
                    var tsk = new System.Threading.Tasks.TaskCompletionSource<bool>();
                    MessagingCenter.Subscribe<object, Permission[]>(this, "100002", (sender, permission) =>
                    {
                        if (permission[0] == Permission.Granted)
                        {
                            tsk.SetResult(true);
                        }
                        else
                        {
                            tsk.SetResult(false);
                        }

                        MessagingCenter.Unsubscribe<object, Permission[]>(this, "100002");
                    });

                    Initializer.CurrentContext.RequestPermissions(new string[] { Android.Manifest.Permission.ReadExternalStorage }, 100002);
                    return await tsk.Task;
                }
                else
                    return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Same flow as the storage check, for the camera, keyed by 100003.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckAndRequestCameraPermission()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                if (Initializer.CurrentContext.CheckSelfPermission(Android.Manifest.Permission.Camera) == Permission.Denied)
                {
                    var tsk = new System.Threading.Tasks.TaskCompletionSource<bool>();
                    MessagingCenter.Subscribe<object, Permission[]>(this, "100003", (sender, permission) =>
                    {
                        if (permission[0] == Permission.Granted)
                        {
                            tsk.SetResult(true);
                        }
                        else
                        {
                            tsk.SetResult(false);
                        }

                        MessagingCenter.Unsubscribe<object, Permission[]>(this, "100003");
                    });

                    Initializer.CurrentContext.RequestPermissions(new string[] { Android.Manifest.Permission.Camera }, 100003);
                    return await tsk.Task;
                }
                else
                    return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Builds IMG_&lt;index&gt;&lt;unix ms&gt;.&lt;ext&gt; under the given path below external
        /// storage, creating the folder first. An index of 0 is left out, and an empty ext gives
        /// .jpg. Example: index 5 at time 1234 ms gives IMG_51234.jpg.
        /// </summary>
        public string GetOutputPath(string path, string ext, long index = 0)
        {
           

		    path = System.IO.Path.Combine((string) Android.OS.Environment.ExternalStorageDirectory, path); 
		    string name = null;
		    System.IO.Directory.CreateDirectory(path);
            long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string strIndex = index == 0 ? String.Empty : String.Format("{0}", index);
            strIndex = strIndex + Math.Abs(time).ToString();
		    if (String.IsNullOrWhiteSpace(ext))
		    {
			name = "IMG_" + strIndex + ".jpg";
		    }
		    else
		    {
			name = "IMG_" + strIndex +  "." + ext;
		    }
		    return GetUniquePath(path, name);
        }

        /// <summary>
        /// Appends _1, _2 and so on to the base name until no file with that name exists in path.
        /// Example: if IMG_1.jpg and IMG_1_1.jpg both exist, the result ends in IMG_1_2.jpg. A name
        /// without an extension gets .jpg.
        /// </summary>
        public string GetUniquePath(string path, string name)
        {
            string ext = System.IO.Path.GetExtension(name);
            if (ext == String.Empty)
                ext = ".jpg";
            name = System.IO.Path.GetFileNameWithoutExtension(name);

            string nname = name + ext;
            int i = 1;
            while (System.IO.File.Exists(System.IO.Path.Combine(path, nname)))
                nname = name + "_" + (i++) + ext;

            return System.IO.Path.Combine(path, nname);
        }
    }
}
