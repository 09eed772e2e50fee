/*
 * Two points-table kinds: institution detail (0) and team detail (1).
 */
namespace RenraRix.Common
{
    public enum PointTableType
    {
        InstitutionDetail,
        TeamDetail
    }
}
