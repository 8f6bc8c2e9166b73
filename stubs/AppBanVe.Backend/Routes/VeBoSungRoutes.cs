// Backend stand-in for the railway's servers: VeBoSung routes (to be filled in).
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class VeBoSungRoutes
{
    public static void Map(WebApplication app, State s) { }
}
