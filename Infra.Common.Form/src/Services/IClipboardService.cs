/*
 * Declares a single operation that copies the given text to the clipboard.
 */
namespace Infra.Common.Services
{
    public interface IClipboardService
    {
        void CopyToClipboard(string text);
    }
}
