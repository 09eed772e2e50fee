/*
 * Sets up a grouped challenge list in code: SignupSubViewCell draws each row,
 * SignupSubViewCellHeader draws each group header, and rows size to their content because
 * HasUnevenRows is on.
 */
using Xamarin.Forms;
using RenraRix.ViewModels.Challenges;

namespace RenraRix.Views.Challenges
{
    public partial class MyChallengeListView : ContentView
    {

        public MyChallengeListViewModel ViewModel => BindingContext as MyChallengeListViewModel;
        public MyChallengeListView()
        {
            InitializeComponent();
            lvChallange.ItemTemplate = new DataTemplate(typeof(SignupSubViewCell));
            lvChallange.GroupHeaderTemplate = new DataTemplate(typeof(SignupSubViewCellHeader));
            lvChallange.VerticalOptions = LayoutOptions.FillAndExpand;
            lvChallange.HorizontalOptions = LayoutOptions.FillAndExpand;
            lvChallange.SeparatorVisibility = SeparatorVisibility.None;
            lvChallange.HasUnevenRows = true;
            lvChallange.IsEnableVerticalScrollIndicator = false;
            // The path resolves against BindingContext, so rows appear only once a context
            // exposing MyChallengeList is assigned.
            lvChallange.SetBinding(ItemsView<Cell>.ItemsSourceProperty,nameof(ViewModel.MyChallengeList));
        }
    }
}
