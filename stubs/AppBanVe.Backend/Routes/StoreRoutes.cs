// Backend stand-in for the railway's servers: Store routes (to be filled in).
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class StoreRoutes
{
    public static void Map(WebApplication app, State s) { }
}
