/*
 * Describes teams for team lists. TeamListItem is one team with its captains, uniforms, image,
 * membership counts, ranking settings and payment document. Uniform turns a colour and design into
 * an image key, and TeamCategory, Venue and CategoryListItem group teams and venues by category.
 * Apart from UniformImage the types only hold data, and constructors create only some collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RenraRix.Common
{
    /// <summary>
    /// One team in a list. The Total counts are stored figures, not derived from any list here, so
    /// they change only when set.
    /// </summary>
    public class TeamListItem
    {
        public string TeamId { get; set; }
        public string CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string TeamName { get; set; }
        public int MemberCount { get; set; }
        public string GroupId { get; set; }
        public List<MemberListItem> Captains { get; set; }
        public bool IsCaptain { get; set; }
        public string TeamGender { get; set; }
        public bool HasTeamManager { get; set; }
        public string TeamCategoryId { get; set; }
        public string TeamTypeId { get; set; }
        public bool IsChildTeam { get; set; }
        public bool IsPrimaryContact { get; set; }
        public string RelatedCommunityId { get; set; }
        public string TeamMangerId { get; set; }
        public int? Rank { get; set; }
        public TeamStatus TeamStatus { get; set; }
        public bool CanCaptainEnterResult { get; set; }
        public string InvitedCaptain { get; set; }
        public bool UserCanEdit { get; set; }
        public string JoinUpUrl { get; set; }
        public TeamImageData Image { get; set; }
        public Member CurrentMember { get; set; }
        public Uniform HomeUniform { get; set; }
        public Uniform AwayUniform { get; set; }
        public int TotalNonTeamMember { get; set; }
        public int TotalAppliedMember { get; set; }
        public int TotalNotAppliedMember { get; set; }
        public int TotalNotEligibleMember { get; set; }
        public string Error { get; set; }
        public bool TeamEnableRanking { get; set; }
        public DateTime? TeamPlayerRankingDeadline { get; set; }
        public IList<MemberListItem> TeamSupporters { get; set; }
        public List<MemberListItem> TeamAdmins { get; set; }
        public UserCompetitionPaymentDocument CompetitionPaymentDocument { get; set; }
        public bool IsTeamVerified { get; set; }
        /// <summary>
        /// Only Captains is created; TeamSupporters, TeamAdmins, Image, CurrentMember and both
        /// uniforms stay null until assigned.
        /// </summary>
        public TeamListItem()
        {
            Captains = new List<MemberListItem>();
        }
    }
    public class Uniform
    {
        public string PrimaryColour { get; set; }
        public string SecondaryColour { get; set; }
        public UniformDesigns UniformDesign { get; set; }

        /// <summary>
        /// Joins SecondaryColour with the design's enum name, and PrimaryColour plays no part. An
        /// enum's ToString yields a member name, or the number for an undefined value, so the inner
        /// test passes for any design. Plain comes back only when SecondaryColour is exactly empty.
        /// For example, Blue with a design named D gives BlueD, while a null SecondaryColour is not
        /// equal to the empty string and gives just D, because concatenating null adds nothing.
        /// </summary>
        public string UniformImage
        {
            get
            {
                if (SecondaryColour != string.Empty)
                {
                    if (UniformDesign.ToString() != string.Empty)
                    {
                        return SecondaryColour + UniformDesign.ToString();
                    }
                }
                return "Plain";
            }
        }
    }

    /// <summary>
    /// Image metadata whose payload is typed object, so its runtime type is whatever was stored.
    /// </summary>
    public class TeamImageData
    {
        public string CommunityId { get; set; }
        public string ContentType { get; set; }
        public object Data { get; set; }
        public string FileName { get; set; }
        public string Key { get; set; }
        public int Size { get; set; }
        public string Url { get; set; }
    }

    public class TeamCategory
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public List<Venue> Venues { get; set; }
        public string ContactId { get; set; }
        public List<string> AnyGroupList { get; set; }
        public List<string> AllGroupList { get; set; }
        public double TotalPrice { get; set; }
        public bool DelegateResultsEntry { get; set; }
        public bool DelegateDateChange { get; set; }
        public string InvitedAdmin { get; set; }
        public IList<string> SportsList { get; set; }//list of sporst for a selected category

        /// <summary>
        /// Venues and SportsList start empty; AnyGroupList and AllGroupList stay null until
        /// assigned.
        /// </summary>
        public TeamCategory()
        {
            Venues = new List<Venue>();
            SportsList = new List<string>();
        }
    }
    public class Venue
    {
        public string Id { get; set; }  //will be blank string
        public string CommunityId { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string Notes { get; set; }   //will be blank string
        public double? Lat { get; set; }
        public double? Lng { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// CommunityId, Name and Location stay null; Lat and Lng are nullable, so a venue may have
        /// no coordinates.
        /// </summary>
        public Venue()
        {
            Id = string.Empty;
            Notes = string.Empty;
            Address = string.Empty;
        }
    }
    public class CategoryListItem
    {
        public string CategoryName { get; set; }
        public string CategoryId { get; set; }
        public List<TeamListItem> Teams { get; set; }
        public MemberListItem Contact { get; set; }
        public List<MemberListItem> ContactList { get; set; }
        /// <summary>
        /// Teams and ContactList start empty; the single Contact stays null until assigned.
        /// </summary>
        public CategoryListItem()
        {
            this.Teams = new List<TeamListItem>();
            ContactList = new List<MemberListItem>();
        }
    }
}
