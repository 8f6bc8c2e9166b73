// Backend stand-in for the railway's servers: the hook through which seat holds and releases reach the ticket hub.
// The hub (Hub/TicketHub.cs, under /msg/) subscribes to SeatChanged and pushes "UpdateStatusFromServer" with the
// payload to the group the client joined with JoinGroupTauCount(DMTauVatLyId + DMToaVLId as text).
namespace AppBanVe.Backend;

/// <summary>What the client's UpdateStatusFromServer reads (ChiTietTauPageViewModel: ClientTicketStatus).</summary>
public class ClientTicketStatus
{
    public int DMTauVLId { get; set; }
    public int DMToaVLId { get; set; }
    public int DMChoVLId { get; set; }
    public long TicketId { get; set; }
    public short Status { get; set; }
    public int Duration { get; set; }
}

public static class SeatEvents
{
    // Seat status codes (the app's SeatStatus): held by this booking, sold, held by someone else, free, not for sale.
    public const short DangGiu = 0, DaBan = 1, DangXuLy = 2, Empty = 3, Disable = 4;

    /// <summary>Raised after a seat is held (Status DangXuLy with Duration), released or expired (Empty) or sold (DaBan).
    /// First argument: the hub group name, exactly as the client builds it: $"{DMTauVatLyId}{DMToaVLId}".</summary>
    public static event Action<string, ClientTicketStatus> SeatChanged;

    public static string Group(int tauVLId, int toaVLId) => $"{tauVLId}{toaVLId}";

    internal static void Raise(long ticketId, short status, int duration)
    {
        var seat = Trains.SeatOf(ticketId);
        var payload = new ClientTicketStatus { DMTauVLId = seat.RunId, DMToaVLId = seat.ToaNo, DMChoVLId = seat.ChoId, TicketId = ticketId, Status = status, Duration = duration };
        var handlers = SeatChanged;
        if (handlers == null) return;
        var group = Group(payload.DMTauVLId, payload.DMToaVLId);
        foreach (Action<string, ClientTicketStatus> h in handlers.GetInvocationList())
        {
            try { h(group, payload); } catch { /* a failing subscriber must not break a sale */ }
        }
    }
}
