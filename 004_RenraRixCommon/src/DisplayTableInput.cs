/*
 * Data shapes for showing points tables. DisplayTableInput carries the caller's filters, such as
 * activity, sport, institution, view type, page and search text. DisplayInstitutionView carries
 * what comes back for display. Results nest three levels deep: TeamCategoryPointDetail holds
 * TeamPointDetail rows, and each of those holds PlayerPointDetail rows. PointDetail is a flat row
 * form that can carry extra header and value columns. The ranked row types keep each number next
 * to a ready-made text copy; the Rank and Points setters rewrite that text, so it matches the last
 * number set unless it is assigned directly afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenraRix.Common
{
    public class DisplayTableInput
    {
        public string ActivityId { get; set; }

        public string SportId { get; set; }

        public string InstitutionName { get; set; }

        public PointTableType View { get; set; }

        public string CommunityId { get; set; }

        public string Username { get; set; }

        public int PageNumber { get; set; }

        public string Search { get; set; }

        public string CategoryId { get; set; }
    }

    /// <summary>
    /// Wraps two DisplayTableInput values under separate property names; nothing here sets either
    /// one, so both may be null.
    /// </summary>
    public class DisplayTableInputObj
    {
        public DisplayTableInput DisplayTableInput { get; set; }

        public DisplayTableInput DisplayTeamPointsInput { get; set; }
    }

    public class DisplayInstitutionView
    {
        public string Name { get; set; }

        public ObservableCollection<TeamCategoryPointDetail> CategoryPoints { get; set; }

        public string Slug { get; set; }

        public string Id { get; set; }

        public string SportId { get; set; }

        public List<SelectListItem> Sports { get; set; }

        public string InstitutionName { get; set; }

        public List<SelectListItem> Institutions { get; set; }

        public PointTableType View { get; set; }

        public string ActivityId { get; set; }

        public List<PointDetail> PointDetails { get; set; }
        
        public PaginationView Pagination { get; set; }

        public CommunitySettings Settings { get; set; }

        public string LastUpdatedText { get; set; }

        public string EmbedUrl { get; set; }

        public string DataUrl { get; set; }

        public double? GoalPoints { get; set; }

        public DateTime? LastUpdated { get; set; }

        public PointTableType PointTableType { get; set; }

        public PointParticipantType PointParticipantType { get; set; }

        public List<string> Headers { get; set; }

        /// <summary>
        /// Creates the four collections up front so code filling the view can add items without
        /// null checks; Pagination, Settings, Headers and the other reference properties stay null
        /// until assigned.
        /// </summary>
        public DisplayInstitutionView()
        {
            Sports = new List<SelectListItem>();
            Institutions  = new List<SelectListItem>();
            CategoryPoints  = new ObservableCollection<TeamCategoryPointDetail>();
            PointDetails = new List<PointDetail>();
        }
    }

    /// <summary>
    /// One team category's row in a points table, holding its teams' rows in TeamPointDetails,
    /// which the constructor creates empty.
    /// </summary>
    public class TeamCategoryPointDetail
    {
        private int _rank;
        /// <summary>
        /// Private string store for RankForApp, written by the Rank setter or directly through
        /// RankForApp.
        /// </summary>
        private string _rankForApp { get; set; }

        private double _points;
        private string _pointsForApp { get; set; }

        public string TeamCategoryName { get; set; }

        /// <summary>
        /// Defaults to true, so a new instance has HasTeamView set unless a caller clears it.
        /// </summary>
        private bool _hasTeamView = true;

        public List<TeamPointDetail> TeamPointDetails { get; set; }

        public TeamCategoryPointDetail()
        {
            TeamPointDetails = new List<TeamPointDetail>();
        }

        public bool HasTeamView
        {
            get { return _hasTeamView; }
            set { _hasTeamView = value; }
        }

        /// <summary>
        /// Setting Points also refreshes PointsForApp with the format "0.#####", which drops
        /// trailing zeros and rounds beyond five decimals: 12.5 gives "12.5", 3.0 gives "3" and
        /// 1.234567 gives "1.23457". The text uses the current culture's decimal separator.
        /// </summary>
        public double Points
        {
            get
            {
                return _points;
            }
            set
            {
                _points = value;
                _pointsForApp = value.ToString("0.#####");
            }
        }

        /// <summary>
        /// Setting Rank also writes its plain text form into RankForApp, so 3 gives "3".
        /// </summary>
        public int Rank
        {
            get
            {
                return _rank;
            }
            set
            {
                _rank = value;
                _rankForApp = value.ToString();
            }
        }

        /// <summary>
        /// Assigning this after Rank replaces the text without changing Rank; setting Rank again
        /// overwrites it.
        /// </summary>
        public string RankForApp
        {
            get
            {
                return _rankForApp;
            }
            set
            {
                _rankForApp = value;
            }
        }

        public string PointsForApp
        {
            get
            {
                return _pointsForApp;
            }
            set
            {
                _pointsForApp = value;
            }
        }

        public string Id { get; set; }

        public int NumEntries { get; set; }

        public string TeamCatId { get; set; }

        public string TableId { get; set; }

        public string Sport { get; set; }

        public string CommunityId { get; set; }

        public ActivityType ActivityType { get; set; }

        public string ActivityId { get; set; }
    }

    /// <summary>
    /// A flat points row keyed by Name, with the same number-plus-text pattern as
    /// TeamCategoryPointDetail and optional extra columns in LinkedData.
    /// </summary>
    public class PointDetail
    {
        private int _rank;
        private string _rankForApp { get; set; }

        private double _points;
        private string _pointsForApp { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Read-only alias that returns Name, so this row can be read through the same property
        /// name as TeamCategoryPointDetail.
        /// </summary>
        public string TeamCategoryName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Refreshes PointsForApp in the same way: 0.25 becomes "0.25" and 10 becomes "10".
        /// </summary>
        public double Points
        {
            get
            {
                return _points;
            }
            set
            {
                _points = value;
                _pointsForApp = value.ToString("0.#####");
            }
        }

        public int Rank
        {
            get
            {
                return _rank;
            }
            set
            {
                _rank = value;
                _rankForApp = value.ToString();
            }
        }

        public string RankForApp
        {
            get
            {
                return _rankForApp;
            }
            set
            {
                _rankForApp = value;
            }
        }

        public string PointsForApp
        {
            get
            {
                return _pointsForApp;
            }
            set
            {
                _pointsForApp = value;
            }
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly can assign Sport; code outside it
        /// can only read the value.
        /// </summary>
        public string Sport { get; internal set; }

        /// <summary>
        /// Not initialized here, so it is null until a caller assigns a list.
        /// </summary>
        public List<HeaderValuePair> LinkedData { get; set; }
    }

    /// <summary>
    /// A team's row within a category, holding its players' rows in PlayerPointDetails.
    /// </summary>
    public class TeamPointDetail
    {
        private int _rank;
        private string _rankForApp { get; set; }

        private double _points;
        private string _pointsForApp { get; set; }

        public string TeamName { get; set; }

        public List<PlayerPointDetail> PlayerPointDetails { get; set; }

        public TeamPointDetail()
        {
            PlayerPointDetails = new List<PlayerPointDetail>();
        }

        /// <summary>
        /// As in the other rows, the setter keeps PointsForApp in step: 7.100000 gives "7.1".
        /// </summary>
        public double Points
        {
            get
            {
                return _points;
            }
            set
            {
                _points = value;
                _pointsForApp = value.ToString("0.#####");
            }
        }

        public int Rank
        {
            get
            {
                return _rank;
            }
            set
            {
                _rank = value;
                _rankForApp = value.ToString();
            }
        }

        public string RankForApp
        {
            get
            {
                return _rankForApp;
            }
            set
            {
                _rankForApp = value;
            }
        }

        public string PointsForApp
        {
            get
            {
                return _pointsForApp;
            }
            set
            {
                _pointsForApp = value;
            }
        }
    }

    /// <summary>
    /// Innermost level of the table: plain values with no text copies, so callers format Points and
    /// Rank themselves.
    /// </summary>
    public class PlayerPointDetail
    {
        public double Points { get; set; }

        public string PlayerName { get; set; }

        public int Rank { get; set; }
    }

    /// <summary>
    /// One extra column on a PointDetail row, given as a header label and its value text.
    /// </summary>
    public class HeaderValuePair
    {
        public string Header { get; set; }
        public string Value { get; set; }
    }
}
