/*
 * Pairs an Id with a Name, both plain strings.
 */
namespace RenraRix.Common
{
    public class NameIdPair
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
