/*
 * Builds, in code, the visual tree for one event item: a root stack holding a past-event section
 * and a future-event section, with the item's IsPastEventStk flag making exactly one of them
 * visible. The future section holds either an event card, with a Join button or a Going badge, or
 * an "Overall" card, chosen by IsOverall. Text and flags bind to the item, which the root inherits
 * as its BindingContext. Taps run commands on the enclosing ChallengeEnterResultsViewViewModel and
 * pass the item as the parameter. Fonts, sizes and converters come from FindResource, so
 * parentValues must be assigned before LoadDataTemplate runs.
 */
using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeEnterResultsView : ContentView
    {
        private sealed partial class EventTemplateLoader
        {
            /// <summary>
            /// The template's ancestors, nearest first (the view that uses it); resources and named
            /// elements are looked up through them.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call builds a fresh tree with its own name scope, so repeated items never share
            /// controls or names; the root is returned as object for the template machinery.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The scope is attached to the root so that names registered at the end of this
                // method can be found by FindByName from any element inside this item.
                INameScope nameScope = new NameScope();
                var root = new StackLayout { Padding = new Thickness(0), Spacing = 0 };
                NameScope.SetNameScope(root, nameScope);

                // Called once per card, so each of the three cards gets its own Border object;
                // only the thickness is bound, to the item's FrameBorderThickness, while the
                // colour stays fixed.
                Border CreateFrameBorder()
                {
                    var border = new Border();
                    border.SetValue(Border.ColorProperty, Color.LimeGreen);
                    border.SetBinding(Border.ThicknessProperty, "FrameBorderThickness");
                    return border;
                }

                // The command is taken from the nearest ancestor whose BindingContext is a
                // ChallengeEnterResultsViewViewModel, not from the item. The parameter binding "."
                // hands over the item itself, so one shared command can tell which event was
                // tapped.
                TapGestureRecognizer CreateEventTap(string commandPath)
                {
                    var tap = new TapGestureRecognizer();
                    tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath,
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ChallengeEnterResultsViewViewModel))));
                    tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    return tap;
                }

                // The casts require the resources to be a string and a double; any other type
                // throws InvalidCastException while the item is being built.
                Label CreateLabel(string fontFamilyKey, string fontSizeKey, Color textColor)
                {
                    return new Label
                    {
                        FontFamily = (string)FindResource(fontFamilyKey),
                        FontSize = (double)FindResource(fontSizeKey),
                        HorizontalTextAlignment = TextAlignment.Center,
                        LineBreakMode = LineBreakMode.WordWrap,
                        TextColor = textColor
                    };
                }

                // StyleId is filled only when it is still null, so a value set earlier is kept.
                void RegisterName(string name, Label label)
                {
                    nameScope.RegisterName(name, label);
                    if (label.StyleId == null)
                    {
                        label.StyleId = name;
                    }
                }

                // Past event
                var pastEventStack = new StackLayout { Padding = new Thickness(8, 0, 8, 0) };
                // With IsPastEventStk true, this stack shows and the future stack, bound through
                // InverseBoolConverter, hides; false gives the reverse.
                pastEventStack.SetBinding(VisualElement.IsVisibleProperty, "IsPastEventStk");

                var pastEventCard = new PancakeView
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    CornerRadius = new CornerRadius(10),
                    HeightRequest = 150,
                    IsClippedToBounds = true,
                    WidthRequest = 150
                };
                pastEventCard.SetBinding(VisualElement.BackgroundColorProperty, "FrameBGColor");
                pastEventCard.SetValue(PancakeView.BorderProperty, CreateFrameBorder());
                // Past cards use the same leaderboard command as the Overall card; the command
                // name is spelled exactly as the view model exposes it.
                pastEventCard.GestureRecognizers.Add(CreateEventTap("UpdateLeadearboardEntriesForGPClickCommand"));

                var pastEventContent = new StackLayout { Padding = new Thickness(0), Spacing = 5 };

                // The red strip stretches across the card top and carries the month, so past cards
                // read month first, unlike future cards where the month comes after the date.
                var pastEventMonthStack = new StackLayout
                {
                    Margin = new Thickness(0),
                    BackgroundColor = Color.Red,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                var pastEventMonth = CreateLabel("SemiBoldFontFamily", "Title2FontSize", Color.White);
                pastEventMonth.Margin = new Thickness(0);
                pastEventMonth.SetBinding(Label.TextProperty, "EventMonth");
                pastEventMonthStack.Children.Add(pastEventMonth);
                pastEventContent.Children.Add(pastEventMonthStack);

                var pastEventDay = CreateLabel("SemiBoldFontFamily", "BodyFontSize", Color.Gray);
                pastEventDay.SetBinding(Label.TextProperty, "EventDay");
                pastEventContent.Children.Add(pastEventDay);

                var pastEventDate = CreateLabel("BoldFontFamily", "LargeTitleFontSize", Color.Black);
                pastEventDate.SetBinding(Label.TextProperty, "EventDate");
                pastEventContent.Children.Add(pastEventDate);

                var pastEventTime = CreateLabel("SemiBoldFontFamily", "BodyFontSize", Color.Gray);
                pastEventTime.SetBinding(Label.TextProperty, "GroupPlayTime");
                pastEventContent.Children.Add(pastEventTime);

                pastEventCard.Content = pastEventContent;
                pastEventStack.Children.Add(pastEventCard);
                root.Children.Add(pastEventStack);

                // Future event and overall
                var futureEventStack = new StackLayout { Padding = new Thickness(8, 0, 8, 0) };
                // Same flag as the past stack but inverted, so the two sections never show
                // together.
                futureEventStack.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsPastEventStk", converter: (IValueConverter)FindResource("InverseBoolConverter")));

                var futureEventCard = new PancakeView
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    CornerRadius = new CornerRadius(10),
                    HeightRequest = 150,
                    IsClippedToBounds = true,
                    WidthRequest = 150
                };
                futureEventCard.SetBinding(VisualElement.BackgroundColorProperty, "FrameBGColor");
                // Inside the future section, IsOverall chooses between this card and the Overall
                // card, which binds the flag directly. For example, IsPastEventStk false and
                // IsOverall true leave only the Overall card on screen.
                futureEventCard.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsOverall", converter: (IValueConverter)FindResource("InverseBoolConverter")));
                futureEventCard.SetValue(PancakeView.BorderProperty, CreateFrameBorder());
                // Tapping anywhere on the future card, including its padding, runs
                // FutureEventClickCommand with the item as parameter.
                futureEventCard.GestureRecognizers.Add(CreateEventTap("FutureEventClickCommand"));

                var futureEventContent = new StackLayout
                {
                    Padding = new Thickness(0, 5, 0, 0),
                    HorizontalOptions = LayoutOptions.Fill,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Fill
                };

                var futureEventDay = CreateLabel("SemiBoldFontFamily", "BodyFontSize", Color.Gray);
                futureEventDay.SetBinding(Label.TextProperty, "EventDay");
                futureEventContent.Children.Add(futureEventDay);

                var futureEventDate = CreateLabel("BoldFontFamily", "LargeTitleFontSize", Color.Black);
                futureEventDate.Margin = new Thickness(0);
                futureEventDate.Padding = new Thickness(0);
                futureEventDate.SetBinding(Label.TextProperty, "EventDate");
                futureEventContent.Children.Add(futureEventDate);

                var futureEventMonth = CreateLabel("SemiBoldFontFamily", "BodyFontSize", Color.Gray);
                futureEventMonth.SetBinding(Label.TextProperty, "EventMonth");
                futureEventContent.Children.Add(futureEventMonth);

                var futureEventTime = CreateLabel("SemiBoldFontFamily", "BodyFontSize", Color.Gray);
                futureEventTime.SetBinding(Label.TextProperty, "GroupPlayTime");
                futureEventContent.Children.Add(futureEventTime);

                // A StackLayout with a tap recognizer acts as the button, and its label text is
                // fixed rather than bound.
                var joinButton = new StackLayout { HorizontalOptions = LayoutOptions.Center };
                // IsJoinBtn true shows Join; the Going badge below binds the same flag inverted,
                // so exactly one of the two appears.
                joinButton.SetBinding(VisualElement.IsVisibleProperty, "IsJoinBtn");
                // This recognizer sits inside the future card, which has its own recognizer; the
                // Join area runs JoinClickCommand with the same item as parameter.
                joinButton.GestureRecognizers.Add(CreateEventTap("JoinClickCommand"));

                var joinFrame = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.LimeGreen,
                    CornerRadius = 10,
                    HasShadow = false,
                    IsClippedToBounds = true,
                    WidthRequest = 70
                };
                var joinContent = new StackLayout { Padding = new Thickness(0, 0, 0, 2) };
                var joinLabel = CreateLabel("SemiBoldFontFamily", "BodyFontSize", Color.White);
                joinLabel.Margin = new Thickness(0);
                joinLabel.Text = "Join";
                joinLabel.VerticalTextAlignment = TextAlignment.Center;
                joinContent.Children.Add(joinLabel);
                joinFrame.Content = joinContent;
                joinButton.Children.Add(joinFrame);
                futureEventContent.Children.Add(joinButton);

                var goingBadge = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 3
                };
                goingBadge.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsJoinBtn", converter: (IValueConverter)FindResource("InverseBoolConverter")));

                // The icon is tinted lime green through TintColorProperty so it matches the Going
                // label and the card border.
                var goingIcon = new MyImage
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = "Member_Radio.png",
                    WidthRequest = 20
                };
                goingIcon.SetValue(MyImage.TintColorProperty, Color.LimeGreen);
                goingBadge.Children.Add(goingIcon);

                var goingLabel = CreateLabel("SemiBoldFontFamily", "BodyFontSize", Color.LimeGreen);
                goingLabel.Text = "Going";
                goingBadge.Children.Add(goingLabel);
                futureEventContent.Children.Add(goingBadge);

                futureEventCard.Content = futureEventContent;
                futureEventStack.Children.Add(futureEventCard);

                // The Overall card holds no event data, only a fixed "Overall" label; its tap runs
                // the same leaderboard command as past cards.
                var overallCard = new PancakeView
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    CornerRadius = new CornerRadius(10),
                    HeightRequest = 150,
                    IsClippedToBounds = true,
                    WidthRequest = 150
                };
                overallCard.SetBinding(VisualElement.BackgroundColorProperty, "FrameBGColor");
                overallCard.SetBinding(VisualElement.IsVisibleProperty, "IsOverall");
                overallCard.SetValue(PancakeView.BorderProperty, CreateFrameBorder());
                overallCard.GestureRecognizers.Add(CreateEventTap("UpdateLeadearboardEntriesForGPClickCommand"));

                var overallContent = new StackLayout
                {
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Fill,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Fill
                };
                // CenterAndExpand centres the green frame vertically within the 150-high card,
                // while IsClippedToBounds on the card trims anything wider than its 150 width.
                var overallFrame = new Frame
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    Padding = new Thickness(0, 10, 0, 10),
                    BackgroundColor = Color.LimeGreen,
                    CornerRadius = 5,
                    HasShadow = false,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    IsClippedToBounds = true,
                    MinimumWidthRequest = 280
                };
                var overallLabelStack = new StackLayout { Padding = new Thickness(0) };
                var overallLabel = CreateLabel("SemiBoldFontFamily", "BodyFontSize", Color.White);
                overallLabel.Margin = new Thickness(0);
                overallLabel.Text = "Overall";
                overallLabel.VerticalTextAlignment = TextAlignment.Center;
                overallLabelStack.Children.Add(overallLabel);
                overallFrame.Content = overallLabelStack;
                overallContent.Children.Add(overallFrame);
                overallCard.Content = overallContent;
                futureEventStack.Children.Add(overallCard);

                root.Children.Add(futureEventStack);

                // Only the eight data labels get names; cards, stacks and the fixed Join, Going
                // and Overall labels stay unnamed. Registering twice with one name in the same
                // scope throws, so each name here must stay unique.
                RegisterName("PastEventMonth", pastEventMonth);
                RegisterName("PastEventDay", pastEventDay);
                RegisterName("PastEventDate", pastEventDate);
                RegisterName("PastEventTime", pastEventTime);
                RegisterName("FutureEventDay", futureEventDay);
                RegisterName("FutureEventDate", futureEventDate);
                RegisterName("FutureEventMonth", futureEventMonth);
                RegisterName("FutureEventTime", futureEventTime);

                // The returned tree still has no BindingContext of its own; bindings resolve once
                // the list assigns the item.
                return root;
            }

            /// <summary>
            /// Walks parentValues in order and returns the first match from a view's Resources,
            /// then falls back to Application.Current.Resources. The
            /// fallback indexer throws KeyNotFoundException when the key is missing everywhere, so
            /// every key used here must exist in some dictionary.
            /// </summary>
            private object FindResource(string key)
            {
                // Ancestors are checked nearest first, so a key defined on the view wins over the
                // same key on an outer view and over the application's dictionary. Entries that
                // are not VisualElements are skipped.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement provider
                        && provider.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }
                // Reached only when no ancestor defines the key. The lookup assumes
                // Application.Current is set.
                var resource = Application.Current.Resources[key];
                // The font families are OnPlatform values in App.xaml; as a StaticResource they give the
                // platform's value.
                return resource is OnPlatform<string> platformValue ? (string)platformValue : resource;
            }
        }
    }
}
