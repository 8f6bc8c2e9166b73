// Backend stand-in for the railway's servers: Web routes (to be filled in).
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class WebRoutes
{
    public static void Map(WebApplication app, State s) { }
}
