/*
 * Fields for editing an existing team, identified by Id, and nested under EditTeamDetail by
 * EditTeamsDetailModel.
 */
namespace RenraRix.Common
{
    public class EditTeamInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string Id { get; set; }

        public string Name { get; set; }
        public string Captain { get; set; }
        public string Group { get; set; }
        public string TeamCategoryId { get; set; }
        public string Gender { get; set; }
        public bool IsCaptain { get; set; }
        public ColorConfiguration TeamColor { get; set; }
        public string AttachFile { get; set; }

        /// <summary>
        /// TeamColor starts as a new ColorConfiguration, so its members can be set without a null
        /// check. CreateTeamInputModel leaves its TeamColor null.
        /// </summary>
        public EditTeamInputModel()
        {
            TeamColor = new ColorConfiguration();
        }
    }

    public class EditTeamsDetailModel
    {
        public EditTeamInputModel EditTeamDetail { get; set; }
    }
}
