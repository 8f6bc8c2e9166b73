/*
 * Published by InsertVeBoSungAsync with the insert result or an ERROR message.
 */
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.VeBoSung.Events
{
    public class FinishInsertVeBoSungEvent : PubSubEvent<BackGrndMsg>
    {
    }
}
