/*
 * Builds the visual tree for one applicant row. An avatar and a name sit in the left half of a
 * two-column grid, and Reject and Approve buttons sit in the right half. A thin divider spans both
 * columns in a second row, and the whole grid is wrapped in a stack layout. Both buttons take
 * their commands from the binding context of the element named "ApplicantList", which is looked up
 * through parentValues. That field must therefore be filled before LoadDataTemplate runs.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeManageTeamView : ContentPage, ICustomContentPage
    {
        private sealed partial class ApplicantRowTemplate
        {
            /// <summary>
            /// The template's ancestors, nearest first (the view that uses it); resources and named
            /// elements are looked up through them.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Builds a new, separate tree on each call, so rows share no controls. Only the name
            /// text and the button command parameters come from the row's own binding context.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // A 45 by 45 image that uses the same local file as its initial source, its
                // loading placeholder and its error placeholder. Downsampling to view size keeps
                // decoded bitmaps no larger than the displayed size.
                var avatar = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = ImageSource.FromFile("person.png"),
                    FadeAnimationForCachedImages = true,
                    HeightRequest = 45d,
                    LoadingPlaceholder = ImageSource.FromFile("person.png"),
                    Source = ImageSource.FromFile("person.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 45d
                };
                // Crops whatever image is loaded, placeholders included, to a circle.
                avatar.Transformations.Add(new CircleTransformation());

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Dynamic resources track later changes to these keys in the resource dictionaries
                // the lookup reaches.
                nameLabel.SetDynamicResource(Label.FontFamilyProperty, "DefaultFontFamily");
                nameLabel.SetDynamicResource(Label.FontSizeProperty, "SubheadFontSize");
                // Reads the Name property of the row's item.
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var applicantStack = new StackLayout
                {
                    Padding = new Thickness(10d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // Placed in the left cell of the top row of rowGrid.
                Grid.SetRow(applicantStack, 0);
                Grid.SetColumn(applicantStack, 0);
                applicantStack.Children.Add(avatar);
                applicantStack.Children.Add(nameLabel);

                // Resolved once per row before the buttons are built. If no ancestor scope knows
                // the name, null is passed as both bindings' source.
                object applicantList = FindApplicantList();

                var rejectButton = new Button
                {
                    StyleId = "Reject",
                    Text = "Reject",
                    TextColor = Color.White,
                    BackgroundColor = new Color(1d, 0.20000000298023224, 0.4000000059604645, 1d),
                    CornerRadius = 5
                };
                Grid.SetRow(rejectButton, 0);
                Grid.SetColumn(rejectButton, 0);
                rejectButton.SetDynamicResource(Button.FontFamilyProperty, "DefaultFontFamily");
                rejectButton.SetDynamicResource(Button.FontSizeProperty, "CalloutFontSize");
                // The source is the list control, not the row, so the path goes through the list's
                // BindingContext to reach the page-level command.
                rejectButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.RejectParticipantCommand", source: applicantList));
                // The "." path passes the row's whole bound item to the command.
                rejectButton.SetBinding(Button.CommandParameterProperty, ".");

                var approveButton = new Button
                {
                    StyleId = "Approve",
                    Text = "Approve",
                    TextColor = Color.White,
                    BackgroundColor = new Color(0.20000000298023224, 0.6000000238418579, 1d, 1d),
                    CornerRadius = 5
                };
                Grid.SetRow(approveButton, 0);
                // Sits beside the Reject button in the same row of buttonGrid.
                Grid.SetColumn(approveButton, 1);
                approveButton.SetDynamicResource(Button.FontFamilyProperty, "DefaultFontFamily");
                approveButton.SetDynamicResource(Button.FontSizeProperty, "CalloutFontSize");
                approveButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ApproveParticipantCommand", source: applicantList));
                approveButton.SetBinding(Button.CommandParameterProperty, ".");

                var buttonGrid = new Grid
                {
                    Padding = new Thickness(10d)
                };
                Grid.SetRow(buttonGrid, 0);
                // Occupies the right cell of the top row of rowGrid.
                Grid.SetColumn(buttonGrid, 1);
                buttonGrid.Children.Add(rejectButton);
                buttonGrid.Children.Add(approveButton);

                var divider = new BoxView
                {
                    BackgroundColor = new Color(0.8784313797950745, 0.8784313797950745, 0.8784313797950745, 1d),
                    HeightRequest = 0.5,
                    MinimumHeightRequest = 0.5
                };
                // In the second row, which is 0.5 units tall. The span of 2 lets the line run
                // under both halves.
                Grid.SetRow(divider, 1);
                Grid.SetColumn(divider, 0);
                Grid.SetColumnSpan(divider, 2);

                var rowGrid = new Grid
                {
                    ColumnSpacing = 0d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0d
                };
                // Two equal star columns split the width evenly; for example, a row 360 wide gives
                // each column 180.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Fixed heights: 70 for content and 0.5 for the divider. Content taller than 70 is
                // not given more room.
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });
                rowGrid.Children.Add(applicantStack);
                rowGrid.Children.Add(buttonGrid);
                rowGrid.Children.Add(divider);

                var root = new StackLayout
                {
                    Margin = new Thickness(0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                root.Children.Add(rowGrid);
                return root;
            }

            /// <summary>
            /// Walks the ancestors nearest first and returns the first "ApplicantList" found in any
            /// name scope. Nearer scopes therefore win over outer ones.
            /// </summary>
            private object FindApplicantList()
            {
                foreach (object parent in parentValues)
                {
                    // Entries that are not bindable objects cannot carry a name scope, so they are
                    // skipped.
                    if (parent is BindableObject bindable)
                    {
                        object found = NameScope.GetNameScope(bindable)?.FindByName("ApplicantList");
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                // No ancestor registered the name.
                return null;
            }
        }
    }
}
