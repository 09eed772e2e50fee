/*
 * Subclasses the plugin's carousel view without adding any behavior or state.
 */
namespace RenraRix
{
    public class CustomCarouselViewControl : CarouselView.FormsPlugin.Abstractions.CarouselViewControl
    {
        public CustomCarouselViewControl()
        {
        }
    }
}
