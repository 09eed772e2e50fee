/*
 * Lists current challenges with the same cell templates and list setup as the completed list,
 * differing only in the bound property. Setting a new binding context rebinds the items and leaves
 * these settings unchanged.
 */
using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrentChallengeListView : ContentView
    {
        public CurrentChallengeListView()
        {
            InitializeComponent();

            lvChallange.ItemTemplate = new DataTemplate(typeof(SignupSubViewCell));

            // Xamarin.Forms uses this header template only when grouping is enabled on the list.
            lvChallange.GroupHeaderTemplate = new DataTemplate(typeof(SignupSubViewCellHeader));
            lvChallange.VerticalOptions = LayoutOptions.FillAndExpand;
            lvChallange.HorizontalOptions = LayoutOptions.FillAndExpand;
            lvChallange.SeparatorVisibility = SeparatorVisibility.None;
            lvChallange.HasUnevenRows = true;
            lvChallange.IsEnableVerticalScrollIndicator = false;
            // nameof only yields the path string, which resolves against whatever context is set.
            lvChallange.SetBinding(ListView.ItemsSourceProperty, nameof(ViewModel.CurrentChallengeList));
        }

        public CurrentChallengeListViewModel ViewModel => BindingContext as CurrentChallengeListViewModel;
    }
}
