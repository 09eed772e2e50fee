/*
 * Lets the user scale its Content with a pinch. The pinch recognizer sits on this container, and
 * each update changes only Content.Scale and its anchor, clamped between 1 and 4.
 */
using System;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Container whose Content the user can zoom with two fingers, between its own size and four
    /// times that.
    /// </summary>
    public class PinchZoom : ContentView
    {
        /// <summary>
        /// Holds the content's scale when a pinch starts or ends, and is used as the multiplier for
        /// each running step.
        /// </summary>
        double startScale = 1;

        public PinchZoom()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
            {
                return;
            }
            switch (e.Status)
            {
                case GestureStatus.Started:
                    startScale = Content.Scale;
                    // The anchor is set to the pinch origin, given as proportions from 0 to 1, so
                    // the zoom grows around the fingers.
                    Content.AnchorX = e.ScaleOrigin.X;
                    Content.AnchorY = e.ScaleOrigin.Y;
                    break;
                case GestureStatus.Running:
                    // e.Scale is the change since the previous update, so it is added step by
                    // step. For example, at scale 1 with startScale 1, an update of 1.2 gives 1.2,
                    // and a following update of 1.1 gives 1.3.
                    var scale = Content.Scale + (e.Scale - 1) * startScale;
                    // Clamped so the content never shrinks below its own size or grows past four
                    // times it.
                    Content.Scale = Math.Min(4, Math.Max(1, scale));
                    break;
                case GestureStatus.Completed:
                    startScale = Content.Scale;
                    break;
            }
        }
    }
}
