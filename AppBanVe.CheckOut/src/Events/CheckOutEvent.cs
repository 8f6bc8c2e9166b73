/*
 * Prism events, each carrying a BackGrndMsg, that report background checkout calls finishing.
 */
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.CheckOut.Events
{
    public class FinishSaveBookingEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishCheckBookingEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishGetKhuyenMaiOnlyEvent : PubSubEvent<BackGrndMsg> { }
}
