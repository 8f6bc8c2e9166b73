// Stand-in for the maker's Infra.Files library (Infra.Files.Types): our own small replacement, written
// from the app's use.
namespace Infra.Files.Types
{
    /// <summary>The file server's state; uploads go ahead only when Installed and not in Maintenance.</summary>
    public class ServerStatus
    {
        public bool Installed { get; set; }
        public bool Maintenance { get; set; }
    }

    /// <summary>The link of a stored file.</summary>
    public class PublicShare
    {
        public string Url { get; set; }
    }
}
