/*
 * Declares getStream, which returns a Stream for the file at Path.
 */
using System.IO;

namespace Infra.Common.Services
{
    public interface IHEIC2JPEGConverter
    {
        Stream getStream(string Path);
    }
}
