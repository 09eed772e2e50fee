/*
 * Builds a three-column row that shows a team's name, a squad status badge and a payment badge,
 * with every value bound by property name to whatever EventCategoryTeamViewModel is set as the
 * BindingContext. The view model wraps a DashTeamItem and turns it into display strings and
 * visibility flags. Tapping the name runs TeamDetailCommand, which shows a loading popup on the
 * current page, fetches the team's detail, closes the popup and pushes a TeamHubPage.
 */
using Prism.Commands;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using RenraRix.Views;

using Xamarin.Essentials;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Common;
using RenraRix.Helpers;

namespace RenraRix.Views.Activities.Events.SubView
{
    public class CategoryTeamSubView : ContentView
    {
        /// <summary>
        /// One recognizer, attached only to the team name label, so taps elsewhere in the row do
        /// nothing.
        /// </summary>
        TapGestureRecognizer tgrTeamDetail;
        public CategoryTeamSubView()
        {
            tgrTeamDetail = new TapGestureRecognizer();

            EventCategoryTeamViewModel _viewModel = new EventCategoryTeamViewModel();
            // Three equal star columns split the row width into thirds: name, status badge,
            // payment badge.
            Grid categoryTeamItem = new Grid()
            {
                Padding = 5,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    },
                    new ColumnDefinition() // paymentBadge
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                }
            };
            var teamName = new MyLabel()
            {
                Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                TextColor = Color.Black,
                FontSize = CustomFonts.H3,
                Margin = 0,
            };
            var teamDiv = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H4,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White
            };

            // The rounded frame, not the label, has its visibility bound, so an empty badge hides
            // its blue background too.
            PancakeView badgeFrame = new PancakeView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CornerRadius = 5,
                Margin = new Thickness(10, 0, 0, 0),
                Padding = 3,
                BackgroundColor = CustomColors.AppliedBlueColor,
                Content = teamDiv,
                IsClippedToBounds = true
            };
            var paymentStatus = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H4,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White
            };
            PancakeView paymentBadgeFrame = new PancakeView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CornerRadius = 5,
                Margin = new Thickness(10, 0, 0, 0),
                Padding = 3,
                BackgroundColor = CustomColors.AppliedBlueColor,
                Content = paymentStatus,
                IsClippedToBounds = true
            };
            // Arguments are column then row; all three cells sit in row 0.
            categoryTeamItem.Children.Add(teamName, 0, 0);
            categoryTeamItem.Children.Add(badgeFrame, 1, 0);
            categoryTeamItem.Children.Add(paymentBadgeFrame, 2, 0);
            teamName.SetBinding(Label.TextProperty, new Binding(nameof(_viewModel.TeamName)));
            teamDiv.SetBinding(Label.TextProperty, new Binding(nameof(_viewModel.Badge)));
            paymentStatus.SetBinding(Label.TextProperty, new Binding(nameof(_viewModel.PaymentBadge)));
            badgeFrame.SetBinding(PancakeView.IsVisibleProperty, new Binding(nameof(_viewModel.ShowBadge)));
            paymentBadgeFrame.SetBinding(PancakeView.IsVisibleProperty, new Binding(nameof(_viewModel.ShowPaymentBadge)));

            // The command comes from the BindingContext, so a view model built without a team
            // gives the tap no command.
            tgrTeamDetail.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(_viewModel.TeamDetailCommand)));
            teamName.GestureRecognizers.Add(tgrTeamDetail);
            Content = categoryTeamItem;
        }
    }
    public class EventCategoryTeamViewModel
    {
        /// <summary>
        /// TeamId reads this with a null check, but the other properties read it directly, so they
        /// need the constructor that takes a team.
        /// </summary>
        readonly DashTeamItem _team;

        public DelegateCommand TeamDetailCommand { get; }
        public string TeamId
        {
            get
            {
                return _team?.Id;
            }
        }
        public EventCategoryTeamViewModel()
        {
        }
        public EventCategoryTeamViewModel(DashTeamItem team)
        {
            // The command is created only here; the parameterless constructor leaves
            // TeamDetailCommand null.
            TeamDetailCommand = new DelegateCommand(async () => await TeamDetailAsync());
            _team = team;
        }

        public string TeamName
        {
            get
            {
                return _team.Name;
            }
        }
        public string Badge
        {
            get
            {
                // InSquad is checked first, so a team that is both in the squad and applied shows
                // "In Squad".
                if (_team.InSquad)
                {
                    return $"In Squad";
                }
                if (_team.Applied)
                {
                    return $"Applied";
                }
                // An empty string here makes ShowBadge false, which hides the badge frame.
                return string.Empty;
            }
        }
        public string PaymentBadge
        {
            get
            {
                // The en-GB currency format gives a pound sign and two decimals, so a status Paid
                // with a price of 12.5 yields "Paid-£12.50".
                if (_team.PaymentDocument.IsNotNull())
                    return $"{_team.PaymentDocument.PaymentStatus}-{ _team.PaymentDocument.Price.ToString("C", CultureInfo.CreateSpecificCulture("en-gb"))}";
                else
                    return string.Empty;
            }
        }
        public bool ShowBadge
        {
            get
            {
                return Badge.IsNotNullAndEmpty();
            }
        }
        public bool ShowPaymentBadge
        {
            get
            {
                return PaymentBadge.IsNotNullAndEmpty();
            }
        }

        private async Task TeamDetailAsync()
        {
            try
            {
                // The loading popup must be closed on every path; the success path closes it
                // before the null check, and the catch closes it too.
                var loadingView = new LoadingView("Loading");
                var input = new FilterTeamListInputForSingleTeam();
                input.TeamId = this.TeamId;
                input.Username = Settings.UserName;
                (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ShowPopup(loadingView, true);
                TeamHubView td = await TeamServices.GetTeamDetailWithFixtureDates(input);
                (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ClosePopup();
                // A null result ends the command quietly, with the popup already closed and no
                // navigation.
                if ((td).IsNull())
                {
                    return;
                }
                // The push is not awaited, so the method returns as soon as navigation starts.
                _ = Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(td, false));

            }
            catch (Exception ex)
            {
                ((Application.Current.MainPage as NavigationPage)?.CurrentPage as CustomContentPage)?.ClosePopup();
                // The catch uses safe casts so closing the popup cannot throw again before the
                // exception is passed on to CommanException.
                ex.CommanException();
            }
        }
    }
}
