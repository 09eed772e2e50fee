/*
 * Carries an Id paired with a display Name for linked data.
 */
namespace RenraRix.Common
{
    public class LinkedDataDisplayName
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
