// Backend stand-in for the railway's servers: Report routes (to be filled in).
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class ReportRoutes
{
    public static void Map(WebApplication app, State s) { }
}
