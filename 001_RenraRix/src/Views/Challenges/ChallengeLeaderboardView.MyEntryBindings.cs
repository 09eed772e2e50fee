/*
 * Wires the "my entry" section of the challenge leaderboard to the current user's leaderboard
 * entry. Each Bind call in the constructor is keyed on MeViewModelProperty and passes a value
 * getter, a setter that writes to a named XAML element, and a second getter for the same value.
 * Most getters cast MeViewModel to ChallengeLeaderboardEntryViewModel and use null-conditional
 * access, so a missing entry yields null rather than an exception.
 */
using RenraRix.Common.Services;
using RenraRix.Common.Services.Logging;
using RenraRix.ViewModels.Challenges;
using RenraRix.Views.Cells;
using RenraRix.Views.Main;
using RenraRix.Views.Misc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
  public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
  {
    //--------------------------------------------------------------------------
    // CONSTRUCTOR
    //--------------------------------------------------------------------------

    public ChallengeLeaderboardView()
    {
      // Must run before the Bind calls, because their setters use named elements such as
      // PositionLabel and MyInfo that only exist once the XAML is loaded.
      InitializeComponent();

      // The position is turned into text with ToString, and a null position gives the label null
      // text.
      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(PositionLabel.Text),
                p => ((ChallengeLeaderboardEntryViewModel) p.MeViewModel)?.Position,
                (v, p) => v.PositionLabel.Text = p?.ToString(),
                m => ((ChallengeLeaderboardEntryViewModel) m)?.Position);

      // The avatar gets the whole entry object, uncast, as its BindingContext; its Uri is set
      // separately below.
      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(AvatarImage.BindingContext),
                p => p.MeViewModel,
                (v, p) => v.AvatarImage.BindingContext = p,
                m => m);

      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(AvatarImage.Uri),
                p => ((ChallengeLeaderboardEntryViewModel) p.MeViewModel)?.AvatarUrl,
                (v, p) => v.AvatarImage.Uri = (string) p,
                m => ((ChallengeLeaderboardEntryViewModel) m)?.AvatarUrl);

      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(NameLabel.Text),
                p => ((ChallengeLeaderboardEntryViewModel) p.MeViewModel)?.Name,
                (v, p) => v.NameLabel.Text = (string) p,
                m => ((ChallengeLeaderboardEntryViewModel) m)?.Name);

      // A null entry or null flag unboxes to a null bool?, which becomes false and hides the
      // tracker image.
      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(TrackerImage.IsVisible),
                p => ((ChallengeLeaderboardEntryViewModel) p.MeViewModel)?.ShowTrackerImage,
                (v, p) => v.TrackerImage.IsVisible = (bool?) p ?? false,
                m => ((ChallengeLeaderboardEntryViewModel) m)?.ShowTrackerImage);

      // The label text comes from the entry's TrackerImage value, cast to string.
      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(TrackerLabel.Text),
                p => ((ChallengeLeaderboardEntryViewModel) p.MeViewModel)?.TrackerImage,
                (v, p) => v.TrackerLabel.Text = (string) p,
                m => ((ChallengeLeaderboardEntryViewModel) m)?.TrackerImage);

      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(CountLabel.Text),
                p => ((ChallengeLeaderboardEntryViewModel) p.MeViewModel)?.Count,
                (v, p) => v.CountLabel.Text = p?.ToString(),
                m => ((ChallengeLeaderboardEntryViewModel) m)?.Count);

      // With "as", a Score that is not a FormattedString clears the label instead of throwing.
      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(ScoreLabel.FormattedText),
                p => ((ChallengeLeaderboardEntryViewModel) p.MeViewModel)?.Score,
                (v, p) => v.ScoreLabel.FormattedText = p as FormattedString,
                m => ((ChallengeLeaderboardEntryViewModel) m)?.Score);

      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(MyInfo.IsVisible),
                p => ((ChallengeLeaderboardEntryViewModel) p.MeViewModel)?.ShowInfo,
                (v, p) => v.MyInfo.IsVisible = (bool?) p ?? false,
                m => ((ChallengeLeaderboardEntryViewModel) m)?.ShowInfo);

      // The info element's HandlingTag gets the raw entry object, so handlers can reach the same
      // entry.
      this.Bind(ChallengeLeaderboardViewModel.MeViewModelProperty,
                nameof(MyInfo.HandlingTag),
                p => p.MeViewModel,
                (v, p) => v.MyInfo.HandlingTag = p,
                m => m);
    }
  }
}
