// Backend stand-in for the railway's servers: starts the loopback program (see BackendServer).
namespace AppBanVe.Backend;

public static class Program
{
    public static void Main(string[] args) => BackendServer.Build(args).Run();
}
