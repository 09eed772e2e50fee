/*
 * Player roles, split into home and away variants.
 */
namespace RenraRix
{
    public enum PlayerTypeEnum
    {
        HomePlayer,
        AwayPlayer,
        HomeReserve,
        AwayReserve,
        HomeApproval,
        AwayApproval,
    }
}
