/*
 * Declares one asynchronous capture whose awaited result is a string.
 */
using System.Threading.Tasks;

namespace Infra.Common.Form.Services
{
    public interface IScreenshotService
    {
        Task<string> Capture();
    }
}
