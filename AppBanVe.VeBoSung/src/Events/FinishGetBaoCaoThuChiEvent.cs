/*
 * Published by GetBaoCaoThuChiAsync with either the report data or an error BackGrndMsg.
 */
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.VeBoSung.Events
{
    public class FinishGetBaoCaoThuChiEvent : PubSubEvent<BackGrndMsg>
    {
    }
}
