using Xamarin.Forms;

namespace RenraRix.ViewModels.PopupLayoutModel
{
    /// <summary>
    /// Holds a page's Content and lays at most one popup view over it. A popup is placed at the
    /// constraints given, next to a presenter view, or over the whole content; DismissPopup
    /// removes it again.
    /// </summary>
    [ContentProperty("Content")]
    public class PopupLayout : RelativeLayout
    {
        public enum PopupLocation
        {
            Top,
            Bottom
        }

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(PopupLayout), null,
                propertyChanged: (bindable, oldValue, newValue) => ((PopupLayout)bindable).OnContentChanged((View)oldValue, (View)newValue));

        /// <summary>
        /// The popup on show, or null.
        /// </summary>
        public View popup;

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public bool IsPopupActive
        {
            get { return popup != null; }
        }

        /// <summary>
        /// Shows the popup over the whole content.
        /// </summary>
        public void ShowPopup(View popupView)
        {
            ShowPopup(popupView, Constraint.Constant(0), Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width), Constraint.RelativeToParent(parent => parent.Height));
        }

        public void ShowPopup(View popupView, Constraint xConstraint, Constraint yConstraint, Constraint widthConstraint = null, Constraint heightConstraint = null)
        {
            DismissPopup();
            popup = popupView;
            Children.Add(popupView, xConstraint, yConstraint, widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Shows the popup at the presenter's top (Top) or just below it (Bottom), shifted by the
        /// paddings.
        /// </summary>
        public void ShowPopup(View popupView, View presenter, PopupLocation location, float paddingX = 0, float paddingY = 0)
        {
            var origin = PositionOf(presenter);
            var y = location == PopupLocation.Bottom ? origin.Y + presenter.Height : origin.Y;
            ShowPopup(popupView, Constraint.Constant(origin.X + paddingX), Constraint.Constant(y + paddingY));
        }

        public void DismissPopup()
        {
            if (popup != null)
            {
                Children.Remove(popup);
                popup = null;
            }
        }

        void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null)
            {
                Children.Remove(oldContent);
            }
            if (newContent != null)
            {
                Children.Add(newContent, Constraint.Constant(0), Constraint.Constant(0),
                    Constraint.RelativeToParent(parent => parent.Width), Constraint.RelativeToParent(parent => parent.Height));
                LowerChild(newContent);
            }
        }

        /// <summary>
        /// The view's position relative to this layout.
        /// </summary>
        Point PositionOf(View view)
        {
            double x = 0, y = 0;
            Element element = view;
            while (element is VisualElement visual && element != this)
            {
                x += visual.X;
                y += visual.Y;
                element = element.Parent;
            }
            return new Point(x, y);
        }
    }
}
