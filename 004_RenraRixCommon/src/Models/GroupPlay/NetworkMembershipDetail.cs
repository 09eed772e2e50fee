/*
 * A FeatureSubItem tied to one network, flagged when its membership is shared.
 */
namespace RenraRix.Common.Models.GroupPlay
{
    public class NetworkMembershipDetail : FeatureSubItem
    {
        public string NetworkId { get; set; }
        public bool IsSharedMembership { get; set; }
    }
}
