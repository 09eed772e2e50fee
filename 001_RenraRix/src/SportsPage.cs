/*
 * Builds the sport-choice step and starts loading the sport list from the constructor. It keeps
 * one SportsModel per sport in Sports, and each model also backs a tile in the FlexLayout. Tiles
 * toggle their model through the page's command, so Sports is the single record of what is picked.
 * Next reads Sports, writes the chosen models onto the most recent onboarding participant, and
 * pushes the next page according to the user role.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Onboarding step where the participant picks the sports they are interested in, from the
    /// list FindActivityServices.GetSportList returns. Next stores the picks on the last
    /// participant of App.OnBoardingDetails (the details page sends them as communities) and goes
    /// on to the phone number for coaches, otherwise to the participant details.
    /// </summary>
    public class SportsPage : CustomContentPage
    {
        readonly LoadingView ProgressLoadingView = new LoadingView("Loading");
        HeaderView MyHeader;
        RegistrationProgressView progressView;
        MyLabel lblHeading, lblNoSports;
        FlexLayout flxSports;
        Button btnNext;

        public ObservableCollection<SportsModel> Sports { get; set; } = new ObservableCollection<SportsModel>();

        /// <summary>
        /// Each read builds a new Command, and LoadData reads it once per model; a tap flips that
        /// model's IsSelected, whose setter refreshes the tile.
        /// </summary>
        public ICommand SelectSportsCommand => new Command<SportsModel>(sport => sport.IsSelected = !sport.IsSelected);

        public SportsPage()
        {
            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogoWithBack, "");
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            progressView = new RegistrationProgressView(3);

            lblHeading = new MyLabel
            {
                Text = "WHICH SPORTS DO YOU LIKE?",
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = CustomColors.CustomMaroonRGB,
                FontSize = CustomFonts.RALRINORFontSize16,
                Style = CustomStyles.RALRINORBoldLabelStyle,
            };

            lblNoSports = new MyLabel
            {
                Text = "No sports to choose from.",
                HorizontalTextAlignment = TextAlignment.Center,
                Style = CustomStyles.RALRINORCondensedBoldLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize14,
                IsVisible = false
            };

            // Tiles wrap into rows with space spread around them, so the number per row follows
            // the available width.
            flxSports = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                JustifyContent = FlexJustify.SpaceAround,
                Direction = FlexDirection.Row
            };

            btnNext = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = "Next",
                TextColor = Color.Black,
                BackgroundColor = CustomColors.CustomLimeHex,
                BorderColor = CustomColors.CustomLimeHex,
                Style = CustomStyles.RALRINORButtonStyle
            };
            btnNext.Clicked += BtnNext_Clicked;

            var mainLayout = new StackLayout
            {
                Spacing = 30,
                Padding = new Thickness(20, 40, 20, 20),
                BackgroundColor = Color.White,
                Children = { lblHeading, lblNoSports, flxSports, btnNext }
            };

            // The header and progress bar stay fixed; only the heading, tiles and Next button
            // scroll.
            PageContent = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    MyHeader,
                    progressView,
                    new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = mainLayout }
                }
            };
            UpdateContent();
            // LoadData is async void, so the constructor returns before the list arrives and the
            // page first shows no tiles.
            LoadData();
        }

        /// <summary>
        /// Shows one tile a sport; sports already picked for this participant start selected.
        /// </summary>
        async void LoadData()
        {
            ShowPopup(ProgressLoadingView, true);
            var list = await new FindActivityServices().GetSportList();
            ClosePopup();

            // With no participant yet, every sport starts unselected.
            var participant = App.OnBoardingDetails.ParticipantList.LastOrDefault();
            // Clearing both collections keeps Sports and the tiles in step, one model per tile.
            Sports.Clear();
            flxSports.Children.Clear();
            // A null list is handled as empty, which leads to the no-sports line below.
            foreach (var sport in list ?? new System.Collections.Generic.List<KeyValueClass>())
            {
                var model = new SportsModel
                {
                    Id = sport.Key,
                    Name = sport.Value,
                    AvtarImageUrl = CustomImages.SportImageSource,
                    SelectSportsCommand = SelectSportsCommand,
                    IsSelected = participant?.SelectedSports != null && participant.SelectedSports.Any(x => x.Id == sport.Key)
                };
                Sports.Add(model);
                // The tile binds to the very model held in Sports, so its toggles are what Next
                // reads.
                flxSports.Children.Add(new SportsViewCell { BindingContext = model, Margin = 5 });
            }
            lblNoSports.IsVisible = Sports.Count == 0;
        }

        private async void BtnNext_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The selected models themselves are stored, in list order, and LoadData matches
                // them by Id when the page is built again.
                App.OnBoardingDetails.ParticipantList.LastOrDefault().SelectedSports = Sports.Where(x => x.IsSelected).ToList();
                if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Coach)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PhoneNumberPage());
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ParticipantDetailsPage());
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
