/*
 * Declares Prism pub/sub event types, each carrying a BackGrndMsg, which the ticket search service
 * publishes when its background requests finish.
 */
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.TimVe.Events
{
    public class FinishTimKiemTauEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishTimKiemChoByToaXeEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishNhaVeListEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishXinVeEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishNhaVeEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishGetBangGiaVeByTauIdEvent : PubSubEvent<BackGrndMsg> { }
}
