/*
 * Prism pub-sub event types and their payloads for app-wide messages through IEventAggregator.
 * AppEvent carries an AppEventData whose Action is one of its code constants, and
 * ChildBaseViewModel turns those codes into a status banner. BackGrndMsg is the shared payload for
 * the start, keyboard and notification-click events.
 */
using Plugin.Badge.Abstractions;
using Prism.Events;
using System;
namespace Infra.Common.Events
{

    public class StopBusinessEvent : PubSubEvent
    {
        public StopBusinessEvent()
        {
        }
    }
    public class RenewTockenEvent : PubSubEvent<string>
    {
        public const string RenewTocken = "RenewTocken";
        public RenewTockenEvent()
        {
        }
    }
    public class AppEvent : PubSubEvent<AppEventData>
    {
        /// <summary>
        /// Codes 100, 300, 500 and 600 make ChildBaseViewModel show an error banner; 200, 400 and
        /// 900 are recoveries whose effect depends on the code received before them.
        /// </summary>
        public const int NetworkDown = 100;
        public const int NetworkUp = 200;
        public const int ServerDisconnected = 300;
        public const int ServerConnected = 400;
        public const int AccessDeny = 500;

        public const int SystemError = 600;

        public const int ClearError = 900;


    }

    public class AppEventData
    {
        public int Action { get; set; }

        public string Message { get; set; }
    }

    public class ErrorMessageEvent : PubSubEvent<AppEventData>
    {
    }

    public class StartAppEvent : PubSubEvent<BackGrndMsg>
    {
    }


    public class SwitchModeDevEvent : PubSubEvent
    {
    }

    public class BackGrndMsg
    {
        public string Code { get; set; }

        public string Message { get; set; }

        public Object Data { get; set; }

        public string SourceRequest { get; set; }

        /// <summary>
        /// The second argument is stored in Message; every argument except the code may be omitted
        /// and then stays null.
        /// </summary>
        public BackGrndMsg(string _code, string _toppic = null, Object _data = null, string sourceRequest = null)
        {
            SourceRequest = sourceRequest;
            Code = _code;
            Message = _toppic;
            Data = _data;
        }
    }

    public class Finish_Login : PubSubEvent
    {
    }

    public class LoginErrorEvent : PubSubEvent<string>
    {

    }

    public class KeyBoardShowEvent : PubSubEvent<BackGrndMsg>
    {


    }
    public class KeyBoardHideEvent : PubSubEvent<BackGrndMsg>
    {

    }

    /// <summary>
    /// The payload type is chosen by the caller, and each closed type such as
    /// ScrollToBottomEvent&lt;int&gt; is a separate event in the aggregator.
    /// </summary>
    public class ScrollToBottomEvent<T> : PubSubEvent<T>
    {
        public ScrollToBottomEvent()
        {

        }

    }

    public class ScrollTopEvent : PubSubEvent
    {

    }

    public class ScrollToModelEvent<T> : PubSubEvent<T>
    {

    }



    public class NotificationClickEvent : PubSubEvent<BackGrndMsg>
    {
    }

    public class Start_InitApp : PubSubEvent
    {

    }

    public class Start_EndApp : PubSubEvent
    {

    }
}
