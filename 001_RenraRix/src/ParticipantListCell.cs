/*
 * Shows a fixed label reading "Hello ContentView" and, on each binding-context change, caches the
 * context as a ParticipantModel, or null for other types.
 */
using Xamarin.Forms;
using RenraRix.Common;

namespace RenraRix
{
    public class ParticipantListCell : ContentView
    {
        ParticipantModel context = null;
        public ParticipantListCell()
        {

            Content = new Label { Text = "Hello ContentView" };
        }

        protected override void OnBindingContextChanged()
        {
            SetupView();
            base.OnBindingContextChanged();
        }

        public void SetupView()
        {
            context = this.BindingContext as ParticipantModel;
            if (context != null)
            {

            }
        }
    }
}
