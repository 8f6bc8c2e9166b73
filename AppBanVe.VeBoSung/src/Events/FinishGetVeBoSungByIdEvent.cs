/*
 * Published by GetVeBSByIDAsync with the lookup data or an ERROR message.
 */
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.VeBoSung.Events
{
    public class FinishGetVeBoSungByIDEvent : PubSubEvent<BackGrndMsg>
    {
    }
}
