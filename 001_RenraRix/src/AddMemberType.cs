namespace RenraRix
{
    /// <summary>
    /// Where an add-member, invite or share screen was opened from; it decides which context the
    /// new member or invitation is sent with.
    /// </summary>
    public enum AddMemberType
    {
        None,
        Normal,
        MAP,
        GroupPlay,
        GroupPlayManager,
        TeamHub,
        SignUp,
        AdminDashboardView,
        ExportView
    }
}
