// Backend stand-in for the railway's servers: computes train runs for any date from the data file's schedule,
// the segments between two stations, coaches, seats and fares. Ids are derived, so they decode back:
//   run (DMTauVatLyId) = (10 + train index) * 100000 + days since 2020-01-01 (always 7 digits)
//   segment (DMTauId)  = run * 100 + from-stop * 10 + to-stop
//   coach (DMToaVLId)  = coach number 1..n; seat (DMChoVLId) = coach * 1000 + seat (+500 for extra seats)
//   TicketId           = (train index + 1, days, coach, seat) in 10 digits, the length the app's ticket entries take
namespace AppBanVe.Backend;

public record Seat(int RunId, int ToaNo, int Index)
{
    public int ChoId => ToaNo * 1000 + Index;
    public long TicketId => ((RunId / 100000 - 9) * 10000L + RunId % 100000) * 100000L + ChoId;
    public bool IsExtra => Index > 500;
    public short ChoSo => (short)(IsExtra ? Index - 500 : Index);
}

public class Segment
{
    public TrainSchedule Train;
    public int TrainIndex, From, To, RunId;
    public DateTime OriginDate, NgayXP, NgayDi, NgayDen;
    public Station GaDi, GaDen;
    public int DMTauId => RunId * 100 + From * 10 + To;
    public int Ngay => (NgayDi.Date - OriginDate).Days;
    public int Km => Math.Abs(GaDen.Km - GaDi.Km);
}

public static class Trains
{
    static readonly DateTime Epoch = new(2020, 1, 1);
    public static int RunId(int trainIndex, DateTime originDate) => (10 + trainIndex) * 100000 + (originDate.Date - Epoch).Days;

    public static Seat SeatOf(long ticketId)
    {
        var run = (int)(ticketId / 1000000000 + 9) * 100000 + (int)(ticketId / 100000 % 10000);
        var cho = (int)(ticketId % 100000);
        return new Seat(run, cho / 1000, cho % 1000);
    }

    static Segment Make(State S, int trainIndex, DateTime originDate, int from, int to)
    {
        var t = S.Data.Trains[trainIndex];
        var xp = originDate.Date + t.GioXP;
        return new Segment
        {
            Train = t, TrainIndex = trainIndex, From = from, To = to, RunId = RunId(trainIndex, originDate), OriginDate = originDate.Date,
            NgayXP = xp, NgayDi = xp.AddMinutes(t.Stops[from].Phut), NgayDen = xp.AddMinutes(t.Stops[to].Phut),
            GaDi = S.Station(t.Stops[from].MaGa), GaDen = S.Station(t.Stops[to].MaGa),
        };
    }

    /// <summary>Every train stopping at gaDi then gaDen whose departure from gaDi falls on the given date.</summary>
    public static List<Segment> Search(State S, string gaDi, string gaDen, DateTime date)
    {
        var list = new List<Segment>();
        for (int i = 0; i < S.Data.Trains.Count; i++)
        {
            var stops = S.Data.Trains[i].Stops;
            int from = stops.FindIndex(x => string.Equals(x.MaGa, gaDi, StringComparison.OrdinalIgnoreCase));
            int to = stops.FindIndex(x => string.Equals(x.MaGa, gaDen, StringComparison.OrdinalIgnoreCase));
            if (from < 0 || to <= from) continue;
            for (int back = 0; back <= 3; back++)
            {
                var seg = Make(S, i, date.Date.AddDays(-back), from, to);
                if (seg.NgayDi.Date == date.Date) list.Add(seg);
            }
        }
        return list.OrderBy(x => x.NgayDi).ToList();
    }

    public static Segment Segment(State S, int dmTauId)
    {
        int run = dmTauId / 100, from = dmTauId / 10 % 10, to = dmTauId % 10, idx = run / 100000 - 10;
        if (idx < 0 || idx >= S.Data.Trains.Count || to <= from || to >= S.Data.Trains[idx].Stops.Count) return null;
        return Make(S, idx, Epoch.AddDays(run % 100000), from, to);
    }

    /// <summary>The whole run (origin to terminus) of a physical train.</summary>
    public static Segment Run(State S, int runId)
    {
        int idx = runId / 100000 - 10;
        if (idx < 0 || idx >= S.Data.Trains.Count) return null;
        return Make(S, idx, Epoch.AddDays(runId % 100000), 0, S.Data.Trains[idx].Stops.Count - 1);
    }

    public static CoachType Coach(State S, Segment seg, int toaNo) =>
        toaNo >= 1 && toaNo <= seg.Train.Toa.Count ? S.Data.CoachTypes.FirstOrDefault(c => c.ToaXe == seg.Train.Toa[toaNo - 1]) : null;

    /// <summary>Seat type by position: berths of a compartment go two per tier (1-2 lower, 3-4 upper...).</summary>
    public static string SeatTypeOf(CoachType c, Seat seat)
    {
        if (seat.IsExtra) return "GP";
        int k = c.LoaiCho.Count;
        return k == 1 ? c.LoaiCho[0] : c.LoaiCho[(seat.Index - 1) % (2 * k) / 2];
    }

    public static IEnumerable<Seat> Seats(State S, Segment seg, int toaNo)
    {
        var c = Coach(S, seg, toaNo);
        if (c == null) yield break;
        for (int i = 1; i <= c.SoCho; i++) yield return new Seat(seg.RunId, toaNo, i);
        for (int i = 1; i <= c.SoGhePhu; i++) yield return new Seat(seg.RunId, toaNo, 500 + i);
    }

    public static bool SeatExists(State S, Segment seg, Seat seat)
    {
        var c = Coach(S, seg, seat.ToaNo);
        return c != null && seat.RunId == seg.RunId && (seat.IsExtra ? seat.ChoSo <= c.SoGhePhu : seat.Index >= 1 && seat.Index <= c.SoCho);
    }

    /// <summary>Fare in thousand VND for a seat type over the segment's distance.</summary>
    public static int Fare(State S, Segment seg, string loaiCho)
    {
        var t = S.SeatType(loaiCho);
        return t == null ? 0 : Math.Max(20, (int)Math.Round(seg.Km * t.GiaKm / 1000.0));
    }

    public static string Duration(TimeSpan d) => $"{(int)d.TotalHours} giờ {d.Minutes:00} phút";
}
