/*
 * Names finder categories, such as clubs, courts, events, leagues and venues. Values number from
 * zero, so inserting one renumbers every later value.
 */
namespace RenraRix.Common
{
    public enum FinderType
    {
        BESynchActivities,
        City,
        Clubs,
        CoachDirectory,
        Coaching,
        Country,
        Courts,
        EventDate,
        Events,
        Facility,
        Gyms,
        Leagues,
        OnDemandVideo,
        PlayingVenues,
        Range,
        SchoolVenues,
        SearchRange,
        Sportsdates,
        Venue
    }
}
