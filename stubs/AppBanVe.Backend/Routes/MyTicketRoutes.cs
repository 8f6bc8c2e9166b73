// Backend stand-in for the railway's servers: MyTicket routes (to be filled in).
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class MyTicketRoutes
{
    public static void Map(WebApplication app, State s) { }
}
