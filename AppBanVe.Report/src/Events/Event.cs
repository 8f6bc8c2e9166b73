/*
 * Three Prism PubSubEvent types, each with a BackGrndMsg payload, told apart only by their type.
 */
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.Report.Events
{
    public class FinishGetBaoCaoNhanhEvent : PubSubEvent<BackGrndMsg>
    {
    }
    public class FinishGetBaoCaoChiTietVeBanEvent : PubSubEvent<BackGrndMsg> { }
    public class FinishGetBaoCaoVeBanKhachHangEvent : PubSubEvent<BackGrndMsg> { }
}
