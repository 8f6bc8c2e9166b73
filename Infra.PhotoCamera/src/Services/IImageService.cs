/*
 * Platform hook that produces a resized image stream from source data and its path.
 */
using System.IO;
using Infra.PhotoCamera.Models;

namespace Infra.PhotoCamera.Services
{
    public interface IImageService 
    {
        Stream ResizeImage(Stream imageData, string path);
    }
}
