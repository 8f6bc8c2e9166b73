/*
 * Prism pub-sub event type whose subscribers receive a BackGrndMsg payload.
 */
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.VeBoSung.Events
{
    public class FinishGetLoaiVeBoSungEvent : PubSubEvent<BackGrndMsg>
    {
    }
}
