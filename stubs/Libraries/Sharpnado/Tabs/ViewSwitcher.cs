// Stand-in for Sharpnado.Presentation.Forms' ViewSwitcher: a grid that shows only the child at the selected index.
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    public class ViewSwitcher : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), 0, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((ViewSwitcher)bindable).ShowSelectedChild());
        /// <summary>
        /// Animate is stored but never read in this stub, so the switch is always instant. The
        /// library animates the switch when it is true.
        /// </summary>
        public static readonly BindableProperty AnimateProperty = BindableProperty.Create(nameof(Animate), typeof(bool), typeof(ViewSwitcher), false);

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public bool Animate
        {
            get => (bool)GetValue(AnimateProperty);
            set => SetValue(AnimateProperty, value);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            ShowSelectedChild();
        }

        private void ShowSelectedChild()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                Children[i].IsVisible = i == SelectedIndex;
            }
        }
    }
}
