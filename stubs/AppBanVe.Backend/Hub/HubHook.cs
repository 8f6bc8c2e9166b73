// Backend stand-in for the railway's servers: joins the ticket hub stand-in to the booking routes,
// so that a seat held, released or sold is pushed to the clients watching its coach.
using System.Threading;
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static partial class BackendServer
{
    static int hooked;

    static partial void MapHub(WebApplication app, State state)
    {
        app.MapTicketHub();
        if (Interlocked.Exchange(ref hooked, 1) == 0)
            SeatEvents.SeatChanged += (group, payload) => TicketHub.Push(group, payload);
    }
}
