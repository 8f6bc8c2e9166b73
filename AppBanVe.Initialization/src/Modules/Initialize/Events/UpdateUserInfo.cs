/*
 * Declares the Prism events that carry profile and avatar update results, plus a boolean
 * app-version event.
 */
using Infra.Common.Events;
using Prism.Events;

namespace Modules.Initialize.Events
{
    public class UpdateUserInfo : PubSubEvent<BackGrndMsg>
    {

    }
    public class UpdateUserAvatar : PubSubEvent<BackGrndMsg>
    {

    }
    public class UpdateAppVersionEvent : PubSubEvent<bool>
    {
    }
}
