/*
 * Builds the page's view tree in code: a header, a bound user summary above a pull-to-refresh
 * attempts list, and a footer, all wrapped in a popup layout.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.Controls;
using RenraRix.ViewModels.Challenges;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeLeaderboardEntryDetailsPage : ContentPage, ICustomContentPage
    {
        private SynorexPopupLayout _PopUpLayout;
        private StackLayout mainGrid;

        /// <summary>
        /// Sets a new view model as the binding context, so every string binding path below
        /// resolves against it.
        /// </summary>
        private void InitializeComponent()
        {
            var viewModel = new ChallengeLeaderboardEntryDetailsPageViewModel();

            _PopUpLayout = new SynorexPopupLayout();
            mainGrid = new StackLayout();

            SetValue(NotchHelper.NotchedPaddingProperty, new Thickness(0, 30, 0, 40));
            BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = viewModel;

            var rootGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var header = new HeaderView();
            Grid.SetRow(header, 0);
            rootGrid.Children.Add(header);

            Grid.SetRow(mainGrid, 1);

            var userDetail = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 5),
                BackgroundColor = Color.FromHex("#333333"),
                Spacing = 0
            };
            userDetail.SetBinding(VisualElement.IsVisibleProperty, "ShowUserDetail");

            var userStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(userStack, 1);

            var userGrid = new Grid
            {
                ColumnSpacing = 10,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            userGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            userGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            userGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var avatar = new CachedImage
            {
                ErrorPlaceholder = ImageSource.FromFile("noimageSmall"),
                HeightRequest = 60,
                LoadingPlaceholder = ImageSource.FromFile("loadingSmall"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 60
            };
            Grid.SetColumn(avatar, 0);
            avatar.SetBinding(CachedImage.SourceProperty, "AvatarImage");
            avatar.Transformations.Add(new CircleTransformation());
            userGrid.Children.Add(avatar);

            var nameStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(nameStack, 1);

            var nameLabel = new MyLabel
            {
                FontSize = 20,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)Application.Current.Resources["VCPositionLabelStyle"],
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameStack.Children.Add(nameLabel);

            var resultSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["DefaultFontFamily"],
                FontSize = (double)Application.Current.Resources["Title2FontSize"],
                TextColor = Color.FromHex("#3399FF")
            };
            resultSpan.SetBinding(Span.TextProperty, "Result");

            var pendingSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["DefaultFontFamily"],
                FontSize = (double)Application.Current.Resources["CalloutFontSize"],
                TextColor = Color.FromHex("#F19D0B")
            };
            pendingSpan.SetBinding(Span.TextProperty, "PendingApprovalText");

            var resultText = new FormattedString();
            resultText.Spans.Add(resultSpan);
            resultText.Spans.Add(pendingSpan);

            var resultLabel = new Label { FormattedText = resultText };
            nameStack.Children.Add(resultLabel);

            userGrid.Children.Add(nameStack);
            userStack.Children.Add(userGrid);
            userDetail.Children.Add(userStack);

            var dateLabel = new Label
            {
                Margin = new Thickness(0, 0, 5, 0),
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["DefaultFontFamily"],
                FontSize = (double)Application.Current.Resources["SubheadFontSize"],
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(dateLabel, 1);
            dateLabel.SetBinding(Label.TextProperty, "Date");
            userDetail.Children.Add(dateLabel);

            mainGrid.Children.Add(userDetail);

            var refreshView = new RefreshView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing", BindingMode.OneWay);

            var attemptsView = new CollectionView
            {
                ItemTemplate = new DataTemplate(new AttemptTemplateLoader().LoadDataTemplate)
            };
            attemptsView.SetBinding(ItemsView.ItemsSourceProperty, "Attempts");

            refreshView.Content = attemptsView;
            mainGrid.Children.Add(refreshView);
            rootGrid.Children.Add(mainGrid);

            var footer = new FooterView();
            Grid.SetRow(footer, 2);
            rootGrid.Children.Add(footer);

            _PopUpLayout.SetValue(SynorexPopupLayout.ContentProperty, rootGrid);
            Content = _PopUpLayout;
        }
    }
}
