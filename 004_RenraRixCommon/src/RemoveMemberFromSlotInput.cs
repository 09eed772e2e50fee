namespace RenraRix.Common
{
    /// <summary>
    /// Takes a member out of a pairs slot of an activity (GroupId); without SlotId, out of
    /// whichever slot holds them.
    /// </summary>
    public class RemoveMemberFromSlotInput
    {
        public string CommunityId { get; set; }
        public string GroupId { get; set; }
        public string SlotId { get; set; }
        public string MemberId { get; set; }
    }
}
