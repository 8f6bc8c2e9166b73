/*
 * Declares debug and error log writes, each taking a tag and a message.
 */
namespace Infra.Common.Services
{
    public interface IMyLogger
    {
        void WriteDebugLog(string tag, string msg);
        void WriteErrorLog(string tag, string msg);
    }
}
