/*
 * Scales the image with a pinch, relative to the scale it had when the pinch started, and never
 * below half size while pinching. When a pinch completes below normal size, the image snaps back
 * to 1 and runs ZoomOutCommand with a null parameter if the command can execute.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Infra.Common.Controls
{
    /// <summary>
    /// Image that zooms with a pinch; pinching it back below its normal size runs ZoomOutCommand.
    /// </summary>
    public class ZoomImage : Image
    {
        public static readonly BindableProperty ZoomOutCommandProperty =
            BindableProperty.Create(nameof(ZoomOutCommand), typeof(ICommand), typeof(ZoomImage));

        public ICommand ZoomOutCommand
        {
            get { return (ICommand)GetValue(ZoomOutCommandProperty); }
            set { SetValue(ZoomOutCommandProperty, value); }
        }

        /// <summary>
        /// The scale captured at the start of a pinch, which the running updates multiply.
        /// </summary>
        double startScale = 1;

        public ZoomImage()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                startScale = Scale;
            }
            else if (e.Status == GestureStatus.Running)
            {
                // Clamped at 0.5: with a start scale of 2 and a gesture scale of 0.2, the result
                // is 0.4, so 0.5 is used.
                Scale = System.Math.Max(0.5, startScale * e.Scale);
            }
            else if (e.Status == GestureStatus.Completed)
            {
                // Checked only on Completed: a Canceled pinch leaves the scale where it was, even
                // below 1, and a scale above 1 stays as it is.
                if (Scale < 1)
                {
                    Scale = 1;
                    if (ZoomOutCommand != null && ZoomOutCommand.CanExecute(null))
                        ZoomOutCommand.Execute(null);
                }
            }
        }
    }
}
