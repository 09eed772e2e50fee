using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.Common.Helpers;
using RenraRix.Common.Models;

namespace RenraRix.Api.Models.Challenges
{
    /// <summary>
    /// The BaseCommunityView
    /// </summary>
    public class NewBaseCommunityView
    {
        private string id;
        /// <summary>
        /// Gets or sets the community settings.
        /// </summary>
        public CommunitySettings Settings { get; set; }

        public CompetitionManagementSettings CompetitionManagementSettings { get; set; }

        public SportConfigurationDocument SportConfig { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is admin.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is admin; otherwise, <c>false</c>.
        /// </value>
        public bool IsAdmin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user member.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is user member; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserMember { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the member identifier.
        /// </summary>
        /// <value>
        /// The member identifier.
        /// </value>
        public string MemberId { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id
        {
            // StripCollectionName runs on both get and set, so reads return the stripped form
            // whichever way the value came in.
            get { return id.StripCollectionName(); }
            // Setting a value with a collection prefix stores it without one.
            set { id = value.StripCollectionName(); }
        }

        /// <summary>
        /// Gets or sets the inner identifier.
        /// </summary>
        public string InnerId { get; set; }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        /// <value>
        /// The page number.
        /// </value>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        /// <value>
        /// The size of the page.
        /// </value>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets the view tab.
        /// </summary>
        /// <value>
        /// The view tab.
        /// </value>
        public string ViewTab { get; set; }

        /// <summary>
        /// Gets or sets the slug.
        /// </summary>
        /// <value>
        /// The slug.
        /// </value>
        public string Slug { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the sport.
        /// </summary>
        /// <value>
        /// The sport.
        /// </value>
        public string Sport { get; set; }

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public IList<string> Errors { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the active tab.
        /// </summary>
        /// <value>
        /// The active tab.
        /// </value>
        public string ActiveTab { get; set; }

        /// <summary>
        /// Gets or sets the active sub navigation.
        /// </summary>
        /// <value>
        /// The active sub navigation.
        /// </value>
        public string ActiveSubNav { get; set; }

        /// <summary>
        /// Gets or sets the community code.
        /// </summary>
        /// <value>
        /// The community code.
        /// </value>
        public string CommunityCode { get; set; }

        /// <summary>
        /// Gets or sets the theme.
        /// </summary>
        public ThemeConfiguration Theme { get; set; }

        /// <summary>
        /// Gets the raven identifier.
        /// </summary>
        public string RavenId
        {
            // Always derived from Id with "CommunityDocuments" prepended as the collection name;
            // it is never stored.
            get { return Id.AddCollectionName("CommunityDocuments"); }
            // The empty setter lets serializers assign this property without error; the assigned
            // value is discarded.
            set {}
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is network admin.
        /// </summary>
        public bool IsNetworkAdmin { get; set; }

        /// <summary>
        /// Paging defaults to the first page of 25 items, with a theme object ready so views never
        /// see a null Theme.
        /// </summary>
        public NewBaseCommunityView()
        {
            PageNumber = 1;

            PageSize = 25;

            Theme = new ThemeConfiguration();
        }
    }
}
