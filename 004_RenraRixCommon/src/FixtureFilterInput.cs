/*
 * Defines filter inputs for team details and fixture lists, both built on BaseCommunityInput.
 * FixtureFilterInput's constructor creates ParticipantQueryList empty, while CategoryIdList and
 * CategoryList start null and must be checked before use. FixtureFilterInputClass wraps a single
 * FixtureFilterInput.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common.Models.Community;

namespace RenraRix.Common
{
    public class TeamDetailsInput:BaseCommunityInput
    {
        public string CategoryId { get; set; }
        
        public string TeamId { get; set; }
        
        public string Date { get; set; }
    }

    public class FixtureFilterInput : BaseCommunityInput
    {
        public string TeamId { get; set; }
        
        /// <summary>
        /// Held as text rather than DateTime, so no date format is enforced by this class.
        /// </summary>
        public string Date { get; set; }
        
        /// <summary>
        /// A plain int, so an unset season reads as 0.
        /// </summary>
        public int SeasonNumber { get; set; }
        
        public MatchStatus MatchStatus { get; set; }
        
        public string CommunityId { get;  set; }
        
        public FixtureState FixtureState { get; set; }
        
        public Boolean Outstanding { get; set; }
        
        public string CategoryId { get; set; }
        
        public string NetworkCode { get; set; }
        
        public string ActivityId { get; set; }
        
        public Boolean JustMine { get; set; }
        
        public Boolean JustDeadlines { get; set; }
        
        public string TeamTypeId { get; set; }
        
        public List<SelectListItem> ParticipantQueryList { get; set; }
        
        public TeamType TeamType { get; set; }

        public bool IsSingleDate { get; set; }
        
        public string SeasonId { get; set; }

        /// <summary>
        /// All, competition or friendly fixtures (the FixtureType value); null for all.
        /// </summary>
        public int? FixtureType { get; set; }
        
        //This is Input  
        public List<string> CategoryIdList { get; set; }
        
        //This is OutPut
        public List<SelectListItem> CategoryList { get; set; }
        
        public string TeamCategoryPluralString { get; set; }
        
        public string TeamCategoryPlaceHolderString { get; set; }
        
        public string TeamCategorySingleString { get; set; }

        public FixtureFilterInput()
        {
            ParticipantQueryList = new List<SelectListItem>();
        }
    }

    public class FixtureFilterInputClass
    {
        public FixtureFilterInput FixtureFilterInput { get; set; }
    }
}
