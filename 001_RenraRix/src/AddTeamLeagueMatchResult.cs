/*
 * Declares the state of a view for entering a team league match result: view references,
 * suspension counts, image data, the event that returns a reloaded result, and flags callers can
 * set. It keeps no view model of its own; the view model is whatever `LeagueViewModel` sits in
 * `BindingContext`.
 */
using RenraRix.Common;
using RenraRix.ViewModels.League;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace RenraRix
{
    public partial class AddTeamLeagueMatchResult : ContentView
    {
        MyButton CancelButton;
        /************************** views ********************************************/
        string Season;
        MyLabel Player1NameLabel;
        MyLabel Player2NameLabel;
        MyLabel DLTargetScoreValueLabel;

        int HomeTeamSuspentionCount = 0;
        int AwayTeamSuspentionCount = 0;
        PlayersRecordSubView playersRecordSubView;

        /// <summary>
        /// Static, so every instance of this view shares the same byte array.
        /// </summary>
        public static byte[] resizedImage;

        /// <summary>
        /// Passes the reloaded match result to the subscriber.
        /// </summary>
        public event EventHandler<RenraRix.Common.MatchResultView> ReloadResult;

        bool isFromTeamHub;

        public bool HasVoid { get; set; }
        public bool HasAbandoned { get; set; }
        public bool CanEdit { get; set; }
        List<int> OneZeroHomeAwayTeamIndex;
        List<int> TwoZeroHomeTeamTeamIndex;

        private static string HomeWinText { get; set; }
        private static string AwayWinText { get; set; }
        private static string HomeWalkOverText { get; set; }
        private static string AwayWalkOverText { get; set; }
        private bool isCricket { get; set; }
        public Plugin.Media.Abstractions.MediaFile SelectedMediaFile { get; set; }
        private string ImageString { get; set; }
        public bool IsHomeAwayValueChange { get; set; }
        public bool IsDeleteMatchCard { get; set; }
        bool HomeParticipantIsHomeTeam;

        /// <summary>
        /// Null whenever `BindingContext` is unset or is not a `LeagueViewModel`, so callers must
        /// check before using it.
        /// </summary>
        public LeagueViewModel ViewModel => BindingContext as LeagueViewModel;

        public DateTime DefaultDate { get; set; }
    }
}
