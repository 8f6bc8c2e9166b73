// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Linux counterparts of Infra.Common.Droid's PreviewDocumentsService (reports the PDF it would open in a viewer)
// and ScreenshotService (writes the shown screen, as text, into Pictures/NewFolder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Infra.Common.Form.Services;

namespace AppBanVe.Host.Services
{
    public class PreviewDocumentsService : IPreviewDocumentsService
    {
        /// <summary>The file last handed to the viewer.</summary>
        public static string LastOpened { get; private set; }

        /// <summary>Opens Download/&lt;name&gt;.pdf; false when it is missing.</summary>
        public bool OpenFilePDF(string fileName)
        {
            var path = Path.Combine(HostStorage.Downloads, fileName + ".pdf");
            if (!File.Exists(path)) return false;
            LastOpened = path;
            HostPlatform.Output?.Invoke("[host] open in a PDF viewer: " + path);
            return true;
        }

        public bool OpenListFilePDF(List<string> fileNames) => true;
    }

    public class ScreenshotService : IScreenshotService
    {
        /// <summary>Returns the path of the file holding the screen as text.</summary>
        public async Task<string> Capture()
        {
            var text = await HostPlatform.Run(() => Screen.Capture().Text);
            var dir = Path.Combine(HostStorage.Pictures, "NewFolder");
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".txt");
            File.WriteAllText(path, text);
            return path;
        }
    }
}
