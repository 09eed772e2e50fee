using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    /// <summary>
    /// The challenge page's Approve tab: attempts awaiting approval, then rejected ones, each with
    /// its evidence and the approve and reject buttons.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeAdminApprovalView : ContentView
    {
        public ChallengeAdminApprovalView()
        {
            InitializeComponent();
        }
    }
}
