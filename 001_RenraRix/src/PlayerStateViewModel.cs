/*
 * A bindable view model for a player statistics screen. Each property setter stores its value and
 * then raises a change notification, so bound views refresh. The two visibility flags let the view
 * switch between a no-data view and a player layout. ViewAllCommand opens a web view page for a
 * statistics address. That address is read from the command parameter, not from this instance.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Xamarin.Forms;
using RenraRix.Common.Models.PlayerStats;
using RenraRix.Common.Models.Finder;
using RenraRix.Views.ActivityFinder;

namespace RenraRix
{
    public class PlayerStateViewModel : BindableBase
    {
        private string _stateTitle;
        private string _playerRank;
        /// <summary>
        /// This holds a ready-built View rather than an image source, so whatever sets it supplies
        /// the whole visual element to show.
        /// </summary>
        private View _playerImage;
        private Color _playerImageBackgroundColor;
        private string _playerName;
        private string _teamName;
        private string _playerScore;
        /// <summary>
        /// Nothing here keeps this flag and _playerStackViewVisible opposite to each other; whoever
        /// sets them must keep them consistent.
        /// </summary>
        private bool _noDataViewVisible;
        private bool _playerStackViewVisible;
        private List<StatsList> _statsList;
        private DataTemplate _PlayerListDataTemplate;

        public string StateTitle
        {
            get => _stateTitle;
            // The change notification is raised on every assignment, even when the value is the
            // same; the other setters work the same way.
            set 
            { 
                _stateTitle = value;
                RaisePropertyChanged(nameof(StateTitle));
            }
        }

        public string PlayerRank
        {
            get => _playerRank;
            set
            {
                _playerRank = value;
                RaisePropertyChanged(nameof(PlayerRank));
            }
        }

        public View PlayerImage
        {
            get => _playerImage;
            set
            {
                _playerImage = value;
                RaisePropertyChanged(nameof(PlayerImage));
            }
        }

        public Color PlayerImageBackgroundColor
        {
            get => _playerImageBackgroundColor;
            set
            {
                _playerImageBackgroundColor = value;
                RaisePropertyChanged(nameof(PlayerImageBackgroundColor));
            }
        }

        public string PlayerName
        {
            get => _playerName;
            set
            {
                _playerName = value;
                RaisePropertyChanged(nameof(PlayerName));
            }
        }

        public string TeamName
        {
            get => _teamName;
            set
            {
                _teamName = value;
                RaisePropertyChanged(nameof(TeamName));
            }
        }

        public string PlayerScore
        {
            get => _playerScore;
            set
            {
                _playerScore = value;
                RaisePropertyChanged(nameof(PlayerScore));
            }
        }

        public bool NoDataViewVisible
        {
            get => _noDataViewVisible;
            set
            {
                _noDataViewVisible = value;
                RaisePropertyChanged(nameof(NoDataViewVisible));
            }
        }

        public bool PlayerStackViewVisible
        {
            get => _playerStackViewVisible;
            set
            {
                _playerStackViewVisible = value;
                RaisePropertyChanged(nameof(PlayerStackViewVisible));
            }
        }

        public List<StatsList> StatsList
        {
            get => _statsList;
            set
            {
                _statsList = value;
                RaisePropertyChanged(nameof(StatsList));
            }
        }

        public DataTemplate PlayerListDataTemplate
        {
            get => _PlayerListDataTemplate;
            set
            {
                _PlayerListDataTemplate = value;
                RaisePropertyChanged(nameof(PlayerListDataTemplate));
            }
        }

        /// <summary>
        /// Each read builds a new Command instance that wraps ViewAllCommandEvent.
        /// </summary>
        public Command ViewAllCommand => new Command(ViewAllCommandEvent);
        /// <summary>
        /// This is a plain auto-property that raises no change notification, so bound views do not
        /// refresh when it changes.
        /// </summary>
        public string StatisticsURL { get; set; }

        /// <summary>
        /// The binding has to pass a PlayerStateViewModel as the command parameter, because the URL
        /// is taken from that object rather than from this one.
        /// </summary>
        private async void ViewAllCommandEvent(object obj)
        {
            var playerList = obj as PlayerStateViewModel;
            // The page is pushed onto the navigation stack of the application's current main page.
            await Application.Current.MainPage.Navigation.PushAsync(
                new SynorexFinderAutoLoginWebViewPage(playerList.StatisticsURL, "", false, false, default(FinderWebViewEntryPoint), false, false));
        }
    }
}
