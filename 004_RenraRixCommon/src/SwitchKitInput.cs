/*
 * Carries a kit switch request for one participant in a match, and the reply: SwitchKitOutput
 * wraps a Result holding an AjaxResult status and the Uniform.
 */
namespace RenraRix.Common
{
    public class SwitchKitInput
    {
        public string Username { get; set; }
        
        public string CommunityId { get; set; }
        
        public string MatchId { get; set; }
        
        public string ParticipantId { get; set; }
        
        /// <summary>
        /// Held as a string here rather than the ActivityType enum used elsewhere in these files,
        /// so it is not limited to that enum's values.
        /// </summary>
        public string ActivityType { get; set; }
        
        public string ActivityId { get; set; }
    }
    public class Result
    {
        public AjaxResult Details { get; set; }
        public Uniform Kit { get; set; }
    }
    public class SwitchKitOutput
    {
        public Result Result { get; set; }
    }
    public class AjaxResult
    {
        public string ExtraData { get; set; }
        
        public string ExtraObj { get; set; }
        
        public string Message { get; set; }
        
        /// <summary>
        /// ResultCode and Success are set independently; nothing here keeps them consistent.
        /// </summary>
        public int ResultCode { get; set; }
        
        public bool Success { get; set; }
    }
}
