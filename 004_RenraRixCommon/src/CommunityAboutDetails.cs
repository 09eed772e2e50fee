/*
 * Holds a community's network id and whether the user is a member or a requester. It also holds
 * five text blocks: about, history, location, linked organisation and private.
 */
namespace RenraRix.Common
{
    public class CommunityAboutDetails
    {
        public string NetworkId { get; set; }

        public bool IsUserMember { get; set; }

        public bool IsUserRequester { get; set; }

        public string AboutText { get; set; }

        public string HistoryText { get; set; }

        public string LocationText { get; set; }

        public string LinkedToOrganisationText { get; set; }

        public string PrivateText { get; set; }
    }
}
