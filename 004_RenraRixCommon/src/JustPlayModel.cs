/*
 * Defines request shapes for searching arrangements, moving members, removing an arrangement or an
 * interest, and posting chat comments. The only code is two constructors. Most come in pairs: a
 * flat model and a wrapper whose single property names it, so that property name becomes the outer
 * key when the pair is serialized by name. The chat models start NameList empty; every other list
 * or reference stays null until set.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    #region "Arrangement Search"
    /// <summary>
    /// Extends BaseCommunityInput with filters and paging; PageSize and PageNumber are nullable, so
    /// "not given" stays distinct from 0.
    /// </summary>
    public class JustPlaySearchInput : BaseCommunityInput
    {
        public string Standard { get; set; }
        public string Gender { get; set; }
        public string Age { get; set; }
        public string SinglesOrDoubles { get; set; }
        public bool RegisterSearch { get; set; }

        public int? PageSize { get; set; }
        public int? PageNumber { get; set; }
        /// <summary>
        /// Sort and Direction are free strings, and no allowed values are checked here.
        /// </summary>
        public string Sort { get; set; }
        public string Direction { get; set; }
    }

    /// <summary>
    /// A flatter search shape than JustPlaySearchInput: it carries CommunityId and UserName itself
    /// and adds Group, but has no paging, Sort or RegisterSearch.
    /// </summary>
    public class JustPlaySearchInputModel
    {
        public string CommunityId { get; set; }
        public string UserName { get; set; }
        public string Standard { get; set; }
        public string Gender { get; set; }
        public string Age { get; set; }
        public string SinglesOrDoubles { get; set; }
        public string Direction { get; set; }
        public string Group { get; set; }
    }

    public class JustPlaySearchInputDetailModel
    {
        public JustPlaySearchInputModel JustPlaySearchInputDetail { get; set; }
    }
    #endregion

    #region "Move Just Play Member"
    public class MoveJustPlayMember
    {
        public string JustPlayId { get; set; }
        public string UserName { get; set; }
        public string CommunityId { get; set; }
        /// <summary>
        /// PlayerIds has no initializer, so it is null unless the caller assigns it.
        /// </summary>
        public List<string> PlayerIds { get; set; }
    }
    public class MemberInputModel
    {
        public MoveJustPlayMember MemberInput { get; set; }
    }
    #endregion

    #region "Remove JustPlay Arrangement"
    public class RemoveJustPlayArrangementInputModel
    {
        public string JustPlayId { get; set; }
        public string CommunityId { get; set; }
        public string UserName { get; set; }
    }
    public class RemoveJustPlayInputDetailModel
    {
        public RemoveJustPlayArrangementInputModel RemoveJustPlayInputDetail { get; set; }
    }
    #endregion

    #region "Remove JustPlay Interest"
    public class RemoveJustPlayInterestInputModel
    {
        public string JustPlayId { get; set; }
        public string UserName { get; set; }
        public string CommunityId { get; set; }
    }

    public class RemoveInterestInputModel
    {
        public RemoveJustPlayInterestInputModel RemoveInterestInput { get; set; }
    }

    public class JustPlayChatCommentInputModel
    {
        public JustPlayChatCommentInputModel()
        {
            // Creates NameList empty so names can be appended without a null check; every string
            // property stays null.
            this.NameList = new List<string>();
        }
        public string JustPlayId { get; set; }
        public string Body { get; set; }
        public string CommunityName { get; set; }
        public string ChatId { get; set; }
        public string UserName { get; set; }
        public string RavenId { get; set; }
        public List<string> NameList { get; set; }
    }

    public class JustPlayChatCommentInputModelObject
    {
        public JustPlayChatCommentInputModel JustPlayCommentPostDetail { get; set; }
    }

    /// <summary>
    /// Holds the same fields as JustPlayChatCommentInputModel, except that ListName takes the place
    /// of ChatId.
    /// </summary>
    public class JustPlayChatPostInputModel
    {
        public JustPlayChatPostInputModel()
        {
            this.NameList = new List<string>();
        }
        public string JustPlayId { get; set; }
        public string Body { get; set; }
        public List<string> NameList { get; set; }
        public string CommunityName { get; set; }
        public string ListName { get; set; }
        public string UserName { get; set; }
        public string RavenId { get; set; }
    }

    public class JustPlayChatPostInputModelObject
    {
        public JustPlayChatPostInputModel JustPlayChatPostDetail { get; set; }
    }
    #endregion
}
