namespace RenraRix
{
    /// <summary>
    /// The member lists a signup or team page shows as tabs; a tab's ClassId is the flag's name.
    /// Invited comes first, so a ClassId that names no flag parses to it and matches no list.
    /// </summary>
    public enum TeamMemberFlag
    {
        Invited,
        Member,
        Available,
        NotAvailable,
        Attended,
        Passed,
        SignedUp,
        Pending,
        Reserved,
        Interested,
        Removed,
        Selected,
        Applied,
        Eligible,
        NotEligible,
        NotInTeam
    }
}
