/*
 * Platform hook that opens a HEIC image at a path as a readable stream.
 */
using System.IO;

namespace Infra.PhotoCamera.Services
{
    public interface IHEIC2JPEGConverter
    {
        Stream getStream(string Path);
    }
}
