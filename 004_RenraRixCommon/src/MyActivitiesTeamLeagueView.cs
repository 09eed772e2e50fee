/*
 * One team league entry for a member's activity list, with season, end date, teams to play and
 * division names. No constructor runs, so TeamsToPlay and Divisions are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class MyActivitiesTeamleagueView
    {
        public string LeagueName { get; set; }

        public string SeasonId { get; set; }

        public string LeagueId { get; set; }

        public DateTime? EndDate { get; set; }

        public List<TeamDetails> TeamsToPlay { get; set; }

        public bool IsCurrentSeason { get; set; }

        public bool IsUserMember { get; set; }

        public List<string> Divisions { get; set; }
    }
}
