/*
 * Code-behind for the challenge leaderboard view. Tapping a period tab forwards to the matching
 * ViewModel setter, pulling down runs the ViewModel refresh while the spinner shows, and a static
 * factory builds the row template for each leaderboard entry. The tab handlers and the refresh all
 * go through the ViewModel, so the view keeps no leaderboard state of its own. The template gets
 * its select and info commands from the caller and binds each row to an entry view model.
 */
namespace RenraRix.Views.Challenges
{
    using System;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using RenraRix.ViewModels.Challenges;
    using System.Diagnostics;
    using Span = Xamarin.Forms.Span;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        static volatile bool _maintenancePage;

        static readonly object _obj = new object();

        public ChallengeLeaderboardView()
        {
            // InitializeComponent must run first so that the XAML-named controls, such as
            // pullToRefresh, exist before any later code touches them.
            InitializeComponent();

            // Hides the Shell navigation bar while this view is shown.
            Shell.SetNavBarIsVisible(this, false);

            ApplyToolbarMargins();
        }

        /// <summary>
        /// Each tab handler only forwards the tap to the ViewModel, so the view tracks no selected
        /// tab itself.
        /// </summary>
        private void AllTab_Tapped(object sender, EventArgs e)
        {
            ViewModel.SetAllTab();
        }

        private void DayTab_Tapped(object sender, EventArgs e)
        {
            ViewModel.SetDayTab();
        }

        private void WeekTab_Tapped(object sender, EventArgs e)
        {
            ViewModel.SetWeekTab();
        }

        private void MonthTab_Tapped(object sender, EventArgs e)
        {
            ViewModel.SetMonthTab();
        }

        private void CustomTab_Tapped(object sender, EventArgs e)
        {
            ViewModel.SetCustomTab();
        }

        public async void OnPulledToRefresh(object sender, EventArgs e)
        {
            // Provide UI feedback while work runs
            pullToRefresh.IsRefreshing = true;
            Debug.WriteLine("IsRefreshing = true");

            // The spinner is cleared only after the awaited refresh completes, so it stays visible
            // for the whole reload.
            await ViewModel.PullToRefresh();

            pullToRefresh.IsRefreshing = false;
            Debug.WriteLine("IsRefreshing = false");
        }

        // Row layout for a single leaderboard entry
        private static DataTemplate CreateEntryTemplate(ICommand selectCommand, ICommand infoCommand)
        {
            // The lambda runs once for each row that is realized, so every row gets its own
            // controls while all rows share both commands.
            return new DataTemplate(() =>
            {
                // The six columns hold position, avatar, the name and team stack, tracker icon,
                // score and info icon. Only the name column is Star, so it takes whatever width
                // the five Auto columns leave.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var positionLabel = new Label { VerticalOptions = LayoutOptions.Center };
                positionLabel.SetBinding(Label.TextProperty, nameof(ChallengeLeaderboardEntryViewModel.Position));

                var rowTap = new TapGestureRecognizer { Command = selectCommand };
                // Binding the parameter to "." passes the row's whole entry view model to the
                // select command, not one of its properties.
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(rowTap);

                var avatarImage = new Image { WidthRequest = 40, HeightRequest = 40 };
                avatarImage.SetBinding(Image.SourceProperty, nameof(ChallengeLeaderboardEntryViewModel.AvatarUrl));

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, nameof(ChallengeLeaderboardEntryViewModel.Name));

                var trackerImage = new Image { WidthRequest = 20, HeightRequest = 20, VerticalOptions = LayoutOptions.Center };
                trackerImage.SetBinding(VisualElement.IsVisibleProperty, nameof(ChallengeLeaderboardEntryViewModel.ShowTrackerImage));
                trackerImage.SetBinding(Image.SourceProperty, nameof(ChallengeLeaderboardEntryViewModel.TrackerImage));

                var teamLabel = new Label();
                teamLabel.SetBinding(Label.TextProperty, nameof(ChallengeLeaderboardEntryViewModel.TeamName));

                var scoreLabel = new Label { VerticalOptions = LayoutOptions.Center };
                // FormattedText takes a FormattedString, so Score must supply one for the score to
                // appear.
                scoreLabel.SetBinding(Label.FormattedTextProperty, nameof(ChallengeLeaderboardEntryViewModel.Score));

                var infoImage = new Image { WidthRequest = 20, HeightRequest = 20, VerticalOptions = LayoutOptions.Center };
                infoImage.SetBinding(VisualElement.IsVisibleProperty, nameof(ChallengeLeaderboardEntryViewModel.ShowInfo));

                var infoTap = new TapGestureRecognizer { Command = infoCommand };
                infoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // The info icon carries its own tap with the info command, apart from the row tap
                // on the grid that contains it.
                infoImage.GestureRecognizers.Add(infoTap);

                var nameStack = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { nameLabel, teamLabel }
                };

                // The arguments are column, then row. Every control sits in row 0, so each entry
                // shows as a single line.
                grid.Children.Add(positionLabel, 0, 0);
                grid.Children.Add(avatarImage, 1, 0);
                grid.Children.Add(nameStack, 2, 0);
                grid.Children.Add(trackerImage, 3, 0);
                grid.Children.Add(scoreLabel, 4, 0);
                grid.Children.Add(infoImage, 5, 0);

                return grid;
            });
        }
    }
}
