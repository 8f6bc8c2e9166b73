/*
 * Holds one process-wide static string field, empty until assigned.
 */
namespace Infra.Common.Runtime
{
    public class Global
    {
        public Global()
        {
        }

        public static string IsRenewTocken = "";
    }
}
