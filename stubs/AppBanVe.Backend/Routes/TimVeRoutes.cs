// Backend stand-in for the railway's servers: TimVe routes (to be filled in).
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class TimVeRoutes
{
    public static void Map(WebApplication app, State s) { }
}
