using System;
using Android.App;
using Android.Content;

namespace Infra.PhotoCamera.Droid
{
    /// <summary>
    /// One Activity.OnActivityResult call: the request code the starter chose, the result and the
    /// returned intent (null when the other activity returned none).
    /// </summary>
    public class ActivityResultEventArgument : EventArgs
    {
        public int RequestCode { get; set; }
        public Result ResultCode { get; set; }
        public Intent Data { get; set; }
    }
}
