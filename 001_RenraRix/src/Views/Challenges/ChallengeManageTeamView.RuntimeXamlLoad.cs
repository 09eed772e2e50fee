/*
 * Loads the page's XAML at runtime, then copies each named element into a field of this partial
 * class so the rest of the page can reach its popup, buttons, grid, label and stack layouts.
 */
using RenraRix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeManageTeamView : ContentPage, ICustomContentPage
    {
        void __InitComponentRuntime()
        {
            // Must run before the lookups below, because the named elements only exist in the
            // page's name scope once the XAML has been loaded.
            this.LoadFromXaml(typeof(ChallengeManageTeamView));
            _PopUpLayout = this.FindByName<Controls.SynorexPopupLayout>("_PopUpLayout");
            ButtonStack = this.FindByName<StackLayout>("ButtonStack");
            Invite = this.FindByName<Button>("Invite");
            Delete = this.FindByName<Button>("Delete");
            Leave = this.FindByName<Button>("Leave");
            mainGrid = this.FindByName<Grid>("mainGrid");
            noData = this.FindByName<Label>("noData");
            participantStack = this.FindByName<StackLayout>("participantStack");
            ApplicantStack = this.FindByName<StackLayout>("ApplicantStack");
            ParticipantsList = this.FindByName<StackLayout>("ParticipantsList");
            ApplicantList = this.FindByName<StackLayout>("ApplicantList");
        }
    }
}
