/*
 * Prism pub-sub events: most carry a BackGrndMsg when a background job ends (bookings, payment
 * method, PDF downloads, ticket returns), and one asks for the my-ticket tab.
 */
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.Common.Events
{
    /// <summary>
    /// Asks for the logout clean-up; true also closes the app.
    /// </summary>
    public class DoLogout : PubSubEvent<bool> { }
    /// <summary>
    /// These classes have no members of their own, because Prism tells events apart by their type.
    /// Renaming, merging or reusing one of them changes which subscribers get a message.
    /// </summary>
    public class GoToMyTicketTabEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishChangePassWordEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishInformNewDeviceEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishGetBookingCacheEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishGetBookingsEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishGetBookingStatusEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishUpdatePaymentMethodEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishCheckAdultTicketEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishDownLoadPDFEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishDownLoadPDFAllEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishOpenPDFEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishGetBookingTraVeEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishTaoYeuCauTraVeEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishConfirmRequestTraVeEvent : PubSubEvent<BackGrndMsg> { }
}
