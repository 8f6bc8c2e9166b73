using System;
using Android.Content;

namespace Infra.FirebaseNotification.Droid
{
    /// <summary>
    /// The activity that hands its launch intent and later intents (a tapped notification) to the
    /// notification side.
    /// </summary>
    public interface INotifyActivity
    {
        event EventHandler<Intent> OnNewIntentEvent;
    }
}
