using System;

namespace Infra.PhotoCamera.Droid
{
    /// <summary>
    /// The activity that hands the results of activities started for a result (camera, gallery) to
    /// the photo services.
    /// </summary>
    public interface ICameraActivity
    {
        event EventHandler<ActivityResultEventArgument> OnActivityResultEvent;
    }
}
