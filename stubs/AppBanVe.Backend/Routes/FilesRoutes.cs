// Backend stand-in for the railway's servers: Files routes (to be filled in).
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class FilesRoutes
{
    public static void Map(WebApplication app, State s) { }
}
