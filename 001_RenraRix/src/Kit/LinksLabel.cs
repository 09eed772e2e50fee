/*
 * Turns LinksText into a FormattedString in which the link part is blue, underlined and tappable.
 * Build runs only when LinksText changes, so IsSignleLinkWithCustomText must be set before
 * LinksText; setting it later does not rebuild. Link is read only at tap time, so it can be set or
 * changed after the spans are built.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Label for a data-field caption with a link. With IsSignleLinkWithCustomText the part of
    /// LinksText between braces is shown as the link (for example "I accept the {terms}"); otherwise
    /// the whole text is the link. Tapping the link opens Link in the browser.
    /// </summary>
    public class LinksLabel : Label
    {
        /// <summary>
        /// The propertyChanged callback rebuilds all spans on every change of LinksText.
        /// </summary>
        public static readonly BindableProperty LinksTextProperty =
            BindableProperty.Create(nameof(LinksText), typeof(string), typeof(LinksLabel), null,
                propertyChanged: (bindable, oldValue, newValue) => ((LinksLabel)bindable).Build());

        public static readonly BindableProperty LinkProperty =
            BindableProperty.Create(nameof(Link), typeof(string), typeof(LinksLabel), null);

        public bool IsSignleLinkWithCustomText { get; set; }

        public string LinksText
        {
            get { return (string)GetValue(LinksTextProperty); }
            set { SetValue(LinksTextProperty, value); }
        }

        public string Link
        {
            get { return (string)GetValue(LinkProperty); }
            set { SetValue(LinkProperty, value); }
        }

        public LinksLabel()
        {
            Style = CustomStyles.MyLabelStyle;
        }

        void Build()
        {
            var text = LinksText ?? string.Empty;
            var start = text.IndexOf('{');
            var end = text.IndexOf('}');
            var formatted = new FormattedString();
            // Without both braces, or with '}' before '{', the whole text, braces included,
            // becomes one link; a null LinksText gives an empty link span.
            if (IsSignleLinkWithCustomText && start >= 0 && end > start)
            {
                formatted.Spans.Add(new Span { Text = text.Substring(0, start) });
                formatted.Spans.Add(LinkSpan(text.Substring(start + 1, end - start - 1)));
                formatted.Spans.Add(new Span { Text = text.Substring(end + 1) });
            }
            else
            {
                formatted.Spans.Add(LinkSpan(text));
            }
            FormattedText = formatted;
        }

        Span LinkSpan(string text)
        {
            var span = new Span
            {
                Text = text,
                TextColor = CustomColors.CustomBlueHex,
                TextDecorations = TextDecorations.Underline
            };
            // Each link span gets its own recognizer, so only taps on the link text open Link.
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) =>
            {
                try
                {
                    // An empty Link makes the tap do nothing; a Link that is not an absolute URI
                    // makes the Uri constructor throw, and the catch below handles it.
                    if (!string.IsNullOrEmpty(Link))
                    {
                        await Launcher.OpenAsync(new Uri(Link));
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                }
            };
            span.GestureRecognizers.Add(tap);
            return span;
        }
    }
}
