/*
 * Community view model for showing one JustPlayArrangement, along with the current member's slug,
 * id and name and a QuickPlayNoun label.
 */
namespace RenraRix.Common
{
    public class DisplayJustPlayView : BaseCommunityView
    {
        public string MemberSlug { get; set; }
        public string MemberId { get; set; }
        public string MemberName { get; set; }

        public JustPlayArrangement Arrangement { get; set; }
        public string QuickPlayNoun { get; set; }
    }
}
