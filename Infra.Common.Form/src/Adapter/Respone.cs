/*
 * Carries two settable string properties, error and error_description, and has no logic.
 */
namespace Infra.Common.Adapter
{
    public class Respone
    {
        public string error { get; set; }
        public string error_description { get; set; }
    }
}
