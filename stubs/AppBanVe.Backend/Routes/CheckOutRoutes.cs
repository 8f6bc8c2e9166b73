// Backend stand-in for the railway's servers: CheckOut routes (to be filled in).
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class CheckOutRoutes
{
    public static void Map(WebApplication app, State s) { }
}
