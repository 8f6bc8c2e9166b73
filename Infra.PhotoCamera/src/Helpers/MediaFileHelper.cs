/*
 * Builds file paths that won't overwrite existing files. GetOutputPath creates a folder under the
 * user's documents and makes up a timestamped .jpg name when none is given. GetUniquePath then
 * appends _1, _2, ... until the name is free.
 */
using System;
using System.IO;

namespace Infra.PhotoCamera.Helpers
{
    public static class MediaFileHelper
    {
        public static string GetUniquePath(string path, string name)
        {
            string ext = Path.GetExtension(name);
            if (ext == String.Empty)
                ext = ".jpg";

            name = Path.GetFileNameWithoutExtension(name);

            string newname = name + ext;
            int i = 1;
            // Example: for photo.png, with photo.png and photo_1.png already present, the loop
            // returns photo_2.png. The post-increment makes the first suffix tried _1.
            while (File.Exists(Path.Combine(path, newname)))
                newname = name + "_" + (i++) + ext;

            return Path.Combine(path, newname);
        }

        public static string GetOutputPath(string path, string name)
        {
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), path);
            Directory.CreateDirectory(path);

            if (string.IsNullOrWhiteSpace(name))
            {
                string timestamp = DateTime.Now.ToString("yyyMMdd_HHmmss");
                name = "IMG_" + timestamp + ".jpg";
            }

            return Path.Combine(path, GetUniquePath(path, name));
        }
    }
}
