/*
 * Shows a page listing a challenge team's participants, built from a parent participant-list view
 * model that is either passed in or resolved from ViewModelLocator. Each time the page appears,
 * OnAppearing creates a new ChallengeManageTeamViewModel from that parent and binds it. It then
 * themes the page by the parent's TeamSport and rebuilds one row per participant by hand. For
 * teams whose TeamType is "Within Organization" it also asks the view model for applicants.
 */
using RenraRix.Api.Models.Challenges;
using RenraRix.DependencyInterfaces;
using RenraRix.Models;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;




    namespace RenraRix.Views.Challenges
    {
        [XamlCompilation(XamlCompilationOptions.Compile)]
        public partial class ChallengeManageTeamView : ContentPage, ICustomContentPage
        {
        /// <summary>
        /// Kept for the page's lifetime and reused on every appearance as the source of Title and
        /// of each new page view model.
        /// </summary>
        private readonly ChallengeParticipantListViewModel _parentViewModel;

        /// <summary>
        /// Null until the first OnAppearing and replaced on each one, so anything reading it must
        /// run after that assignment.
        /// </summary>
        private ChallengeManageTeamViewModel _viewModel;
        
        #region Constructor
        public ChallengeManageTeamView()
		{
			InitializeComponent ();

            AnalyticsService.Track("Accessed Manage Team Challenge");

            // The parameterless path takes the parent from the locator instead of from the caller.
            _parentViewModel =
                ViewModelLocator.Resolve<ChallengeParticipantListViewModel>();
        }

        public ChallengeManageTeamView(ChallengeParticipantListViewModel parentViewModel)
        {
            InitializeComponent();

            AnalyticsService.Track("Accessed Manage Team Challenge");

            _parentViewModel = parentViewModel;
        }
        #endregion

        #region Lifecycle
        protected override void OnAppearing()
        {
            //  Set the NavBar color to match the window
            OnNavBarReAppear();

            //  Get data and set each time the page is displayed
            _viewModel = new ChallengeManageTeamViewModel(_parentViewModel);
            BindingContext = _viewModel;

            //  Apply theme colors
            SetThemeColors(_parentViewModel.Title.TeamSport);
            SetNavigationBarIcon("frg_back_icon.png");

            // Must come after _viewModel is assigned, because the rows are read from its
            // ParticipantsList.
            SetupStackLayout();
            
            // Only an exact string match runs GetApplicants; every other team type skips it.
            if (_parentViewModel.Title.TeamType == "Within Organization")            
                _viewModel.GetApplicants();
            

            base.OnAppearing();
        }

        /// <summary>
        /// Adds one row per participant to ParticipantsList on every call, after removing the rows
        /// added on earlier calls.
        /// </summary>
        private void SetupStackLayout()
        {

            // Without this clear, each reappearance would append a second copy of every row; an
            // empty list leaves the layout empty.
            ParticipantsList.Children.Clear();
            ParticipantsList.BindingContext = _viewModel.ParticipantsList;
            foreach (ChallengeParticipantModel par in _viewModel.ParticipantsList)
            {
            

                TapGestureRecognizer removeButtonclick = new TapGestureRecognizer();
                // Each handler captures its own par, because C# gives every foreach iteration a
                // fresh loop variable.
                removeButtonclick.Tapped += (s, ea) =>
                {
                    DisplayAlert("Click", "HI! `${par.UserName}` successfully clicked", "Ok");
                };

                Image image = new Image();
                image.GestureRecognizers.Add(removeButtonclick);
                image.Source = "invert_ic_delete_black_36dp.png";

                // Each row is horizontal, with 15 left and 5 top padding, holding the name label
                // followed by the delete icon.
                StackLayout stackLayout = new StackLayout();
                stackLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                stackLayout.Padding = new Thickness(15, 5, 0, 0);
                stackLayout.Orientation = StackOrientation.Horizontal;

                Label label2 = new Label();
                label2.FontFamily = "Lato-Regular";
                label2.FontSize = 20;
                label2.HorizontalOptions = LayoutOptions.StartAndExpand;
                label2.VerticalOptions = LayoutOptions.StartAndExpand;
                label2.Text = UserCore.GetFullName(par);
                label2.TextColor = Color.FromHex("#ffffffff");

                stackLayout.Children.Add(label2);
                stackLayout.Children.Add(image);
                ParticipantsList.Children.Add(stackLayout);
            }

        }
        #endregion
        
        #region Private Methods
        private void SetupTitleBar()
        {
            SetTitleBarColor("C-Primary");
        }
		/// <summary>
		/// Returns the page itself as a Xamarin.Forms ContentPage.
		/// </summary>
		public Xamarin.Forms.ContentPage FormsPage => this;
		#endregion
	}
}
